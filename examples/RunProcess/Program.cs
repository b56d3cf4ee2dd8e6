/*
 * Checks the command-line arguments, runs the given command through ProcessRunner.RunProcess and
 * prints the standard output, standard error and exit code it hands back.
 */
using System;

namespace ProcessThreads
{
   public class Program
   {
      public static int Main( string[] astrArgs )
      {
         if( astrArgs.Length == 0 )
         {
            Console.WriteLine( "RunProcess <command> [<arguments> [<waitMS> [elevate]]]" );
            return 1;
         }

         string strStdOut = "";
         string strStdErr = "";
         int    iExitCode = 0;
         Int16  i16WaitTimeMS = 0;

         // Int16.TryParse rejects anything outside -32768..32767, so "60000" ends with exit code
         // 1; with fewer than three arguments the wait stays 0.
         if( astrArgs.Length > 2 && false == Int16.TryParse( astrArgs[2], out i16WaitTimeMS ) )
         {
            Console.WriteLine( "<waitMS> must be 0 to 32767" );
            return 1;
         }

         // Elevation is requested only when the fourth argument is exactly "elevate"; a missing
         // second argument becomes an empty argument string.
         new ProcessRunner().RunProcess( astrArgs[0],
                                         astrArgs.Length > 1 ? astrArgs[1] : "",
                                         i16WaitTimeMS,
                                         ref strStdOut,
                                         ref strStdErr,
                                         ref iExitCode,
                                         astrArgs.Length > 3 && astrArgs[3] == "elevate" );

         Console.WriteLine( "strStdOut: " + strStdOut );
         Console.WriteLine( "strStdErr: " + strStdErr );
         Console.WriteLine( "iExitCode: " + iExitCode );
         // Returns 0 whatever exit code the command gave; 1 is kept for argument errors.
         return 0;
      } // Main()
   } // class Program
} // namespace ProcessThreads
