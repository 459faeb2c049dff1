/*
 * Keeps up to a fixed count of items with the lowest keys, using a max-priority queue whose top
 * holds the largest key kept. Once the queue is full, a new item replaces the top only if its key
 * does not exceed that largest key. Pop and Top hand items back starting from the largest key.
 */
using System;

/// <summary>
/// Keeps at most a fixed number of items with the lowest keys.
/// </summary>
/// <typeparam name="T">Type of the stored items.</typeparam>
internal sealed class BoundedPriorityQueue<T>
{
    private int capacity;
    private MaxPriorityQueue<T> queue;

    public BoundedPriorityQueue(int maximumCount)
    {
        capacity = maximumCount;
        queue = new MaxPriorityQueue<T>(capacity, float.PositiveInfinity);
    }

    public static int FlagOne = 1;
    public static int FlagTwo = 2;

    public T Top
    {
        get { return queue.Peek(); }
    }

    public float TopKey
    {
        get
        {
            // An empty queue reports positive infinity, so any finite key compares as acceptable
            // against it.
            if (queue.Count == 0)
            {
                return float.PositiveInfinity;
            }
            return queue.TopPriority;
        }
    }

    public bool Offer(T item, float key)
    {
        if (queue.Count < capacity)
        {
            queue.Enqueue(item, key);
            return true;
        }
        // An equal key is accepted and evicts the current top. For example, with capacity 2 and
        // keys 1 and 5 held, offering 5 drops the old 5, while offering 6 is refused.
        if (key > queue.TopPriority)
        {
            return false;
        }
        queue.Dequeue();
        queue.Enqueue(item, key);
        return true;
    }

    public bool IsFull
    {
        get { return queue.Count >= capacity; }
    }

    public T Pop()
    {
        return queue.Dequeue();
    }
}
