using System;
using System.IO;
using Weaverbird.Properties;

namespace Weaverbird.Experience.Updater
{
    public static class UpdaterMachine
    {
        /// <summary>
        /// Checks for a newer Weaverbird now, whatever the update settings say: the update address
        /// answers with the number of the latest version. Tells the user the outcome and records
        /// when the check was made.
        /// </summary>
        public static void ForcedUpdateProcess()
        {
            string latest;
            using (Stream answer = new UpdateDownloader().DownloadStream(WbSystemProperties.WebUpdateUrl))
            {
                // The downloader logs why it got no answer.
                if (answer == null)
                {
                    WbPrompt.Comment("The update check failed: no answer from ", WbSystemProperties.WebUpdateUrl);
                    return;
                }
                using (StreamReader reader = new StreamReader(answer))
                {
                    latest = reader.ReadToEnd().Trim();
                }
            }
            CoreSettings.Default.UpdatesLastCheck = DateTime.Now;
            CoreSettings.Default.Save();
            Version version;
            if (!Version.TryParse(latest, out version))
            {
                WbPrompt.Comment("The update address gave no version number.");
            }
            else if (version > new Version(WbSystemProperties.WbVersion.ToString()))
            {
                WbPrompt.Comment("Weaverbird ", version.ToString(), " is available at ", WbSystemProperties.WebHome);
            }
            else
            {
                WbPrompt.Comment("Weaverbird is up to date.");
            }
        }
    }
}
