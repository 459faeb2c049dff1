/*
 * Packs a curve index and a start-or-end flag into one int, with the curve index shifted left one
 * bit and the low bit set for an end. It resolves that value to the matching point in a curve
 * array.
 */
using Weaverbird.Geometry.IPoints;

internal struct CurveEndpoint
{
    private readonly int value;

    public CurveEndpoint(int value)
    {
        this.value = value;
    }

    public CurveEndpoint(int curveIndex, bool isStart)
    {
        // The end of curve 3 packs to 7, and its start packs to 6.
        this.value = (curveIndex << 1) | (isStart ? 0 : 1);
    }

    public int RawValue
    {
        get
        {
            return this.value;
        }
    }

    public bool IsStart
    {
        get
        {
            return ((this.value & 1) == 0);
        }
    }

    public int CurveIndex
    {
        get
        {
            return (this.value >> 1);
        }
    }

    public Wb3fPoint Locate<T>(T[] curves) where T : ICurve
    {
        T curve = curves[this.CurveIndex];

        Wb3fPoint point;
        if (this.IsStart)
        {
            point = (Wb3fPoint) curve.Start;
        }
        else
        {
            point = (Wb3fPoint) curve.End;
        }
        return point;
    }

    public override string ToString()
    {
        return string.Format(
            "curves[{0}].{1}",
            this.CurveIndex.ToString(),
            this.IsStart ? "Start" : "End");
    }
}
