/*
 * Allocates an array of comparable items with a chosen capacity, 20 slots by default, alongside an
 * integer count field.
 */
using System;

internal sealed class ItemBuffer<T> where T : IComparable<T>
{
    private T[] items;

    private int count;

    public ItemBuffer()
    {
        this.Initialize(20);
    }

    public ItemBuffer(int capacity)
    {
        this.Initialize(capacity);
    }

    private void Initialize(int capacity)
    {
        this.items = new T[capacity];
    }
}
