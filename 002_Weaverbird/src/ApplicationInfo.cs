/*
 * Queries the running Rhino application for its name and details string and condenses them into
 * short codes for language, license and build, with the name optionally shortened. The details
 * string is split at its commas: the part before the first comma holds the language followed by
 * the license, and the part after it holds the build. Any failure is swallowed, so callers get
 * whatever outputs were filled before the error and empty strings for the rest.
 */
using System;
using RMA.OpenNURBS;
using RMA.Rhino;

internal static class ApplicationInfo
{
    internal static void ReadAppInfo(bool abbreviateName, out string language, out string license, out string applicationName, out string build)
    {
        // All four out parameters start as empty strings, so they are assigned even when the try
        // block fails early.
        language = (license = (applicationName = (build = string.Empty)));
        try
        {
            On3dmApplication application = new On3dmApplication();
            RhUtil.RhinoApp().GetApplicationName(ref application);
            applicationName = application.m_application_name;
            if (abbreviateName)
            {
                // Lowercasing comes before the replacement, so "Rhinoceros 4.0" becomes "rh 4.0";
                // a name without that word is only lowercased.
                applicationName = applicationName.ToLowerInvariant().Replace("rhinoceros", "rh");
            }
            string details = application.m_application_details;
            string[] array = details.Split(',');
            // Example: details "English Commercial, build 42" gives array[1] = " build 42", and
            // removing " build " leaves "42". A details string with no comma throws here, which
            // leaves language and license empty.
            build = array[1].Replace(" build ", "");
            // The split is capped at two pieces, so a license made of several words stays whole,
            // e.g. "English Not For Resale Lab" yields "English" and "Not For Resale Lab".
            string[] array2 = array[0].Split(new string[1] { " " }, 2, StringSplitOptions.None);
            language = array2[0].ToLowerInvariant();
            license = array2[1].ToLowerInvariant();
            switch (license)
            {
                case "not for resale lab":
                    license = "nl";
                    break;
                case "not for resale":
                    license = "nr";
                    break;
                case "evaluation":
                    license = "ev";
                    break;
                case "commercial":
                    license = "cm";
                    break;
                case "educational":
                    license = "ed";
                    break;
                case "educational lab":
                    license = "el";
                    break;
                case "corporate":
                    license = "cp";
                    break;
                case "beta":
                    license = "be";
                    break;
                case "beta lab":
                    license = "bl";
                    break;
                case "undefined":
                    license = "xx";
                    break;
                default:
                    // An unknown license keeps its first two letters, or the whole string if it is
                    // shorter.
                    license = license.Substring(0, Math.Min(license.Length, 2));
                    break;
            }
            switch (language)
            {
                case "english":
                    language = "en";
                    break;
                case "italian":
                    language = "it";
                    break;
                case "spanish":
                    language = "es";
                    break;
                case "french":
                    language = "fr";
                    break;
                case "polish":
                    language = "po";
                    break;
                case "german":
                    language = "de";
                    break;
                case "czech":
                    language = "cz";
                    break;
                case "chinese traditional":
                    language = "ch";
                    break;
                case "chinese simplified":
                    language = "cx";
                    break;
                case "japanese":
                    language = "jp";
                    break;
                case "korean":
                    language = "ko";
                    break;
                default:
                    // An unknown language keeps its first three letters, so "dutch" becomes "dut".
                    language = language.Substring(0, Math.Min(language.Length, 3));
                    break;
            }
        }
        catch
        {
        }
    }
}
