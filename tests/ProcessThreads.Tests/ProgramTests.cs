/*
 * Checks that Main returns 1 when the wait argument, here 60000, does not fit in Int16.
 */
using Xunit;

namespace ProcessThreads.Tests
{
   public class ProgramTests
   {
      [Fact]
      public void MainRejectsWaitTimeBeyondInt16()
      {
         Assert.Equal( 1, Program.Main( new string[] { "sh", "-c \"exit 2\"", "60000" } ) );
      } // MainRejectsWaitTimeBeyondInt16()
   } // class ProgramTests
} // namespace ProcessThreads.Tests
