using System;
using System.IO;
using System.Net;
using System.Threading;

namespace LanroVel.Tasks.AutoUpgrade
{
    /// <summary>
    /// Downloads a release's setup file on a thread of its own, reporting through the static
    /// events from that thread, one after the other.
    /// </summary>
    public class CDownloadSetupFileTask
    {
        /// <summary>
        /// Bytes read, bytes in all (-1 when unknown), a message.
        /// </summary>
        public static event Action<int, int, string> EDownloadReportProgress;

        /// <summary>
        /// The error (null when it worked), the user state, whether it was cancelled.
        /// </summary>
        public static event Action<Exception, object, bool> EDownloadReportCompleted;

        private readonly string url;
        private readonly string path;
        private volatile bool cancelled;

        public CDownloadSetupFileTask(string url, string path)
        {
            this.url = url;
            this.path = path;
        }

        public void Run()
        {
            new Thread(Download) { IsBackground = true }.Start();
        }

        private void Download()
        {
            Exception error = null;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(path))
                {
                    var buffer = new byte[65536];
                    int read = 0, count;
                    while (!cancelled && (count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                        read += count;
                        EDownloadReportProgress?.Invoke(read, (int)response.ContentLength, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            EDownloadReportCompleted?.Invoke(error, null, cancelled);
        }

        public void CancelDownload()
        {
            cancelled = true;
        }
    }
}
