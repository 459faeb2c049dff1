/*
 * Reads and writes Rhinoceros plug-in registration in the Windows registry and reports version
 * strings of Rhino, Grasshopper, .NET, Weaverbird and the operating system. Each registry
 * operation first reads the MostRecent Rhino version from the fixed local-machine path, then works
 * under that version's Plug-Ins key. Plug-ins are looked up by short name in a built-in table that
 * gives their GUID and file extension. Registration writes the plug-in file under a GUID-named
 * key, and lookup reads the same key back, swapping the registered extension for the table's one.
 */
using Grasshopper;
using global::System;
using global::System.Globalization;
using global::System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using global::System.Windows.Forms;
using Weaverbird;
using Weaverbird.Experience;

/// <summary>
/// This contains utilities for locating the root installation path
/// for a "packaged" application.
/// 
/// To do this, we must use unsupported APIs by McNeel and query
/// the Windows Registry directly.
/// </summary>
internal static class RhinoEnvironment
{
    #region String constants

    public const string RhinoRegistryPath = @"SOFTWARE\McNeel\Rhinoceros\4.0";

    #endregion

    #region String readonly fields

    // This list must be kept in sync with the same Wb csharp class
    private static readonly string[] s_knownPlugins = new string[]
        { "Weaverbird",                 "{ca11e6ca-6160-4322-b4d7-e5019c002ad9}",   ".rhp" };

    #endregion

    #region Properties

    /// <summary>
    /// Formatted as major.minor.revision.
    /// </summary>
    public static string GrasshopperVersion
    {
        get
        {
            var v = Grasshopper.Versioning.Version;
            return v.major
                  + "." + v.minor
                  + "." + v.revision;
        }
    }
    public static string DotNetVersion
    {
        get
        {
            return Environment.Version.ToString(3);
        }
    }
    /// <summary>
    /// Shortens the OS string, e.g. "Microsoft Windows NT 6.1.7601 Service Pack 1" becomes "Vista
    /// 6.1.7601 SP1": the 10-character prefix is cut, NT 6.x is relabelled and Service Pack is
    /// abbreviated.
    /// </summary>
    public static string OperatingSystemName
    {
        get
        {
            string v = Environment.OSVersion.VersionString;
            if (v.IndexOf("Microsoft ") != -1)
                v = v.Remove(v.IndexOf("Microsoft "), 10);
            if (v.IndexOf("Windows NT 6.") != -1)
                v = v.Replace("Windows NT 6.", "Vista 6.");
            if (v.IndexOf("Service Pack ") != -1)
                v = v.Replace("Service Pack ", "SP");
            return v;
        }
    }
    /// <summary>
    /// Falls back to "None" when no MostRecent version can be read.
    /// </summary>
    public static string RhinoVersion
    {
        get
        {
            string v;
            TryGetRhinoVersion(out v);
            return v ?? "None";
        }
    }

    public static WbVersion WeaverbirdVersion
    {
        get
        {
            return WbStatic.WbVersion;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Maps the short name to its GUID, reads the registered file path, and replaces everything
    /// from the last dot with the table's extension, e.g. ...\Plugin.abc becomes ...\Plugin.rhp. A
    /// registered path without any dot makes Substring throw.
    /// </summary>
    public static bool TryGetPluginFileNameByName(string pluginName, bool isCurrentUser, out string fileName)
    {
        string realGuid, extension;
        if (!GetPluginDetails(pluginName, out realGuid, out extension))
        {
            fileName = null;
            return false;
        }
        string path;
        if (!TryGetPluginFileNameByGuidText(realGuid, isCurrentUser, out path))
        {
            fileName = null;
            return false;
        }
        fileName = path.Substring(0, path.LastIndexOf(".")) + extension;
        return true;
    }

    /// <summary>
    /// Registers under the current user's Plug-Ins key for the Rhino version found in the
    /// local-machine registry. A missing Plug-Ins key throws rather than returning false.
    /// </summary>
    public static bool RegisterPluginForCurrentUser(string pluginName, string exeFileName)
    {
        string rhinoVersion;
        if (!TryGetRhinoVersion(out rhinoVersion)) return false;

        string realGuid, extension;
        if (!GetPluginDetails(pluginName, out realGuid, out extension))
            return false;

        RegistryKey key = Registry.CurrentUser
            .OpenSubKey(@"SOFTWARE\McNeel\Rhinoceros\4.0\" + rhinoVersion + @"\Plug-Ins", true);

        if (key == null)
            throw new ArgumentNullException("kp == null");

        RegistryKey rk, rkSub;
        Guid g = new Guid(realGuid);
        // The D format gives the hyphenated GUID without braces, which is what Guid.ToString()
        // produces when TryOpenPluginKey reads it back.
        rk = key.CreateSubKey(g.ToString("D"), RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (rk == null)
            throw new ArgumentNullException("plugInKey == null");
        rkSub = rk.CreateSubKey("Plugin");

        rk.SetValue("FileName", exeFileName, RegistryValueKind.String);
        rkSub.SetValue("FileName", exeFileName, RegistryValueKind.String);
        // FolderName keeps the path up to its last slash and ends in a backslash, e.g. C:\P\W.rhp
        // gives C:\P\; a file name with no separator makes Remove throw.
        rkSub.SetValue("FolderName", exeFileName.Remove(exeFileName.LastIndexOfAny(new char[] { '\\', '/' })) + '\\', RegistryValueKind.String);
        return true;
    }

    /// <summary>
    /// Same steps as RegisterPluginForCurrentUser, applied to the local-machine hive.
    /// </summary>
    public static bool RegisterPluginForLocalMachine(string pluginName, string exeFileName)
    {
        string rhinoVersion;
        if (!TryGetRhinoVersion(out rhinoVersion)) return false;

        string realGuid, extension;
        if (!GetPluginDetails(pluginName, out realGuid, out extension))
            return false;

        RegistryKey key = Registry.LocalMachine
            .OpenSubKey(@"SOFTWARE\McNeel\Rhinoceros\4.0\" + rhinoVersion + @"\Plug-Ins", true);

        if (key == null)
            throw new ArgumentNullException("kp == null");

        RegistryKey rk, rkSub;
        Guid g = new Guid(realGuid);
        rk = key.CreateSubKey(g.ToString("D"), RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (rk == null)
            throw new ArgumentNullException("plugInKey == null");
        rkSub = rk.CreateSubKey("Plugin");

        rk.SetValue("FileName", exeFileName, RegistryValueKind.String);
        rkSub.SetValue("FileName", exeFileName, RegistryValueKind.String);
        rkSub.SetValue("FolderName", exeFileName.Remove(exeFileName.LastIndexOfAny(new char[] { '\\', '/' })) + '\\', RegistryValueKind.String);
        return true;
    }

    /// <summary>
    /// Opens the plug-in's GUID key read-only; false when the version is unknown or the key does
    /// not exist.
    /// </summary>
    public static bool TryOpenPluginKey(Guid guid, bool isCurrentUser, out RegistryKey registryKey)
    {
        string rhinoVersion;
        if (!TryGetRhinoVersion(out rhinoVersion))
        {
            registryKey = null;
            return false;
        }

        string key = @"SOFTWARE\McNeel\Rhinoceros\4.0" + @"\" + rhinoVersion + @"\Plug-Ins" + @"\" + guid.ToString();
        RegistryKey result;

        if (isCurrentUser)
            result = Registry.CurrentUser.OpenSubKey(key);
        else
            result = Registry.LocalMachine.OpenSubKey(key);

        if (result == null)
        {
            registryKey = null;
            return false;
        }

        registryKey = result;
        return true;
    }

    public static bool TryGetPluginFileNameByGuidText(string guid, bool isCurrentUserScan, out string path)
    {
        // new Guid throws FormatException for text that is not a GUID.
        return TryGetPluginFileNameByGuid(new Guid(guid), isCurrentUserScan, out path);
    }
    public static bool TryGetPluginFileNameByGuid(Guid guid, bool isCurrentUserScan, out string path)
    {
        RegistryKey rk;
        if (!TryOpenPluginKey(guid, isCurrentUserScan, out rk))
        {
            path = null;
            return false;
        }

        // Registry key names are case-insensitive, so PlugIn here opens the Plugin subkey written
        // during registration.
        RegistryKey rk2 = rk.OpenSubKey("PlugIn");
        if (rk2 == null)
        {
            path = null;
            return false;
        }

        // An empty FileName counts as missing; a non-string value makes the cast throw.
        string location = (string)rk2.GetValue("FileName");
        if (location != null && location != string.Empty)
        {
            path = location;
            return true;
        }

        path = null;
        return false;
    }

    /// <summary>
    /// Always reads from the local-machine hive, even for current-user operations; failures are
    /// written to the console and return false.
    /// </summary>
    public static bool TryGetRhinoVersion(out string version)
    {
        RegistryKey key = Registry.LocalMachine.OpenSubKey(RhinoRegistryPath);
        if (key == null)
        {
            Console.Write("The key \"" + RhinoRegistryPath + "\" does not exist.");
            version = null;
            return false;
        }
        string mostRecent = (string)key.GetValue("MostRecent");
        if (mostRecent != null && mostRecent != string.Empty)
        {
            version = mostRecent;
            return true;
        }
        Console.Write("The value MostRecent does not exist in \"" + RhinoRegistryPath + "\".");
        version = null;
        return false;
    }

    /// <summary>
    /// Cancelling either the explanation box or the file dialog returns false with a null file
    /// name.
    /// </summary>
    internal static bool PromptForPluginFile(string pluginShortName, out string userProvidedFileName)
    {
        if (MessageBox.Show(
            "Weaverbird is not installed as a Rhinoceros plugin, and cannot be found in its default folder on your system.\n\nTo use its commands, please help finding the folder where you extracted the .rhp file.\n\nThis step is important: please do it now.",
            "Weaverbird Installation", MessageBoxButtons.OKCancel, MessageBoxIcon.Information,
            MessageBoxDefaultButton.Button1) != DialogResult.OK)
        {
            userProvidedFileName = null;
            return false;
        }

        OpenFileDialog ofd = new OpenFileDialog();
        ofd.Title = "Weaverbird.rhp file needed...";
        ofd.CheckFileExists = true;
        ofd.CheckPathExists = true;
        ofd.AutoUpgradeEnabled = true;
        ofd.Multiselect = false;
        ofd.ShowHelp = false;
        ofd.SupportMultiDottedExtensions = false;
        ofd.ValidateNames = true;
        // The first filter matches only a file named Weaverbird.rhp, the second any .rhp file.
        ofd.Filter = "Plug-in|Weaverbird.rhp|All Rhinoceros Plugins (*.rhp)|*.rhp";
        ofd.FilterIndex = 0;
        switch (ofd.ShowDialog())
        {
            case DialogResult.OK:
            case DialogResult.Yes:
                userProvidedFileName = ofd.FileName;
                return true;
            default:
                userProvidedFileName = null;
                return false;
        }
    }

    private static bool GetPluginDetails(string pluginName, out string realGuid, out string extension)
    {
        // Exact, case-sensitive match on the short name; the first match wins.
        for (int i = 0; i < s_knownPlugins.Length; i += 3)
        {
            if (pluginName == s_knownPlugins[i])
            {
                realGuid = s_knownPlugins[i + 1];
                extension = s_knownPlugins[i + 2];
                return true;
            }
        }
        realGuid = null;
        extension = null;
        return false;
    }
    #endregion
}
