/*
 * Starts real child processes to check three things. ProcessWatcher must measure the CPU use of a
 * busy process, end an idle one after a timeout, and let an unknown process id surface only to its
 * caller.
 */
using System.Diagnostics;
using System.Threading;
using CalvoZo;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    public class ProcessWatcherTests
    {
        static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
        }

        [Fact]
        public void MeasuresABusyChildAndKillsAnIdleOne()
        {
            // One child spins a shell loop forever, and the other only sleeps for 30 seconds.
            Process busy = Start("sh", "-c \"while :; do :; done\""), idle = Start("sleep", "30");
            try
            {
                using (ProcessWatcher w = new ProcessWatcher(busy.Id))
                {
                    // The first reading is discarded, and only the one taken 500 ms later must
                    // exceed 10.
                    w.GetCpuUsage();
                    Thread.Sleep(500);
                    Assert.True(w.GetCpuUsage() > 10);
                }
                using (ProcessWatcher w = new ProcessWatcher(idle.Id))
                {
                    w.StartTimeoutCheck(300);
                    // With a timeout of 300, the idle child must be gone within 5 seconds, well
                    // before its 30-second sleep ends.
                    Assert.True(idle.WaitForExit(5000));
                }
            }
            finally
            {
                foreach (Process p in new[] { busy, idle })
                    if (!p.HasExited) p.Kill();
            }
        }

        [Fact]
        public void AnUnknownProcessIdThrowsOnlyToTheCaller()
        {
            // The test host hides exceptions of finalizers (legacyUnhandledExceptionPolicy), a child process does not.
            string code = "try { new CalvoZo.ProcessWatcher(int.MaxValue); } catch (System.ArgumentException e) { System.Console.Write(e.GetType().Name); } System.GC.Collect(); System.GC.WaitForPendingFinalizers();";
            Process p = Process.Start(new ProcessStartInfo("csharp", "-r:\"" + typeof(ProcessWatcher).Assembly.Location + "\" -e \"" + code + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("ArgumentException", p.StandardOutput.ReadToEnd());
            p.WaitForExit();
            // Exit code 0 shows that finalizing the half-built watcher after the caught exception
            // did not end the process.
            Assert.Equal(0, p.ExitCode);
        }
    }
}
