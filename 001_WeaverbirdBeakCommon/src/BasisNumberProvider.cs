/*
 * Presents a list of doubles as a float number provider whose indexer wraps around the list.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Numbers;

internal sealed class BasisNumberProvider<T> : INumberProvider
    where T: IList<double>
{
    private readonly T m_basis;

    public BasisNumberProvider(T basis)
    {
        if (basis == null)
        {
            throw new ArgumentNullException("basis");
        }

        this.m_basis = basis;
    }

    public override int Count
    {
        get
        {
            return -1;
        }
    }

    /// <summary>
    /// Example: with 3 values, index 7 reads element 1. An empty basis divides by zero here.
    /// </summary>
    public override float this[int index]
    {
        get
        {
            // The basis repeats, so every face or vertex index gets a value.
            return (float)this.m_basis[index % this.m_basis.Count];
        }
    }
}
