/*
 * Sierpinski-carpet transform that sends each input Wesh, with the inset type and distances, to
 * Movements.Carpet and returns its single Rhino mesh in a one-item array. Inputs and the per-item
 * loop are handled by IWbInsettingComponent.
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

	public sealed class CarpetComponent : IWbInsettingComponent
	{
		public CarpetComponent() : base ("Sierpinski Carpet", "wbCarpet", "Computes a new mesh with higher genus, where each face has a new hole in the center. The resulting mesh always consists of quad faces.")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("4098ec7a-819a-4ced-9ccc-86835d7e21c9"); }
		}
		
		/// <summary>
		/// Overrides the base's secondary exposure, so this component appears in the obscure
		/// section of its panel.
		/// </summary>
		public override GH_Exposure Exposure { get { return GH_Exposure.obscure; } }
		
		protected override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t)
		{
			return Support.Array(Movements.Carpet<Rhino.Geometry.Mesh>(m, t, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
		}
	}
}
