namespace VELLENO.WIN._002.Utilities
{
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// Blocking waits of the worker threads.
    /// </summary>
    public static class waittime
    {
        public static void wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }

    /// <summary>
    /// Runs the start-up chores off the UI thread: the time zone check and the certificate import.
    /// </summary>
    public class BackgroundWork
    {
        private readonly BackgroundWorker worker = new BackgroundWorker();

        public BackgroundWork()
        {
            worker.DoWork += (sender, e) =>
            {
                Program.CheckTimeZone();
                Program.ImportCert();
            };
            worker.RunWorkerAsync();
        }
    }
}
