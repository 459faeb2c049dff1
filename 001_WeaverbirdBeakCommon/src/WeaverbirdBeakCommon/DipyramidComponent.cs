/*
 * Builds a dipyramid solid from a plane, a radius, a side count, a point and a closed flag. It
 * outputs the solid as a Rhino mesh with faces of five or more sides split by a fixed triangle
 * fan. Unlike the antiprism, it takes no tessellation input.
 */
using System;
using Grasshopper.Kernel;
using Weaverbird;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using WeaverbirdBeakCommon.Solids;

namespace WeaverbirdBeakCommon
{
    public sealed class DipyramidComponent : AWbSolidComponent
    {
        public DipyramidComponent()
            : base("Dipyramid")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1098ec7a-819a-b1ee-9ca2-8186577e21f8"); }
        }

        /// <summary>
        /// Reports that this solid takes no tessellation choice, which matches the fixed fan used
        /// in the solve.
        /// </summary>
        internal override bool UsesTassellation
        {
            get { return false; }
        }

        protected override void SafeSolveInstance(IGH_DataAccess DA)
        {
            var plane = default(Rhino.Geometry.Plane);
            double radius = 0d;
            int sides = 0;
            var point = default(Rhino.Geometry.Point3d);
            bool closed = false;

            // Five inputs are read in order; any missing one ends the solve without output.
            if (!DA.GetData(0, ref plane)) return;
            if (!DA.GetData(1, ref radius)) return;
            if (!DA.GetData(2, ref sides)) return;
            if (!DA.GetData(3, ref point)) return;
            if (!DA.GetData(4, ref closed)) return;

            try
            {
                var solid = WbStatic.WbDipyramid(Support.Import(plane), (float)radius, sides, Support.ImportAsFloat(point), closed);
                Rhino.Geometry.Mesh mesh = Support.Export(
                    (IReadOnlyWesh<Wb3fPoint>)solid.MakeWesh(),
                    ETessellation.TriangleFan,
                    ETessellationApplyTo.PentaAndMore);
                DA.SetData(0, mesh);
            }
            catch (Exception ex)
            {
                // A build or export failure is shown as an error giving the exception type name
                // and message.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("{0}: {1}", ex.GetType().Name, ex.Message));
            }
        }
    }
}
