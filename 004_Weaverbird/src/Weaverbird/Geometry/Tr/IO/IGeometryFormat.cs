using Weaverbird.Geometry.Tr.Geometry;

namespace Weaverbird.Geometry.Tr.IO
{
    /// <summary>
    /// Triangle input format more generically defined
    /// </summary>
    public interface IGeometryFormat
    {
        InputGeometry Read(string filePath);
    }
}
