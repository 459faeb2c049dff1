/*
 * Shared base for inset-style transforms. It registers mesh, distance and an optional inset-type
 * input, reads and validates them in SafeSolveInstance, then hands the input items to the
 * subclass's ExecuteOp through SetOutputsPerItem. Subclasses supply ExecuteOp, a GUID and a name,
 * and may turn off the inset-type input through NeedsInsetTypes. Both registration and solving
 * consult NeedsInsetTypes, so the two stay in step.
 */
namespace WeaverbirdBeakCommon.Transforms
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Grasshopper.Kernel;
	using Weaverbird;
	using Weaverbird.CommonSupport;
	using Weaverbird.Geometry.IPoints;
	using Weaverbird.Geometry.IWeshes;
	using Weaverbird.Numbers;

	public abstract class IWbInsettingComponent : AWbComponent
	{
		internal const string MeshInputDescription = "The mesh, or list of polylines, which will be processed.";
		internal const string DistanceInputDescription = "The scalar value used in the construction of the new internal vertices.\nDistance can be set as list, where each value applies to the correspondent element in the input mesh.";

		/// <summary>
		/// Called through the delegate given to SetOutputsPerItem, receiving an input item as a
		/// Wesh together with the shared distance provider and inset type.
		/// </summary>
		protected abstract IEnumerable ExecuteOp(IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EInsetType t);

		public IWbInsettingComponent(string sName, string sAbbreviation, string sDescription) : base(sName, sAbbreviation, sDescription, "Transform")
		{
		}

		public override GH_Exposure Exposure {
			get { return GH_Exposure.secondary; }
		}

		/// <summary>
		/// When false, input 2 is never registered, and SafeSolveInstance skips reading it and
		/// passes (EInsetType)(-1) instead.
		/// </summary>
		public virtual bool NeedsInsetTypes { get { return true; } }

		/// <summary>
		/// After base.Read, inputs 0 and 1 are passed to TrySetInputAccess and given the current
		/// description constants. The base result is returned unchanged.
		/// </summary>
		public override bool Read(GH_IO.Serialization.GH_IReader reader)
		{
			var b = base.Read(reader);
			TrySetInputAccess(Params, 0 );
			TrySetInputDescription(Params.Input, 0, MeshInputDescription );
			TrySetInputAccess(Params, 1 );
			TrySetInputDescription(Params.Input, 1, DistanceInputDescription );
			return b;
		}

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.Register_GeometryParam("Mesh/Polylines", "M", MeshInputDescription, GH_ParamAccess.list);
			pManager[0].Optional = false;
			pManager.Register_DoubleParam("Distance", "D", DistanceInputDescription, 5.0, GH_ParamAccess.list);
			pManager[1].Optional = true;
			// Index 2 exists only when NeedsInsetTypes is true, which is why
			// BevelVerticesComponent can register its extra input at index 3.
			if(NeedsInsetTypes) {
				var x = new EnumIntegerParam<EInsetType>(default(EInsetType), "InsetType", "T", "Definition of distance for new vertices");
				pManager.RegisterParam(x);
				pManager[2].Optional = true;
			}
		}

		protected sealed override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.Register_GeometryParam("OutMesh", "O", "The mesh after the process");
		}


		protected sealed override void SafeSolveInstance(IGH_DataAccess DA)
		{
			var l = new List<object>();
			if(!DA.GetDataList(0, l)) return;
			var dList = new List<double>();
			if(!DA.GetDataList(1, dList)) return;
			var dist = new BasisNumberProvider<List<double>>(dList);
			int t = 0;
			if(NeedsInsetTypes) {
				if(!DA.GetData(2, ref t)) return;
				// Any integer that is not a member of EInsetType stops the solve with an error
				// before any item is processed.
				if(!Enum.IsDefined(typeof(EInsetType), t)) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Offset type is invalid.");
					return;
				}
			}
			Func<IReadOnlyWesh<Wb3fPoint>, IEnumerable> f = a => ExecuteOp(DA, a, dist, NeedsInsetTypes ? (EInsetType)t : (EInsetType)(-1) );
			try {
				SetOutputsPerItem(DA, l, 0, this, f);
			} catch(Exception e) {
				// An exception from any item ends the whole call and is reported as its type name
				// followed by its message.
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("{0}: {1}", e.GetType().Name, e.Message ));
			}
		}
	}
}
