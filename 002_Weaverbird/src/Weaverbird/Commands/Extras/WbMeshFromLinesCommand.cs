/*
 * Builds a mesh from at least three line selections by keeping each selected curve's end points as
 * a LineCurve. The lines are passed to WbWeaveBack with the document's absolute tolerance, and any
 * resulting mesh is added to the document and every view is redrawn. Runs with more than 100 lines
 * are timed, and the time is reported on the command line.
 */
using System;
using System.Diagnostics;
using System.Linq;
using RMA.OpenNURBS;
using RMA.Rhino;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Threading;

namespace Weaverbird.Commands.Extras
{
    public class WbMeshFromLinesCommand : WbCommandBase
    {
        public WbMeshFromLinesCommand():base()
        {
        }

        public override Guid CommandUUID()
        {
            return new Guid("{3EA9E8BA-C405-8343-3F10-9F9050A75661}");
        }

        internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
        {
            LineCurve[] all_curves;
            using (LinearCurveFilter go = new LinearCurveFilter())
            {
                go.SetCommandPrompt("Please select lines");
                go.AcceptNothing(false);
                go.ClearCommandOptions();
                go.EnableGroupSelect(true);
                go.EnablePreSelect(true);
                go.EnablePostSelect(true);
                go.EnableClearObjectsOnEntry(false);
                go.EnableDeselectAllBeforePostSelect(false);
                go.EnableUnselectObjectsOnExit(true);
                go.EnableHighlight(true);

                // The minimum is 3 and 0 sets no upper limit. The count is checked again below
                // because a result other than an object selection can still occur.
                IRhinoGet.result getResult = go.GetObjects(3, 0);

                int count = go.ObjectCount();
                if ((getResult == IRhinoGet.result.@object) && (count >= 3))
                {
                    all_curves = new LineCurve[count];
                    for (int i = 0; i < count; i++)
                    {
                        MRhinoObjRef obj_ref = go.Object(i);
                        IOnCurve curv = obj_ref.Curve();

                        // Only the start and end points are kept, so each selection becomes a
                        // straight segment between them.
                        LineCurve l = new LineCurve(DotNetSdkSupport.Support.Import(curv.PointAtStart()),
                                                    DotNetSdkSupport.Support.Import(curv.PointAtEnd()));
                        all_curves[i] = l;
                    }
                }
                else
                {
                    Experience.WbPrompt.Comment("You need at least three lines.");
                    return IRhinoCommand.result.cancel;
                }
            }

            Stopwatch watch = null;
            // Small selections are not timed, so the stopwatch stays null and no time is printed.
            if (all_curves.Length > 100)
            {
                watch = Stopwatch.StartNew();
            }
            // The document's absolute tolerance is passed in alongside the curves and the factory.
            var mesh = WbStatic.WbWeaveBack<OnMeshBaker, LineCurve>(all_curves, 4, OnBakerFactory.Instance,
             ThreadPolice.HappyOne, context.m_doc.AbsoluteTolerance());
            if (watch != null)
            {
                Experience.WbPrompt.Comment(string.Format("It took {0} milliseconds", watch.ElapsedMilliseconds.ToString()));
            }
            // A null result means no mesh could be woven from the curves, and the command reports
            // that nothing was made.
            if (mesh != null)
            {
                mesh.AddInDoc(context.m_doc, null);
                Experience.WbApplication.RedrawAllDocuments();
                return IRhinoCommand.result.success;
            }
            else
            {
                return
                    Experience.WbPrompt.Nothing("No mesh constructed from these curves.");
            }
        }
    }
}
