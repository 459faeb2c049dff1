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
        /// Offers this subtree's keys to the queue, nearest side first. region bounds the keys of
        /// this subtree and is narrowed in place for each side, then restored; the far side is
        /// searched only when the region could hold a key nearer than the queue's worst. Distances
        /// are squared.
        /// </summary>
        public void NearestNeighbor(T target, PointPair<T> region, float maxDistance, int level, BoundedPriorityQueue<Node> queue)
        {
            float split = this._key[this._axis];
            bool leftIsNear = target[this._axis] <= split;
            Node near = leftIsNear ? this.left : this.right;
            Node far = leftIsNear ? this.right : this.left;
            if (near != null)
            {
                this.SearchSide(near, leftIsNear, target, region, maxDistance, level, queue);
            }
            float distance = this._key.DistanceToSquared(target);
            if (distance <= maxDistance)
            {
                queue.Offer(this, distance);
            }
            if (far != null)
            {
                this.SearchSide(far, !leftIsNear, target, region, maxDistance, level, queue);
            }
        }

        private void SearchSide(Node side, bool isLeft, T target, PointPair<T> region, float maxDistance, int level, BoundedPriorityQueue<Node> queue)
        {
            float split = this._key[this._axis];
            float saved;
            if (isLeft)
            {
                saved = region.End[this._axis];
                region.End[this._axis] = split;
            }
            else
            {
                saved = region.Start[this._axis];
                region.Start[this._axis] = split;
            }
            float bound = queue.IsFull ? queue.TopKey : maxDistance;
            if (DistanceToRegion(target, region) <= bound)
            {
                side.NearestNeighbor(target, region, maxDistance, level + 1, queue);
            }
            if (isLeft)
            {
                region.End[this._axis] = saved;
            }
            else
            {
                region.Start[this._axis] = saved;
            }
        }

        private static float DistanceToRegion(T target, PointPair<T> region)
        {
            float sum = 0f;
            for (int axis = 0; axis < dimensions; axis++)
            {
                float outside = 0f;
                if (target[axis] < region.Start[axis])
                {
                    outside = region.Start[axis] - target[axis];
                }
                else if (target[axis] > region.End[axis])
                {
                    outside = target[axis] - region.End[axis];
                }
                sum += outside * outside;
            }
            return sum;
        }
    }
}
