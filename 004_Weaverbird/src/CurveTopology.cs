/*
 * Welds curve endpoints into shared vertices and records which curves meet at each vertex. The
 * constructor sorts all endpoints by location and groups them, either by exact equality when
 * tolerance is 0 or by distance within tolerance. From the groups it fills, in order, the vertex
 * positions, each curve's pair of vertex indices, per-vertex slot ranges sized by group counts,
 * and the incident-curve slots. The accessors expose these arrays read-only after construction.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;

internal class CurveTopology<T> : IReadOnlyVertex3fAggregate<Wb3fPoint> where T : ICurve
{
	private readonly T[] curves;

	private readonly VertexPair[] curveEnds;

	private readonly double tolerance;

	private readonly int[] incidentCurves;

	private readonly bool[] filledSlots;

	private readonly EdgeRange[] vertexRanges;

	private readonly Wb3fPoint[] vertices;

    public CurveTopology(IList<T> curves) : this(curves, 0d)
    {
    }

    public CurveTopology(IList<T> curves, double tolerance)
	{
	    if (curves == null)
	    {
	        throw new ArgumentNullException("curves");
	    }
		if (tolerance < 0.0)
		{
			throw new ArgumentOutOfRangeException("tolerance", "tolerance cannot be negative");
		}
		if (curves.Count < 1)
		{
			throw new ArgumentException("there are 0 curves in the topology", "curves");
		}
		// Contains(default(T)) catches null references and, for value types, any entry equal to
		// the default value.
		if (curves.Contains(default(T)))
		{
			throw new ArgumentException("curves contains a default value (null reference or zero memory)", "curves");
		}
		this.tolerance = tolerance;
		this.curves = new T[curves.Count];
		curves.CopyTo(this.curves, 0);
		CurveEndpoint[] endpoints = CurveTopology<T>.CopyVertexEndings(this.curves);
		Wb3fPoint[] locations = new Wb3fPoint[endpoints.Length];
		for (int i = 0; i < endpoints.Length; i++)
		{
			locations[i] = endpoints[i].Locate(this.curves);
		}
		PointComparer comparer = new PointComparer(locations);
		Array.Sort<CurveEndpoint>(endpoints, comparer);
		IList<int> counts;
		int[] vertexIndices;
		if (tolerance == 0.0)
		{
			// With zero tolerance only exactly equal positions merge, and RL groups them only if
			// equal points sit next to each other after the sort.
			counts = CurveTopology<T>.RL(endpoints, this.curves, out vertexIndices);
			this.vertices = new Wb3fPoint[counts.Count];
			this.FillVerticesFromRuns(endpoints, counts);
		}
		else
		{
			// locations is refilled so that entry j is the position of the sorted endpoints[j],
			// which RLT reads by index.
			for (int j = 0; j < endpoints.Length; j++)
			{
				locations[j] = endpoints[j].Locate(this.curves);
			}
			counts = CurveTopology<T>.RLT(locations, out vertexIndices, this.tolerance);
			this.vertices = new Wb3fPoint[counts.Count];
			this.FillVerticesFromIndices(endpoints, vertexIndices);
		}
		this.curveEnds = new VertexPair[this.curves.Length];
		this.AssignCurveEnds(endpoints, vertexIndices);
		this.vertexRanges = new EdgeRange[counts.Count];
		this.AssignRangeStarts(counts);
		// Two slots per curve: the group counts sum to the endpoint count, so every curve end gets
		// exactly one slot.
		this.incidentCurves = new int[this.curveEnds.Length * 2];
		this.filledSlots = new bool[this.curveEnds.Length * 2];
		this.LinkIncidentCurves();
	}
    public int CurveCount
    {
        get { return this.curveEnds.Length; }
    }

	public int VertexLength
	{
        get { return this.vertexRanges.Length; }
	}

    public bool? IsWelded
    {
        get { return (bool?) true; }
    }

	public VertexPair GetCurve(int index)
	{
		return this.curveEnds[index];
	}

	public EdgeRange GetVertexRange(int index)
	{
		return this.vertexRanges[index];
	}

	public Wb3fPoint VertexAt(int index)
	{
		return this.vertices[index];
	}

	internal bool IsSlotFilled(int index)
	{
		return this.filledSlots[index];
	}

	internal int GetIncidentCurve(int index)
	{
		return this.incidentCurves[index];
	}

	/// <summary>
	/// Compares a later point against a seed. It returns Exceeded once X has moved past tolerance,
	/// which lets RLT stop scanning, and Distant when Y is out of range or the full distance is too
	/// large. Example: tolerance 0.1, first (0,0,0) and second (0.05,0.05,0) give a squared
	/// distance of 0.005 ≤ 0.01, so Coincident.
	/// </summary>
	private static CurveTopology<T>.Adjacency Classify(Wb3fPoint first, Wb3fPoint second, double tolerance, double squaredTolerance)
	{
		double dx = second.X - first.X;
		if (dx > tolerance)
		{
			return CurveTopology<T>.Adjacency.Exceeded;
		}
		double dy = second.Y - first.Y;
		if (Math.Abs(dy) > tolerance)
		{
			return CurveTopology<T>.Adjacency.Distant;
		}
		double dz = second.Z - first.Z;
		if (dx * dx + dy * dy + dz * dz <= squaredTolerance)
		{
			return CurveTopology<T>.Adjacency.Coincident;
		}
		return CurveTopology<T>.Adjacency.Distant;
	}

	/// <summary>
	/// Counts the places where a sorted endpoint's position differs from the previous one; RL adds
	/// one to get the number of distinct vertices. An empty array gives 0.
	/// </summary>
	private static int CountPointChanges(CurveEndpoint[] endpoints, T[] curves)
	{
		int changes = 0;
		if (endpoints.Length > 0)
		{
			Wb3fPoint current = endpoints[0].Locate(curves);
			for (int i = 1; i < endpoints.Length; i++)
			{
				Wb3fPoint next = endpoints[i].Locate(curves);
				if (current != next)
				{
					current = next;
					changes++;
				}
			}
		}
		return changes;
	}

	/// <summary>
	/// Greedy clustering: each point not yet claimed seeds a new vertex and claims every later
	/// unclaimed point that is Coincident with the seed, so grouping is measured from the seed and
	/// not chained. Returns each vertex's point count in creation order. Example: tolerance 0.1 and
	/// X positions 0, 0.05, 0.3 give indices 0, 0, 1 and counts [2, 1].
	/// </summary>
	private static IList<int> RLT(Wb3fPoint[] points, out int[] vertexIndices, double tolerance)
	{
		double squaredTolerance = tolerance * tolerance;
		int length = points.Length;
		vertexIndices = new int[length];
		for (int i = 0; i < length; i++)
		{
			vertexIndices[i] = -1;
		}
		List<int> list = new List<int>(length / 4);
		int vertex = 0;
		for (int j = 0; j < length; j++)
		{
			if (vertexIndices[j] == -1)
			{
				int count = 1;
				Wb3fPoint point = points[j];
				for (int k = j + 1; k < length; k++)
				{
					CurveTopology<T>.Adjacency adjacency = CurveTopology<T>.Classify(point, points[k], tolerance, squaredTolerance);
					if (adjacency == CurveTopology<T>.Adjacency.Coincident && vertexIndices[k] == -1)
					{
						// A later seed cannot take a point already claimed, because both the outer
						// loop and this inner loop skip assigned points.
						vertexIndices[k] = vertex;
						count++;
					}
					if (adjacency == CurveTopology<T>.Adjacency.Exceeded)
					{
						break;
					}
				}
				list.Add(count);
				vertexIndices[j] = vertex++;
			}
		}
		return list;
	}

	/// <summary>
	/// Run-length grouping of exactly equal positions, where each change of position starts a new
	/// vertex. The first endpoint keeps vertex 0 from the zeroed array. Example: positions A, A, B
	/// give indices 0, 0, 1 and counts [2, 1].
	/// </summary>
	private static int[] RL(CurveEndpoint[] endpoints, T[] curves, out int[] vertexIndices)
	{
	    int[] counts = new int[CurveTopology<T>.CountPointChanges(endpoints, curves) + 1];
	    for (int i = 0; i < counts.Length; i++)
	    {
	        counts[i] = 1;
	    }
	    vertexIndices = new int[endpoints.Length];
	    if (endpoints.Length > 0)
	    {
	        int vertex = 0;
	        Wb3fPoint current = endpoints[0].Locate(curves);
	        for (int j = 1; j < endpoints.Length; j++)
	        {
	            Wb3fPoint next = endpoints[j].Locate(curves);
	            if (current == next)
	            {
	                counts[vertex]++;
	            }
	            else
	            {
	                current = next;
	                vertex++;
	            }
	            vertexIndices[j] = vertex;
	        }
	    }
	    return counts;
	}

	private static CurveEndpoint[] CopyVertexEndings(T[] curves)
	{
		CurveEndpoint[] endpoints = new CurveEndpoint[curves.Length * 2];
		int index = 0;
		for (int i = 0; i < curves.Length; i++)
		{
			endpoints[index] = new CurveEndpoint(index);
			index++;
			endpoints[index] = new CurveEndpoint(index);
			index++;
		}
		return endpoints;
	}

	/// <summary>
	/// Prefix sums of the group counts give each vertex its first slot; counts [2, 3, 1] yield
	/// starts 0, 2 and 5.
	/// </summary>
	private void AssignRangeStarts(IList<int> counts)
	{
		int start = 0;
		for (int i = 0; i < counts.Count; i++)
		{
			this.vertexRanges[i].StartIndex = start;
			start += counts[i];
		}
	}

	private void AssignCurveEnds(CurveEndpoint[] endpoints, int[] vertexIndices)
	{
		for (int i = 0; i < endpoints.Length; i++)
		{
			CurveEndpoint endpoint = endpoints[i];
			this.curveEnds[endpoint.CurveIndex].SetEndpoint(endpoint.IsStart, vertexIndices[i]);
		}
	}

	/// <summary>
	/// Takes the position of the first endpoint in each run; runs lie back to back in the sorted
	/// array, so index jumps by each count.
	/// </summary>
	private void FillVerticesFromRuns(CurveEndpoint[] endpoints, IList<int> counts)
	{
		int index = 0;
		for (int i = 0; i < counts.Count; i++)
		{
			CurveEndpoint endpoint = endpoints[index];
			this.vertices[i] = endpoint.Locate(this.curves);
			index += counts[i];
		}
	}

	/// <summary>
	/// Every endpoint writes its position into its vertex. With tolerance grouping, a vertex
	/// therefore keeps the position of the last endpoint assigned to it in sorted order, not the
	/// seed's position.
	/// </summary>
	private void FillVerticesFromIndices(CurveEndpoint[] endpoints, int[] vertexIndices)
	{
		for (int i = 0; i < vertexIndices.Length; i++)
		{
			CurveEndpoint endpoint = endpoints[i];
			this.vertices[vertexIndices[i]] = endpoint.Locate(this.curves);
		}
	}

	/// <summary>
	/// Fills each vertex's slot block in curve order, using EdgeCount as a running cursor that ends
	/// equal to the vertex's group count. A curve whose two ends weld to the same vertex takes two
	/// slots there.
	/// </summary>
	private void LinkIncidentCurves()
	{
		for (int i = 0; i < this.curveEnds.Length; i++)
		{
			int vertex = this.curveEnds[i].First;
			int slot = this.vertexRanges[vertex].EdgeCount + this.vertexRanges[vertex].StartIndex;
			this.incidentCurves[slot] = i;
			this.filledSlots[slot] = true;
			this.vertexRanges[vertex].EdgeCount += 1;
			vertex = this.curveEnds[i].Second;
			slot = this.vertexRanges[vertex].EdgeCount + this.vertexRanges[vertex].StartIndex;
			this.incidentCurves[slot] = i;
			this.vertexRanges[vertex].EdgeCount += 1;
		}
	}

	private enum Adjacency
	{
		Distant,
		Coincident,
		Exceeded
	}
}
