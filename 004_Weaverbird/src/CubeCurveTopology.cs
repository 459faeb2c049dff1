/*
 * Finds closed loops in a network of curves and adds each loop's vertex indices as a face. For
 * every curve, from each of its two ends and for each of eight fixed directions, WalkCycle follows
 * curves from vertex to vertex. At each step FindNextCurve chooses the incident curve with the
 * smallest ComputeAngle, and the visited vertices are pushed on one shared stack. A walk that
 * returns to its start within maxDepth steps yields a face, and the stack is cleared after every
 * attempt.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

internal sealed class CubeCurveTopology<T> : CurveTopology<T> where T : ICurve
{
    public CubeCurveTopology(T[] curves) : this(curves, 0d)
    {
    }

    public CubeCurveTopology(T[] curves, double tolerance) : base(curves, tolerance)
    {
    }

	private const float InverseSqrtThree = 0.57735026f;

	/// <summary>
	/// Eight cube-diagonal directions; each component is ±1/√3, so every vector has unit length.
	/// Each one seeds a separate walk.
	/// </summary>
	private static readonly Wb3fPoint[] cubeDirections = new Wb3fPoint[]
	{
		new Wb3fPoint(0.57735026f, -0.57735026f, -0.57735026f),
		new Wb3fPoint(0.57735026f, 0.57735026f, 0.57735026f),
		new Wb3fPoint(-0.57735026f, -0.57735026f, 0.57735026f),
		new Wb3fPoint(-0.57735026f, 0.57735026f, -0.57735026f),
		new Wb3fPoint(-0.57735026f, -0.57735026f, -0.57735026f),
		new Wb3fPoint(0.57735026f, 0.57735026f, -0.57735026f),
		new Wb3fPoint(0.57735026f, -0.57735026f, 0.57735026f),
		new Wb3fPoint(-0.57735026f, 0.57735026f, 0.57735026f)
	};

	public void TraverseFaces(FaceSet faces, int maxDepth)
	{
		Stack<int> stack = new Stack<int>(maxDepth);
		for (int i = 0; i < this.CurveCount; i++)
		{
			for (int j = 0; j < CubeCurveTopology<T>.cubeDirections.Length; j++)
			{
				Wb3fPoint direction = CubeCurveTopology<T>.cubeDirections[j];
				// Center means the walk closed; fewer than three collected vertices give no face.
				if (this.WalkCycle(i, true, this.GetCurve(i)[true], ref direction, stack, maxDepth, 0) == Alignment.Center && stack.Count > 2)
				{
					faces.AddFromIndices(stack);
				}
				stack.Clear();
				if (this.WalkCycle(i, false, this.GetCurve(i)[false], ref direction, stack, maxDepth, 0) == Alignment.Center && stack.Count > 2)
				{
					faces.AddFromIndices(stack);
				}
				stack.Clear();
			}
		}
	}

	/// <summary>
	/// Scans the curves incident to vertex, skipping excludedCurve, and keeps the one with the
	/// smallest angle; on a tie the earlier candidate wins. Returns false when no other curve meets
	/// the vertex, which the walk treats as a dead end.
	/// </summary>
	private bool FindNextCurve(int vertex, Wb3fPoint from, ref Wb3fPoint direction, int excludedCurve, out int nextCurve, out bool reversed, out VertexPair nextPair, out Wb3fPoint angleVector)
	{
		int result = -1;
		nextPair = default(VertexPair);
		angleVector = default(Wb3fPoint);
		reversed = false;
		double smallest = 1.7976931348623157E+308;
		int i = 0;
		EdgeRange range = this.GetVertexRange(vertex);
		while (i < range.EdgeCount)
		{
			int candidate = range.GetVertex(i, this);
            if (candidate != excludedCurve)
			{
				VertexPair pair = this.GetCurve(candidate);
				bool flag = range.IsReversed(i, this);
				Wb3fPoint candidateVector;
				double angle = pair.ComputeAngle(!flag, ref from, ref direction, this, out candidateVector);
				if (angle < smallest)
				{
					result = candidate;
					smallest = angle;
					angleVector = candidateVector;
					nextPair = pair;
					reversed = flag;
				}
			}
			i++;
		}
		nextCurve = result;
		return result != -1;
	}

	/// <summary>
	/// Returns Center when the walk reaches startVertex after at least one step, Justify at a dead
	/// end, and Right when depth reaches maxDepth first. Each call pushes its starting vertex, so
	/// path ends up holding the loop. The out arguments overwrite curve and fromStart with the
	/// chosen next curve and its orientation flag.
	/// </summary>
	private Alignment WalkCycle(int curve, bool fromStart, int startVertex, ref Wb3fPoint direction, Stack<int> path, int maxDepth, int depth)
	{
		VertexPair pair = this.GetCurve(curve);
		int vertex = pair[fromStart];
		if (depth > 0 && vertex == startVertex)
		{
			return Alignment.Center;
		}
		path.Push(vertex);
		int otherVertex = pair[!fromStart];
		this.GetVertexRange(otherVertex);
		VertexPair nextPair;
		Wb3fPoint angleVector;
		if (!this.FindNextCurve(otherVertex, pair.EndpointVector(fromStart, this), ref direction, curve, out curve, out fromStart, out nextPair, out angleVector))
		{
			return Alignment.Justify;
		}
		if (depth >= maxDepth)
		{
			return Alignment.Right;
		}
		return this.WalkCycle(curve, fromStart, startVertex, ref direction, path, maxDepth, depth + 1);
	}

	private class FaceComparer : IEqualityComparer<WeshFace>, System.Collections.Generic.IComparer<WeshFace>
	{
        public static readonly FaceComparer Instance = new FaceComparer();

	    private FaceComparer()
	    {}

	    /// <summary>
	    /// Orders faces lexicographically over the first face's EdgesVerticesCount indices; an
	    /// equal run returns 0.
	    /// </summary>
	    public int Compare(WeshFace l, WeshFace r)
		{
			for (int i = 0; i < l.EdgesVerticesCount; i++)
			{
				if (l[i] < r[i])
				{
					return -1;
				}
				if (l[i] > r[i])
				{
					return 1;
				}
			}
			return 0;
		}

		public bool Equals(WeshFace l, WeshFace r)
		{
			return l.Equals(r);
		}

		public int GetHashCode(WeshFace obj)
		{
			return obj.GetHashCode();
		}
	}
}
