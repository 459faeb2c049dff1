using Weaverbird.Geometry.Tr.Data;
using Weaverbird.Geometry.Tr.Geometry;

namespace Weaverbird.Geometry.Tr.Smoothing
{
    public interface ISmoother
    {
        void Smooth();
    }
}
