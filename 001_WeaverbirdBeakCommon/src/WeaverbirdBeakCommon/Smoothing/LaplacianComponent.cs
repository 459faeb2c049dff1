/*
 * Smooths each input item with Weaverbird.Subdivisions.Laplacian without adding faces. The output
 * form depends on the input: a Rhino mesh for triangle-and-quad input, a goo sequence for other
 * readable wesh input, and polyline curves otherwise. Naked edges are exposed, so the inputs are
 * Mesh/Curves, Level, the naked-edge mode and Thin, at indices 0 to 3. Dynamic preview is turned
 * off, so levels above 3 run unchanged.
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
    public sealed class LaplacianComponent : ISmoothBase
    {
        #region iVars

        /// <summary>
        /// Index of Thin, set during RegisterInputParams. Because the base inputs are registered
        /// first, it becomes 3.
        /// </summary>
        private int thinIndex = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialisation the the provided properties to the base constructor
        /// </summary>
        public LaplacianComponent() : base("Laplacian Smoothing", "wbLaplace", 
            "Calculates a smoothened representation of an original mesh. Does not " +
            "increase the face count.")
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique identifier associated with this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{4C7433B7-F637-124B-B012-77416C453352}"); }
        }
        public override bool IsEnhancedByDynamicPreview
        {
	        get 
	        { 
		        return false;
	        }
        }

        /// <summary>
        /// True makes the base register the naked-edge input at index 2 and read it as the mode
        /// passed to ExecuteOp.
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
            Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> mesh, 
            int level, ENakedEdge naked)
        {
            double _thin = 0.0;
            // A failed read throws. The base solve runs the per-item call inside a try block that
            // turns exceptions into an error message.
            if (DA.GetData(this.thinIndex, ref _thin) == false)
                throw new System.ApplicationException(
                    "Error in thin parameter registration");
            // ajoute que le smoothing est aussi "automatisable" pour les courbes
            if (mesh.FaceSupport == Weaverbird.Geometry.IWeshes.WeshFacesNgons.TrisAndQuads)
            { // cas facile, on retourne un mesh:
                // For triangle-and-quad input the result is a single Rhino mesh, wrapped by
                // Support.Array so the method still returns a sequence.
                return Support.Array(Weaverbird.Subdivisions.Laplacian<Mesh>(mesh, 
                    OperationSettings.Create<Mesh>(CommonFactory.Instance, level, naked),
                    (float)_thin));
            }
            else
            {
                // vérifie si le maillage est un maillage Turtle
                if (WeshWrapper.IsReadableWesh(mesh))
                {
                    // For a readable wesh with other face kinds, the results come back as IGH_Goo
                    // and are turned into a goo sequence.
                    return GooExtensions.ToGooSequence(
                        Weaverbird.Subdivisions.Laplacian<IGH_Goo>(mesh,
                            OperationSettings.Create<IGH_Goo>(WeshFactory.Instance, 
                                level, naked),
                            (float)_thin)); // on convertit l'array collection en IList
                }
                else
                {
                    // In any other case the operation yields a PolylineCurve array, returned as is
                    // because an array is already enumerable.
                    return Weaverbird.Subdivisions.Laplacian<Rhino.Geometry.PolylineCurve[]>(
                        mesh, OperationSettings.Create<PolylineCurve[]>(
                        CommonPolylinesFactory.Instance, level, naked),
                        (float)_thin);
                }
            }
        }
        #endregion

        #region Overrides
        protected override void RegisterInputParams(
            GH_Component.GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
            // ajout de la partie de modification du mesh d'origine
            this.thinIndex = pManager.ParamCount;
            // Thin takes the next free slot after the base inputs and defaults to 1.
            pManager.Register_DoubleParam("Thin", "T",
                "The final, one-shot, thinning with the original mesh", 1);
            pManager.get_Param(this.thinIndex).Optional = false;
        }
        #endregion
    }
}
