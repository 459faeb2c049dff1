using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// An interface that should bring additional functionality to 
    /// IWesh.
    /// </summary>
    public interface INormalsCarrier
    {
        INormalsArray GetNormals();
    }
}
