/*
 * Extracts the vertices of selected meshes and adds each one to the document as a point object.
 * The selection loop offers two toggles, Replace and AutoWeld, both stored in PluginSettings, so
 * they persist between runs. WbStatic.WbVertices receives the wrapped mesh, the AutoWeld flag and
 * a factory for On3dPoint values. A null result counts as a failed mesh. With Replace on, the
 * source mesh is deleted before its points are added, and the failure count picks the final
 * message.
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

namespace Weaverbird.Commands.Extract
{
    public sealed class WbVerticesCommand : WbCommandBase
    {
        public WbVerticesCommand() { }
        public override Guid CommandUUID()
        {
            return new Guid("{3EA9E841-721C-372D-C3E7-1D3CB7CD003E}");
        }

        internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
        {
            MRhinoGetObject go = new MRhinoGetObject();
            go.SetCommandPrompt("Please select meshes to extract the vertices from");
            go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);

            // The loop ends only on a selection or nothing; option clicks update settings and
            // prompt again, and cancel returns a failure.
            while (true)
            {
                // Both toggles are rebuilt each pass so they show the values just changed, and
                // their indices are read again for the comparisons below.
                go.ClearCommandOptions();
                int replaceOption = go.AddCommandOptionToggle(
                    new MRhinoCommandOptionName("Replace"),
                    new MRhinoCommandOptionValue("No"),
                    new MRhinoCommandOptionValue("Yes"),
                    PluginSettings.Instance.Replace);
                // The AutoWeld toggle feeds straight into WbVertices and changes which point set
                // is returned for a mesh.
                int autoWeldID = go.AddCommandOptionToggle(
                new MRhinoCommandOptionName("AutoWeld"),
                new MRhinoCommandOptionValue("No"),
                new MRhinoCommandOptionValue("Yes"),
                PluginSettings.Instance.VerticesAutoWeld);
                // These keep the objects already selected when the prompt is re-entered after a
                // toggle.
                go.EnableClearObjectsOnEntry(false);
                go.EnableDeselectAllBeforePostSelect(false);

                IRhinoGet.result res = go.GetObjects(1, 0); //get objects with at least one object selected
                if (res == IRhinoGet.result.@object || res == IRhinoGet.result.nothing)
                    break;

                if (res == IRhinoGet.result.option)
                {
                    // The option index is matched against the two toggle indices; an index
                    // matching neither throws an ApplicationException.
                    if (go.Option().m_option_index == replaceOption)
                        PluginSettings.Instance.Replace = !PluginSettings.Instance.Replace;
                    else if (go.Option().m_option_index == autoWeldID)
                        PluginSettings.Instance.VerticesAutoWeld = !PluginSettings.Instance.VerticesAutoWeld;
                    else
                        throw new ApplicationException("Expecting other results.");
                }
                else if (res == IRhinoGet.result.cancel || go.CommandResult() != IRhinoCommand.result.success)
                {
                    return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");
                }
                else
                {
                    // Other results are logged as a note, and the prompt repeats.
                    WbLog.Instance.Add(new WbLog.LogEntry("Bad behaviour in WbVerticesCommand",
                                                   "An unknown result from Rhino was received",
                                                   LogLevel.Note, LogTarget.EveryOne));
                }
            }



            // A nothing result also leaves the loop, so the command result is checked before any
            // object is read.
            if (go.CommandResult() != IRhinoCommand.result.success)
                return WbPrompt.Failure(EnglishCommandName(), "no mesh selected");


            int failed = 0;
            for (int i = 0; i < go.ObjectCount(); i++)
            {
                MRhinoObjRef rs = go.Object(i);
                IOnMesh argMesh = rs.Mesh();
                if (rs != null && argMesh != null)
                {
                    // Only a null array from WbVertices counts as a failure; a reference with no
                    // mesh only produces a comment.
                    On3dPoint[] output = WbStatic.WbVertices<On3dPoint>(Support.WrapMeshGeometry(argMesh), PluginSettings.Instance.VerticesAutoWeld, OnFactory.Instance);
                    if (output == null)
                        failed++;
                    else
                    {
                        // Deleting before adding leaves only the extracted points in place of each
                        // successful mesh.
                        if (PluginSettings.Instance.Replace)
                        {
                            context.m_doc.DeleteObject(rs);
                        }
                        foreach (On3dPoint vertex in output)
                        {
                            // Each vertex becomes its own point object, so a mesh with n returned
                            // vertices adds n points.
                            context.m_doc.AddPointObject(vertex);
                        }
                        WbPrompt.Comment(PluginSettings.Instance.Replace ? "Replaced " : "Added ",
                                        "one bunch with ", output.Length.ToString(), " points.");
                        context.m_doc.Redraw();
                    }
                }
                else
                {
                    WbPrompt.Comment("Cannot extract one mesh");
                }
            }

            // For example, 5 meshes with failed = 1 report 4 meshes and that one mesh failed to
            // extract; failed = 5 reaches the Failure branch.
            if (failed == 0)
                return WbPrompt.GoodResult(EnglishCommandName(), (PluginSettings.Instance.Replace ? "replaced " : "added "),
                                          (go.ObjectCount() == 1 ? "one mesh."
                                          : go.ObjectCount() + " meshes."));
            else if (failed < go.ObjectCount())
                return WbPrompt.GoodResult(EnglishCommandName(), (PluginSettings.Instance.Replace ? "replaced " : "added "),
                                        (go.ObjectCount() - failed == 1 ? "one mesh."
                                        : (go.ObjectCount() - failed) + " meshes. " +
                                        (failed == 1 ? "One mesh " : failed + " meshes ") + "failed to extract"));
            else
                return WbPrompt.Failure("The wbWbVertices operation failed");
        }
    }
}
