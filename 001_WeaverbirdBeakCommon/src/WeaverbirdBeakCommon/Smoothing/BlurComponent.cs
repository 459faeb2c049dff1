/*
 * Blurs each input item by averaging vertex colors and coordinates through
 * Weaverbird.Subdivisions.AverageColor, as a smoothing component built on the shared subdivision
 * base. It turns off the dynamic preview and the naked-edge input, so its inputs are Mesh/Curves,
 * Level and a Thin value added last. The base solve reads the level and calls ExecuteOp for each
 * item, and ExecuteOp reads Thin itself through the index saved at registration.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Weaverbird;
using Weaverbird.CommonSupport;
using WeaverbirdBeakCommon;
using WeaverbirdBeakCommon.Solids;

namespace WeaverbirdBeakCommon.Smoothing
{
    /// <summary>
    /// Average color smoothing
    /// </summary>
    public sealed class BlurComponent : ISmoothBase
    {
        #region iVars

        /// <summary>
        /// Index of the Thin input. It stays -1 until RegisterInputParams runs, and ExecuteOp
        /// depends on that having happened.
        /// </summary>
        private int thinIndex = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialisation the the provided properties to the base constructor
        /// </summary>
        public BlurComponent() : base("Blur Mesh", "wbBlur", 
            "Calculates a smoothened representation of an original mesh, but only in " + 
            "respect to colors and vertex coordinated. Does not increase the face count.")
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique identifier associated with this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{93DA261B-5255-4276-182C-C51385F197DA}"); }
        }
        /// <summary>
        /// False hides the Dynamic preview menu entry and skips the base check for levels above 3,
        /// so the Level input is used as given.
        /// </summary>
        public override bool IsEnhancedByDynamicPreview
        {
	        get 
	        { 
		        return false;
	        }
        }
        /// <summary>
        /// False means no naked-edge input is registered. The base passes a fixed naked value,
        /// which this operation does not use.
        /// </summary>
        protected override bool AreNakedEdgesTransformable
        {
	        get 
	        { 
                return false;
	        }
        }

        #endregion

        #region ISmoothBase implementation
        protected override System.Collections.IEnumerable ExecuteOp(IGH_DataAccess DA,
            Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> mesh, 
            int level, ENakedEdge naked)
        {
            double _thin = 0.0;
            if (DA.GetData(this.thinIndex, ref _thin) == false)
                throw new System.ApplicationException(
                    "Error in thin parameter registration");
            // Only the level goes into the settings, with no naked-edge mode. Thin is narrowed to
            // float.
            Mesh result = Weaverbird.Subdivisions.AverageColor<Mesh>(mesh,
                OperationSettings.Create<Mesh>(CommonFactory.Instance, level),
                (float)_thin);
            return Support.Array(result);
        }
        #endregion

        #region Overrides
        protected override void RegisterInputParams(
            GH_Component.GH_InputParamManager pManager)
        {
            // The base inputs must be registered first so ParamCount gives the next free slot,
            // which is 2 here (Mesh/Curves, Level).
            base.RegisterInputParams(pManager);
            // ajout de la partie de modification du mesh d'origine
            this.thinIndex = pManager.ParamCount;
            pManager.Register_DoubleParam("Thin", "T",
                "The final, one-shot, thinning with the original mesh", 1);
            pManager.get_Param(this.thinIndex).Optional = false;
        }
        #endregion
    }
}
