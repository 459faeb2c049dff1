using Weaverbird.AbstractSupport;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Experience;

namespace Weaverbird
{
    /// <summary>
    /// Represents a static class that provides subdivision functionality.
    /// </summary>

    public static class Subdivisions
    {
        /// <summary>
        /// Registration runs once, before the first use of any subdivision method.
        /// </summary>
        static Subdivisions()
        {
            WbLog.Instance.Register();
        }

        /// <summary>
        /// Performs a Midedge subdivision on the provided wesh.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        
        public static T Midedge<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Every operation here funnels into SubdivideForDocument; only the weaver chosen
            // differs, so the algorithm lives in the weaver and the output type in the settings.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new ConditionalWeaver(),
                operationSettings);
        }

        /// <summary>
        /// Performs a CatmullClark subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T CatmullClark<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Catmull-Clark takes polygons of any side count, so no triangulation happens first.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new CatmullClarkWeaver(),
                operationSettings);
        }

        /// <summary>
        /// Performs a Honeycomb subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T Honeycomb<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Honeycomb is carried out by the welded copy weaver.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new WeldedCopyWeaver(),
                operationSettings);
        }

        /// <summary>
        /// Performs an InnerPolygon subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T InnerPolygon<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Inner polygon is carried out by the vertex copy weaver.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new VertexCopyWeaver(),
                operationSettings);
        }

        /// <summary>
        /// Performs an AverageColor subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="colorWeight">weight of vertex colors.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T AverageColor<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings, float colorWeight)
        {
            // colorWeight goes to the weaver unchanged; no range is checked here.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new LaplacianWeaver2(colorWeight),
                operationSettings);
        }
        /// <summary>
        /// Performs a Laplacian Subdivison on the provided wesh.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="lambda">The Lambda coefficient used in the Laplacian operator.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T Laplacian<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings, float lambda)
        {
            // lambda goes to the weaver unchanged; no range is checked here.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new LaplacianWeaver(lambda),
                operationSettings);
        }

        /// <summary>
        ///  Provides smoothing through applying the Laplacian twice, once inward and once outward.
        ///  Blending between the inward and outward application of the Laplacian operator can help match a given volume,
        ///  providing damping.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="lambda">The Lambda coefficient for the application of the positive Laplacian term.</param>
        /// <param name="mu">The Mu coefficient for the application of the negative Laplacian term.</param>
        /// <param name="alpha">The blending factor between the original mesh and the mesh created by the current iteration.</param>
        /// <param name="beta">The blending factor between HC and Laplacian smoothing.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T LaplacianHC<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings, float lambda, float mu, float alpha, float beta)
        {
            // The four coefficients reach the weaver in the order lambda, mu, alpha, beta, which
            // must match its constructor.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new LaplacianHCWeaver(lambda, mu, alpha, beta),
                operationSettings);
        }

        /// <summary>
        /// Performs a split polygons subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T SplitPolygons<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Polygon splitting uses the open weaver.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new OpenWeaver(),
                operationSettings);
        }

        /// <summary>
        /// Performs a split Quads subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T SplitQuads<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Quad splitting uses the second welded weaver.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new WeldedWeaver2(),
                operationSettings);
        }
        
        /// <summary>
        /// Performs a loop subdivision on the provided wesh.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T Loop<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            // Without a formula, Loop uses the Warren-Weimer rule.
            return Loop<T>(initialMesh, ELoopFormula.WarrenWeimer, operationSettings);
        }

        /// <summary>
        /// Performs a loop subdivision on the provided mesh.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="formula">The re-positioning formula to calculate the position of new vertices depending on the topology of the surface.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T Loop<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, ELoopFormula formula, OperationSettings<T> operationSettings)
        {
            // Loop works on triangles, so any mesh with a face that is not a triangle is
            // triangulated first. For example, 10 faces of which 8 are triangles gives 8 != 10, so
            // it is triangulated. A null mesh skips this and goes straight to the operation.
            if (initialMesh != null && WbStatic.CountFacesWithNSides(initialMesh, 3) !=
                initialMesh.FaceLength)
            {
                // if it is not triangle then generate a triangle.
                initialMesh = WbStatic.Triangulated<Wesh>(initialMesh, WeshFactory.Instance, OperationSettings.ContinueRequestOrDefault(operationSettings));
            }

            // initialMesh may now be the triangulated copy and not the caller's mesh.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new LoopWeaver(formula),
                operationSettings);
        }

        /// <summary>
        /// Performs a sierpinskitriangle subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T SierpinskiTriangle<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, OperationSettings<T> operationSettings)
        {
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new IndependentWeaver(),
                operationSettings);
        }

        /// <summary>
        /// Performs a SplitTrisInTris subdivision.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="numberOfSplitLevels">The number of recursive levels on which to split the triangles.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T SplitTrisInTris<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, int numberOfSplitLevels,
                                           OperationSettings<T> operationSettings)
        {
            // The same triangles-only precondition as Loop; a mesh that is already all triangles
            // is passed on untouched.
            if (initialMesh != null && WbStatic.CountFacesWithNSides(initialMesh, 3) !=
                initialMesh.FaceLength)
            {
                // if it is not triangle then generate a triangle
                initialMesh = WbStatic.Triangulated<Wesh>(initialMesh, WeshFactory.Instance, OperationSettings.ContinueRequestOrDefault(operationSettings));
            }

            // The split level count goes to the weaver unchanged; no range is checked here.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh,
                new SplitTrisInTrisWeaver(numberOfSplitLevels),
                operationSettings);
        }

        /// <summary>
        /// Triangulates the provided mesh provided using the specified <see cref="ETessellation"/>.
        /// </summary>
        /// <typeparam name="T">The type of the extra data.</typeparam>
        /// <param name="initialMesh">The initial wesh.</param>
        /// <param name="tessellationType">The tesselation type.</param>
        /// <param name="filter">The filter applied to the triangulation operation.</param>
        /// <param name="operationSettings">The settings for the operation.</param>
        /// <returns></returns>
        public static T Triangulate<T>(IReadOnlyWesh<Wb3fPoint> initialMesh, ETessellation tessellationType,
                                       ETessellationApplyTo filter, OperationSettings<T> operationSettings)
        {
            // The filter chooses which faces the tessellation applies to.
            return SubdivisionOperations.SubdivideForDocument<T>(
                initialMesh, new TessellationWeaver(tessellationType, filter), operationSettings);
        }
    }
}
