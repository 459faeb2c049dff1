/*
 * Read-only face aggregate over a List<WeshFace> held by reference, so later changes to that list
 * show through. FaceAt uses the list indexer, which throws for an index outside 0..Count-1.
 */
using System.Collections.Generic;
using Weaverbird;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;

internal class ListFacesAggregate : IReadOnlyFacesAggregate
{
	private List<WeshFace> faces;

	private WeshFacesNgons faceSupport;

	public ListFacesAggregate(List<WeshFace> faces, WeshFacesNgons faceSupport)
	{
		this.faces = faces;
		this.faceSupport = faceSupport;
	}

	public int FaceLength
	{
		get
		{
			return this.faces.Count;
		}
	}

	public WeshFacesNgons FaceSupport
	{
		get
		{
			return this.faceSupport;
		}
	}

	public WeshFace FaceAt(int index)
	{
		return this.faces[index];
	}

	public int FacesWithNSides(int n)
	{
		return WbStatic.CountFacesWithNSides(this, n);
	}
}
