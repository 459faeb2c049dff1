/*
 * Writes a compact list of points. First it writes one point for each topology vertex that the
 * crease definer does not classify as standard internal, in vertex order. Then, if
 * includeBoundaryEdges is set, it writes one MeasureLength point per half-edge that has a single
 * face. Crease vertices are replaced by an average of neighbours drawn from creasePoints, and the
 * other written vertices keep their topology position. StorageSize counts the same items, so the
 * output holds exactly the slots that ActOntoInternal fills from Progress onward.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;

internal sealed class BoundaryVertexWriter<T, U, V> : VertexTaskBase<T, U, V> where T : IVertex3fAggregate<U> where U : struct, Weaverbird.Numbers.ICalculable<U>, 
Weaverbird.Geometry.IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	private PointArray<U> creasePoints;

	private bool includeBoundaryEdges;

	private ICreaseDefiner creaseDefiner;

	/// <summary>
	/// The shorter constructors pass null for creasePoints and false for includeBoundaryEdges where
	/// those arguments are not given.
	/// </summary>
	public BoundaryVertexWriter(V topology, ICreaseDefiner creaseDefiner) : this(topology, null, creaseDefiner, false)
	{
	}

	public BoundaryVertexWriter(V topology, ICreaseDefiner creaseDefiner, bool includeBoundaryEdges) : this(topology, null, creaseDefiner, includeBoundaryEdges)
	{
	}

	public BoundaryVertexWriter(V topology, PointArray<U> creasePoints, ICreaseDefiner creaseDefiner) : this(topology, creasePoints, creaseDefiner, false)
	{
	}

	public BoundaryVertexWriter(V topology, PointArray<U> creasePoints, ICreaseDefiner creaseDefiner, bool includeBoundaryEdges) : base(topology)
	{
		this.creasePoints = creasePoints;
		this.creaseDefiner = creaseDefiner;
		this.includeBoundaryEdges = includeBoundaryEdges;
	}

	public override int StorageSize
	{
        get
        {
            // Example: 10 vertices of which 6 are standard internal, plus 4 boundary edges with
            // includeBoundaryEdges set, give 4 + 4 = 8 slots.
            int count = 0;
            for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
            {
                if (!this.creaseDefiner.IsStandardInternalVertex(this.topology, i))
                    count++;
            }
            if (this.includeBoundaryEdges)
            {
                count += TopologyExtensions.CountBoundaryEdges(this.topology);
            }
            return count;
        }
	}

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		// position advances only when an item is written, so slots stay dense and follow the same
		// vertex-then-edge order and tests that StorageSize counts.
		int position = this.Progress;
		for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
		{
			TopologyVertex vertex = this.topology.GetVertex(i);
			if (!this.creaseDefiner.IsStandardInternalVertex(this.topology, i))
			{
				U v;
				if (this.creaseDefiner.IsCreaseVertex(this.topology, i))
				{
					// Only crease vertices read creasePoints, so the null passed by the shorter
					// constructors is used only on this branch.
					v = VertexTaskBase<T, U, V>.AverageNeighbours(i, vertex, this.creasePoints, this.topology);
				}
				else
				{
					v = VertexTaskBase<T, U, V>.GetVertex(i, this.topology);
				}
				this.output.SetVertex(position++, v);
			}
		}
		if (this.includeBoundaryEdges)
		{
			for (int j = 0; j < this.topology.EdgeCount; j++)
			{
				HalfEdge edge = this.topology.GetEdge(j);
				if (edge.HasSingleFace)
				{
					this.output.SetVertex(position++, edge.MeasureLength<V, U>(this.topology));
				}
			}
		}
	}
}
