/*
 * Holds two vertex indices as an edge, with helpers that select an end by a bool and return the
 * end opposite a given vertex. It also forms the vector or turn angle between the two vertices'
 * positions in a CurveTopology. SetEndpoint changes one end in place on this struct value.
 */
using Weaverbird.Geometry.IPoints;

internal struct VertexPair
{
    private int first;
    private int second;

    public VertexPair(int first, int second)
    {
        this.first = first;
        this.second = second;
    }

    public int First
    {
        get
        {
            return this.first;
        }
    }
    public int Second
    {
        get
        {
            return this.second; 
        }
    }
    /// <summary>
    /// true selects First and false selects Second, matching the towardFirst and isFirst flags used
    /// below.
    /// </summary>
    public int this[bool useFirst]
    {
        get
        {
            if (!useFirst)
            {
                return this.second;
            }
            return this.first;
        }
    }

    public Wb3fPoint EndpointVector<T>(bool towardFirst, CurveTopology<T> curveTopology) where T : ICurve
    {
        Wb3fPoint point;
        if (towardFirst)
        {
            // The vector points at the chosen end: towardFirst gives position(first) minus
            // position(second).
            point = curveTopology.VertexAt(this.first) - curveTopology.VertexAt(this.second);
        }
        else
        {
            point = curveTopology.VertexAt(this.second) - curveTopology.VertexAt(this.first);
        }

        return point;
    }
    
    public int OtherEnd(int vertex)
    {
        if (vertex == this.first)
        {
            return this.second;
        }
        // A vertex that is neither end throws. For the pair (3, 7), OtherEnd(7) is 3 and
        // OtherEnd(5) throws.
        if (vertex != this.second)
        {
            throw new System.InvalidOperationException(
                string.Format(
                    "oneOfAOrB - looking for {0}, but only {1} and {2} are present.",
                    vertex.ToString(),
                    this.first.ToString(),
                    this.second.ToString()));
        }
        return this.first;
    }

    public override string ToString()
    {
        return string.Format("{0}, {1}", this.first.ToString(), this.second.ToString());
    }

    internal double ComputeAngle<T>(
        bool towardFirst, 
        ref Wb3fPoint reference, 
        ref Wb3fPoint normal, 
        CurveTopology<T> curveTopology, 
        out Wb3fPoint vector) where T : ICurve
    {
        // The vector is also handed back through out, so callers keep the direction alongside the
        // angle from VectorMath.TurnAngle.
        vector = this.EndpointVector<T>(towardFirst, curveTopology);
        return VectorMath.TurnAngle(reference, vector, normal);
    }

    internal void SetEndpoint(bool isFirst, int vertex)
    {
        if (isFirst)
        {
            this.first = vertex;
        }
        else
        {
            this.second = vertex;
        }
    }
}
