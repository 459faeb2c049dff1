/*
 * Voronoi result that exposes the diagram's points as an array and its regions as a list.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.Tr.Data;
using Weaverbird.Geometry.Tr.Geometry;

namespace Weaverbird.Geometry.Tr.Tools
{
    /// <summary>
    /// Voronoi result data.
    /// </summary>
    public interface IVoronoi
    {
        Point[] Points { get; }
        List<VoronoiRegion> Regions { get; }
    }
}
