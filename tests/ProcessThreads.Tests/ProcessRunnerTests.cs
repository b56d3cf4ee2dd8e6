/*
 * xUnit tests that run commands through ProcessRunner.RunProcess and check what comes back in its
 * three ref parameters, covering captured streams, the wait limit, elevation and a command that
 * cannot start.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ProcessThreads.Tests
{
   public class ProcessRunnerTests
   {
      [Theory]
      [InlineData( 0 )]
      [InlineData( 10000 )]
      public void RunProcessCapturesOutputErrorAndExitCode( Int16 i16WaitTimeMS )
      {
         // sh writes two lines to each stream and exits 3, so the streams must stay apart and the
         // exit code pass through.
         string strArguments = "-c \"echo one; echo two; echo oops >&2; echo again >&2; exit 3\"";
         string strStdOut = "";
         string strStdErr = "";
         int    iExitCode = 0;

         new ProcessRunner().RunProcess( "sh", strArguments, i16WaitTimeMS,
                                         ref strStdOut, ref strStdErr, ref iExitCode );

         // Stdout is expected to open with a header naming the quoted command, its arguments and
         // the working directory, then the command's own lines; waits of 0 and 10000 give the same
         // result.
         Assert.Equal( "\nRun Process: \"sh\" " + strArguments + "\n" +
                       "Working Directory: " + Directory.GetCurrentDirectory() + "\n" +
                       "one\ntwo\n", strStdOut );
         Assert.Equal( "oops\nagain\n", strStdErr );
         Assert.Equal( 3, iExitCode );
      } // RunProcessCapturesOutputErrorAndExitCode()

      [Fact]
      public void RunProcessReturnsAtWaitTimeWhenCommandRunsLonger()
      {
         string strStdOut = "";
         string strStdErr = "";
         int    iExitCode = 0;
         Stopwatch oStopwatch = Stopwatch.StartNew();

         // sleep 5 outlasts the 500 ms wait, so the call must return well under 4 seconds with an
         // InvalidOperationException message and exit code -1.
         new ProcessRunner().RunProcess( "sleep", "5", 500,
                                         ref strStdOut, ref strStdErr, ref iExitCode );

         Assert.True( oStopwatch.ElapsedMilliseconds < 4000 );
         Assert.Contains( "InvalidOperationException", strStdOut );
         Assert.Equal( -1, iExitCode );
      } // RunProcessReturnsAtWaitTimeWhenCommandRunsLonger()

      [Fact]
      public void RunProcessWithElevationReturnsExitCodeOnly()
      {
         string strStdOut = "out";
         string strStdErr = "err";
         int    iExitCode = 0;

         new ProcessRunner().RunProcess( "sh", "-c \"echo one; echo two; exit 4\"", 0,
                                         ref strStdOut, ref strStdErr, ref iExitCode, true );

         // With elevation the ref strings are expected to come back untouched; only the exit code
         // is set.
         Assert.Equal( "out", strStdOut );
         Assert.Equal( "err", strStdErr );
         Assert.Equal( 4, iExitCode );
      } // RunProcessWithElevationReturnsExitCodeOnly()

      [Fact]
      public void RunProcessOfMissingCommandReturnsException()
      {
         string strStdOut = "";
         string strStdErr = "";
         int    iExitCode = 0;

         new ProcessRunner().RunProcess( "no-such-command-here", "", 0,
                                         ref strStdOut, ref strStdErr, ref iExitCode );

         // A command that cannot start is expected to yield the same text, naming the command, in
         // both strings and exit code -1.
         Assert.Contains( "no-such-command-here", strStdOut );
         Assert.Equal( strStdOut, strStdErr );
         Assert.Equal( -1, iExitCode );
      } // RunProcessOfMissingCommandReturnsException()
   } // class ProcessRunnerTests
} // namespace ProcessThreads.Tests
