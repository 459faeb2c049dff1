/*
 * Bevels the vertices of each input Wesh, with a boolean input choosing between mesh and polyline
 * output. IWbInsettingComponent reads the mesh, distance and inset type and calls ExecuteOp per
 * item. This class only adds input 3 and branches on it.
 */
namespace WeaverbirdBeakCommon.Transforms
{
	using System.Collections;
	using Grasshopper.Kernel;
	using Grasshopper.Kernel.Types;
	using Weaverbird;
	using Weaverbird.AbstractSupport;
	using Weaverbird.CommonSupport;
	using Weaverbird.Geometry.IPoints;
	using Weaverbird.Geometry.IWeshes;
	using Weaverbird.Numbers;

	public sealed class BevelVerticesComponent : IWbInsettingComponent
	{
		public BevelVerticesComponent() : base ("Bevel Vertices", "wbBevelVertices", "Replaces each original mesh vertex with a new face, connecting all edges.")
		{
		}
	
		public override System.Guid ComponentGuid {
			get { return new System.Guid("9c98e97a-819a-41bd-9af8-866353e28cb0"); }
		}
		
		protected override IEnumerable ExecuteOp (IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t)
		{
			var mesh = false;
			// Input 3 is the boolean registered after the base's three inputs. If it cannot be
			// read, this item yields null.
			if(!DA.GetData(3, ref mesh)) return null;
			if(mesh) {
				// With mesh output on, input that IsReadableWesh accepts is built by WeshFactory
				// and returned as goo. Any other input gives one Rhino mesh in an array.
				if(WeshWrapper.IsReadableWesh(m)) return GooExtensions.ToGooSequence(Movements.BevelVertices<IGH_Goo>(m, t, DistancingOperationSettings.Create<IGH_Goo>(global::WeshFactory.Instance, d)));
				return Support.Array(Movements.BevelVertices<Rhino.Geometry.Mesh>(m, t, DistancingOperationSettings.Create<Rhino.Geometry.Mesh>(CommonFactory.Instance, d) ));
			} else
				return Movements.BevelVertices<Rhino.Geometry.PolylineCurve[]>(m, t, DistancingOperationSettings.Create<Rhino.Geometry.PolylineCurve[]>(CommonPolylinesFactory.Instance, d) );
		}
		
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			base.RegisterInputParams(pManager);
			pManager.Register_BooleanParam("Output geometry as mesh", "M", "True if you want meshes as result, false otherwise.", true);
		}
	}
}
