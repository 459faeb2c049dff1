/*
 * Runs Weaverbird's inner-polygon subdivision on the wesh at the given level. The output type
 * depends on the input kind, and the naked-edge mode is not used.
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
    public sealed class InnerPolygonsComponent : ISubDBaseComponent
    {
        public InnerPolygonsComponent()
            : base("Inner Polygons Subdivision", "wbInnerPolygons", "Places a new face departing from the middle of each original face edge.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{133E8924-F334-4333-8413-E46731B74163}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            // With false, the base treats naked edges as not affected by this operation, and
            // ExecuteOp does not read the naked argument.
            get { return false; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge naked )
        {
            // The output form follows the input: a triangle-and-quad wesh gives a Mesh, a turtle wesh
            // gives goo, and anything else gives polylines.
            if (mesh.FaceSupport == WeshFacesNgons.TrisAndQuads)
                return Support.Array( Weaverbird.Subdivisions.InnerPolygon< Mesh >( mesh, OperationSettings.Create( CommonFactory.Instance, level ) ) );

            // This test runs after the triangle-and-quad test, so a wesh with that face support
            // always returns a Mesh, even if it is also readable as a wesh.
            if (WeshWrapper.IsReadableWesh( mesh ))
                return GooExtensions.ToGooSequence( Weaverbird.Subdivisions.InnerPolygon< IGH_Goo >( mesh, OperationSettings.Create( WeshFactory.Instance, level ) ) );

            // The PolylineCurve array is already enumerable, so it is returned directly without
            // Support.Array.
            return Weaverbird.Subdivisions.InnerPolygon< Rhino.Geometry.PolylineCurve[] >( mesh, OperationSettings.Create( CommonPolylinesFactory.Instance, level ) );
        }
    }
}
