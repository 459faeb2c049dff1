/*
 * Collects the borders that WbStatic.WbNakedBorders finds in the source mesh and adds each one to
 * the Rhino document as a polyline curve. BakeMesh rejects any smoothing request, obtains the
 * border point lists and wraps them in PLBakeable. PLBakeable converts each list to an OnPolyline
 * when it is added. The level is capped at 1, and replacing deletes the source object before the
 * curves are added.
 */
using System;
using System.Collections.Generic;
using RMA.Rhino;
using Weaverbird.DotNetSdkSupport;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Computation;
using Weaverbird.Threading;
namespace Weaverbird.Commands.Subd
{
	public class WbNakedBorder : WeshBasedCommandBase
	{

        public WbNakedBorder() : base(false) { }
        protected override int MaximumAbsoluteSubDLevel
        {
            get
            {
                return 1;
            }
        }
        public override Guid CommandUUID() { return new Guid("{4D62E541-8443-D43D-8444-D7762E62E512}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // Borders are copied as they are, so any smoothing mode other than Undefined is rejected.
            if (sorftenNakedEdge != ENakedEdge.Undefined)
            {
                throw new ArgumentException("DupBorder cannot make edges smooth");
            }
            IList<PointArray<Wb3fPoint>> borders;
            // The second output, one index array per border, is discarded; only the point lists
            // are kept.
            borders = WbStatic.WbNakedBorders(source, out IList<int[]> _);
            return new PLBakeable(borders);
        }

        /// <summary>
        /// Wraps the border list so the base command can add or replace it the same way as any
        /// other result.
        /// </summary>
        private class PLBakeable : IOnBakeable
        {
            IList<PointArray<Wb3fPoint>> pls;

            public PLBakeable(IList<PointArray<Wb3fPoint>> pls)
            {
                if (pls == null)
                {
                    throw new ArgumentNullException("pls");
                }
                this.pls = pls;
            }
            public IRhinoObject[] AddInDoc(MRhinoDoc doc, RMA.OpenNURBS.IOn3dmObjectAttributes attr)
            {
                // One slot per polyline, in list order; an empty border list gives an empty array
                // and adds nothing.
                IRhinoObject[] showBack = new IRhinoObject[this.pls.Count];
                for (int i = 0; i < this.pls.Count; i++)
                {
                    OnPolyline onNp = Support.Export(this.pls[i]);
                    // With null attributes the document's defaults are used; ReplaceInDoc relies
                    // on this by passing null.
                    if (attr == null)
                    {
                        showBack[i] = doc.AddCurveObject(onNp);
                    }
                    else
                    {
                        showBack[i] = doc.AddCurveObject(onNp, attr);
                    }
                }
                return showBack;
            }
            public IRhinoObject[] ReplaceInDoc(IRhinoObjRef refer, MRhinoDoc doc)
            {
                // The source is deleted first; if deletion fails an exception is thrown and no
                // curves are added.
                if (!doc.DeleteObject(refer, true, true))
                {
                    throw new ApplicationException("Cannot remove an object");
                }
                return AddInDoc(doc, null);
            }
        }
    }
}
