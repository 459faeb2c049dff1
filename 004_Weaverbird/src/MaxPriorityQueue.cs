/*
 * Keeps a binary max-heap in two parallel arrays, items and their float priorities, using slots
 * 1..count; the children of slot k are at 2k and 2k + 1. Enqueue appends and sifts up, while
 * Dequeue moves the last entry to the root and sifts down. Slot 0 holds a sentinel, so the upward
 * climb stops at the root without an index check.
 */
using System;

internal sealed class MaxPriorityQueue<T>
{
    // Fields
    private int count;
    private T[] items;
    private float[] priorities;
    /// <summary>
    /// SiftUp halts at slot 0 only if this value is at least every enqueued priority.
    /// </summary>
    private float sentinel = float.MaxValue;

    // Methods
    public MaxPriorityQueue()
    {
        this.Initialize(20);
    }

    public MaxPriorityQueue(int capacity)
    {
        this.Initialize(capacity);
    }

    public MaxPriorityQueue(int capacity, float sentinel)
    {
        this.sentinel = sentinel;
        this.Initialize(capacity);
    }

    public void Enqueue(T item, float priority)
    {
        // The arrays grow when count reaches their length: default capacity 20 gives 21 slots, and
        // the 21st item grows them to 43 before it is stored.
        if (++this.count == this.items.Length)
        {
            this.Grow();
        }
        this.priorities[this.count] = priority;
        this.items[this.count] = item;
        this.SiftUp(this.count);
    }

    /// <summary>
    /// Peek and TopPriority do not check count; on an empty queue they read slot 1, which then
    /// holds default(T) and 0.
    /// </summary>
    public T Peek()
    {
        return this.items[1];
    }

    public T Dequeue()
    {
        if (this.count == 0)
        {
            return default(T);
        }
        T top = this.items[1];
        this.items[1] = this.items[this.count];
        this.priorities[1] = this.priorities[this.count];
        this.items[this.count] = default(T);
        this.priorities[this.count] = 0f;
        this.count--;
        this.SiftDown(1);
        return top;
    }

    private void SiftDown(int index)
    {
        T item = this.items[index];
        float priority = this.priorities[index];
        while ((index*2) <= this.count)
        {
            int child = index*2;
            // The child != count test ensures a right sibling exists before comparing; on a tie
            // the left child is kept, and the loop stops once the moved entry is not below the
            // larger child.
            if ((child != this.count) && (this.priorities[child] < this.priorities[child + 1]))
            {
                child++;
            }
            if (!(priority < this.priorities[child]))
            {
                break;
            }
            this.priorities[index] = this.priorities[child];
            this.items[index] = this.items[child];
            index = child;
        }
        this.priorities[index] = priority;
        this.items[index] = item;
    }

    private void SiftUp(int index)
    {
        T item = this.items[index];
        float priority = this.priorities[index];
        while (this.priorities[index/2] < priority)
        {
            this.priorities[index] = this.priorities[index/2];
            this.items[index] = this.items[index/2];
            index /= 2;
        }
        this.priorities[index] = priority;
        this.items[index] = item;
    }

    private void Grow()
    {
        int length = this.count*2;
        T[] newItems = new T[length + 1];
        float[] newPriorities = new float[length + 1];
        Array.Copy(this.items, 0, newItems, 0, this.items.Length);
        Array.Copy(this.priorities, 0, newPriorities, 0, this.items.Length);
        this.items = newItems;
        this.priorities = newPriorities;
    }

    private void Initialize(int capacity)
    {
        this.items = new T[capacity + 1];
        this.priorities = new float[capacity + 1];
        this.priorities[0] = this.sentinel;
    }

    // Properties
    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public float TopPriority
    {
        get
        {
            return this.priorities[1];
        }
    }
}
