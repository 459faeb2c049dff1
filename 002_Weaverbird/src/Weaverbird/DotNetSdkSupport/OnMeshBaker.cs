/*
 * Holds one OnMesh and bakes it into a Rhino document as a single mesh object, either added new or
 * replacing a referenced object. Every call returns a one-element array holding the resulting
 * Rhino object.
 */
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
namespace Weaverbird.DotNetSdkSupport
{
	public class OnMeshBaker : IOnBakeable
	{
		public OnMeshBaker(OnMesh mesh)
		{
			this.meshToBake = mesh;
		}
		public IRhinoObject[] AddInDoc(MRhinoDoc doc, IOn3dmObjectAttributes attr)
		{
			// With null attributes, the overload without attributes is used, leaving the document
			// to apply its defaults.
			if (attr != null)
			{
				return new IRhinoObject[]
				{
					doc.AddMeshObject(this.meshToBake, attr)
				};
			}
			return new IRhinoObject[]
			{
				doc.AddMeshObject(this.meshToBake)
			};
		}
		public IRhinoObject[] ReplaceInDoc(IRhinoObjRef refer, MRhinoDoc doc)
		{
			return new IRhinoObject[]
			{
				doc.ReplaceObject(refer, this.meshToBake)
			};
		}
		private OnMesh meshToBake;
	}
}
