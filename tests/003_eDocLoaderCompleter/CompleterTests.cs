/*
 * Starts eDocLoaderCompleter.exe under mono from the temp folder and checks its console output.
 * Because the working directory is not the program's own folder, success shows the loader is found
 * without relying on the current directory.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace eDocStation.Tests
{
    public class CompleterTests
    {
        [Fact]
        public void MainStartsTheLoaderFromItsOwnFolder()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(CompleterTests).Assembly.Location), "eDocLoaderCompleter.exe");
            // The exe path is quoted so a path with spaces stays one argument.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                WorkingDirectory = Path.GetTempPath()
            };
            using (Process p = Process.Start(psi))
            {
                // Reading all output before WaitForExit avoids a deadlock when the child fills the
                // output pipe and blocks.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Contains("Please, wait", output);
                Assert.Contains("eDocLoader started", output);
            }
        }
    }
}
