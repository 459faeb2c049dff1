/*
 * Fixed-length array of OnPolyline, where each slot holds one face as a closed polyline whose last
 * point repeats its first. Slots start as null until they are set. The indexer converts between
 * this form and a WbPolyline3fClosed with float vertices. AddInDoc and ReplaceInDoc bake each slot
 * as a separate curve object.
 */
using Weaverbird.Geometry.IPoints;
using RMA.OpenNURBS;
using RMA.Rhino;
namespace Weaverbird.DotNetSdkSupport
{
	public class OnPolylineArray : IPolylineArray<OnPolyline>, IOnBakeable
	{
		public OnPolylineArray(int length)
		{
			this.polylines = new OnPolyline[length];
		}
		public override OnPolyline[] Content
		{
			get
			{
				return this.polylines;
			}
		}
		public override int Length
		{
			get
			{
				return this.polylines.Length;
			}
		}
		public override WbPolyline3fClosed this[int index]
		{
			get
			{
				OnPolyline onPolyline = this.polylines[index];
				// m_count includes the closing duplicate, which the returned closed polyline leaves
				// out; a 4-corner face reads back as 4 points.
				Wb3fPoint[] array = new Wb3fPoint[onPolyline.m_count - 1];
				for (int i = 0; i < array.Length; i++)
				{
					On3dPoint onPoint = onPolyline[i];
					// Coordinates narrow from double to float here, so any precision beyond float
					// is lost.
					array[i] = new Wb3fPoint((float)onPoint.x, (float)onPoint.y, (float)onPoint.z);
					// Each point fetched from the polyline is a temporary wrapper, so it is
					// disposed straight away.
					onPoint.Dispose();
				}
				return new WbPolyline3fClosed(array);
			}
			set
			{
				OnPolyline onPolyline = new OnPolyline();
				// One extra point is reserved for the closing duplicate. A 3-vertex face therefore
				// stores 4 points.
				onPolyline.SetCapacity(value.VertexLength + 1);
				for (int i = 0; i < value.VertexLength; i++)
				{
					Wb3fPoint wb3fPoint = value.VertexAt(i);
					onPolyline.Append((double)wb3fPoint.X, (double)wb3fPoint.Y, (double)wb3fPoint.Z);
				}
				// Repeats the first vertex at the end so that the getter's m_count - 1 returns the
				// original vertex count.
				onPolyline.Append(onPolyline[0]);
				this.polylines[index] = onPolyline;
			}
		}
		public IRhinoObject[] AddInDoc(MRhinoDoc doc, IOn3dmObjectAttributes attr)
		{
			IRhinoObject[] array = new IRhinoObject[this.Length];
			if (attr != null)
			{
				for (int i = 0; i < this.Length; i++)
				{
					// Each stored polyline is disposed immediately after it is added to the
					// document.
					using (OnPolyline onPolyline = this.polylines[i])
					{
						array[i] = doc.AddCurveObject(onPolyline, attr);
					}
				}
			}
			else
			{
				for (int i = 0; i < this.Length; i++)
				{
					using (OnPolyline onPolyline2 = this.polylines[i])
					{
						array[i] = doc.AddCurveObject(onPolyline2);
					}
				}
			}
			return array;
		}
		public IRhinoObject[] ReplaceInDoc(IRhinoObjRef refer, MRhinoDoc doc)
		{
			// The referenced object is deleted first. Each polyline is then added as a new curve
			// without attributes, so every returned object has a new id.
			doc.DeleteObject(refer);
			IRhinoObject[] array = new IRhinoObject[this.Length];
			for (int i = 0; i < this.Length; i++)
			{
				using (OnPolyline onPolyline = this.Content[i])
				{
					array[i] = doc.AddCurveObject(onPolyline);
				}
			}
			return array;
		}
		/// <summary>
		/// Stores the given instance as it is, without adding a closing point. Callers must pass a
		/// polyline that is already closed for the indexer to read it correctly.
		/// </summary>
		public void SetOnPolyline(int index, OnPolyline pl)
		{
			this.polylines[index] = pl;
		}
		public OnPolyline GetOnPolyline(int index)
		{
			return this.polylines[index];
		}
		private OnPolyline[] polylines;
	}
}
