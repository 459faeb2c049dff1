/*
 * Window transform that insets each face of every input Wesh through Movements.Window. It passes
 * the inset type and distances read by IWbInsettingComponent and chooses the output format from
 * the input's face support.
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

	public sealed class WindowComponent : IWbInsettingComponent
	{
		public WindowComponent() : base ("Mesh Window", "wbWindow", "Replaces each original mesh face with a new one, reconstructed on the inside. Each face has the same number of sides as the original one.")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("4098ec7a-819a-4ced-9ccc-86835d7e25c9"); }
		}
		
		protected override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t)
		{
			// Triangle-and-quad input gives one Rhino mesh, turtle input gives goo, and any other input
			// gives polyline arrays.
			if(m.FaceSupport == WeshFacesNgons.TrisAndQuads)
				return Support.Array(Movements.Window<Rhino.Geometry.Mesh>(m, t, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
			// This check runs only for input that is not triangles and quads, so such a Wesh never
			// reaches WeshFactory.
			if(WeshWrapper.IsReadableWesh(m)) return GooExtensions.ToGooSequence(Movements.Window<IGH_Goo>(m, t, DistancingOperationSettings.Create<IGH_Goo>(global::WeshFactory.Instance, d)));
			// The distance provider and inset type are the same in all three branches. Only the
			// factory and the result type differ.
			return Movements.Window<PolylineCurve[]>(m, t, DistancingOperationSettings.Create<PolylineCurve[]>(CommonPolylinesFactory.Instance, d) );
		}
	}
}
