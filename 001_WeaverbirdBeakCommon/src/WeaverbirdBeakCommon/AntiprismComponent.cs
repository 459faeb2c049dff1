/*
 * Builds an antiprism solid from a plane, a radius, a side count, a point and a closed flag. It
 * outputs the solid as a Rhino mesh whose faces of five or more sides are tessellated by the
 * chosen method. Any error from building or exporting the solid becomes an error message on the
 * component.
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
    public sealed class AntiprismComponent : AWbSolidComponent
    {
        public AntiprismComponent()
            : base("Antiprism")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1098ec4a-818a-b1ed-9ccc-86865d7e22e0"); }
        }

        protected override void SafeSolveInstance(IGH_DataAccess DA)
        {
            var plane = default(Rhino.Geometry.Plane);
            double radius = 0d;
            int sides = 0;
            var point = default(Rhino.Geometry.Point3d);
            bool closed = false;
            int tessellation = 0;

            // Inputs are read in registration order; if any is missing, the solve ends with no
            // output.
            if (!DA.GetData(0, ref plane)) return;
            if (!DA.GetData(1, ref radius)) return;
            if (!DA.GetData(2, ref sides)) return;
            if (!DA.GetData(3, ref point)) return;
            if (!DA.GetData(4, ref closed)) return;
            if (!DA.GetData(5, ref tessellation)) return;

            try
            {
                var solid = WbStatic.WbAntiprism(Support.Import(plane), (float)radius, sides, Support.ImportAsFloat(point), closed);
                // The tessellation integer is cast to the enum and applied only to faces with five
                // or more sides.
                Rhino.Geometry.Mesh mesh = Support.Export(
                    (IReadOnlyWesh<Wb3fPoint>)solid.MakeWesh(),
                    (ETessellation)tessellation,
                    ETessellationApplyTo.PentaAndMore);
                DA.SetData(0, mesh);
            }
            catch (Exception ex)
            {
                // The message gives the exception type name followed by its message.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("{0}: {1}", ex.GetType().Name, ex.Message));
            }
        }
    }
}
