/*
 * Integrates Weaverbird into Rhino as a utility plug-in. On load it sends prompt output to both
 * the standard console and Rhino's console, reads the host's name and version, logs a welcome, and
 * registers the document and host application. It then runs a first-run check keyed on the stored
 * version string. Load returns 1 on success and -1 if any step outside that check throws. On
 * unload it saves plugin settings and swallows any failure, including a failure to log it. The
 * attribute class supplies the metadata Rhino shows for the plug-in, with update and home links
 * taken from system properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;

using Weaverbird.Experience;
using Weaverbird.Properties;
using Weaverbird.RhinoIntegration;
using Weaverbird.Numbers;
using Weaverbird.Threading;
using Weaverbird.DotNetSdkSupport;

namespace Weaverbird.PlugIn
{
    public class WeaverbirdPlugIn : RMA.Rhino.MRhinoUtilityPlugIn
    {
        public WeaverbirdPlugIn()
        {
        }

        public override void AddPagesToOptionsDialog(IWin32Window hwndParent, List<RMA.UI.MRhinoOptionsDialogPage> pages)
        {
            try
            {
                // An exception while building the options page is logged rather than thrown, so
                // Rhino still opens its options dialog, only without this page.
                pages.Add(new OptionsPage());
            }
            catch (Exception ex)
            {
                WbLog.Instance.Add(ex);
            }
        }

        public override bool AddToPlugInHelpMenu()
        {
            return true;
        }

        public override bool OnDisplayPlugInHelp(IWin32Window hWnd)
        {
            try
            {
                WbLog.Instance.Add("Help displayed", "from Rhino menu");
                // Process.Start hands the home address to the system's default handler; if that
                // throws, the error is logged and false tells Rhino that help was not shown.
                Process.Start(WbSystemProperties.WebHome);
                return true;
            }
            catch (Exception ex1)
            {
                WbLog.Instance.Add(new ApplicationException("Rhino cannot add Weaverbird to the Help menu", ex1));
                return false;
            }
        }

        public override int OnLoadPlugIn()
#pragma warning disable
        {
            try
            {
                // Both writers are added first so that prompt comments made later during loading,
                // such as the first-run welcome, reach both outputs.
                WbPrompt.AddConsole(Console.Out);
                WbPrompt.AddConsole(RhinoConsoleWriter.Instance);
                
                string rhinoServerName;
                string rhinoApplicationName;
                string rhinoShortVersionString;
                string rhinoVersionString;
                ApplicationInfo.ReadAppInfo(false,
                    out rhinoServerName,
                    out rhinoApplicationName,
                    out rhinoShortVersionString,
                    out rhinoVersionString);
                
                WbLog.Instance.Add(
                    "Welcome",
                    string.Format("{0} {1} is loading Weaverbird. Weaverbird is a mesh topological modeler.",
                        rhinoShortVersionString,
                        rhinoVersionString));

                // The document is registered under this plug-in's own ID, the same value PlugInID
                // returns.
                WbApplication.AddDocument(PlugInID(), OnDocument.Instance);
                WbApplication.RegisterUsingApplication(
                    rhinoServerName,
                    rhinoApplicationName,
                    rhinoShortVersionString,
                    rhinoVersionString);

                // This nested try keeps a failed first-run setup from failing the whole load: the
                // error is shown, but 1 is still returned.
                try
                {
                    // statefull stuff loading: the first time Weaverbird loads wants to set something up
                    WeaverbirdPlugIn.RunFirstRunCheck();
                }
                catch (Exception e)
                {
                    MessageBox.Show("Wb Loading Error: " + e.GetType().Name, e.ToString() + "\n");
                }

                return 1;
            }
            catch (Exception e)
            {
                MessageBox.Show("Wb Loading Error: " + e.GetType().Name, e.ToString() + "\n");
                return -1;
            }
        }
#pragma warning restore

        public override void OnUnloadPlugIn()
        {
            try
            {
                PluginSettings.Instance.Save();
            }
            catch (Exception exception1)
            {
                // Logging has its own guard, so nothing thrown during unload reaches Rhino.
                try
                {
                    WbLog.Instance.Add(exception1);
                }
                catch
                {
                }
            }
        }

        public override Guid PlugInID()
        {
            return new Guid("{CA11E6CA-6160-4322-B4D7-E5019C002AD9}");
        }

        public override RMA.Rhino.IRhinoPlugIn.plugin_load_time PlugInLoadTime()
        {
            // Rhino loads the plug-in only when one of its features is first needed, not at
            // startup.
            return RMA.Rhino.IRhinoPlugIn.plugin_load_time.load_plugin_when_needed;
        }

        public override string PlugInName()
        {
            return "Weaverbird";
        }

        public override string PlugInVersion()
        {
            // The reported version is read from the executing assembly's metadata.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        
        #region "main methods"
        internal static void ShowFirstRunWelcome()
        {
            WbLog.Instance.Add(
                "First Execution",
                "Weaverbird is preparing for the first execution...");
            WbPrompt.Comment("Welcome to the new Weaverbird\n");

            ToolbarFileManager.Instance.RemoveWeaverbirdToolbars();
            ToolbarFileManager.Instance.LoadToolbar();

            // Storing the current version is what stops RunFirstRunCheck from repeating this setup
            // on later loads, once the settings are saved below.
            CoreSettings.Default.LastExecutionVersion = WbSystemProperties.WbVersion.ToString();

            CoreSettings.Default.Save();
            PluginSettings.Instance.Save();
        }

        internal static void RunFirstRunCheck()
        {
            // runs the first-execution setup when the version changed
            if (CoreSettings.Default.LastExecutionVersion != WbSystemProperties.WbVersion.ToString())
            {
                // The strings are compared only for equality, so an older stored version triggers
                // setup just as a newer one does.
                WeaverbirdPlugIn.ShowFirstRunWelcome();
            }
        }
        #endregion
    }

    public class WeaverbirdPlugInAttribute : RMA.Rhino.MRhinoPlugInAttributes
    {
        public WeaverbirdPlugInAttribute()
        {
        }

        public override string Address()
        {
            return "Via Esempio 1 - 00000 Sample Town";
        }

        public override string Country()
        {
            return "Italy";
        }

        public override string Email()
        {
            return @"info@studio.example";
        }

        public override string Fax()
        {
            return "-";
        }

        public override string Organization()
        {
            return @"Sample Design Studio (2008-2010), Sample Consulting (2011)";
        }

        public override string Phone()
        {
            return "+39 000 000 0000";
        }

        public override string UpdateURL()
        {
            // Update and website links come from WbSystemProperties, so they are changed there
            // rather than here.
            return WbSystemProperties.WebUpdateUrl;
        }

        public override string Website()
        {
            return WbSystemProperties.WebHome;
        }
    }

}
