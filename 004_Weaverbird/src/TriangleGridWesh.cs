/*
 * Splits every face of a source mesh into levels² triangles, writing only faces to the output.
 * Each source face owns a block of levels² output faces and a block of verticesPerFace vertex
 * indices, and SetTrianglesOfFace fills its face block row by row.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class TriangleGridWesh<T, U, V, W> : FaceTaskBase<T, U, W> where T : IFacesAggregate where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IReadOnlyWesh<U> where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	private readonly int levels;

	private readonly V source;

	private readonly int facesPerFace;

	private readonly int verticesPerFace;

	public TriangleGridWesh(V source, int levels) : base(default(W))
	{
		this.source = source;
		this.levels = levels;
		this.facesPerFace = levels * levels;
		this.verticesPerFace = levels + 1;
		// verticesPerFace becomes TriangularNumber(levels + 1) and is used as the stride between the
		// vertex blocks of consecutive faces.
		this.verticesPerFace = NumberUtil.TriangularNumber(this.verticesPerFace);
	}

	public override int StorageSize
	{
		get
		{
			// One block per source face: levels 3 over 10 faces needs 90 slots.
			return this.facesPerFace * this.source.FaceLength;
		}
	}

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		for (int i = 0; i < this.source.FaceLength; i++)
		{
			this.SetTrianglesOfFace(i);
		}
	}

	private void SetTrianglesOfFace(int faceIndex)
	{
		int num = this.facesPerFace * faceIndex;
		int num2 = this.verticesPerFace * faceIndex;
		// Row i starts at TriangularNumber(i) in the face's vertex block, with the next row i + 1
		// entries later. Each row writes one triangle plus i pairs, 1 + 2i faces, totalling
		// levels²: levels 2 gives 1 + 3 = 4.
		for (int i = 0; i < this.levels; i++)
		{
			int num3 = NumberUtil.TriangularNumber(i) + num2;
			int num4 = num3 + i + 1;
			base.output.SetFace(num++, new WeshFace(num3, num4, num4 + 1));
			for (int j = 0; j < i; j++)
			{
				base.output.SetFace(num++, new WeshFace(num3 + j, num4 + j + 1, num3 + j + 1));
				base.output.SetFace(num++, new WeshFace(num3 + j + 1, num4 + j + 1, num4 + j + 2));
			}
		}
	}
}
