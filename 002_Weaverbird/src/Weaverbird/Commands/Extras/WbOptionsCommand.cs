/*
 * Runs a command-line menu of advanced settings and tools, re-prompting until the user cancels or
 * an action ends it. Setting options such as colors, timeout and workers write into CoreSettings
 * and loop again. Report, updates, memory clearing and import or export either leave the loop or
 * return directly. PluginSettings are saved after the loop, so paths that return directly skip
 * that final save.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using Weaverbird.Experience;
using Weaverbird.Experience.Report;
using Weaverbird.Experience.Updater;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.PlugIn;
using Weaverbird.Properties;
using SD = System.Drawing;
using System.Windows.Forms;
using RMA.OpenNURBS;
using RMA.Rhino;
using System.Resources;
using System.Collections.Generic;
using Weaverbird.Threading;
using Weaverbird.DotNetSdkSupport;
namespace Weaverbird.Commands.Extras
{
    public sealed class WbOptionsCommand : WbCommandBase
    {
        
        public WbOptionsCommand():base(true,false)
        {
        }

        public override Guid CommandUUID()
        {
            return new Guid("{13fdb2e8-a446-4853-89d7-1f27ad48de35}");
        }
        internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
        {
            MRhinoGetOption modGetOption = new MRhinoGetOption();
               // Introduce menu
            modGetOption.SetCommandPrompt("Advanced Weaverbird:");
            // The options are rebuilt on each pass so the list and number defaults show the values
            // stored in the previous pass. It also refreshes the indices compared below.
            while (true)
            {
                modGetOption.ClearCommandOptions();
                MRhinoCommandOptionValue onValue = new MRhinoCommandOptionValue("On");
                int indexReport = modGetOption.AddCommandOption(new MRhinoCommandOptionName("Report"));
                int indexThreadHandling = modGetOption.AddCommandOptionList(new MRhinoCommandOptionName("Workers"), GetOptionValues<EThreadSettings>(), CoreSettings.Default.ThreadMode);
                int indexColors = modGetOption.AddCommandOptionList(new MRhinoCommandOptionName("Colors"), GetOptionValues<EColorScheme>(), CoreSettings.Default.ColorScheme);
                // The timeout accepts -1 through 120000 milliseconds, and the prompt shows the
                // current value.
                int indexTimeout = modGetOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Timeout"), new MRhinoGet.DoubleOption(CoreSettings.Default.ThreadTimeout), "Milliseconds for the timeout, or -1 for infinite <" + CoreSettings.Default.ThreadTimeout + ">", true, -1, 120000);
                int indexOn = modGetOption.AddCommandOption(new MRhinoCommandOptionName("ForceUpdates"), onValue, true);
                int indexClear = modGetOption.AddCommandOption(new MRhinoCommandOptionName("ClearMemory"), onValue, true);
                int indexWelcome = modGetOption.AddCommandOption(new MRhinoCommandOptionName("FirstWelcome"), onValue, true);
                int indexImport = modGetOption.AddCommandOption(new MRhinoCommandOptionName("Import"), onValue, true);
                int indexExport = modGetOption.AddCommandOption(new MRhinoCommandOptionName("Export"), onValue, true);

                IRhinoGet.result getResult = modGetOption.GetString();
                // These results leave the loop and reach the final save. Any other non-option
                // result, such as typed text, just prompts again.
                if (getResult == IRhinoGet.result.cancel || getResult == IRhinoGet.result.no_result || getResult == IRhinoGet.result.nothing)
                {
                    break;
                }
                if (getResult != IRhinoGet.result.option)
                {
                    continue;
                }

                int optionIndex = modGetOption.Option().m_option_index;
                // Report: a cancel shows the log window and leaves. A missing mesh also leaves.
                // Otherwise the report dialog is shown modally and the loop ends once it closes.
                if (optionIndex == indexReport)
                {
                    MRhinoGetObject selector = new MRhinoGetObject();
                    selector.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
                    selector.SetCommandPrompt("Please select one mesh");
                    selector.GetObjects(1, 1);
                    if (selector.GetResult() == IRhinoGet.result.cancel)
                    {
                        try
                        {
                            WbLog.Instance.ShowWindowAnyCase();
                        }
                        catch (Exception ex)
                        {
                            WbLog.Instance.Add(ex);
                        }
                        break;
                    }

                    MRhinoObjRef obj = selector.Object(0);
                    IOnMesh reference = obj.Mesh();
                    if (reference == null)
                    {
                        break;
                    }
                    Storage.Document document = new Storage.Document(new OnMeshWesh(reference));
                    WbReportForm report = new WbReportForm(document, null);
                    report.ShowDialog();
                    break;
                }
                else if (optionIndex == indexColors)
                {
                    // The list position is stored as an int, and the comment casts it back to the
                    // enum to print its name.
                    Weaverbird.Properties.CoreSettings.Default.ColorScheme =
                        modGetOption.Option().m_list_option_current;
                    WbPrompt.Comment("New value of color mode is " + (EColorScheme) Weaverbird.Properties.CoreSettings.Default.ColorScheme);

                }
                else if (optionIndex == indexTimeout)
                {
                    // The cast truncates fractional input, so 1500.7 becomes 1500.
                    Weaverbird.Properties.CoreSettings.Default.ThreadTimeout =
                        (int) modGetOption.Option().m_number_option_value;
                    WbPrompt.Comment("New value for threaded timeout is " +
                                     Weaverbird.Properties.CoreSettings.Default.ThreadTimeout);
                }
                else if (optionIndex == indexOn)
                {
                    WbPrompt.Comment("Forcing updates now...");
                    UpdaterMachine.ForcedUpdateProcess();
                    break;
                }
                else if (optionIndex == indexThreadHandling)
                {
                    // Any choice other than the first entry asks for confirmation. Use_Auto stores
                    // 0 and shows the menu again, and Continue falls through to store the chosen
                    // entry. Any other result leaves the loop.
                    if (modGetOption.Option().m_list_option_current != 0)
                    {
                        MRhinoGetOption gO2 = new MRhinoGetOption();
                        gO2.SetCommandPrompt("The Index mode is incompatible with Grasshopper. Auto finds the best method for your system.");
                        gO2.AddCommandOption(new MRhinoCommandOptionName("Continue"));
                        int useAuto = gO2.AddCommandOption(new MRhinoCommandOptionName("Use_Auto"));
                        var i = gO2.GetOption();
                        if (i != IRhinoGet.result.option)
                        {
                            break;
                        }
                        int opt = gO2.Option().m_option_index;
                        if (opt == useAuto)
                        {
                            Weaverbird.Properties.CoreSettings.Default.ThreadMode = 0;
                            continue;
                        }
                    }
                    // Option() here still refers to the outer prompt's selection, since the
                    // confirmation used a separate getter.
                    Weaverbird.Properties.CoreSettings.Default.ThreadMode =
                        modGetOption.Option().m_list_option_current;
                    WbPrompt.Comment("New value of thread mode is " +
                                     (EThreadSettings)
                                     Weaverbird.Properties.CoreSettings.Default.ThreadMode);
                }
                else if (optionIndex == indexWelcome)
                {
                    RhUtil.RhinoApp().ClearCommandHistoryWindowText();
                    WeaverbirdPlugIn.ShowFirstRunWelcome();
                }
                else if (optionIndex == indexClear)
                {
                    WbPrompt.Comment("Preparing to clear memory...");
                    // Settings are reset and saved, and undo, redo and the clipboard are cleared.
                    // A second collection after waiting for finalizers reclaims objects that
                    // finalizers released.
                    PluginSettings.Instance.Reset();
                    PluginSettings.Instance.Save();
                    RhUtil.RhinoApp().ActiveDoc().ClearUndoRecords();
                    RhUtil.RhinoApp().ActiveDoc().ClearRedoRecords();
                    Clipboard.Clear();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    WbPrompt.Comment("Cleared memory");
                    break;
                }
                else if (optionIndex == indexExport)
                {
                    // Export: a result of -1 from the save prompt ends the command with plain
                    // success and no message. The finally block disposes the getter on every path,
                    // including the break when the selection is not completed.
                    int resultQty = 0;
                    string path = null;
                    MRhinoGetObject go3 = new MRhinoGetObject();
                    try
                    {
                        go3.SetGeometryFilter(
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object |
                            IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object
                            | IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object);
                        go3.SetCommandPrompt("Please select objects to export");
                        var r = go3.GetObjects(1, 0);
                        if (r != IRhinoGet.result.@object)
                        {
                            break;
                        }
                        IEnumerable<IGeometry> internalIGeometries = Support.Wrap(go3);
                        resultQty = Storage.Document.PromptSaveAs(internalIGeometries, "Weaverbird export",
                                                           ref path);

                        if (resultQty != -1)
                        {
                            return
                                WbPrompt.GoodResult("Export successful. ",
                                                    resultQty.ToString() + " elements exported in " + path);
                        }
                        else
                        {
                            return
                                IRhinoCommand.result.success;
                        }
                    }
                    finally
                    {
                        if (go3 != null)
                        {
                            go3.Dispose();
                        }
                    }
                }
                else if (optionIndex == indexImport)
                {
                    // Import: -1 means cancelled and 0 means nothing was read. A result of 1 names
                    // the single file, while larger counts list all the names.
                    int resultQty = Storage.Document.PromptOpenFileAndInsert(OnDocument.Instance, OnDocument.Instance, out string[] names);
                    OnDocument.Instance.UpdateView();
                    if (resultQty == -1)
                    {
                        return
                            WbPrompt.Nothing("Import cancelled.");
                    }
                    else if (resultQty == 0)
                    {
                        return WbPrompt.Nothing("No import was successful from the specified files.");
                    }
                    else if (resultQty == 1)
                    {
                        return
                            WbPrompt.GoodResult(
                                "Imported successfully \"" + names[0] + "\"");
                    }
                    else
                    {
                        return
                            WbPrompt.GoodResult(
                                string.Format("{0} files were imported.", resultQty.ToString()), names);
                    }
                }
                else
                {
                    // An unmatched index is logged as a developer warning, and the menu is shown
                    // again.
                    WbLog.Instance.Add(
                        new WbLog.LogEntry("Bad behaviour in " + EnglishCommandName(), "An unknown result from Rhino was received", LogLevel.Warning, LogTarget.Developer));
                }
            }
            // Reached only through a break, so settings changed by the loop are persisted here.
            PluginSettings.Instance.Save();
            return IRhinoCommand.result.success;

        }
	
    }
}
