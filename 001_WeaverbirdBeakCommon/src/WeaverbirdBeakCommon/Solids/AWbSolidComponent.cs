/*
 * Serves as the base for solid-shape components such as Prism and Pyramid and fixes their input
 * and output layout, so subclasses only implement the solve. The constructor derives the display
 * name, nickname and description from one name. The sealed registration methods place Plane,
 * Width, NumberOfSides, TopPoint and BasePolygonMethod at indices 0 to 4, an optional fill
 * strategy at 5, and a single mesh output. The Prism and Pyramid solves read these inputs by those
 * fixed indices.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.CommonSupport;
using WeaverbirdBeakCommon;

namespace WeaverbirdBeakCommon.Solids
{
    /// <summary>
    /// Defines a base component for solid components 
    /// (pyramid, prism, sphere, torus, cube, draw outliens, etc...)
    /// </summary>
    public abstract class AWbSolidComponent : AWbComponent
    {
        #region Fields
        /// <summary>Component name</summary>
        protected string name;
        #endregion

        #region Constructors

        /// <summary>
        /// Inits the GH_Component base class thanks to the provided parameter
        /// </summary>
        public AWbSolidComponent(string name)
            : base("Mesh " + name, "wb" + name,
                "Construct a solid shape (" + name.ToLowerInvariant() + ")","Define")
        {
            // Kept for the output description. For "Prism" the base receives "Mesh Prism",
            // "wbPrism" and "Construct a solid shape (prism)".
            this.name = name;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns true if the component output is relying on the tassellation
        /// concept.
        /// </summary>
        internal virtual bool UsesTassellation { get { return true; } }

        #endregion

        #region Implementation of the ISpSolidComponent
        protected sealed override void RegisterInputParams(
            GH_Component.GH_InputParamManager pManager)
        {
            pManager.Register_PlaneParam("Plane", "P",
                "A plane used to form the base of the solid", Plane.WorldXY,
                GH_ParamAccess.item);
            // Each input is optional and carries a default: WorldXY, width 5, 6 sides, a top point
            // at (0, 0, 10), and the circumscribed circle.
            pManager.get_Param(0).Optional = true;
            pManager.Register_DoubleParam("Width", "W",
                "The base circle width", 5.0, GH_ParamAccess.item);
            pManager.get_Param(1).Optional = true;
            pManager.Register_IntegerParam("NumberOfSides", "S",
                "The number of sides of the base polygon", 6,
                GH_ParamAccess.item);
            pManager.get_Param(2).Optional = true;
            pManager.Register_PointParam("TopPoint", "T",
                "The point defining the top of the solid", new Point3d(0.0, 0.0, 10.0));
            pManager.get_Param(3).Optional = true;
            pManager.Register_BooleanParam("BasePolygonMethod", "C",
                "True: the width refers to the radius of the circumscribed circle\n" +
                    "False: the width refers to the inscribed circle", true);
            pManager.get_Param(4).Optional = true;
            // The fill-strategy input at index 5 is added only when UsesTassellation is true,
            // which is the case unless a subclass overrides it. Its default is ETessellation.Best.
            if (this.UsesTassellation)
            {
                // gère la tassellisation
                EnumIntegerParam<ETessellation> goo = new EnumIntegerParam<ETessellation>(ETessellation.Best,
                    "FillStrategy", "F", "The filling strategy");
                pManager.RegisterParam(goo);
                pManager.get_Param(5).Optional = true;
            }
        }
        protected sealed override void RegisterOutputParams(
            GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_MeshParam("OutMesh", "O",
                "The resulting mesh (" + this.name + ")");
        }
        #endregion
    }
}
