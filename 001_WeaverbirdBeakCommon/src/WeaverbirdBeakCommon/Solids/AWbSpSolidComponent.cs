using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace WeaverbirdBeakCommon.Solids
{
    /// <summary>
    /// Defines a base component for <b>S</b>imple <b>P</b>rimitive
    /// <B>SOLID</B> components 
    /// (cube, cone, cylinder, sphere, droplet, prism, pyramid, etc..)
    /// This basically represents the shapes that are easily created
    /// in Rhino/Rhino.Scripting using methods for which there's a data
    /// access variant.
    /// </summary>
    /// <remarks>
    /// Define the type of the Shp used in this class in the central class
    /// library for subdivision.
    /// </remarks>
    public abstract class AWbSpSolidComponent : AWbComponent
    {
        #region Fields
        /// <summary>Component short name</summary>
        protected string name;
        #endregion

        #region Constructors

        /// <summary>
        /// Inits the GH_Component base class thanks to the provided parameter
        /// </summary>
        /// <param name="name">Component full name</param>
        /// <param name="fullName">
        /// True to use the whole and complete name for every descriptive name
        /// , including the nickname.
        /// </param>
        /// <param name="shortName">
        /// Nickname (often called <i>Abbreviation</i>.
        /// </param>
        public AWbSpSolidComponent(string name, bool fullName, string shortName)
            : base(fullName ? name : "Mesh " + name, shortName, 
                "Construct a mesh (" + name + ")","Define")
        { }

        /// <summary>
        /// Inits the GH_Component base class thanks to the provided parameter.
        /// Adds a prefix to the shortName based on the short name of the grasshooper
        /// components.
        /// </summary>
        /// <param name="name">Component name</param>
        /// <param name="fullName">
        /// Use the name unprefixed with "Mesh"?
        /// </param>
        public AWbSpSolidComponent(string name, bool fullName)
            : this(name, fullName, "wb" + name) { }
        /// <summary>
        /// Init the component as if it had the prefix "wb" followed by the name
        /// and 
        /// </summary>
        public AWbSpSolidComponent(string name) : this(name, false)
        {
            // Only this constructor stores name; the other two leave it null, and output
            // descriptions then show it empty.
            this.name = name;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets if the result is a mesh or a curve list
        /// </summary>
        internal virtual bool ReturnsMesh { get { return true; } }
        #endregion

        #region Implementation of the ISpSolidComponent
        /// <summary>
        /// Only plane and radius are inputs, at indices 0 and 1, matching the reads in
        /// SafeSolveInstance.
        /// </summary>
        protected sealed override void RegisterInputParams(
            GH_Component.GH_InputParamManager pManager)
        {
            pManager.Register_PlaneParam("Plane", "P",
                "A plane used to form the base of the prism", Plane.WorldXY,
                GH_ParamAccess.item);
            pManager.get_Param(0).Optional = true;
            pManager.Register_DoubleParam("Radius", "W",
                "The radius", 5.0, GH_ParamAccess.item);
            pManager.get_Param(1).Optional = true;
        }
        /// <summary>
        /// Called once at registration, so ReturnsMesh must be a constant for the type.
        /// </summary>
        protected sealed override void RegisterOutputParams(
            GH_Component.GH_OutputParamManager pManager)
        {
            if(this.ReturnsMesh)
                pManager.Register_MeshParam("OutMesh", "O",
                    "The resulting mesh (" + this.name + ")");
            else
                pManager.Register_CurveParam("OutPolylines", "P",
                    "The resulting polylines set (" + this.name + ")");
        }
        protected sealed override void SafeSolveInstance(IGH_DataAccess DA)
        {
            // initialise les donnée¢s
            Rhino.Geometry.Plane p = Plane.Unset;
            double w = 0.0;
            // An invalid plane, including Plane.Unset, stops the solve silently.
            if (DA.GetData(0, ref p) == false || p.IsValid == false) return;
            if (DA.GetData(1, ref w) == false) return;
            try
            {
                // Subclasses must override CreateResult when ReturnsMesh is true, and
                // CreatePolylinesResult otherwise.
                if (this.ReturnsMesh)
                {
                    Rhino.Geometry.Mesh result = this.CreateResult(p, w);
                    DA.SetData(0, result);
                }
                else
                {
                    Rhino.Geometry.PolylineCurve[] result = 
                        this.CreatePolylinesResult(p, w);
                    DA.SetDataList(0, result);
                }
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    string.Format("{0}: {1}", e.GetType().Name, e.Message));
            }
        }

        /// <summary>
        /// Obtains the result without the wrapping to g_h_structures
        /// </summary>
        /// <param name="p">Plane for parameter p (input)</param>
        /// <param name="w">Double for parameter w (input)</param>
        /// <returns></returns>
        internal virtual Rhino.Geometry.Mesh CreateResult(Plane p, double w)
        {
            // Thrown from inside the try block in SafeSolveInstance, so a missing override shows
            // up as a runtime error.
            throw new NotSupportedException(
                "This method should be overridden by the class implementer.");
        }
        /// <summary>
        /// Obtains the polylines result without the wrapping to g_h_structures
        /// </summary>
        /// <param name="p">Plane for parameter p (input)</param>
        /// <param name="w">Double for parameter w (input)</param>
        /// <returns></returns>
        internal virtual Rhino.Geometry.PolylineCurve[] CreatePolylinesResult(
            Plane p, double w)
        {
            throw new NotSupportedException(
                "This method should be overridden by the class implementer.");
        }
        #endregion
    }
}
