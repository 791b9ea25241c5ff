using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace RecycleGame.Tests
{
    /// <summary>
    /// The high-score stand-in (stubs/HighscoreServer) at the client's fixed address. A server that
    /// already answers there is reused; otherwise HighscoreServer.dll from the test output is started,
    /// and only a server started here is stopped (by the tests of the down path, and at the end).
    /// </summary>
    public class HighscoreServerFixture : IDisposable
    {
        private const string Url = "http://localhost/xna_highscores/requestScores.php";
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
        private Process process;

        public HighscoreServerFixture()
        {
            EnsureUp();
        }

        /// <summary>
        /// True while the server that answers is the one started here.
        /// </summary>
        public bool Owned
        {
            get { return process != null && !process.HasExited; }
        }

        public void EnsureUp()
        {
            if (Answers())
                return;
            Kill();
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "HighscoreServer.dll") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!WaitFor(true))
                throw new InvalidOperationException("The high-score stand-in did not answer at " + Url);
        }

        /// <summary>
        /// Stops the server if it is the one started here; false if another one answers.
        /// </summary>
        public bool Stop()
        {
            if (!Owned)
                return !Answers();
            Kill();
            return WaitFor(false);
        }

        public void Dispose()
        {
            Kill();
        }

        private void Kill()
        {
            if (process == null)
                return;
            if (!process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit();
            }
            process.Dispose();
            process = null;
        }

        private static bool WaitFor(bool up)
        {
            for (int i = 0; i < 100; i++)
            {
                if (Answers() == up)
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        private static bool Answers()
        {
            try
            {
                using (var content = new StringContent("ModeID=1&Format=TOP10"))
                    return Http.PostAsync(Url, content).Result.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
