/*
 * Runs Weaverbird's split-polygons subdivision on the wesh at the given level. The result is a
 * Mesh, a goo sequence or polylines depending on the input kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.CommonSupport;
using Grasshopper.Kernel.Types;

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class SplitPolygonsComponent : ISubDBaseComponent
    {
        public SplitPolygonsComponent()
            : base("Split Polygons Subdivision", "wbSplitPolygons",
                "Places a new face departing from the middle of each original face edge. Caps the whole with Sierpinski triangles.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{59117080-164B-74A4-41A1-1B7891396CF6}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            // True is reported to the base class even though the mode is not forwarded by
            // ExecuteOp.
            get { return true; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge smoothNakedEdges )
        {
            // The output type branches as in inner polygons: a triangle-and-quad wesh gives a Mesh, a
            // turtle wesh gives goo, and anything else gives polylines. The naked-edge argument is
            // not passed on.
            if (mesh.FaceSupport == WeshFacesNgons.TrisAndQuads)
                return Support.Array( Weaverbird.Subdivisions.SplitPolygons< Mesh >( mesh, OperationSettings.Create( CommonFactory.Instance, level ) ) );
            
            // This test comes after the triangle-and-quad test, so only weshes outside that face
            // support reach the goo branch, where WeshFactory builds the result.
            if (WeshWrapper.IsReadableWesh(mesh))
            return GooExtensions.ToGooSequence( Weaverbird.Subdivisions.SplitPolygons< IGH_Goo >( mesh, OperationSettings.Create( WeshFactory.Instance, level ) ) );
            
            // The PolylineCurve array is enumerable by itself, so it is returned without
            // Support.Array.
            return Weaverbird.Subdivisions.SplitPolygons< Rhino.Geometry.PolylineCurve[] >( mesh, OperationSettings.Create( CommonPolylinesFactory.Instance, level ) );
        }
    }
}
