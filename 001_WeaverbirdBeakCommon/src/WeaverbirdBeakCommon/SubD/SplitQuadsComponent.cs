/*
 * Runs Weaverbird's split-quads subdivision on the wesh, level and naked-edge mode that the base
 * supplies, returning one Mesh wrapped as a sequence.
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
using Grasshopper.Kernel.Data;

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class SplitQuadsComponent : ISubDBaseComponent
    {
        public SplitQuadsComponent()
            : base("Constant Quads Split Subdivision", "wbSplitQuads",
                "Calculates a all-quad and same-looking mesh, which is derived by adding a face for any edge to the original mesh.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{DF6CF3C7-D789-3969-F970-640CF3609F1C}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            // True lets the naked-edge mode from the base reach the operation as smooth.
            get { return true; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge smooth )
        {
            // CommonFactory makes the result a Mesh. The level and mode both go into the settings.
            return Support.Array( Weaverbird.Subdivisions.SplitQuads< Mesh >( mesh, OperationSettings.Create( CommonFactory.Instance, level, smooth ) ) );
        }
    }
}
