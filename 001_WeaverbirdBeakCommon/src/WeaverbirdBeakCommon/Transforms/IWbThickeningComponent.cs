/*
 * Shared base for offset and thicken transforms, with fixed inputs for geometry, distances and
 * offset type. SafeSolveInstance reads all three and rejects undefined offset types. It then fills
 * in or checks the distances, picks a single or per-element number provider, and hands the input
 * items to the subclass's ExecuteOp. Any exception is turned into an error message.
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

	public abstract class IWbThickeningComponent : AWbComponent
	{
		protected abstract IEnumerable ExecuteOp(IGH_DataAccess DA, IReadOnlyWesh<Wb3fPoint> m, INumberProvider d, EOffsetType mode);

		public IWbThickeningComponent(string sName, string sAbbreviation, string sDescription) : base(sName, sAbbreviation, sDescription, "Transform")
		{
		}

		public override GH_Exposure Exposure {
			get { return GH_Exposure.tertiary; }
		}

		/// <summary>
		/// Only input 0 is passed to TrySetInputAccess here, unlike the insetting base, which also
		/// updates input 1 and both descriptions.
		/// </summary>
		public override bool Read(GH_IO.Serialization.GH_IReader reader)
		{
			var b = base.Read(reader);
			TrySetInputAccess(Params, 0 );
			return b;
		}

		/// <summary>
		/// Sealed, unlike the insetting base, so every subclass has exactly these three inputs in
		/// this order.
		/// </summary>
		protected sealed override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.Register_GeometryParam("Mesh/Curves", "M", "The open or closed mesh, or closed curves list, to modify", GH_ParamAccess.list);
			pManager[0].Optional = false;
			pManager.Register_DoubleParam("Distance", "D", "The list of distanced to use in the construction of the new internal vertices. One distance/vertex", 5.0, GH_ParamAccess.list);
			pManager[1].Optional = true;
			var x = new EnumIntegerParam<EOffsetType>(default(EOffsetType), "OffsetType", "T", "Definition of distance for new vertices");
			pManager.RegisterParam(x);
			pManager[2].Optional = true;
		}

		protected sealed override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.Register_GeometryParam("Output Mesh/Curves", "O", "The mesh after the offset");
		}
		
		protected sealed override void SafeSolveInstance(IGH_DataAccess DA) 
		{
			var l = new List<object>();
			if(!DA.GetDataList(0, l)) return;
			var dList = new List<double>();
			int t =0;
			// If either the distance list or the offset type cannot be read, the method returns
			// with no output and no message.
			if(DA.GetDataList(1, dList) && DA.GetData(2, ref t)) {
				if(!Enum.IsDefined(typeof(EOffsetType), t)) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Offset type is invalid.");
					return;
				}

				Func<IReadOnlyWesh<Wb3fPoint>, IEnumerable> f;
				try {
					INumberProvider dist;
					// An empty list falls back to 5.0, the same value as the param default.
					if( dList.Count == 0) dList.Add(5.0);
					// Only when every distance is 0 is the input passed through unchanged, with a
					// warning.
					if(dList.TrueForAll(x => x == 0.0)) {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Distance should be different than 0.");
						DA.SetDataList(0, l);
						return;
					}
					
					// One value, e.g. [2.5], becomes a SingleFloatProvider holding 2.5f. Two or
					// more values, e.g. [1, 2, 3], are kept as a list provider.
					if(dList.Count == 1)
						dist = new SingleFloatProvider((float) dList[0]);
					else dist = new BasisNumberProvider<List<double>>(dList);
					f = a => ExecuteOp(DA, a, dist, (EOffsetType) t);
					SetOutputsPerItem(DA, l, OutputIndex, this, f);
				} catch(Exception e) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("{0}: {1}", e.GetType().Name, e.Message ));
				}
			}
		}
	}
}
