/*
 * Declares two types. The first is a vertex task whose output size is the number of faces kept by
 * an inclusion predicate and whose work is handed to WriteMovedCentres; it accepts only Wb3fPoint
 * points, checked at run time. The second is a k-d tree over a fixed point array whose nodes are
 * the array indices themselves, split on an axis that cycles with depth, answering nearest-point
 * queries by descending the near side first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class NormalsInclusionActivity<TAggregate, TPoint, TWesh, TTopology> : VertexTaskBase<TAggregate, TPoint, TTopology>
    where TAggregate : IVertex3fAggregate<TPoint>
    where TPoint : struct, ICalculable<TPoint>, IPrecisionEquatable<TPoint>
    where TWesh : IReadOnlyWesh<TPoint>
    where TTopology : IWeshTopology, IReadOnlyVertex3fAggregate<TPoint> {
    private InclusionPredicate<int> inclusionPredicate;
    private TWesh wesh;
    private INormalsArray normals;
    private INumberProvider numberProvider;


    public NormalsInclusionActivity(TWesh wesh, INormalsArray normals,
        INumberProvider numberProvider)
        : this(wesh, AlwaysInPredicate<int>.Instance, normals,
            numberProvider) {}

    public NormalsInclusionActivity(TWesh wesh,
        InclusionPredicate<int> predicate,
        INormalsArray normals, INumberProvider numberProvider)
        : base(default(TTopology)) {
        if (wesh == null) {
            throw new ArgumentNullException("wesh");
        }
        // Generic constraints cannot name a concrete point type, so the requirement is checked
        // here and fails with ArgumentException.
        if (typeof (TPoint) != typeof (Wb3fPoint)) {
            throw new ArgumentException("Type must be Wb3fPoint");
        }
        this.wesh = wesh;
        inclusionPredicate = predicate;
        this.normals = normals;
        this.numberProvider = numberProvider;
    }

    public override int StorageSize {
        get {
            if (topology != null) {
                return topology.FaceCount;
            }
            // The always-in predicate skips the scan; otherwise faces are counted one by one, so
            // with 5 faces and a predicate true for 0, 2 and 4 the size is 3.
            if (inclusionPredicate is AlwaysInPredicate<int>) {
                return wesh.FaceLength;
            }
            int res = 0;
            for (int n = 0; n < wesh.FaceLength; n++) {
                if (inclusionPredicate.IsIn(n)) {
                    res++;
                }
            }
            return res;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice) {
        WriteMovedCentres(inclusionPredicate);
    }
}

[DefaultMember("Item")]
internal sealed class PointKdTree<T, U> :
    IEnumerable<KeyValuePair<T, int>>
    where T : struct, IWbPoint<float>, IEquatable<T>, ICalculable<T>, IPrecisionEquatable<T>
    where U : IReadOnlyVertex3fAggregate<T> {
    /// <summary>
    /// Read once per closed generic type from default(T), so all trees over the same T split across
    /// the same number of axes.
    /// </summary>
    private static readonly int dimensions;
    private static readonly int lastDimension;
    private readonly T[] points;
    private readonly int[] leftChildren;
    private readonly int[] rightChildren;
    private readonly int[] discriminators;
    private int root;


    static PointKdTree() {
        T dummy = default(T);
        dimensions = dummy.Dimensions;
        dummy = default(T);
        lastDimension = dummy.Dimensions - 1;
    }

    /// <summary>
    /// Each point index doubles as its node id in the three parallel arrays; root −1 marks an empty
    /// tree.
    /// </summary>
    public PointKdTree(T[] points) {
        leftChildren = new int[points.Length];
        rightChildren = new int[points.Length];
        discriminators = new int[points.Length];
        root = -1;
        this.points = points;
    }

    public int Count {
        get { return points.Length; }
    }

    public void InsertPoint(int index) {
        root = Insert(index, root, 0);
    }

    /// <summary>
    /// Depth-first preorder walk with an explicit stack; the right child is pushed last, so it is
    /// visited before the left. Only inserted indices are yielded, each paired with its point.
    /// </summary>
    public IEnumerator<KeyValuePair<T, int>> GetEnumerator() {
        if (root != -1) {
            var pending = new Stack<int>();
            pending.Push(root);
            while (pending.Count > 0) {
                int currentNode = pending.Pop();
                yield return new KeyValuePair<T, int>(points[currentNode], currentNode);
                if (leftChildren[currentNode] != -1) {
                    pending.Push(leftChildren[currentNode]);
                }
                if (rightChildren[currentNode] != -1) {
                    pending.Push(rightChildren[currentNode]);
                }
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    public override string ToString() {
        return string.Format("Tree with max {0} elements. Root {1}: {2}", Count, root,
            root == -1 ? "Empty" : points[root].ToString());
    }

    /// <summary>
    /// Returns the node that should occupy this slot so the caller can relink it. A point equal to
    /// the node's point is never linked, so duplicates are dropped. Ties on the split axis go left,
    /// and the axis advances modulo the dimension count: 0, 1, 2, 0 in three dimensions.
    /// </summary>
    public int Insert(int index, int node, int dimension) {
        if (node == -1) {
            leftChildren[index] = -1;
            rightChildren[index] = -1;
            discriminators[index] = dimension;
            node = index;
        } else if (!points[index].Equals(points[node])) {
            if (points[index][dimension] > points[node][dimension]) {
                var dummy = default(T);
                rightChildren[node] = Insert(index, rightChildren[node], (dimension + 1)%dummy.Dimensions);
            } else {
                var dummy = default(T);
                leftChildren[node] = Insert(index, leftChildren[node], (dimension + 1)%dummy.Dimensions);
            }
        }
        return node;
    }

    /// <summary>
    /// On an empty tree returns −1 with distanceSquared left at float.MaxValue; otherwise the root
    /// is the first best guess.
    /// </summary>
    internal int FindNearest(T point, out float distanceSquared) {
        distanceSquared = float.MaxValue;
        if (root == -1) {
            return -1;
        }
        int res = root;
        FindNearest(point, root, ref res, ref distanceSquared);
        return res;
    }

    private void FindNearest(T point, int node, ref int nearest, ref float distanceSquared) {
        float dDistance = points[node].DistanceToSquared(point);
        int discriminant = discriminators[node];
        float dHDistance = point[discriminant] - points[node][discriminant];
        if (dDistance < distanceSquared) {
            nearest = node;
            distanceSquared = dDistance;
        }
        // The near side is searched first, with the same tie rule as Insert (≤ 0 goes left), so
        // the best distance shrinks before the far side is tested.
        int cross1 = dHDistance <= 0 ? leftChildren[node] : rightChildren[node];
        if (cross1 != -1) {
            FindNearest(point, cross1, ref nearest, ref distanceSquared);
        }
        // The far side is pruned unless the squared gap on the split axis is below the best
        // squared distance. For a query at x = 5 and a node at x = 3, the left subtree is searched
        // only while the best squared distance exceeds 4.
        if (dHDistance*dHDistance < distanceSquared) {
            int cross2 = dHDistance <= 0 ? rightChildren[node] : leftChildren[node];
            if (cross2 != -1) {
                FindNearest(point, cross2, ref nearest, ref distanceSquared);
            }
        }
    }
}
