/// <summary>
/// Sets up storage for a 1-based heap of items with float priorities. The parallel arrays are one
/// slot larger than the capacity (20 by default), and slot 0 holds a sentinel, float.MinValue
/// unless one is given.
/// </summary>
internal sealed class MinPriorityQueue<T>
{
    // Fields
    private int count;
    private T[] items;
    private float[] priorities;
    private float sentinel = float.MinValue;

    // Methods
    public MinPriorityQueue()
    {
        this.Initialize(20);
    }

    public MinPriorityQueue(int capacity)
    {
        this.Initialize(capacity);
    }

    public MinPriorityQueue(int capacity, float sentinel)
    {
        this.sentinel = sentinel;
        this.Initialize(capacity);
    }

    private void Initialize(int capacity)
    {
        this.items = new T[capacity + 1];
        this.priorities = new float[capacity + 1];
        this.priorities[0] = this.sentinel;
    }
}
