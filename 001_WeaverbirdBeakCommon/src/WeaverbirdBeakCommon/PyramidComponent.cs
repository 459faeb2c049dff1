using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.CommonSupport;
using WeaverbirdBeakCommon.Solids;

namespace WeaverbirdBeakCommon
{
    /// <summary>
    /// Pyramid generation component
    /// 
    /// To obtain a tetrahedron:
    /// if C is true, the height H of the pyramid needs to be 2*sqrt(2) of the base
    /// circle radius. The circumscribed sphere radius is then 2*sqrt(2)/3 the size
    /// of the base circle radius.
    /// 
    /// If C is false, the height H of the pyramid needs to be sqrt(2) of the base
    /// circle radius. The circumscribed sphere radius is then sqrt(2)/3 the size
    /// of the base circle radius.
    /// </summary>
    [WbHelp("To obtain a tetrahedron:\n" +
        "if C is true, the height H of the pyramid needs to be 2*sqrt(2) of the base circle radius. The circumscribed sphere radius is then 2*sqrt(2)/3 the size of the base circle radius.\n" +
        "\n" +
        "If C is false, the height H of the pyramid needs to be sqrt(2) of the base circle radius. The circumscribed sphere radius is then sqrt(2)/3 the size of the base circle radius.")]
    public sealed class PyramidComponent : AWbSolidComponent
    {
        /// <summary>
        /// Init the Pyramid generator component using the default settings
        /// </summary>
        public PyramidComponent()
            : base("Pyramid")
        {}
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved definitions refer to the component by this ID, so it must stay fixed.
            get { return new Guid("1098ec7a-819a-b1ed-9cac-86865d7e21f8"); }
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
            Plane p = new Plane();
            // Unlike the prism, an unset plane or top point is not checked here; it goes straight
            // to WbPyramid.
            double w = 0;
            int sides = 0;
            Point3d top = new Point3d();
            bool method = false;
            int f = 0;
            // A failed read ends the solve with no output and no message; all six inputs are
            // optional with defaults.
            if (DA.GetData(0, ref p) == false)
                return;
            if (DA.GetData(1, ref w) == false)
                return;
            if (DA.GetData(2, ref sides) == false)
                return;
            if (DA.GetData(3, ref top) == false)
                return;
            if (DA.GetData(4, ref method) == false)
                return;
            if (DA.GetData(5, ref f) == false)
                return;
            try
            {
                // WbPyramid gets the same arguments as WbPrism: plane, width as float, side count,
                // top point and the C flag. Any exception from it or from the conversions becomes
                // a runtime error.
                Mesh rmesh = Support.Export(
                    WbStatic.WbPyramid(Support.Import(p), (float)w, sides,
                        Support.ImportAsFloat(top), method).MakeWesh(),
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
