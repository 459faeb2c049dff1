/*
 * Face map keyed by WeshFace through a comparer that defers to the face's own Equals and
 * GetHashCode. It also holds an index array that is either supplied or created by
 * NumberUtil.FillNewIntegerArray for the given capacity.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

internal class FaceMap
{
	private class FaceMapComparer : IEqualityComparer<WeshFace>
	{
		private FaceMapComparer()
		{
		}
		public static FaceMap.FaceMapComparer Instance = new FaceMap.FaceMapComparer();
		public bool Equals(WeshFace l, WeshFace r)
		{
			return l.Equals(r);
		}
		public int GetHashCode(WeshFace obj)
		{
			return obj.GetHashCode();
		}
	}
	private int[] faceIndices;
	private Dictionary<WeshFace, WeshFace> faces;
	/// <summary>
	/// keys is a live view of faces and tracks later changes.
	/// </summary>
	private Dictionary<WeshFace, WeshFace>.KeyCollection keys;
	public FaceMap(int capacity)
	: this(capacity, null)
	{
	}
	public FaceMap(int capacity, int[] indices)
	{
		this.faces = new Dictionary<WeshFace, WeshFace>(capacity, FaceMap.FaceMapComparer.Instance);
		this.keys = this.faces.Keys;
		this.faceIndices = (indices ?? NumberUtil.FillNewIntegerArray(capacity));
	}
}
