/*
 * Merges pairs of target curves wherever a comparison of two polyline groups reports a matching
 * pair of segments, and outputs the shortened list. The component reads the origin group O, its
 * tolerance, the result group R, its tolerance and the target curves T. O and R are wrapped as
 * polyline unions and passed to WbStatic.Difference, which fills four parallel index lists. For
 * each reported pair, the two T curves are trimmed at the points nearest the ends of the reported
 * R segments, joined, and stored in the first slot, and the second slot is set to null. Nulls are
 * removed at the end, so O, R and T must share one index order.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Numbers;

namespace WeaverbirdBeakCommon.Special
{
    public class DiscoverCoveringComponent : AWbComponent
    {
        public DiscoverCoveringComponent()
            : base("Discover Covering and Retrim", "wbDiscover", "Compares two groupings of faces, and tells which edges became covered. Then, merges the covered edges.\nCurves must be in the same order.", "Extract")
        {
        }

        /// <summary>
        /// Inputs are read in registration order, 0 to 4, and a missing input ends the solve with
        /// no output.
        /// </summary>
        protected override void SafeSolveInstance( IGH_DataAccess DA )
        {
            List<Curve> groupO = new List<Curve>();
            List<Curve> groupR = new List<Curve>();
            List<Curve> groupT = new List<Curve>();
            double tolerO = 0.0;
            double tolerR = 0.0;

            if (!DA.GetDataList(0, groupO)) return;
            if (!DA.GetData(1, ref tolerO)) return;
            if (!DA.GetDataList(2, groupR)) return;
            if (!DA.GetData(3, ref tolerR)) return;
            if (!DA.GetDataList(4, groupT)) return;

            // The null checks must run before the duplication below, which calls DuplicateCurve on
            // every element and would fail on a null one.
            if (groupO.Contains(null)) throw new Exception("O contains null elements and cannot be evaluated");
            if (groupR.Contains(null)) throw new Exception("R contains null elements and cannot be evaluated");
            if (groupT.Contains(null)) throw new Exception("T contains null elements and cannot be evaluated");

            // Each list then holds its own curve instances rather than the ones held by the input
            // parameters.
            groupO = groupO.ConvertAll(curve => curve.DuplicateCurve());
            groupR = groupR.ConvertAll(curve => curve.DuplicateCurve());
            groupT = groupT.ConvertAll(curve => curve.DuplicateCurve());

            // An empty O produces no output. O and R are compared index by index, so unequal
            // lengths throw.
            if (groupO.Count == 0) return;
            if (groupO.Count != groupR.Count)
                throw new Exception("R and O have a different length and cannot be compared");


            ReadOnlyPolylinesUnionWrapper upWrapper;
            string[] messages;
            ReadOnlyPolylinesUnionWrapper downWrapper;
            string[] messages2;

            // Because of the short-circuit &&, R is wrapped only if O wrapped successfully. If
            // either wrap fails, the else branch reports an error. If both succeed but produce
            // messages, only the first message of each is raised as an exception.
            if (WrapPolyline( Functionals.GatherAs<GeometryBase, Curve>( groupO ), true, out upWrapper, out messages ) &&
                WrapPolyline( Functionals.GatherAs<GeometryBase, Curve>( groupR ), true, out downWrapper, out messages2 ))
            {
                if (messages != null && messages.Length > 0) throw new Exception( messages[0] );
                if (messages2 != null && messages2.Length > 0) throw new Exception( messages2[0] );

                IList<int> jump1;
                IList<int> jump2;
                IList<int> extrF1;
                IList<int> extrF2;

                // Four lists come back, all the same length. jump1[i] and extrF1[i] are curve
                // indices into R and T. jump2[i] and extrF2[i] are the first vertex index of a
                // segment on each of those polylines. The double tolerances are narrowed to float
                // for this call.
                WbStatic.Difference( upWrapper, downWrapper, (float) tolerO, (float) tolerR, out jump1, out jump2, out extrF1, out extrF2 );

                AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, string.Format( "Found: {0}.", jump1.Count.ToString() ) );
                for (int i = 0; i < jump1.Count; i++)
                {
                    int indx1 = jump1[i];
                    int indx2 = extrF1[i];
                    // T is addressed with indices computed from R, so T curves must follow the
                    // same order as R.
                    Curve c1 = groupT[indx1];
                    Curve c2 = groupT[indx2];
                    // A slot nulled by an earlier merge is skipped. For example, after pairs (3,5)
                    // then (5,7), slot 5 is already null when the second pair is reached.
                    if (c1 == null || c2 == null)
                    {
                        AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "A curve was already merged and this pair was skipped." );
                        continue;
                    }

                    Polyline R_1;
                    Polyline R_2;

                    if (!groupR[indx1].TryGetPolyline( out R_1 )) throw new ArgumentException( "Rs must be polylines" );
                    if (!groupR[indx2].TryGetPolyline( out R_2 )) throw new ArgumentException( "Rs must be polylines" );

                    // The segment runs from vertex jump2[i] to the next vertex of R_1. The segment
                    // on R_2 is taken the same way from extrF2[i].
                    Point3d straight_1 = R_1[jump2[i]];
                    Point3d straight_2 = R_1[jump2[i] + 1];

                    Point3d divert_1 = R_2[extrF2[i]];
                    Point3d divert_2 = R_2[extrF2[i] + 1];

                    double k1_1, k1_2, k2_1, k2_2;

                    // The non-short-circuit & runs all four ClosestPoint calls even after one
                    // fails. Any failure skips this pair with a remark.
                    if (
                        !(
                            c1.ClosestPoint( straight_1, out k1_1 ) &
                            c1.ClosestPoint( straight_2, out k1_2 ) &
                            c2.ClosestPoint( divert_1, out k2_1 ) &
                            c2.ClosestPoint( divert_2, out k2_2 )
                        )
                    )
                    {
                        AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "A curve union failed at position 1." );
                        continue;
                    }

                    // The arguments are passed as the second endpoint, then the first.
                    // SubCurveAuto therefore keeps the stretch running from the second endpoint
                    // onward to the first, leaving out the span between them.
                    Curve crv1_cut = SubCurveAuto( c1, k1_2, k1_1 );
                    Curve crv2_cut = SubCurveAuto( c2, k2_2, k2_1 );

                    if (crv1_cut == null) throw new ArgumentException( "Rhino's trim failed for curve C1" );
                    if (crv2_cut == null) throw new ArgumentException( "Rhino's trim failed for curve C2" );

                    // The trimmed pieces are joined within the R tolerance with direction
                    // preserved. Only the first joined curve is kept; a result of two or more
                    // curves is reported as a remark.
                    Curve[] join = Curve.JoinCurves( new Curve[] {crv1_cut, crv2_cut}, tolerR, true );
                    if (join == null || join.Length == 0) AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "Rhino's Join returned null or no result." );
                    else if (join.Length >= 2) AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, string.Format( "Rhino's Join returned {0} results.", join.Length.ToString() ) );
                    // The merged curve takes the first index. The second slot is nulled so that
                    // later pairs skip it and the final RemoveAll drops it.
                    groupT[indx1] = join[0];
                    groupT[indx2] = null;
                }

                // The output holds one curve fewer for each pair that was merged.
                groupT.RemoveAll( curve => curve == null );
                DA.SetDataList( 0, groupT );
            }
            else AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "It was not possible convert inputs to polylines." );
        }

        /// <summary>
        /// Returns the part of the curve from fromParam to toParam, crossing the domain seam if
        /// needed. A parameter within 1E-05 of either domain end counts as being at that end. For
        /// example, with domain [0,4], from=3 and to=1, Trim(0,1) and Trim(3,4) are joined at
        /// tolerance 0.001. With from=0 the result is just Trim(0,1); with from=3 and to=4 it is
        /// Trim(3,4).
        /// </summary>
        private static Curve SubCurveAuto( Curve curve, double fromParam, double toParam )
        {
            Interval domain = curve.Domain;
            double start = domain.T0;
            double end = domain.T1;
            if (Math.Abs( start - fromParam ) >= 1E-05 && Math.Abs( end - fromParam ) >= 1E-05)
            {
                if (Math.Abs( start - toParam ) >= 1E-05 && Math.Abs( end - toParam ) >= 1E-05)
                {
                    Curve c1 = curve.Trim( start, toParam );
                    Curve c2 = curve.Trim( fromParam, end );
                    Curve[] allCrv = Curve.JoinCurves(new [] {c1, c2},  0.001 ,false);
                    return allCrv[0];
                }
                else return curve.Trim( fromParam, end );
            }
            else return curve.Trim( start, toParam );
        }

        /// <summary>
        /// The registration order sets the indices 0 to 4 that SafeSolveInstance reads. Both
        /// tolerances default to the active Rhino document's absolute model tolerance.
        /// </summary>
        protected override void RegisterInputParams( Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager )
        {
            pManager.Register_CurveParam( "Polyline origin", "O", "The pre-modification polyline group (origin)", GH_ParamAccess.list );
            pManager.Register_DoubleParam( "Tolerance for O", "tO", "Vertices of O are considered identical if they fall within this tolerance", RhinoDoc.ActiveDoc.ModelAbsoluteTolerance );
            pManager.Register_CurveParam( "Polyline result", "R", "The after-modification polyline group (result polylines)", GH_ParamAccess.list );
            pManager.Register_DoubleParam( "Tolerance for R", "tR", "Vertices of R are considered identical if they fall within this tolerance", RhinoDoc.ActiveDoc.ModelAbsoluteTolerance );
            pManager.Register_CurveParam( "Target curves to operate upon", "T", "The after-modification curve group (result curves)", GH_ParamAccess.list );
        }

        protected override void RegisterOutputParams( Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager )
        {
            pManager.Register_CurveParam( "Corrected T", "T", "The fixed T group", GH_ParamAccess.list );
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component in saved definitions by this fixed GUID, so
            // changing it breaks existing files.
            get { return new Guid( "8c27c7ea-f4ac-9c11-4478-164ea6cd1e0a" ); }
        }

        public override GH_Exposure Exposure
        {
            // Hidden exposure keeps the component off the ribbon panels.
            get { return GH_Exposure.hidden; }
        }
    }
}
