using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.CommonSupport;
using WeaverbirdBeakCommon.Solids;

namespace WeaverbirdBeakCommon
{
    /// <summary>
    /// Prism generation component
    /// </summary>
    public sealed class PrismComponent : AWbSolidComponent
    {
        /// <summary>
        /// Customized ctor for Prism generator
        /// </summary>
        public PrismComponent()
            : base("Prism")
        {}
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved definitions refer to the component by this ID, so it must stay fixed.
            get { return new Guid("1098ec7a-819a-b1ed-9ccc-86865d7e21f9"); }
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">
        /// The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.
        /// </param>
        protected override void SafeSolveInstance(IGH_DataAccess DA)
        {
            // preinit variables and read
            Plane p = Plane.Unset;
            // Each value comes from an optional input with a default, so GetData only fails when
            // an input has no usable data.
            double w = 0.0;
            int sides = 0;
            Point3d top = Point3d.Unset;
            bool method = false;
            int f = 0;
            // An unset plane or top point ends the solve with no output and no message.
            if (DA.GetData(0, ref p) == false || p == Plane.Unset)
                return;
            if (DA.GetData(1, ref w) == false)
                return;
            if (DA.GetData(2, ref sides) == false)
                return;
            if (DA.GetData(3, ref top) == false || top == Point3d.Unset)
                return;
            if (DA.GetData(4, ref method) == false)
                return;
            if (DA.GetData(5, ref f) == false)
                return;
            try
            {
                // Width goes to float and may lose precision; input index 5, the fill strategy,
                // exists only while UsesTassellation is true.
                Rhino.Geometry.Mesh rmesh = Support.Export(
                    WbStatic.WbPrism(Support.Import(p), (float)w, sides,
                    Support.ImportAsFloat(top),
                    method).MakeWesh(),
                    f, ETessellationApplyTo.PentaAndMore);
                DA.SetData(0, rmesh);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
