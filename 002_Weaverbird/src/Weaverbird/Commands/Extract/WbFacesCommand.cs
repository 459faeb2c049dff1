/*
 * Turns each selected mesh into closed polylines, one per face, and adds them to the document as
 * curve objects. The selection loop lets the user flip the shared Replace setting before picking
 * meshes. WbStatic.WbFaces receives the wrapped mesh and a factory that builds OnPolyline values.
 * Meshes whose result holds no content are counted, and that count selects the final success or
 * failure message.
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
    public sealed class WbFacesCommand : WbCommandBase {
	    public WbFacesCommand() {}
	    public override Guid CommandUUID() {
			return new Guid("{4872b527-5acb-4c21-82f4-246cda18105d}");
		}

		internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context) {

			MRhinoGetObject go = new MRhinoGetObject();
			go.SetCommandPrompt("Please select meshes to extract the faces from");
			go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);

            // Repeats the prompt after each option click; only a selection, nothing or cancel ends
            // the loop.
            while (true)
            {
                // Rebuilding the options each pass lets the toggle show the current
                // PluginSettings.Replace value.
                go.ClearCommandOptions();
                int replaceOption = go.AddCommandOptionToggle(
                    new MRhinoCommandOptionName("Replace"),
                    new MRhinoCommandOptionValue("No"),
                    new MRhinoCommandOptionValue("Yes"),
                    PluginSettings.Instance.Replace);
                // These keep the current selection when the prompt is re-entered after an option
                // click.
                go.EnableClearObjectsOnEntry(false);
                go.EnableDeselectAllBeforePostSelect(false);

                IRhinoGet.result res = go.GetObjects(1, 0); //get objects with at least one object selected
                if (res == IRhinoGet.result.@object || res == IRhinoGet.result.nothing)
                    break;

                if (res == IRhinoGet.result.option)
                {
                    // A click on Replace inverts the persisted flag, so the choice also applies to
                    // later runs.
                    if (go.Option().m_option_index == replaceOption)
                        PluginSettings.Instance.Replace = !PluginSettings.Instance.Replace;
                }
                else if (res == IRhinoGet.result.cancel || go.CommandResult() != IRhinoCommand.result.success)
                {
                    return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");
                }
                else
                {
                    // Unexpected results are only logged, and the loop asks again.
                    WbLog.Instance.Add(new WbLog.LogEntry("Bad behaviour in wbFacesCommand",
                                                   "An unknown result from Rhino was received",
                                                   LogLevel.Note, LogTarget.EveryOne));
                }
            }

			// A nothing result also breaks the loop, so success is confirmed here before objects
			// are read.
			if (go.CommandResult() != IRhinoCommand.result.success)
				return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");


			int failed = 0;
            for (int i = 0; i < go.ObjectCount(); i++)
            {
                MRhinoObjRef rs = go.Object(i);
                IOnMesh argMesh = rs.Mesh();
                if (rs!=null && argMesh!=null)
                {
                    // WbFaces returns a wrapper whose Content holds the polylines; a null Content
                    // is the only case counted as a failed mesh.
                    OnPolyline[] output = WbStatic.WbFaces<OnPolyline>(Support.WrapMeshGeometry(argMesh), OnFactory.Instance).Content;

                    if (output == null)
                        failed++;
                    else
                    {
                        // With Replace on, the source mesh is removed first and then its face
                        // outlines are added.
                        if (PluginSettings.Instance.Replace)
                        {
                            context.m_doc.DeleteObject(rs);
                        }
                        foreach (OnPolyline edge in output)
                        {
                            context.m_doc.AddCurveObject(edge);
                        }
                        WbPrompt.Comment(PluginSettings.Instance.Replace ? "Replaced " : "Added ",
                                        "one bunch with ", output.Length.ToString(), " polylines.");
                        context.m_doc.Redraw();
                    }
                }
                else
                {
                    WbPrompt.Comment("Cannot extract one mesh");
                }

            }

			// For example, 4 meshes with failed = 0 report 4 meshes, while failed = 4 matches the
			// count and reaches Failure.
			if (failed == 0)
				return WbPrompt.GoodResult(EnglishCommandName(), (PluginSettings.Instance.Replace ? "replaced " : "added "),
										 ( go.ObjectCount() == 1 ? "one mesh."
										 : go.ObjectCount() + " meshes."));
            else if (failed < go.ObjectCount())
                return WbPrompt.GoodResult(EnglishCommandName(), (PluginSettings.Instance.Replace ? "replaced " : "added "),
                                        (go.ObjectCount() - failed == 1 ? "one mesh."
                                        : (go.ObjectCount() - failed) + " meshes. " +
                                        (failed == 1 ? "One mesh " : failed + " meshes ") + "failed to extract"));
            else
                return WbPrompt.Failure("The wbFacesCommand operation failed");
        }
    }
}
