/*
 * Triangulates the selected faces of a mesh into an output face aggregate and copies every other
 * face as it is. StorageSize walks the faces with the same test as ActOntoInternal to count what
 * will be written, so the two must stay in step. ActOntoInternal writes faces one after another
 * from Progress, in input face order. The tessellation value picks the triangle pattern, and any
 * value other than TriangleHand or TriangleKnit gives the zigzag.
 */
using Weaverbird;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Splits each selected face into triangles between its own vertices, n - 2 for an n-gon, and
/// copies the other faces. Every triangle keeps the winding of its face.
/// </summary>
internal sealed class TriangleStripTask<T, U, W> : FaceTaskBase<T, U, W>
    where T : IFacesAggregate
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private IReadOnlyWesh<U> wesh;
    private ETessellation tessellation;
    private InclusionPredicate<int> selection;

    /// <summary>
    /// The base gets default(W), so faces are read only from wesh.
    /// </summary>
    public TriangleStripTask(IReadOnlyWesh<U> wesh, ETessellation tessellation, InclusionPredicate<int> selection)
        : base(default(W))
    {
        this.wesh = wesh;
        this.tessellation = tessellation;
        this.selection = selection;
    }

    public override int StorageSize
    {
        get
        {
            int count = 0;
            for (int i = 0; i < this.wesh.FaceLength; i++)
            {
                int sides = this.wesh.FaceAt(i).EdgesVerticesCount;
                // A face counts sides - 2 only when it has more than three sides and is selected.
                // A selected quad counts 2; a triangle or an unselected hexagon counts 1.
                count += (sides > 3 && this.selection.IsIn(i)) ? sides - 2 : 1;
            }
            return count;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceIndex = this.Progress;
        for (int i = 0; i < this.wesh.FaceLength; i++)
        {
            WeshFace face = this.wesh.FaceAt(i);
            // Triangles are copied even when selected, which matches the count of 1 in
            // StorageSize.
            if (face.EdgesVerticesCount <= 3 || !this.selection.IsIn(i))
            {
                this.output.SetFace(faceIndex++, new WeshFace(face));
                continue;
            }
            int low = 0;
            // low and high bound the corners still left to triangulate, and each pattern shrinks
            // this span until it is used up.
            int high = face.EdgesVerticesCount - 1;
            switch (this.tessellation)
            {
                case ETessellation.TriangleHand:
                    // A fan of triangles all sharing vertex 0.
                    for (int k = 1; k < high; k++)
                    {
                        // k runs from 1 to n - 2. A pentagon gives (0,1,2), (0,2,3) and (0,3,4).
                        this.output.SetFace(faceIndex++, face[0], face[k], face[k + 1]);
                    }
                    break;
                case ETessellation.TriangleKnit:
                    // Rows of quads from both ends, each cut by the diagonal from its low corner.
                    while (high - low >= 3)
                    {
                        // For a pentagon, low 0 and high 4 give (0,1,3) and (0,3,4), leaving low 1
                        // and high 3 for the final triangle (1,2,3). An even n ends with high -
                        // low at 1 and no remainder.
                        this.output.SetFace(faceIndex++, face[low], face[low + 1], face[high - 1]);
                        this.output.SetFace(faceIndex++, face[low], face[high - 1], face[high]);
                        low++;
                        high--;
                    }
                    if (high - low == 2)
                    {
                        this.output.SetFace(faceIndex++, face[low], face[low + 1], face[high]);
                    }
                    break;
                default:
                    // TriangleZigzag: one triangle from the low end, then one from the high end.
                    bool fromLow = true;
                    // Each pass writes one triangle and shrinks the span by one, so there are n -
                    // 2 passes. A pentagon gives (0,1,4), (1,3,4) and (1,2,3).
                    while (high - low >= 2)
                    {
                        if (fromLow)
                        {
                            this.output.SetFace(faceIndex++, face[low], face[low + 1], face[high]);
                            low++;
                        }
                        else
                        {
                            this.output.SetFace(faceIndex++, face[low], face[high - 1], face[high]);
                            high--;
                        }
                        fromLow = !fromLow;
                    }
                    break;
            }
        }
    }
}
