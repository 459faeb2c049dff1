/*
 * Stellation transform whose output kind follows the input. Each Wesh goes to Spacing.Stellate
 * with a factory for Rhino meshes, goo or polylines. NeedsInsetTypes is false, so the base
 * registers no inset-type input, and ExecuteOp uses only the Wesh and the distances.
 */
namespace WeaverbirdBeakCommon.Transforms
{
	using System.Collections;
	using Grasshopper.Kernel;
	using Grasshopper.Kernel.Types;
	using Rhino.Geometry;
	using Weaverbird;
	using Weaverbird.AbstractSupport;
	using Weaverbird.CommonSupport;
	using Weaverbird.Geometry.IPoints;
	using Weaverbird.Geometry.IWeshes;
	using Weaverbird.Numbers;

	public sealed class StellateComponent : IWbInsettingComponent
	{
		public StellateComponent() : base ("Stellate/Cumulation", "wbStellate", "Adds a pyramid on each face. Sometimes called kis. (This component is experimental and allows to try in advance future functionality)")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("{57E11A7E-413C-4101-03D8-591545411C43}"); }
		}
		
		protected override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t)
		{
			// The output kind follows the input. Triangles and quads give a mesh, turtle input gives goo,
			// and the rest give polylines. The inset type t is never passed.
			if(m.FaceSupport == WeshFacesNgons.TrisAndQuads)
				return Support.Array(Spacing.Stellate<Rhino.Geometry.Mesh>(m, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
			// Reached only when face support is not triangles and quads. The goo results are
			// turned into a Grasshopper sequence.
			if(WeshWrapper.IsReadableWesh(m)) return GooExtensions.ToGooSequence(Spacing.Stellate<IGH_Goo>(m, DistancingOperationSettings.Create<IGH_Goo>(global::WeshFactory.Instance, d)));
			return Spacing.Stellate<PolylineCurve[]>(m, DistancingOperationSettings.Create<PolylineCurve[]>(CommonPolylinesFactory.Instance, d) );
		}
		
		/// <summary>
		/// With this false, the base registers just two inputs and passes (EInsetType)(-1), which
		/// this class ignores.
		/// </summary>
		public override bool NeedsInsetTypes { get { return false; } }
	}
}
