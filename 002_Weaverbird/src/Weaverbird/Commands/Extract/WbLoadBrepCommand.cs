/*
 * Converts selected surfaces, polysurfaces and polyedges into meshes built from their vertices.
 * RunCommand runs the same option-and-select loop as the mesh commands, sharing the Replace
 * setting. Each brep is wrapped in a BrepWesh, then in a Wesh, and exported as an OnMesh. The new
 * mesh either replaces the source object or is added beside it. A
 * WbConsideredImplementationException marks one brep as failed without stopping the others, and a
 * single redraw follows the loop.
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
    /// <summary>
    /// Unlike the mesh extraction commands, this class derives from WbBrepCommandBase and overrides
    /// RunCommand instead of ExecuteCommand.
    /// </summary>
    public sealed class WbLoadBrepCommand : WbBrepCommandBase {
	    public WbLoadBrepCommand() {}
		public override Guid CommandUUID() {
			return new Guid("{4181b527-5acb-4c20-86f4-246cda381051}");
		}
		
		internal override IRhinoCommand.result RunCommand(IRhinoCommandContext context) {
			MRhinoGetObject go = new MRhinoGetObject();
			go.SetCommandPrompt("Please select polygonal polysurfaces to transform by vertex into meshes");
			// The filter flags are OR-combined, so any of the three geometry kinds can be picked
			// in one selection.
			go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
			                     | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object
			                     | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polyedge_object); 

            while (true)
            {
                go.ClearCommandOptions();
                int replaceOption = go.AddCommandOptionToggle(
                    new MRhinoCommandOptionName("Replace"),
                    new MRhinoCommandOptionValue("No"),
                    new MRhinoCommandOptionValue("Yes"),
                    PluginSettings.Instance.Replace);
                go.EnableClearObjectsOnEntry(false);
                go.EnableDeselectAllBeforePostSelect(false);

                // At least one object is required, with no upper limit.
                IRhinoGet.result res = go.GetObjects(1, 0); //get objects with at least one object selected

                if (res == IRhinoGet.result.@object || res == IRhinoGet.result.nothing)
                    break;

                if (res == IRhinoGet.result.option)
                {
                    // Replace is the only option, so a matching click flips the persisted flag and
                    // the prompt is shown again.
                    if (go.Option().m_option_index == replaceOption)
                        PluginSettings.Instance.Replace = !PluginSettings.Instance.Replace;
                }
                else if (res == IRhinoGet.result.cancel || go.CommandResult() != IRhinoCommand.result.success)
                {
                    return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");
                }
                else
                {
                    WbLog.Instance.Add(new WbLog.LogEntry("Bad behaviour in " +EnglishCommandName(),
                                                   "An unknown result from Rhino was received",
                                                   LogLevel.Note, LogTarget.EveryOne));
                }
            }


			// Also reached after a nothing result, so success is checked once more before reading
			// objects.
			if (go.CommandResult() != IRhinoCommand.result.success)
				return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");


			int failed = 0;
            for (int i = 0; i < go.ObjectCount(); i++)
            {
                MRhinoObjRef rs = go.Object(i);
                IOnBrep argBrep = rs.Brep();
                if (rs!=null && argBrep!=null)
                {
                    try
                    {
                        // The brep passes through BrepWesh and Wesh before Support.Export builds
                        // the Rhino mesh with Wb3fPoint vertices.
                        OnMesh output = Support.Export<Wb3fPoint>(new Wesh(new BrepWesh(argBrep)));
                        // ReplaceObject swaps the mesh into the existing object reference, while
                        // the else branch adds it as a new object.
                        if (PluginSettings.Instance.Replace)
                            context.m_doc.ReplaceObject(rs, output);
                        else
                            context.m_doc.AddMeshObject(output);
                    }
                    catch (WbConsideredImplementationException ex)
                    {
                        WbCommandBase.ReportError(ex);
                        failed++;
                    }
                }
                else
                {
                    // A reference without a brep only gets a comment and is not counted in failed.
                    WbPrompt.Comment("Cannot extract one brep");
                }
            }
            // The document is redrawn once, after all objects are processed.
            context.m_doc.Redraw();

            // For example, 3 breps with failed = 2 give 3 - 2 = 1, so the second branch reports a
            // single mesh.
            if (failed == 0)
                return WbPrompt.GoodResult(EnglishCommandName(), (PluginSettings.Instance.Replace ? "replaced " : "added "),
                                         (go.ObjectCount() == 1 ? "one mesh."
                                         : go.ObjectCount() + " meshes."));
            else if (failed < go.ObjectCount())
                return WbPrompt.GoodResult(EnglishCommandName(), (PluginSettings.Instance.Replace ? "replaced " : "added "),
                                        (go.ObjectCount() - failed == 1 ? " mesh."
                                        : (go.ObjectCount() - failed) + " meshes. " +
                                        (failed == 1 ? "One mesh " : failed + " meshes ") + "failed to extract"));
            else
                return WbPrompt.Failure("The wbLoadBrep operation failed");
        }
	}
}
