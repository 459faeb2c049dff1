using Weaverbird.Geometry.Tr.Geometry;

namespace Weaverbird.Geometry.Tr.IO
{
    /// <summary>
    /// Triangle output format, with more generical terms.
    /// </summary>
    public interface IMeshFormat
    {
        Mesh Import(string filePath);
        void Write(Mesh mesh, string filePath);
    }
}
