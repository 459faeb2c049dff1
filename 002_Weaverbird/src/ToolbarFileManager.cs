/*
 * Manages the toolbar file: finds the shipped copy, copies it to a writable folder, loads it into
 * Rhino and removes loaded Weaverbird toolbars. LoadToolbar first calls CopyToolbarToWritable,
 * which needs InstallToolbarPath to resolve to an existing file, and then opens the writable copy.
 * RemoveWeaverbirdToolbars closes matching collections and deletes their file unless it is the
 * installed one. The methods catch exceptions, logging them in most cases, and report failure as
 * false where they return a value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RMA.Rhino;
using RMA.UI;
using Weaverbird.Experience;

// Provides methods to manage toolbar and the environment conditions.
internal sealed class ToolbarFileManager
{
    #region Constructor // Singleton

    private ToolbarFileManager()
    {
    }
    private static readonly ToolbarFileManager instance = new ToolbarFileManager();
    
    #endregion

    #region Constants

    private const string ToolbarName = "Weaverbird.Toolbar.Original.tb";

    #endregion

    #region Properties

    public static ToolbarFileManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Prefers the file in the install folder, then the one in a Weaverbird folder under
    /// ProgramFilesx86, and gives an empty string when neither exists; File.Exists on that empty
    /// string is false, so InstallFileExists then reports false.
    /// </summary>
    public string InstallToolbarPath
    {
        get
        {
            var application_dir = WbSystemProperties.FolderInstall;
            var program_files_dir = WbSystemProperties.ProgramFilesx86;
            var isa = Path.Combine(application_dir, ToolbarName);
            var prta = Path.Combine(Path.Combine(program_files_dir, "Weaverbird"), ToolbarName);
            var isafile = File.Exists(isa);
            var prtafile = File.Exists(prta);
            if (isafile)
            {
                return isa;
            }
            else if (prtafile)
            {
                return prta;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public string WritableToolbarPath
    {
        get
        {
            return Path.Combine(WbSystemProperties.FolderWritable, "Weaverbird.tb");
        }
    }

    #endregion

    #region Methods

    public bool InstallFileExists()
    {
        try
        {
            return File.Exists(this.InstallToolbarPath);
        }
        catch
        {
            return false;
        }
    }

    public void RemoveWeaverbirdToolbars()
    {
        try
        {
            // Delete previous existing toolbar definition file
            var fn = string.Empty;
            var wbExists = false;
            // Walks backwards so that closing the collection at index i can only affect indices
            // already visited.
            for (int i = MRhinoUiToolBarManager.CollectionCount() - 1; i > -1; i--)
            {
                var tbc = MRhinoUiToolBarManager.GetCollection(i);
                var filename = tbc.FileName() ?? string.Empty;
                var alias = tbc.Alias() ?? string.Empty;
                // Case-insensitive substring match on either the file name or the alias.
                if (filename.ToUpperInvariant().Contains("WEAVERBIRD")
                    || alias.ToUpperInvariant().Contains("WEAVERBIRD"))
                {
                    MRhinoUiToolBarManager.CloseCollection(i, false);
                    // With several matches, fn keeps the last one seen, which is the lowest index.
                    fn = filename;
                    wbExists = true;
                }
            }
            if (!wbExists)
            {
                // When no loaded collection matched, the writable copy is the file to remove.
                fn = this.WritableToolbarPath;
            }
            // Deletes fn unless its full path equals the installed file's, so the shipped toolbar
            // is kept; with no install file, any existing fn is deleted.
            if (string.IsNullOrEmpty(ToolbarFileManager.Instance.InstallToolbarPath)
                || Path.GetFullPath(fn) != Path.GetFullPath(ToolbarFileManager.Instance.InstallToolbarPath))
            {
                if (File.Exists(fn))
                {
                    File.Delete(fn);
                }
            }
        }
        catch (Exception ex)
        {
            WbLog.Instance.Add(ex);
        }
    }

    public bool CopyToolbarToWritable()
    {
        try
        {
            if (!this.InstallFileExists())
                return false;

            var dir = System.IO.Path.GetDirectoryName(this.WritableToolbarPath);
            // Copy file
            if (File.Exists(this.WritableToolbarPath))
            {
                try
                {
                    // A failed delete is ignored here, but the File.Copy below does not overwrite,
                    // so it then throws and the method returns false.
                    File.Delete(this.WritableToolbarPath);
                }
                catch
                {
                }
            }
            File.Copy(this.InstallToolbarPath, this.WritableToolbarPath);
            // Resets attributes such as read-only carried over from the install file, so the
            // writable copy can later be deleted or replaced.
            File.SetAttributes(this.WritableToolbarPath, FileAttributes.Normal);
            return true;
        }
        catch (Exception ex)
        {
            // Logging is guarded too, so this method cannot throw.
            try
            {
                WbLog.Instance.Add(ex);
            }
            catch
            {
            }
            return false;
        }
    }

    public bool LoadToolbar()
    {
        try
        {
            // The copy result is ignored, so an earlier writable copy still loads when the install
            // file is gone.
            Instance.CopyToolbarToWritable(); 
            if (!this.WritableFileExists())
            {
                return false;
            }
            var full = this.WritableToolbarPath;
            // Reuses a collection already open for this path; otherwise it reads the file and
            // looks the collection up again.
            var collection = MRhinoUiToolBarManager.Collection(full, false);
            if (collection == null)
            {
                if (MRhinoUiToolBarManager.ReadFile(full, true, true, true))
                {
                    collection = MRhinoUiToolBarManager.Collection(full, false);
                }
            }

            if (collection == null)
            {
                return false;
            }
            // Only the toolbar named Default is shown; if it is missing or already visible, the
            // load still counts as success.
            var index = collection.FindToolBar("Default");
            if (index >= 0)
            {
                var tb = collection.ToolBar(index);
                if (tb != null && !tb.IsToolBarVisible())
                {
                    if (!MRhinoUiToolBarManager.ShowToolBar(tb, true, false))
                        return false;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            WbLog.Instance.Add(ex);
            return false;
        }
    }

    /// <summary>
    /// Returns true if the toolbar is installed in the writable folder. Otherwise, returns false.
    /// </summary>
    public bool WritableFileExists()
    {
        try
        {
            return File.Exists(this.WritableToolbarPath);
        }
        catch
        {
            return false;
        }
    }

    #endregion
}
