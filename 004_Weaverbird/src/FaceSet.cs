/*
 * Set of polygon faces kept in canonical form, each mapped to a flag that says whether
 * canonicalizing reversed it. Faces enter through AddFromIndices, which needs at least three
 * indices. A face that equals one already stored after canonicalizing is dropped, so the first
 * orientation seen wins. PruneCoveredFaces then removes faces that have a sub-face also in the
 * set.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IWeshes;

internal class FaceSet
{
	private class FaceSetComparer : IEqualityComparer<WeshFace>
	{
		private FaceSetComparer()
		{
		}
		public static FaceSet.FaceSetComparer Instance = new FaceSet.FaceSetComparer();
		public bool Equals(WeshFace l, WeshFace r)
		{
			return l.Equals(r);
		}
		public int GetHashCode(WeshFace obj)
		{
			return obj.GetHashCode();
		}
	}
	/// <summary>
	/// The value is the orientation flag; membership tests use only the keys.
	/// </summary>
	private Dictionary<WeshFace, bool> faces;
	private Dictionary<WeshFace, bool>.KeyCollection keys;
	public FaceSet()
	: this(7)
	{
	}
	private object syncRoot = new object();
	public FaceSet(int capacity)
	{
		this.faces = new Dictionary<WeshFace, bool>(capacity, FaceSet.FaceSetComparer.Instance);
		this.keys = this.faces.Keys;
	}
	public int Count
	{
		get
		{
			return this.faces.Count;
		}
	}
	internal void AddFromIndices(Stack<int> indices)
	{
		WeshFace face = FaceSet.CreateFace(indices);
		// Canonicalize reorders the face in place; whether it reversed the face is kept as the
		// orientation.
		bool orReverseOrientation = face.Canonicalize(true);
		this.AddFace(face, orReverseOrientation);
	}
	private void AddFace(WeshFace face, bool orientation)
	{
		if (!this.faces.ContainsKey(face))
		{
			this.faces.Add(face, orientation);
		}
	}
	public bool Contains(WeshFace face)
	{
		return this.faces.ContainsKey(face);
	}
	public IEnumerator<WeshFace> GetFaceEnumerator()
	{
		return this.keys.GetEnumerator();
	}
	public bool Remove(WeshFace face)
	{
		return this.faces.Remove(face);
	}
	/// <summary>
	/// Removes every face for which some face from SubFaces is also in the set. Removal is deferred
	/// because the key enumerator is live.
	/// </summary>
	internal void PruneCoveredFaces()
	{
		List<WeshFace> list = new List<WeshFace>();
		using (IEnumerator<WeshFace> enumerator = this.GetFaceEnumerator())
		{
			while (enumerator.MoveNext())
			{
				WeshFace face = enumerator.Current;
				using (IEnumerator<WeshFace> enumerator2 = face.SubFaces().GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						WeshFace other = enumerator2.Current;
						// Each sub-face is canonicalized before the lookup so it matches the
						// stored keys, which AddFromIndices canonicalized.
						other.Canonicalize(true);
						if (this.Contains(other))
						{
							list.Add(face);
							// One matching sub-face is enough to mark the face, so the inner scan
							// stops there.
							break;
						}
					}
				}
			}
		}
		if (list.Count != 0)
		{
			foreach (WeshFace face in list)
			{
				this.Remove(face);
			}
		}
	}
	private static WeshFace CreateFace(Stack<int> indices)
	{
		if (indices.Count < 3)
		{
			throw new ArgumentOutOfRangeException("nodes must contain at least 3 indices");
		}
		// Stack<T> enumerates from the top down, so the face lists indices in the reverse of their
		// push order.
		WeshFace face = WeshFace.FromEnumerable<Stack<int>>(indices);
		return face;
	}
}
