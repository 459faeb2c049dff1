/*
 * Thicken transform built on IWbThickeningComponent, which reads geometry, distances and offset
 * type and calls ExecuteOp per input item. ExecuteOp sends each Wesh and offset mode to
 * Spacing.Thicken. The result factory is picked from the input's face support and readability.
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

	public sealed class ThickenComponent : IWbThickeningComponent {
		
		public ThickenComponent() : base ("Mesh Thicken", "Thicken", "Computes a new mesh that is a closed solid, provided that the original mesh is offsettable and oriented.")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("{761C4E3D-141B-9770-6525-2303925136C3}"); }
		}

		protected sealed override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EOffsetType mode)
		{
			// Checking triangles and quads before turtle input decides which factory builds the result.
			if(m.FaceSupport == WeshFacesNgons.TrisAndQuads)
				return Support.Array(Spacing.Thicken<Rhino.Geometry.Mesh>(m, mode, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
			// Input that is not triangles and quads but passes IsReadableWesh is built by
			// WeshFactory and returned as Grasshopper goo.
			if(WeshWrapper.IsReadableWesh(m)) return GooExtensions.ToGooSequence(Spacing.Thicken<IGH_Goo>(m, mode, DistancingOperationSettings.Create<IGH_Goo>(global::WeshFactory.Instance, d)));
			// Every other input ends here, and its polyline arrays are returned as they are,
			// without the single-item array wrapping.
			return Spacing.Thicken<PolylineCurve[]>(m, mode, DistancingOperationSettings.Create<PolylineCurve[]>(CommonPolylinesFactory.Instance, d) );
		}
		
	}
}
