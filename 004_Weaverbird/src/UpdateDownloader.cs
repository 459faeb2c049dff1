/*
 * Makes a blocking download out of WebClient's asynchronous read. DownloadStream starts
 * OpenReadAsync, then checks once per second for a volatile flag that the completion handler sets.
 * The handler stores the response stream, or logs the failure and leaves the stream unset. It
 * always sets the flag in its finally block, so the waiting loop can end. The caller receives that
 * stream, or null on failure or timeout.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Weaverbird.Experience;

internal class UpdateDownloader
{
    private const int Max = 5;

    /// <summary>
    /// Written by the completion handler and read by DownloadStream once the flag is seen. It stays
    /// null when the download fails.
    /// </summary>
    private Stream file = null;

    private volatile bool done = false;

    public UpdateDownloader() { }

    public Stream DownloadStream(string url)
    {
        using (System.Net.WebClient w = new System.Net.WebClient())
        {
            string WB_Environment,
                buildDate,
                OSPlatform,
                OSServicePack;

            WbApplication.GetUsingApplication(out WB_Environment,
                out buildDate,
                out OSPlatform,
                out OSServicePack);

            // The user agent carries the Weaverbird version, OS version, UI culture, processor
            // count, total memory, the application details fetched above, and the thread mode.
            w.Headers.Add(HttpRequestHeader.UserAgent,
                string.Format("wb/{0} ({1}/{2}/{3}/{4}; {5}/{6}/{7}-{8}) {9}",
                WbSystemProperties.WbVersion.ToString(4),
                Environment.OSVersion.VersionString,
                System.Globalization.CultureInfo.InstalledUICulture.EnglishName,
                Environment.ProcessorCount.ToString(),
                WbSystemProperties.TotalMemory.ToString(),
                OSPlatform,
                OSServicePack,
                WB_Environment,
                buildDate,
                (Weaverbird.EThreadSettings)Weaverbird.Properties.CoreSettings.Default.ThreadMode));
            w.OpenReadCompleted += new OpenReadCompletedEventHandler(w_OpenReadCompleted);
            // The flag is reset before the read starts, so a value left over from an earlier call
            // cannot end the wait early.
            done = false;
            w.OpenReadAsync(new Uri(url));
            int z = 0;
            while (!done)
            {
                WbLog.Instance.Add("Updates", string.Format("Retrieving information from server ({0}/{1})...", z, Max));
                System.Threading.Thread.Sleep(1000);
                // With Max at 5, the loop sleeps at z = 0 through 5 before giving up, about six
                // seconds in all. It then cancels the request, disposes any stream already
                // received, and returns null.
                if (z >= Max)
                {
                    WbLog.Instance.Add("Updates", "No response in the waiting time...");
                    w.CancelAsync();
                    if (file != null)
                    {
                        file.Close();
                        file.Dispose();
                        file = null;
                    }
                    return null;
                }
                else
                {
                    z += 1;
                }
            }
        }
        return file;
    }

    private void w_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
    {
        try
        {
            if (e.Error != null)
            {
                // Network failures are logged under their WebException status with a connectivity
                // hint. Other errors log the base exception's message.
                if (e.Error.GetBaseException() is WebException)
                {
                    System.Net.WebException webEx = (System.Net.WebException)e.Error.GetBaseException();
                    WbLog.Instance.Add("Updates - " + webEx.Status.ToString(),
                        string.Format("Download failed: {0}\n", "Are you connected to internet and firewalls are allowing the data flow?"));
                }
                else
                {
                    WbLog.Instance.Add("Updates",
                        string.Format("Download failed: {0}\n",
                        e.Error.GetBaseException().Message));
                }
                return;
            }
            file = e.Result;
        }
        catch (Exception ex)
        {
            ex.Source = "Updates";
            WbLog.Instance.Add(ex);
        }
        finally
        {
            done = true;
        }
    }
}
