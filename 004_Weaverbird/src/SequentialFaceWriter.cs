/*
 * Rewrites every topology face with fresh, consecutive vertex indices starting at offset, and
 * stores each one at Progress plus its face index.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

internal sealed class SequentialFaceWriter<T, U, V> : FaceTaskBase<T, U, V> where T : IFacesAggregate where U : struct, IPrecisionEquatable<U>, ICalculable<U> where V : Weaverbird.Geometry.IWeshes.Topology.IWeshTopology, Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<U>
{
	private int offset;

	public override int StorageSize => topology.FaceCount;

	public SequentialFaceWriter(V topology)
		: this(topology, 0)
	{
	}

	public SequentialFaceWriter(V topology, int offset)
		: base(topology)
	{
		this.offset = offset;
	}

	public override void ActOntoInternal(Weaverbird.Threading.ThreadPolice threadPolice)
	{
		int vertexIndex = 0;
		for (int i = 0; i < topology.FaceCount; i++)
		{
			int edgeCount = topology.GetFace(i).EdgeRevLength;
			WeshFace weshFace = new WeshFace(edgeCount, true);
			for (int j = 0; j < edgeCount; j++)
			{
				// Numbering carries on across faces: with offset 10, a triangle then a quad get
				// 10–12 and 13–16. The vertex data must therefore be laid out face by face in this
				// same order.
				weshFace[j] = vertexIndex++ + offset;
			}
			output.SetFace(Progress + i, weshFace);
		}
	}
}
