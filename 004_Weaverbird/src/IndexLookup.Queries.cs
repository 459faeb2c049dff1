using System;
using System.Collections.Generic;

sealed partial class IndexLookup<T, U>
{
    /// <summary>
    /// Built from a walk of the tree, in the order of the enumerator.
    /// </summary>
    public ICollection<T> Keys
    {
        get
        {
            List<T> keys = new List<T>(this.count);
            foreach (KeyValuePair<T, U> pair in this)
            {
                keys.Add(pair.Key);
            }
            return keys;
        }
    }

    public ICollection<U> Values
    {
        get
        {
            List<U> values = new List<U>(this.count);
            foreach (KeyValuePair<T, U> pair in this)
            {
                values.Add(pair.Value);
            }
            return values;
        }
    }

    public bool ContainsKey(T key)
    {
        return Node.Search(key, this.root) != null;
    }

    public bool TryGetValue(T key, out U value)
    {
        Node node = Node.Search(key, this.root);
        value = node == null ? default(U) : node.Value;
        return node != null;
    }

    /// <summary>
    /// True when a key lies within distance of the point.
    /// </summary>
    public bool FindMatch(T point, float distance)
    {
        if (this.root == null)
        {
            return false;
        }
        Node best = null;
        float bestDistance = float.MaxValue;
        IndexLookup<T, U>.FindNearest(point, this.root, ref best, ref bestDistance);
        return bestDistance <= distance * distance;
    }

    sealed partial class Node
    {
        /// <summary>
        /// Offers this subtree's keys to the queue, nearest side first; the far side is searched
        /// only when the splitting plane is no farther than the queue's worst. Distances are
        /// squared.
        /// </summary>
        public void NearestNeighbor(T target, PointPair<T> region, float maxDistance, int level, BoundedPriorityQueue<Node> queue)
        {
            float gap = target[this._axis] - this._key[this._axis];
            Node near = gap <= 0 ? this.left : this.right;
            Node far = gap <= 0 ? this.right : this.left;
            if (near != null)
            {
                near.NearestNeighbor(target, region, maxDistance, level + 1, queue);
            }
            float distance = this._key.DistanceToSquared(target);
            if (distance <= maxDistance)
            {
                queue.Offer(this, distance);
            }
            if (far != null && gap * gap <= (queue.IsFull ? queue.TopKey : maxDistance))
            {
                far.NearestNeighbor(target, region, maxDistance, level + 1, queue);
            }
        }
    }
}
