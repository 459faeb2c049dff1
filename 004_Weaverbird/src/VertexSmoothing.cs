/*
 * Computes a weighted point from a vertex and its ring of neighbours, as seen from one chosen
 * neighbour along an edge. Every case starts from 0.75 times the vertex and adds neighbour terms
 * whose weights total 0.25, so all weights sum to 1. ComputeVertex uses fixed stencils for valence
 * 3 and 4, and ComputeWeight's cosine weights for any other valence.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;

internal static class VertexSmoothing
{
	private const double HalfWeight = 0.5;

	private const double QuarterWeight = 0.25;

	private const float CenterWeight = 0.75f;

	private const float OppositeWeight = 0.375f;

	private const float NearWeight = 0.41666666f;

	private const float FarWeight = -0.083333336f;

	private const float QuadFarWeight = -0.125f;

	internal static float ComputeWeight(int index, int valence)
	{
		// Gives the weight for the neighbour i steps round from the chosen one: (1/4 + cos(2πi/n)
		// + ½cos(4πi/n))/n. For n = 5, i = 0 gives 1.75/5 = 0.35 and i = 1 gives about 0.031. For
		// n ≥ 3 the cosine terms cancel over a full ring, leaving 0.25 in total.
		double inverse = 1.0 / (double)valence;
		return (float)((0.25 + Math.Cos(6.283185307179586 * (double)index * inverse) + 0.5 * Math.Cos(12.566370614359172 * (double)index * inverse)) * inverse);
	}

	internal static T ComputeVertex<T, U>(int edgeIndex, HalfEdge edge, int vertexIndex, TopologyVertex vertex, int valence, int neighbourIndex, U topology) where T : struct, IPrecisionEquatable<T>, Weaverbird.Numbers.ICalculable<T> where U : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<T>
	{
		T result;
		int count = valence;
		if (count == 3)
		{
			result = ComputeValenceThree<T, U>(edgeIndex, edge, vertexIndex, vertex, neighbourIndex, topology);
		}
		else if (count != 4)
		{
			result = ComputeExtraordinary<T, U>(edgeIndex, edge, vertexIndex, vertex, valence, neighbourIndex, topology);
		}
		else
		{
			result = ComputeValenceFour<T, U>(edgeIndex, edge, vertexIndex, vertex, neighbourIndex, topology);
		}
		return result;
	}

	private static T ComputeValenceThree<T, U>(int edgeIndex, HalfEdge edge, int vertexIndex, TopologyVertex vertex, int neighbourIndex, U topology) where T : struct, Weaverbird.Numbers.ICalculable<T>, IPrecisionEquatable<T> where U : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<T>
	{
		// T is a struct, so result is a local copy, and the in-place Multiply and Add calls leave
		// the topology's own vertex untouched.
		T result = topology.VertexAt(vertexIndex);
		result.Multiply(0.75f);
		result.Add(topology.VertexAt(neighbourIndex), 0.41666666f);
		// The weights 0.75 + 5/12 − 1/12 − 1/12 sum to 1. The two negative terms use the third
		// point of each of the edge's two adjacent faces.
		result.Add(topology.VertexAt(TopologyEdgeHelper.FindLastThirdPoint(edge.GetAdjacentFace(0, topology), edgeIndex, topology)), -0.083333336f);
		result.Add(topology.VertexAt(TopologyEdgeHelper.FindLastThirdPoint(edge.GetAdjacentFace(1, topology), edgeIndex, topology)), -0.083333336f);
		return result;
	}

	private static T ComputeValenceFour<T, U>(int edgeIndex, HalfEdge edge, int vertexIndex, TopologyVertex vertex, int neighbourIndex, U topology) where T : struct, IPrecisionEquatable<T>, Weaverbird.Numbers.ICalculable<T> where U : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<T>
	{
		T result = topology.VertexAt(vertexIndex);
		result.Multiply(0.75f);
		result.Add(topology.VertexAt(neighbourIndex), 0.375f);
		int step = 0;
		HalfEdge current = vertex.GetEdgeAt(step, topology);
		// This search only stops if neighbourIndex lies at the far end of one of the vertex's
		// edges.
		while (current.GetOppositeVertex(vertexIndex) != neighbourIndex)
		{
			step++;
			current = vertex.GetEdgeAt(step, topology);
		}
		// Relies on GetEdgeAt listing the four edges in order around the vertex, so two steps on
		// is the spoke opposite the neighbour. Here 0.75 + 0.375 − 0.125 = 1.
		HalfEdge opposite = vertex.GetEdgeAt((step + 2) % 4, topology);
		result.Add(topology.VertexAt(opposite.GetOppositeVertex(vertexIndex)), -0.125f);
		return result;
	}

	private static T ComputeExtraordinary<T, U>(int edgeIndex, HalfEdge edge, int vertexIndex, TopologyVertex vertex, int valence, int neighbourIndex, U topology) where T : struct, Weaverbird.Numbers.ICalculable<T>, IPrecisionEquatable<T> where U : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<T>
	{
		int start = 0;
		HalfEdge current = vertex.GetEdgeAt(start, topology);
		while (current.GetOppositeVertex(vertexIndex) != neighbourIndex)
		{
			start++;
			current = vertex.GetEdgeAt(start, topology);
		}
		T result = topology.VertexAt(vertexIndex);
		result.Multiply(0.75f);
		int index = 0;
		while (index < valence)
		{
			// Edges are visited starting at the neighbour's edge and wrap round by modulo valence,
			// so index 0, which gets the largest weight, always falls on the neighbour.
			int edgePosition = (index + start) % valence;
			HalfEdge around = vertex.GetEdgeAt(edgePosition, topology);
			result.Add(topology.VertexAt(around.GetOppositeVertex(vertexIndex)), ComputeWeight(index, valence));
			index++;
		}
		return result;
	}
}
