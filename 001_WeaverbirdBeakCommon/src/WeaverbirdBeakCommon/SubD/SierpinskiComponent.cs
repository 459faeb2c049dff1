/*
 * Runs Weaverbird's Sierpinski-triangle subdivision on the wesh at the given level, returning one
 * Mesh. The naked-edge mode is not used.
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
    public sealed class SierpinskiComponent : ISubDBaseComponent
    {
        public SierpinskiComponent()
            : base("Sierpinski Triangles Subdivision", "wbSierpinski", "Places a triangle in each corner of a mesh face. The mesh will have one more hole per face.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{3EFEFE13-1114-4638-521C-602969182936}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            // False matches ExecuteOp, which gives no naked-edge mode to the operation.
            get { return false; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge naked )
        {
            // The settings hold only the factory and the level. CommonFactory makes the result a
            // Mesh, which Support.Array wraps.
            return Support.Array( Weaverbird.Subdivisions.SierpinskiTriangle< Mesh >( mesh, OperationSettings.Create( CommonFactory.Instance, level ) ) );
        }
    }
}
