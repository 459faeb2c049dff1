/*
 * Runs the HC variant of Laplacian smoothing, which adds the volume-saving controls
 * Partial-Original, Orientation and Activation to the Thin value. The extra inputs are registered
 * in a fixed order, each index taken from ParamCount just before its registration. Mesh/Curves,
 * Level and the naked-edge mode sit at 0 to 2, so the extra inputs land at 3, 4, 5 and 6.
 * ExecuteOp reads all four through those saved indices and then branches on face support as the
 * plain Laplacian does: a Rhino mesh for triangles and quads, a goo sequence for readable wesh
 * input, and polyline curves otherwise.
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
    /// Rough smoothing component
    /// </summary>
    public sealed class LaplacianHCComponent : ISmoothBase
    {
        #region iVars

        /// <summary>
        /// Input indices filled in by RegisterInputParams. Each stays -1 until then.
        /// </summary>
        private int orientationIndex = -1;
        private int originalIndex = -1;
        private int strengthIndex = -1;
        private int thinIndex = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialisation the the provided properties to the base constructor
        /// </summary>
        public LaplacianHCComponent() : base("LaplacianHC Smoothing", "wbLaplaceHC", 
            "Calculates a smoothened representation of an original mesh. Does not " + 
            "increase the face count. Allows volume enhancing specifications.")
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique identifier associated with this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{A4C75331-C017-E23B-A212-27212C433356}"); }
        }
        /// <summary>
        /// Dynamic preview is off, so the base neither lowers nor blocks levels above 3.
        /// </summary>
        public override bool IsEnhancedByDynamicPreview
        {
	        get 
	        { 
		        return false;
	        }
        }
        /// <summary>
        /// True adds the naked-edge input at index 2, so the four extra inputs start at 3.
        /// </summary>
        protected override bool AreNakedEdgesTransformable
        {
	        get 
	        { 
		        return true;
	        }
        }

        #endregion

        #region ISmoothBase implementation
        protected override System.Collections.IEnumerable ExecuteOp(IGH_DataAccess DA,
            Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint>  mesh, 
            int level, ENakedEdge naked)
        {
            // The values are read one after another, and any failed read throws, which stops this
            // item before any smoothing. The base turns the exception into an error message.
            double _original = 0.0;
            if (DA.GetData(this.originalIndex, ref _original) == false)
                throw new System.ApplicationException(
                    "Error in original parameter registration");
            double _orientation = 0.0;
            if (DA.GetData(this.orientationIndex, ref _orientation) == false)
                throw new System.ApplicationException(
                    "Error in counteract parameter registration");
            double _strenth = 0.0;
            if (DA.GetData(this.strengthIndex, ref _strenth) == false)
                throw new System.ApplicationException(
                    "Error in strength parameter registration");
            double _thin = 0.0;
            if (DA.GetData(this.thinIndex, ref _thin) == false)
                throw new System.ApplicationException(
                    "Error in thin parameter registration");
            // All four values are narrowed to float and passed in the same order in every branch:
            // original, orientation, activation, thin.
            if (mesh.FaceSupport == Weaverbird.Geometry.IWeshes.WeshFacesNgons.TrisAndQuads)
            {
                // obtient le mesh raffiné
                return Support.Array(Weaverbird.Subdivisions.LaplacianHC<Mesh>(mesh,
                        OperationSettings.Create<Mesh>(
                        CommonFactory.Instance, level, naked),
                        (float)_original, (float)_orientation, (float)_strenth,
                        (float)_thin));
            }
            else // traite l'hypothèse des external faces du ihm_gh_goo
            {
                // Input that is not triangles and quads but is a readable wesh yields goo results,
                // which are converted to a goo sequence.
                if (WeshWrapper.IsReadableWesh(mesh))
                    return GooExtensions.ToGooSequence(
                        Weaverbird.Subdivisions.LaplacianHC<IGH_Goo>(mesh,
                            OperationSettings.Create<IGH_Goo>(WeshFactory.Instance, 
                                level, naked),
                            (float)_original, (float)_orientation, (float)_strenth,
                            (float)_thin)); // on convertit l'array collection en IList
                else
                {
                    // Otherwise the result is a PolylineCurve array, returned directly as the
                    // sequence.
                    return Weaverbird.Subdivisions.LaplacianHC<Rhino.Geometry.PolylineCurve[]>(mesh,
                        OperationSettings.Create<PolylineCurve[]>(
                            CommonPolylinesFactory.Instance, level, naked),
                            (float)_original, (float)_orientation, (float)_strenth,
                            (float)_thin
                        );
                }
            }
        }
        #endregion

        #region Overrides
        protected override void RegisterInputParams(
            GH_Component.GH_InputParamManager pManager)
        {
            // The base inputs come first so ParamCount points to the next free slot. Each extra
            // index is captured just before its registration, so ExecuteOp reads through these
            // fields rather than fixed numbers.
            base.RegisterInputParams(pManager);
            // ajout des paramètres propres aux deux premières itérations.
            this.originalIndex = pManager.ParamCount;
            // Defaults are Partial-Original 0, Orientation 0, Activation 1 and Thin 1. By its
            // description, an activation of 0 turns this into plain Laplacian smoothing.
            pManager.Register_DoubleParam("Partial-Original", "P",
                "The part of original mesh to incrementally use after the first " +
                "smoothing operation. This value only affects levels higher than 1. " +
                "Allows less noisy transitions with high levels", 0);
            pManager.get_Param(this.originalIndex).Optional = false;
            this.orientationIndex = pManager.ParamCount;
            pManager.Register_DoubleParam("Orientation", "O",
                "The orientation and strenght given to the volume-saving vector. Can " +
                "be left at 0 most of the times", 0);
            pManager.get_Param(this.orientationIndex).Optional = false;
            this.strengthIndex = pManager.ParamCount;
            pManager.Register_DoubleParam("Volume-Saving activation", "A",
                "The activation, expressed as from 0 to 1, of the volume-saving " + 
                "vector. Setting this to 0 transform the operation in a normal " + 
                "Laplacian smoothing", 1);
            pManager.get_Param(this.strengthIndex).Optional = false;
            // ajout de la dernière partie
            this.thinIndex = pManager.ParamCount;
            pManager.Register_DoubleParam("Thin", "T",
                "The final, one-shot, thinning with the original mesh", 1);
            pManager.get_Param(this.thinIndex).Optional = false;
        }
        #endregion
    }
}
