/*
 * Picture-frame transform. Each input Wesh goes with the inset type and distances to
 * Movements.Frame, and the resulting Rhino mesh is returned in a one-item array.
 * IWbInsettingComponent supplies the inputs, validation and the per-item loop.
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

	public sealed class FrameComponent : IWbInsettingComponent
	{
		public FrameComponent() : base("Picture Frame", "wbFrame", "Computes a new mesh with higher genus, where each face has a new hole in the center and resembles a picture frame. The resulting mesh always consists of quad faces.")
		{
		}

		public override System.Guid ComponentGuid {
			get { return new System.Guid("4098ec8a-819a-4ced-9ccc-86835d7e21cd"); }
		}

		/// <summary>
		/// Face support is never checked, so every input produces a Rhino mesh built by
		/// CommonFactory.
		/// </summary>
		protected sealed override IEnumerable ExecuteOp(IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t)
		{
			return Support.Array(Movements.Frame<Rhino.Geometry.Mesh>(m, t, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d)));
		}
	}
}
