/*
 * Walks every topology vertex once. Standard internal vertices and crease vertices go through the
 * base class's BlendVertex, which is configured with the reciprocal table and factor. All other
 * vertices are copied unchanged. Output is indexed by vertex number offset by Progress, so
 * StorageSize is the vertex count.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;

internal class CreaseVertexCopier<T, U, V> : BlendedVertexOperation<T, U, V> where T : IVertex3fAggregate<U> where U : struct, IPrecisionEquatable<U>, 
Weaverbird.Numbers.ICalculable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	private ICreaseDefiner creaseDefiner;

	public CreaseVertexCopier(V topology, ReciprocalTable reciprocals, ICreaseDefiner creaseDefiner, float factor) : base(topology, reciprocals, factor)
	{
		this.creaseDefiner = creaseDefiner;
	}

    public override int StorageSize
    {
        get { return ((IWeshTopology)topology).VertexLength; }
    }

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		for (int index = 0; index < ((IWeshTopology)topology).VertexLength; index++)
		{
			TopologyVertex vertex = topology.GetVertex(index);
			// Standard internal and crease vertices take the same BlendVertex path; every other
			// vertex is copied unchanged to its own slot.
			if (this.creaseDefiner.IsStandardInternalVertex(topology, index))
			{
				this.BlendVertex(vertex, index);
			}
			else if (this.creaseDefiner.IsCreaseVertex(topology, index))
			{
				this.BlendVertex(vertex, index);
			}
			else
			{
				this.CopyVertex(index);
			}
		}
	}

	/// <summary>
	/// Writes the vertex's topology position unchanged into slot Progress + index, one slot per
	/// vertex number.
	/// </summary>
	private void CopyVertex(int index)
	{
		this.output.SetVertex(this.Progress + index, this.topology.VertexAt(index));
	}
}
