using System;
using System.Net;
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
            try
            {
                using (WebClient client = new WebClient())
                {
                    latest = client.DownloadString(WbSystemProperties.WebUpdateUrl).Trim();
                }
            }
            catch (WebException ex)
            {
                WbPrompt.Comment("The update check failed: ", ex.Message);
                return;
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
