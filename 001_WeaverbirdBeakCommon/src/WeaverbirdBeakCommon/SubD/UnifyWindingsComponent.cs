/*
 * Makes the face windings of the wesh consistent where possible through
 * WbStatic.WbUnifyFaceWindings. It hides the level field, disables dynamic preview, and ignores
 * the level and naked-edge mode. The factory is chosen by the input kind, and each result is
 * prepared for the document before its content is returned.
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
using Grasshopper.Kernel.Data;
using Weaverbird.Threading;

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class UnifyWindingsComponent : ISubDBaseComponent
    {
        public UnifyWindingsComponent()
            : base("Unify face windings", "wbUnify", "Makes sure that the face winding is in one direction, when possible.", "Extract")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{33D13C41-30E0-55D9-4144-C40791381949}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            get { return false; }
        }

        public override Boolean IsEnhancedByDynamicPreview
        {
            // False reports that dynamic preview gives no benefit for this component.
            get { return false; }
        }

        public override Boolean ShowLevelField
        {
            // The level field is hidden because none of the calls below take a level.
            get { return false; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge naked )
        {
            // The call requires this out parameter, and it is filled on whichever branch runs.
            Int32 diff_count;
            // The result type follows the input kind: a Mesh for triangle-and-quad input, goo for a turtle
            // wesh, and polylines otherwise. Each result is prepared for the document before its
            // content is returned.
            if (mesh.FaceSupport == WeshFacesNgons.TrisAndQuads)
                return Support.Array( WbStatic.WbUnifyFaceWindings< Mesh >( mesh, CommonFactory.Instance, ThreadPolice.HappyOne, out diff_count ).PrepareForDocument().Content );

            // This test follows the triangle-and-quad test, so a wesh with that face support still
            // returns a Mesh.
            if (WeshWrapper.IsReadableWesh(mesh))
                return GooExtensions.ToGooSequence( WbStatic.WbUnifyFaceWindings< Grasshopper.Kernel.Types.IGH_Goo >( mesh, WeshFactory.Instance, ThreadPolice.HappyOne, out diff_count ).PrepareForDocument().Content );

            // The content of the polyline result is returned directly, since the array is already
            // enumerable.
            return WbStatic.WbUnifyFaceWindings< Rhino.Geometry.PolylineCurve[] >( mesh, CommonPolylinesFactory.Instance, ThreadPolice.HappyOne, out diff_count ).PrepareForDocument().Content;
        }
    }
}
