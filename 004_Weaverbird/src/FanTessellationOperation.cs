/*
 * Rebuilds a mesh's face list by fanning chosen faces around center vertices. The constructor
 * fixes the mode, ActOntoInternal dispatches to the matching loop, and StorageSize counts the
 * faces that loop will write. Faces the predicate rejects are copied unchanged. Each accepted face
 * is split by FanTriangulator around its own center, numbered firstCenterVertex, firstCenterVertex
 * + 1 and so on in face order.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

class FanTessellationOperation<T, U, V, W> : FaceTaskBase<T, U, W> where T : IFacesAggregate where U : struct, IPrecisionEquatable<U>, ICalculable<U> where V : IReadOnlyWesh<U> where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    // Fields
    private int firstCenterVertex;
    /// <summary>
    /// Decides, per source face index, whether that face is fanned or copied as is.
    /// </summary>
    private InclusionPredicate<int> inclusionPredicate;
    private ETessellation tessellation;
    private V source;

    /// <summary>
    /// Passes default(W) to the base because faces come from source rather than a topology; any
    /// tessellation other than the two fan modes throws ArgumentException after the fields are set.
    /// </summary>
    public FanTessellationOperation(V source, ETessellation tessellation, int firstCenterVertex, InclusionPredicate<int> inclusionPredicate) : base(default( W))
    {
        this.source = source;
        this.inclusionPredicate = inclusionPredicate;
        this.firstCenterVertex = firstCenterVertex;
        this.tessellation = tessellation;
        if ((tessellation != ETessellation.QuadFan) && (tessellation != ETessellation.TriangleFan))
        {
            throw new ArgumentException("ETessellation must be a fanning method");
        }
    }

    // Methods
    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        if (this.tessellation == ETessellation.TriangleFan)
        {
            this.TessellateTriangleFan();
        }
        else
        {
            this.TessellateQuadFan();
        }
    }

    /// <summary>
    /// Starts from one face per source face and adds (n − 1) / 2 for each accepted face of n
    /// corners, matching TriangulateFanAlternating: n = 6 adds 2, giving 3 faces for that polygon.
    /// </summary>
    private int CountQuadFanFaces()
    {
        int faceLength = this.source.FaceLength;
        int capacity = faceLength;
        for (int i = 0; i < faceLength; i++)
        {
            int count = this.source.FaceAt(i).EdgesVerticesCount;
            if (this.inclusionPredicate.IsIn(i))
            {
                capacity += (count - 1)/2;
            }
        }
        return capacity;
    }

    /// <summary>
    /// Each accepted face of n corners becomes n triangles, so it adds n − 1 to the one already
    /// counted; a pentagon adds 4.
    /// </summary>
    private int CountTriangleFanFaces()
    {
        int faceLength = this.source.FaceLength;
        int capacity = faceLength;
        for (int i = 0; i < faceLength; i++)
        {
            int count = this.source.FaceAt(i).EdgesVerticesCount;
            if (this.inclusionPredicate.IsIn(i))
            {
                capacity += count - 1;
            }
        }
        return capacity;
    }

    private void TessellateQuadFan()
    {
        int faceLength = this.source.FaceLength;
        // addedFaces is the running shift of output indices caused by faces split earlier; the
        // triangulator advances it, so later faces land at i + addedFaces.
        int addedFaces = 0;
        int centers = 0;
        for (int i = 0; i < faceLength; i++)
        {
            WeshFace face = this.source.FaceAt(i);
            if (this.inclusionPredicate.IsIn(i))
            {
                FanTriangulator.TriangulateFanAlternating(this.output, face, i, this.firstCenterVertex + (centers++), ref addedFaces);
            }
            else
            {
                this.output.SetFace(i + addedFaces, new WeshFace(face));
            }
        }
    }

    private void TessellateTriangleFan()
    {
        int faceLength = this.source.FaceLength;
        int addedFaces = 0;
        int centers = 0;
        for (int i = 0; i < faceLength; i++)
        {
            WeshFace face = this.source.FaceAt(i);
            if (this.inclusionPredicate.IsIn(i))
            {
                FanTriangulator.TriangulateFanSequential(this.output, face, i, this.firstCenterVertex + (centers++), ref addedFaces);
            }
            else
            {
                this.output.SetFace(i + addedFaces, new WeshFace(face));
            }
        }
    }

    // Properties
    public override int StorageSize
    {
        get
        {
            int num;
            if (this.tessellation == ETessellation.TriangleFan)
            {
                num = this.CountTriangleFanFaces();
            }
            else
            {
                num = this.CountQuadFanFaces();
            }
            return num;
        }
    }
}
