/*
 * Runs Weaverbird's triangle-splitting subdivision on the wesh, returning one Mesh. The naked-edge
 * mode is unused, and dynamic preview is turned off.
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

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class SplitTrisInTrisComponent : ISubDBaseComponent
    {
        public SplitTrisInTrisComponent()
            : base("Split Triangles Subdivision", "wbTriangles", "Places several triangles into every face.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{B709F183-E4C5-4888-ABED-BEAF3CB22D59}" ); }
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

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge smooth )
        {
            // The level is given to the operation directly, while the settings level is clamped to
            // 0 or 1. For example, level 3 passes 3 to SplitTrisInTris but 1 to the settings, and
            // level 0 or below passes 0 to the settings.
            return Support.Array( Weaverbird.Subdivisions.SplitTrisInTris< Mesh >( mesh, level, OperationSettings.Create( CommonFactory.Instance, level < 1 ? 0 : 1) ) );
        }
    }
}
