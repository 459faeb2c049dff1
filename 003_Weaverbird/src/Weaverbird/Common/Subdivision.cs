/*
 * Exposes Catmull-Clark, Loop and mid-edge subdivision for a Rhino mesh. Each method wraps the
 * mesh and packs the level and naked-edge mode into settings built with the shared CommonFactory
 * instance. It then passes both to the matching generic Subdivisions routine, which returns a
 * Mesh.
 */
using Rhino.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.CommonSupport;

namespace Weaverbird.Common
{
    public static class Subdivision
    {
        public static Mesh CatmullClark(Mesh mesh, int level, int smoothNakedEdges)
        {
            return Subdivisions.CatmullClark<Mesh>(Support.Wrap(mesh), OperationSettings.Create(CommonFactory.Instance, level, (ENakedEdge)smoothNakedEdges));
        }

        public static Mesh Loop(Mesh mesh, int level, int formula, int smoothNakedEdges)
        {
            // The formula integer is cast to ELoopFormula without a range check, as
            // smoothNakedEdges is to ENakedEdge.
            return Subdivisions.Loop<Mesh>(Support.Wrap(mesh), (ELoopFormula)formula, OperationSettings.Create(CommonFactory.Instance, level, (ENakedEdge)smoothNakedEdges));
        }

        public static Mesh MidEdge(Mesh mesh, int level, int smoothNakedEdges)
        {
            return Subdivisions.Midedge<Mesh>(Support.Wrap(mesh), OperationSettings.Create(CommonFactory.Instance, level, (ENakedEdge)smoothNakedEdges));
        }
    }
}
