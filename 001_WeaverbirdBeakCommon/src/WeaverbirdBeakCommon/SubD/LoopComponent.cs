/*
 * Runs Weaverbird's Loop subdivision on the wesh, level and naked-edge mode that the base
 * supplies, returning one Mesh. The subdivision formula comes from a stored setting rather than
 * from a component input.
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
using Weaverbird.Properties;

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class LoopComponent : ISubDBaseComponent
    {
        public LoopComponent()
            : base("Loop Subdivision", "wbLoop",
                "Calculates the type of mesh-based recursive subdivision described by Charles Loop, at first in 1987 in his mathematics thesis.\nThe input mesh work best if competely composed of triangles, the resulting has always triangular faces, too. Use wbOptions to change the formula.")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "{1009C029-2780-9441-83B0-324CFA67F6FF}" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            // True lets the naked-edge mode reach the operation through the smooth argument.
            get { return true; }
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > m, Int32 l, ENakedEdge smooth )
        {
            // The formula is read from CoreSettings.Default.LoopScheme and cast to ELoopFormula,
            // so changing that setting changes the result without any input changing. The level l
            // and the mode smooth go into the settings.
            return Support.Array( Weaverbird.Subdivisions.Loop< Mesh >( m, (ELoopFormula) CoreSettings.Default.LoopScheme, OperationSettings.Create( CommonFactory.Instance, l, smooth ) ) );
        }
    }
}
