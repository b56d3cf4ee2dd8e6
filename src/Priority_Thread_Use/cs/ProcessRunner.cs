/*
 * Runs an external command, waits for it, and returns its output text, error text and exit code
 * through ref parameters. The seven-argument RunProcess builds the start settings and starts the
 * process into the shared m_Process field. When not elevated, it starts two background threads
 * that copy standard output and standard error line by line into the m_strStdOut and m_strStdErr
 * fields. The output strings are handed back only after the process has exited and both readers
 * are joined. The six-argument overload takes the same path without elevation.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ProcessThreads
{
   public class ProcessRunner
   {
      /// <summary>
      /// Forwards to the full overload with bRequiresElevation set to false.
      /// </summary>
      public void RunProcess( string   strCommandLineString,
                              string   strArguments,
                              Int16 	 i16WaitTimeMS,
                              ref string 	strStdOut, 
                              ref string  strStdErr, 
                              ref int     iExitCode ) 
      {
      
         this.RunProcess(  strCommandLineString,
                           strArguments, 
                           i16WaitTimeMS,
                           ref strStdOut,
                           ref strStdErr, 
                           ref iExitCode,
                           false);
                              
      } // RunProcess()
      
      public void RunProcess( string   strCommandLineString,
                              string   strArguments,
                              Int16 	 i16WaitTimeMS,
                              ref string 	strStdOut, 
                              ref string  strStdErr, 
                              ref int     iExitCode,
                              bool     bRequiresElevation ) 
      {
      
         // The captured output begins with a header naming the command, its arguments and the
         // current working directory, so the reader thread's lines follow that header.
         m_strStdOut =  "\nRun Process: \"" + strCommandLineString + "\" " +
                        strArguments + "\n";
                        
         m_strStdOut +=	"Working Directory: " + Directory.GetCurrentDirectory() + "\n";
         
         m_strStdErr =  "";

         // Create the process
         ProcessStartInfo oStartInfo = new ProcessStartInfo();
         oStartInfo.FileName =  strCommandLineString;
         oStartInfo.Arguments = strArguments;

         bool bRunElevated = false;
         // The shell "runas" verb is used only when elevation is requested and the OS major
         // version is 6 or higher. Shell execution cannot redirect streams, so nothing is captured
         // in that branch.
         if( Environment.OSVersion.Version.Major >= 6 && 
				 bRequiresElevation == true ) 
         {
            bRunElevated = true;
            oStartInfo.Verb = "runas";
            oStartInfo.WindowStyle  = ProcessWindowStyle.Normal;
            oStartInfo.UseShellExecute = true;
            oStartInfo.CreateNoWindow = false;
            oStartInfo.RedirectStandardOutput = false;
            oStartInfo.RedirectStandardError = false;
         }
         else
         {
            // Redirection requires UseShellExecute to be false. Each stream is drained on its own
            // thread, so a full pipe on one stream does not stall the child while the other is
            // being read.
            oStartInfo.RedirectStandardOutput = true;
            oStartInfo.RedirectStandardError = true;
            oStartInfo.UseShellExecute = false;
            oStartInfo.CreateNoWindow = true;               
         }
         
         try
         {
            m_Process = null;

            // Create the process
            m_Process = System.Diagnostics.Process.Start( oStartInfo );
         
            Thread oStdOutThread = null;
            Thread oStdErrThread = null;
         
            if( false == bRunElevated )
            {
               oStdOutThread = new Thread( new ThreadStart( ReadStdOut ) );
               oStdErrThread = new Thread( new ThreadStart( ReadStdErr ) );
               oStdOutThread.IsBackground = true;
               oStdErrThread.IsBackground = true;
         
               // Start the accumulating threads
               oStdOutThread.Start();
               oStdErrThread.Start();
            }

            // Wait for the process to exit
            if( i16WaitTimeMS != 0 )
            {
               m_Process.WaitForExit( i16WaitTimeMS );
            }
            else
            {
               m_Process.WaitForExit();
            }
        
            // Wait for the reader threads
            if( false == bRunElevated && m_Process.HasExited )
            {
               // Joining waits until both readers reach end of stream, so the fields are complete
               // before they are copied out.
               oStdOutThread.Join();
               oStdErrThread.Join();
               strStdOut = m_strStdOut;
               strStdErr = m_strStdErr;
            }
         
            // Send back the exit code
            iExitCode = m_Process.ExitCode;
         }
         catch( Exception oEx )
         {
            // Both strings receive the exception text. The exit code is the process's own if it
            // has exited, otherwise -1.
            strStdOut =  oEx.ToString();
            strStdErr =  oEx.ToString();
            iExitCode = ( m_Process != null && m_Process.HasExited ) ? m_Process.ExitCode : -1;
         }
      } // RunProcess()

      /// <summary>
      /// ReadLine returns null at end of stream, which ends the loop. Each line is re-terminated
      /// with "\n" whatever its original line ending was.
      /// </summary>
      protected void ReadStdOut()
      {
         string strLine = "";
         
         while( ( strLine = m_Process.StandardOutput.ReadLine() ) != null )
         {
            m_strStdOut += strLine;
            m_strStdOut += "\n";
         }
      } // ReadStdOut       

      /// <summary>
      /// Appends to m_strStdErr, which RunProcess resets to empty before starting the process.
      /// </summary>
      protected void ReadStdErr()
      {
         string strLine = "";
         
         while( ( strLine = m_Process.StandardError.ReadLine() ) != null )
         {
            m_strStdErr += strLine;
            m_strStdErr += "\n";
         }
      } // ReadStdErr

      /// <summary>
      /// These fields are shared by RunProcess and its reader threads, and each call overwrites
      /// them.
      /// </summary>
      private string 	         m_strStdOut;
      private string 	         m_strStdErr;
      private Process 	         m_Process;
   } // class ProcessRunner
} // namespace ProcessThreads
