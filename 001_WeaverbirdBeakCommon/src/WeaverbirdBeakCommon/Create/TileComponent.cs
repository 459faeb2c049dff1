/*
 * Tiles chosen faces of an incoming mesh. ExecuteOp reads a fill strategy and an opt-in rule as
 * integers and rejects any value that is not a defined member of its enum. It returns the
 * triangulated result as an array of Rhino meshes. The level field is hidden and naked edges are
 * marked as not transformable.
 */
using System;
using System.Collections;
using Grasshopper.Kernel;
using Weaverbird;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace WeaverbirdBeakCommon.Create
{
    public class TileComponent : ISubDBaseComponent
    {
        public TileComponent()
            : base("Tile", "wbTile", "Tile some mesh faces based on their lateral properties, and a rule of choice. (This component is experimental and allows to try in advance future functionality)", "Create")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{F9C62F26-9366-671C-1189-63E7F2178181}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public override bool ShowLevelField
        {
            get { return false; }
        }

        protected override bool AreNakedEdgesTransformable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns null, and so produces no output, when either input is missing. An integer that
        /// matches no member of its enum posts an error and also returns null.
        /// </summary>
        protected override IEnumerable ExecuteOp(IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> mesh, int level, ENakedEdge smooth)
        {
            int tessellationValue = 0;
            int applyToValue = 0;
            if (!DA.GetData(1, ref tessellationValue))
            {
                return null;
            }
            if (!DA.GetData(2, ref applyToValue))
            {
                return null;
            }

            if (!Enum.IsDefined(typeof(ETessellation), tessellationValue))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The tile value Type is underfined.");
                return null;
            }
            if (!Enum.IsDefined(typeof(ETessellationApplyTo), applyToValue))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The tessellation value Opt-in is underfined.");
                return null;
            }

            var tessellation = (ETessellation)tessellationValue;
            var applyTo = (ETessellationApplyTo)applyToValue;

            // The level passed in is still forwarded to the operation settings, even though its
            // field is hidden.
            return Support.Array(Subdivisions.Triangulate<Rhino.Geometry.Mesh>(
                mesh,
                tessellation,
                applyTo,
                OperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, level)));
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The base inputs are registered first, and ExecuteOp reads these two at indices 1 and
            // 2, so their order must match. Their defaults are TriangleFan and PentaAndMore.
            base.RegisterInputParams(pManager);

            var fillStrategy = new EnumIntegerParam<ETessellation>(ETessellation.TriangleFan, "FillStrategy", "F", "The filling strategy");
            pManager.RegisterParam(fillStrategy);

            var optIn = new EnumIntegerParam<ETessellationApplyTo>(ETessellationApplyTo.PentaAndMore, "Opt-in", "O", "Apply the tessellation to these faces");
            pManager.RegisterParam(optIn);
        }
    }
}
