/*
 * Builds the dual graph of the wesh as polyline curves through WbStatic.Dual. The level field is
 * hidden and a dual-mode input is appended to the base inputs. The base-supplied level and
 * naked-edge mode are not passed to the operation.
 */
using System;
using System.Collections;
using Grasshopper.Kernel;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.CommonSupport;
using Grasshopper.Kernel.Data;

namespace WeaverbirdBeakCommon.SubD
{
    public sealed class DualComponent : ISubDBaseComponent
    {
        public DualComponent()
            : base("Dual graph", "wbDual", "This component computes the weak dual of the mesh.", "Extract")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid( "10ab6323-ee62-4d7e-a243-baac2ffa084b" ); }
        }

        protected override Boolean AreNakedEdgesTransformable
        {
            get { return false; }
        }

        /// <summary>
        /// The level field is hidden because ExecuteOp gives no level to the dual operation.
        /// </summary>
        public override Boolean ShowLevelField
        {
            get { return false; }
        }

        /// <summary>
        /// The base inputs are registered first, so the mode parameter takes the next free index.
        /// </summary>
        protected override void RegisterInputParams( GH_Component.GH_InputParamManager pManager )
        {
            base.RegisterInputParams( pManager );
            // default(EDualMode) is the enum's zero value, which serves as the initial mode.
            EnumIntegerParam< EDualMode > modeParam = new EnumIntegerParam< EDualMode >( default( EDualMode ), "Dual Mode", "M", "The method used to construct the face points" );
            pManager.RegisterParam( modeParam );
        }

        protected override IEnumerable ExecuteOp( IGH_DataAccess DA, IReadOnlyWesh< Wb3fPoint > mesh, Int32 level, ENakedEdge naked )
        {
            // The settings carry only the polyline factory, so the result is an array of
            // PolylineCurve.
            Rhino.Geometry.PolylineCurve[] plCrvs = WbStatic.Dual< Rhino.Geometry.PolylineCurve[] >( mesh, OperationSettings.Create( CommonPolylinesFactory.Instance ) );

            // A null or empty result is replaced with a one-element array holding null, so the
            // output has one empty item rather than none.
            if (plCrvs == null || plCrvs.Length == 0)
                plCrvs = new Rhino.Geometry.PolylineCurve[1];

            return plCrvs;
        }

        public override GH_Exposure Exposure
        {
            // Tertiary exposure places the component in the third group of its panel.
            get { return GH_Exposure.tertiary; }
        }
    }
}
