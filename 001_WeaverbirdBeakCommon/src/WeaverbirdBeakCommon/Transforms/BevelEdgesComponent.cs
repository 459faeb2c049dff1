/*
 * Grasshopper transform that passes each input Wesh, the inset type and the distance provider to
 * Movements.BevelEdges, and returns the one Rhino mesh it builds inside a single-item array. Input
 * reading, validation and the per-item loop come from IWbInsettingComponent, which calls ExecuteOp
 * for each input item.
 */
namespace WeaverbirdBeakCommon.Transforms
{
	using System.Collections;
	using Grasshopper.Kernel;
	using Weaverbird;
	using Weaverbird.AbstractSupport;
	using Weaverbird.CommonSupport;
	using Weaverbird.Geometry.IPoints;
	using Weaverbird.Geometry.IWeshes;
	using Weaverbird.Numbers;

	public sealed class BevelEdgesComponent : IWbInsettingComponent
	{
		public BevelEdgesComponent() : base ("Bevel Edges", "wbBevelEdges", "Replaces each original mesh edge with a new face, connecting the two vertices and, on the long side, with the two faces.")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("4c91e97a-a19d-41bd-9ac8-86635fe28c11"); }
		}
		
		protected override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t)
		{
			return Support.Array(Movements.BevelEdges<Rhino.Geometry.Mesh>(m, t, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
		}
	}
}
