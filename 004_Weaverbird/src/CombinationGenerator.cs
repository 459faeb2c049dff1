/*
 * Steps through every size-element subset of 0..total-1 as sorted index arrays in lexicographic
 * order, rewriting one shared array in place on each Advance. Reset restores the first subset
 * {0,1,...,size-1} and sets remaining to the binomial count. HasNext checks remaining, and the
 * first Advance only consumes that initial subset, so callers read Indices before each Advance.
 */
using System;
using Weaverbird.Numbers;

internal class CombinationGenerator
{
    private int[] indices;
    private int total;
    private int size;
    private long remaining;
    private long count;

    public CombinationGenerator(int size, int total)
    {
        if (size > total)
        {
            throw new IndexOutOfRangeException();
        }
        if (total < 1)
        {
            throw new IndexOutOfRangeException();
        }
        this.total = total;
        this.size = size;
        this.indices = new int[size];
        // Using the smaller of size and total-size keeps the loop short. Each division is exact
        // because c holds a binomial value after every step.
        long k = Math.Min(size, total - size);
        long c = 1L;
        for (long i = 1L; i <= k; i++)
        {
            c = (c * ((total - k) + i)) / i;
        }
        // count = total! / (size! (total-size)!); for example 5 choose 2 = 120 / (2·6) = 10. It is
        // built up term by term, so no factorial is formed.
        this.count = c;
        this.Reset();
    }

    public void Reset()
    {
        for (int i = 0; i < this.indices.Length; i++)
        {
            this.indices[i] = i;
        }
        this.remaining = this.count;
    }

    public bool HasNext
    {
        get
        {
            return (this.remaining > 0L);
        }
    }

    public int[] Indices
    {
        get
        {
            return this.indices;
        }
    }

    public void Advance()
    {
        if (this.remaining == this.count)
        {
            this.remaining -= 1L;
        }
        else
        {
            int index = this.size - 1;
            // Finds the rightmost index not yet at its ceiling total-size+index. For total 5 and
            // size 2, {1,4} bumps index 0 and then refills to give {2,3}.
            while (this.indices[index] == ((this.total - this.size) + index))
            {
                index--;
            }
            this.indices[index]++;
            for (int i = index + 1; i < this.size; i++)
            {
                this.indices[i] = (this.indices[index] + i) - index;
            }
            this.remaining -= 1L;
        }
    }
}
