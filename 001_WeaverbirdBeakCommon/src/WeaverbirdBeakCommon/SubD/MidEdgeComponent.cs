/*
 * Runs Weaverbird's mid-edge subdivision on the wesh at the given level with the naked-edge mode.
 * It returns goo for a readable wesh and polylines otherwise, and it has no Mesh branch.
 */
using System;
using System.Collections;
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
    public sealed class MidEdgeComponent : ISubDBaseComponent
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public MidEdgeComponent()
            : base("Midedge Subdivision", "wbMidedge",
                "Calculates the type of mesh-based recursive subdivision obtained by subdividing edges at their middle.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{B1DADCE9-1346-0388-090C-A46337064272}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            // True lets the naked-edge mode reach the operation, and it is passed on in both
            // branches.
            get { return true; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge naked )
        {
            // A wesh readable as a wesh uses WeshFactory, and its result is converted to a goo
            // sequence. Any other input falls through to the polyline factory.
            if (WeshWrapper.IsReadableWesh( mesh ))
            {
                return GooExtensions.ToGooSequence( Weaverbird.Subdivisions.Midedge< IGH_Goo >( mesh, OperationSettings.Create( WeshFactory.Instance, level, naked ) ) );
            }
            else return Weaverbird.Subdivisions.Midedge< Rhino.Geometry.PolylineCurve[] >( mesh, OperationSettings.Create( CommonPolylinesFactory.Instance, level, naked ) );
        }
    }
}
