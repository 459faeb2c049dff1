/*
 * Contract for a smoothing step that runs with no arguments and no result.
 */
namespace Weaverbird.Geometry.Tr.Smoothing
{
    public interface ISmoother
    {
        void Smooth();
    }
}
