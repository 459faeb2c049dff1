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

	/// <summary>
	/// Offsets meshes. Triangle-and-quad input gives a Rhino mesh, turtle input gives goo, and anything
	/// else gives polylines.
	/// </summary>
	public sealed class OffsetComponent : IWbThickeningComponent
	{
		public OffsetComponent() : base ("Offset Mesh", "wbOffset", "Computes an offset of meshes. The result is open is the input is open.")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("{0FF5E731-AECA-3892-3E46-01B02810E968}"); }
		}

		protected sealed override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EOffsetType mode)
		{
			// The FaceSupport check comes first, so a triangle-and-quad Wesh always produces a Rhino
			// mesh even if it is also a turtle.
			if(m.FaceSupport == WeshFacesNgons.TrisAndQuads)
				return Support.Array(Spacing.Offset<Rhino.Geometry.Mesh>(m, mode, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
			if(WeshWrapper.IsReadableWesh(m)) return GooExtensions.ToGooSequence(Spacing.Offset<IGH_Goo>(m, mode, DistancingOperationSettings.Create<IGH_Goo>(global::WeshFactory.Instance, d)));
			return Spacing.Offset<PolylineCurve[]>(m, mode, DistancingOperationSettings.Create<PolylineCurve[]>(CommonPolylinesFactory.Instance, d) );
		}
	}
}
