using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

internal partial class OnCurveAdapter
{
    /// <summary>
    /// Equal when the other curve has the same vertices in the same order, within the precision.
    /// </summary>
    internal bool EqualsClosedPolylineCurve(IClosedPolylineCurve other, IPrecision precision)
    {
        if (other.VertexLength != this.VertexLength)
            return false;
        for (int i = 0; i < this.VertexLength; i++)
        {
            if (!this.VertexAt(i).Equals(other.VertexAt(i), precision))
                return false;
        }
        return true;
    }
}
