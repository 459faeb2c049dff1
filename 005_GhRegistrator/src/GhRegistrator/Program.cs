using System;
using System.Linq;
using System.Windows.Forms;
using GhRegistrator.Properties;
using System.IO;

namespace GhRegistrator
{
    public class EntryPoint
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                RemoveHideousFiles();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error happened during file deregistration. \n" + e.ToString(),
                    "Weaverbird previous version uninstall");
            }
            try
            {
                string param = string.Join(" ", args).ToLowerInvariant();
                int ixAdd = param.IndexOf("add");
                int ixRemove = param.IndexOf("remove");
                int ixStatus = param.IndexOf("status");

                GrasshopperLinkStatus status;
                bool addOption = ixAdd != -1 && ixRemove == -1 && ixStatus == -1;
                if (addOption)
                {
                    const bool removeAnyOldVersionFromEnvironment = true;
                    if(removeAnyOldVersionFromEnvironment) GhHelper.DistroyRegistration();

                    status = GhHelper.AddRegistration() ? GrasshopperLinkStatus.Ok : GrasshopperLinkStatus.Failure;
                }
                else if (ixAdd == -1 && ixRemove != -1 && ixStatus == -1)
                {
                    status = GhHelper.DistroyRegistration() ? GrasshopperLinkStatus.Ok : GrasshopperLinkStatus.Failure;
                }
                else if (ixAdd == -1 && ixRemove == -1 && ixStatus != -1)
                {
                    status = GhHelper.IsRegistered ? GrasshopperLinkStatus.Linked : GrasshopperLinkStatus.UnLinked;
                }
                else
                {
                    GhHelper.DistroyRegistration();

                    if (GhHelper.AddRegistration())
                    {
                        MessageBox.Show(
                            "If all instances of Rhino are closed, this utility has registered the new Weaverbird version for Grasshopper 0.9.",
                            "Grasshopper External Registration/Deregistration Tool",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.ServiceNotification, false);
                        status = GrasshopperLinkStatus.Ok;
                    }
                    else
                    {
                        MessageBox.Show(
                            "Sorry, it was impossible to register the new Weaverbird version for Grasshopper 0.9.",
                            "Grasshopper External Registration/Deregistration Tool",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.ServiceNotification, false);
                        status = GrasshopperLinkStatus.Failure;
                    }
                }
                if (param.Contains("verbose"))
                    MessageBox.Show(string.Format("Returning: {0} ({1})", status.ToString(), ((int)status).ToString()), "Return status");
                return (int)status;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Wb GhRegistrator Error");
                return 1; 
            }
        }

        private static void CheckAndRemove(string location)
        {
            try
            {
                if (System.IO.File.Exists(location))
                {
                    bool remove = true;
                    try
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.ReflectionOnlyLoad(System.IO.File.ReadAllBytes(location));
                        remove =
                           asm.GetName().Version != System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    }
                    catch { }
                    if (remove) System.IO.File.Delete(location);
                }
            }
            catch
            {
                MessageBox.Show(
                    "The file'" + Environment.NewLine + Environment.NewLine + location + Environment.NewLine +
                    "' is old and you might need to delete it manually.", "Weaverbird partial old istallation error");
            }
        }

        private static void ManuallyRemoveOldFiles(string path, params string[] files)
        {
            try
            {
                if (System.IO.Directory.Exists(path))
                {
                    for (int q = 0; q < files.Length; q++)
                    {
                        string location = Path.Combine(path, files[q]);
                        EntryPoint.CheckAndRemove(location);
                    }
                }
            }
            catch
            { }

        }

        private static void RemoveHideousFiles()
        {
            string[] files = new string[] 
            {
#if DEBUG
                "Wb-Weaverbird.gha",
#else
                "Weaverbird.gha",
#endif
                "WeaverbirdBreak.gha",
                "WeaverbirdBreakCommon.gha",
                "WeaverCommonSupport.dll",
                "WeaverbirdBeak-wb0.3.gha",
                "WeaverbirdBeakwb0.3.gha"
            };
            
            ManuallyRemoveOldFiles(SystemProperties.GrasshopperInternalLibrariesFolder, files);
            ManuallyRemoveOldFiles(SystemProperties.GrasshopperExternalLibrariesFolder, files);

            ManuallyRemoveOldFiles(SystemProperties.RhinoProgramFilesPlugins,
#if DEBUG                
                "Wb-Weaverbird.rhp"    
#else
                "Weaverbird.rhp" 
#endif
                );

        }
    }

    internal static class SystemProperties
    {
        public static string GrasshopperExternalLibrariesFolder
        {
            get
            {
                return Path.Combine(GrasshopperSettingsFolder, "Libraries");
            }
        }

        static string ProgramFilesx86 {
            get {
                if ( 8 == IntPtr.Size
                    || (! String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
                {
                    return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }

                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }

        public static string GrasshopperInternalLibrariesFolder
        {
            get
            {
                return PathHelper.Combine(RhinoProgramFilesPlugins, "Grasshopper", "Components");
            }
        }

        public static string GrasshopperSettingsFile { get { return Path.Combine(GrasshopperSettingsFolder, "grasshopper_kernel.xml"); } }

        public static string GrasshopperSettingsFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Grasshopper");
            }
        }

        internal static string FolderInstall
        {
            get
            {
                // We assume the directory of this executable to be the one were the plug-in lives,
                // if the .rhp file is found next to it.
                var asm = System.Reflection.Assembly.GetExecutingAssembly();
                var currentDir = Path.GetDirectoryName(asm.Location);
                if (File.Exists(Path.Combine(currentDir, "Weaverbird.rhp")))
                    return currentDir;

                return Path.Combine(ProgramFilesx86, "Weaverbird");
            }
        }

        public static string RhinoProgramFilesPlugins
        {
            get
            {
                return PathHelper.Combine(ProgramFilesx86, "Rhinoceros 4.0", "Plug-ins");
            }
        }

        private static string UserFiles
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }
    }

    public enum GrasshopperLinkStatus : int
    {
        Ok = 0x0,
        Failure = 0x1,
        Linked = 0x2,
        UnLinked = 0x3
    }
}
