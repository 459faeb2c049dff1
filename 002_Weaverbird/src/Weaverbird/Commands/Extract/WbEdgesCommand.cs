/*
 * Extracts the edges of selected mesh objects and adds them to the Rhino document as line curves.
 * ExecuteCommand first runs a selection loop in which the user can flip the shared Replace
 * setting. It then wraps each picked mesh, asks WbStatic.WbEdges for its edges as OnLine values
 * and adds one curve per edge, deleting the source mesh when Replace is on. The number of meshes
 * whose extraction returned null decides which of three final messages is returned.
 */
using System;
using System.Resources;
using RMA.OpenNURBS;
using RMA.Rhino;
using System.Windows.Forms;
using Weaverbird.AbstractSupport;
using Weaverbird.Commands.Analysis;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Wesh = Weaverbird.Geometry.IWeshes.Wesh;
using WbLog = Weaverbird.Experience.WbLog;
using Weaverbird.Properties;

namespace Weaverbird.Commands.Extract {
	public sealed class WbEdgesCommand : WbCommandBase {
	    public WbEdgesCommand() {
		}
        public override Guid CommandUUID()
        {
            return new Guid("{4181b527-5acb-4c20-82f4-246cda18105e}");
        }

        internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
        {
            MRhinoGetObject go = new MRhinoGetObject();
            go.SetCommandPrompt("Please select meshes to extract the edges from");
            go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);

            // Loops until Rhino returns a selection or nothing; picking an option only changes a
            // setting and prompts again, while cancel leaves the method.
            while (true)
            {
                // Options are cleared and added again on each pass so the Replace toggle shows the
                // value just flipped in PluginSettings.
                go.ClearCommandOptions();                          
                int replaceOption = go.AddCommandOptionToggle(
                    new MRhinoCommandOptionName("Replace"),
                    new MRhinoCommandOptionValue("No"),
                    new MRhinoCommandOptionValue("Yes"),
                    PluginSettings.Instance.Replace);                             
                // These calls keep the objects already picked when the prompt is shown again after
                // an option click.
                go.EnableClearObjectsOnEntry(false);              
                go.EnableDeselectAllBeforePostSelect(false);      

                // A minimum of one and a maximum of zero, which Rhino reads as no upper limit.
                IRhinoGet.result res = go.GetObjects(1, 0); //get objects with at least one object selected
                if (res == IRhinoGet.result.@object || res == IRhinoGet.result.nothing)
                    break;

                if (res == IRhinoGet.result.option)
                {
                    // Replace is the only option here; flipping it in PluginSettings also carries
                    // over to later runs.
                    if (go.Option().m_option_index == replaceOption)
                        PluginSettings.Instance.Replace = !PluginSettings.Instance.Replace;
                }
                else if (res == IRhinoGet.result.cancel || go.CommandResult() != IRhinoCommand.result.success)
                {
                    return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");
                }
                else
                {
                    // Any other result is logged as a note and the loop prompts again.
                    WbLog.Instance.Add(new WbLog.LogEntry("Bad behaviour in wbEdgesCommand",
                                                   "An unknown result from Rhino was received",
                                                   LogLevel.Note, LogTarget.EveryOne));
                }
            }                                                      

            // This is also reached after a nothing result, so the command result is checked again
            // before any object is read.
            if (go.CommandResult() != IRhinoCommand.result.success)
                return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");


            int failed = 0;
            for (int i = 0; i < go.ObjectCount(); i++)
            {
                MRhinoObjRef rs = go.Object(i);
                IOnMesh argMesh = rs.Mesh();
                if (rs!=null&&argMesh!=null)
                {
                    // A null array from WbEdges is the only case counted in failed; a reference
                    // without a mesh gets a comment but is not counted.
                    OnLine[] output = WbStatic.WbEdges<OnLine>(Support.WrapMeshGeometry(argMesh), OnFactory.Instance);
                    if (output == null)
                        failed++;
                    else
                    {
                        // The source mesh is deleted before its edges are added, so with Replace
                        // on each successful mesh is swapped for its lines.
                        if (PluginSettings.Instance.Replace) {
                            context.m_doc.DeleteObject(rs);
                        }
                        foreach (OnLine edge in output)
                        {
                            context.m_doc.AddCurveObject(edge);
                        }
                        WbPrompt.Comment(PluginSettings.Instance.Replace ? "Replaced " : "Added ",
                                       "one element with ", output.Length.ToString(), " lines.");
                        context.m_doc.Redraw();
                    }
                }
                else
                {
                    WbPrompt.Comment("Cannot extract one mesh");
                }
            }

            // For example, three meshes with one null result give failed = 1, which is below 3, so
            // the second branch reports 2 meshes and that one mesh failed; failed equal to the
            // count falls through to Failure.
            if (failed == 0)
                return WbPrompt.GoodResult(EnglishCommandName() + (PluginSettings.Instance.Replace ? " replaced" : " added") +
                                         " a total of " + (go.ObjectCount() == 1 ? "one element made of lines."
                                         : go.ObjectCount() + " sets of elements made of lines."));
            else if (failed < go.ObjectCount())
                return WbPrompt.GoodResult(EnglishCommandName(),
                                         (PluginSettings.Instance.Replace ? "replaced " : "added "),
                                         (go.ObjectCount() - failed == 1 ? "bunch of lines."
                                         : (go.ObjectCount() - failed) + " meshes. " +
                                         (failed == 1 ? "One mesh " : failed + " meshes ") + "failed to extract"));
            else
                return WbPrompt.Failure("The wbEdgesCommand operation failed");
        }
    }
}
