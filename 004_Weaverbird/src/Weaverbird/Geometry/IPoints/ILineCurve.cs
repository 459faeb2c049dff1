namespace Weaverbird.Geometry.IPoints
{
    /// <summary>
    /// A curve that is a straight segment from Start to End.
    /// </summary>
    public interface ILineCurve : ICurve
    {
    }
}
