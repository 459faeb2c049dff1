/*
 * Runs each public operation of the core on a small mesh from CoreMeshTests.Read or Triangle, then
 * checks vertex and face counts, how many faces have a given number of sides, and points worked
 * out by hand. HasVertex looks for a point anywhere in the result, while AssertPoint also fixes
 * its index; both use the 1e-5 Tolerance. AssertWoundOutwards checks orientation against a point
 * inside the shape, so it is used only on convex results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weaverbird.AbstractSupport;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;
using Weaverbird.Numbers;
using Weaverbird.Threading;
using Xunit;
using static Weaverbird.Tests.CoreMeshTests;
using Point3d = Rhino.Geometry.Point3d;
using Polyline = Rhino.Geometry.Polyline;

namespace Weaverbird.Tests
{
    // Each public operation of the core on a small mesh: the counts it gives and points computed by
    // hand from the rule its tasks implement.
    public class CoreOperationTests
    {
        /// <summary>
        /// The float tolerance for every point comparison below, except the list lookups on Faces.
        /// </summary>
        private static readonly IPrecision Tolerance = new Precision(1e-5f, 0);

        // ---- Subdivisions ----

        [Fact]
        public void MidedgeOnACubeGivesACuboctahedron()
        {
            // Level 1 on the cube puts a vertex at each of the 12 edge midpoints and gives a
            // smaller square for each of the 6 faces and a triangle for each of the 8 corners: 14
            // faces.
            var result = Subdivisions.Midedge<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            AssertCounts(result, 12, 14);
            Assert.Equal(8, result.FacesWithNSides(3));
            Assert.Equal(6, result.FacesWithNSides(4));
            AssertHasVertex(result, 0.5f, 0f, 0f);
            // (1, 1, 0.5) is the midpoint of the vertical edge from (1,1,0) to (1,1,1).
            AssertHasVertex(result, 1f, 1f, 0.5f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));

            // Level 2 works on the cuboctahedron: 24 edges, 12 vertices and 14 faces.
            var twice = Subdivisions.Midedge<Wesh>(Read("cube.obj"), OperationSettings.Create(2));
            AssertCounts(twice, 24, 12 + 14);
            // (0.25, 0.25, 0) is the midpoint between the level-1 points (0.5,0,0) and (0,0.5,0),
            // which shows that level 2 ran on level 1's output.
            AssertHasVertex(twice, 0.25f, 0.25f, 0f);
            AssertWoundOutwards(twice, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void MidedgeOnAnOpenQuadClosesEachCornerWithItsNakedPoint()
        {
            // Fixed: the naked corners keep their place.
            var fixedResult = Subdivisions.Midedge<Wesh>(Read("quad.obj"), OperationSettings.Create(1, ENakedEdge.Fixed));
            // The 4 corners stay and 4 edge midpoints are added, giving 8 vertices; the inner
            // square and 4 corner triangles give 5 faces.
            AssertCounts(fixedResult, 8, 5);
            Assert.Equal(4, fixedResult.FacesWithNSides(3));
            AssertHasVertex(fixedResult, 0f, 0f, 0f);

            // Smooth: a naked corner moves to (2v + m1 + m2) / 4 of its edge midpoints m1, m2.
            var smooth = Subdivisions.Midedge<Wesh>(Read("quad.obj"), OperationSettings.Create(1, ENakedEdge.Smooth));
            Assert.Equal(8, smooth.VertexLength);
            // For the corner at the origin with midpoints (0.5,0,0) and (0,0.5,0): (0 + 0.5 + 0) /
            // 4 = 0.125 in x and in y.
            AssertHasVertex(smooth, 0.125f, 0.125f, 0f);
            Assert.False(HasVertex(smooth, 0f, 0f, 0f));
        }

        [Fact]
        public void CatmullClarkOnACubeGivesTwentySixVerticesAndTwentyFourQuads()
        {
            var result = Subdivisions.CatmullClark<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            // 26 = 8 corners + 12 edge points + 6 face points, and each quad splits into 4. The
            // edge point below sums (0,0,0), (1,0,0), the bottom centre (0.5,0.5,0) and the front
            // centre (0.5,0,0.5) to (2,0.5,0.5); a quarter of that is (0.5,0.125,0.125).
            AssertCounts(result, 26, 24);
            Assert.Equal(24, result.FacesWithNSides(4));
            // Face point: the centre of the bottom face.
            AssertHasVertex(result, 0.5f, 0.5f, 0f);
            // Edge point of (0,0,0)-(1,0,0): (v0 + v1 + F0 + F1) / 4.
            AssertHasVertex(result, 0.5f, 0.125f, 0.125f);
            // Corner of valence 3: (ΣF + 2ΣE) / 9 with E the edge midpoints, pulled inward.
            AssertHasVertex(result, 2f / 9f, 2f / 9f, 2f / 9f);
            // At the origin ΣF = (0.5,0.5,0) + (0.5,0,0.5) + (0,0.5,0.5) = (1,1,1) and 2ΣE = 2 ·
            // (0.5,0.5,0.5) = (1,1,1), so the corner moves to (2,2,2) / 9.
            Assert.False(HasVertex(result, 0f, 0f, 0f));
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void CatmullClarkRunsOneLevelAfterTheOther()
        {
            // The second level splits each of level 1's quads into 4; its vertices are the face
            // points, edge points and kept points of level 1.
            var result = Subdivisions.CatmullClark<Wesh>(Read("cube.obj"), OperationSettings.Create(2));

            // Level 1 has 26 vertices, 48 edges and 24 faces.
            AssertCounts(result, 24 + 48 + 26, 96);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void CatmullClarkSplitsEveryNGonIntoQuads()
        {
            var result = Subdivisions.CatmullClark<Wesh>(Read("pentaprism.obj"), OperationSettings.Create(1));

            // 2 pentagons and 5 quads: 30 corners, 15 edges.
            AssertCounts(result, 7 + 15 + 10, 30);
            // Each corner of an n-gon gives one quad: 10 from the two pentagons and 20 from the
            // five quads. The 32 vertices are 7 face points, 15 edge points and 10 corners.
            Assert.Equal(30, result.FacesWithNSides(4));
            // The face point of the lower pentagon is the average of its corners.
            AssertHasVertex(result, 1f, 1.4f, 0f);
        }

        [Fact]
        public void CatmullClarkOnAnOpenGridFollowsTheNakedEdgeMode()
        {
            // The grid has 9 vertices, 4 quads and 12 edges, so level 1 adds one point per face
            // and per edge and splits each quad into 4.
            var fixedResult = Subdivisions.CatmullClark<Wesh>(Read("grid.obj"), OperationSettings.Create(1, ENakedEdge.Fixed));
            AssertCounts(fixedResult, 4 + 12 + 9, 16);
            AssertHasVertex(fixedResult, 0f, 0f, 0f);
            // Naked edges take their midpoint.
            AssertHasVertex(fixedResult, 0.5f, 0f, 0f);

            // Smooth: a naked corner averages with its naked edge midpoints, (2v + m1 + m2) / 4.
            var smooth = Subdivisions.CatmullClark<Wesh>(Read("grid.obj"), OperationSettings.Create(1, ENakedEdge.Smooth));
            // Same numbers as the Midedge smooth case: (0 + 0.5 + 0) / 4 = 0.125 in x and y.
            AssertHasVertex(smooth, 0.125f, 0.125f, 0f);
            Assert.False(HasVertex(smooth, 0f, 0f, 0f));
            // The inner vertex keeps its place on the flat, even grid.
            AssertHasVertex(smooth, 1f, 1f, 0f);
        }

        [Fact]
        public void HoneycombOnACubePutsOneFaceAtEachVertex()
        {
            // One triangle per cube corner, each with its own 3 vertices: 8 · 3 = 24. With t = 1 /
            // (1.732 · 0.707) ≈ 0.816, the point from the bottom centre toward (0.5,0,0) has y ≈
            // 0.5 - 0.408 = 0.092.
            var result = Subdivisions.Honeycomb<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            AssertCounts(result, 24, 8);
            Assert.Equal(8, result.FacesWithNSides(3));
            // From the face centre toward an edge midpoint by 1 / (√3 · cos(π/4)).
            float t = (float)(1.0 / (Math.Sqrt(3.0) * Math.Cos(Math.PI / 4)));
            AssertHasVertex(result, 0.5f, 0.5f - 0.5f * t, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void InnerPolygonJoinsTheEdgeMidpointsOfEachFace()
        {
            // One vertex per edge midpoint and one quad per face; (0, 0.5, 0) is the midpoint of
            // edge (0,0,0)-(0,1,0).
            var result = Subdivisions.InnerPolygon<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            AssertCounts(result, 12, 6);
            Assert.Equal(6, result.FacesWithNSides(4));
            AssertHasVertex(result, 0f, 0.5f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void AverageColorBlendsColoursAndKeepsPositions()
        {
            // Only vertex 0 is red. Vertex 0 gives 0.5 · 1 + 0.5 · 0 = 0.5. Vertex 1, one of its
            // neighbours, gives 0.5 · 0 + 0.5 · (1/3) = 1/6. Vertex 6 has no red neighbour and
            // stays 0.
            var result = Subdivisions.AverageColor<Wesh>(RedCornerCube(1), OperationSettings.Create(1), 0.5f);

            AssertCounts(result, 8, 6);
            AssertPoint(new Wb3fPoint(0, 0, 0), result.VertexAt(0));
            var colours = (IReadOnlyVertex3fAggregate<WbDeepRgbColor>)result;
            // 0.5 · own + 0.5 · average of the three neighbours.
            Assert.Equal(0.5f, colours.VertexAt(0).R, 5);
            Assert.Equal(1f / 6f, colours.VertexAt(1).R, 5);
            Assert.Equal(0f, colours.VertexAt(6).R, 5);
        }

        [Fact]
        public void AverageColorKeepsColoursThroughEveryLevelOfAHostMesh()
        {
            // Level 2 blends the level-1 colours again: 0.5 · 0.5 + 0.5 · 1/6 = 1/3 at the red corner.
            var result = Subdivisions.AverageColor<Rhino.Geometry.Mesh>(RedCornerCube(255), OperationSettings.Create(Weaverbird.CommonSupport.CommonFactory.Instance, 2), 0.5f);

            // The host mesh stores colours as bytes, and one third of 255 is 85.
            Assert.Equal(85, result.VertexColors[0].R);
        }

        // The cube with its corner at the origin red (of the given value) and the others black.
        private static Wesh RedCornerCube(float red)
        {
            var cube = Read("cube.obj");
            var coloured = new Wesh(cube.FaceLength, cube.VertexLength, false, false, true, null, null);
            for (int i = 0; i < cube.VertexLength; i++)
            {
                coloured.SetVertex(i, cube.VertexAt(i));
                ((IVertex3fAggregate<WbDeepRgbColor>)coloured).SetVertex(i, new WbDeepRgbColor(red, i == 0 ? red : 0, 0, 0));
            }
            for (int i = 0; i < cube.FaceLength; i++)
            {
                coloured.SetFace(i, cube.FaceAt(i));
            }
            return coloured;
        }

        [Fact]
        public void LaplacianMovesEachVertexTowardItsNeighbours()
        {
            // Vertex 0 has neighbours (1,0,0), (0,1,0) and (0,0,1), which average to
            // (1/3,1/3,1/3); with factor 0.5 it moves half way, to 1/6.
            var full = Subdivisions.Laplacian<Wesh>(Read("cube.obj"), OperationSettings.Create(1), 1f);
            AssertCounts(full, 8, 6);
            AssertPoint(new Wb3fPoint(1f / 3f, 1f / 3f, 1f / 3f), full.VertexAt(0));

            var half = Subdivisions.Laplacian<Wesh>(Read("cube.obj"), OperationSettings.Create(1), 0.5f);
            AssertPoint(new Wb3fPoint(1f / 6f, 1f / 6f, 1f / 6f), half.VertexAt(0));
        }

        [Fact]
        public void LaplacianOnAnOpenGridKeepsFixedNakedVertices()
        {
            var grid = Read("grid.obj");
            var result = Subdivisions.Laplacian<Wesh>(grid, OperationSettings.Create(1, ENakedEdge.Fixed), 1f);

            AssertCounts(result, 9, 4);
            // Corner 0 is naked and stays at the origin. Inner vertex 4 is not naked, and it stays
            // at (1,1,0) because on the even grid its neighbours average to its own place.
            AssertPoint(new Wb3fPoint(0, 0, 0), result.VertexAt(0));
            AssertPoint(new Wb3fPoint(1, 1, 0), result.VertexAt(4));
        }

        [Fact]
        public void LaplacianHCPushesTheLaplacianStepBack()
        {
            // Share of the original 0.1, orientation 0, full activation, no thinning: the corner's
            // neighbour average (1/3) less the average of the neighbours' moves (1/9).
            var result = Subdivisions.LaplacianHC<Wesh>(Read("cube.obj"), OperationSettings.Create(1), 0.1f, 0f, 1f, 1f);

            AssertCounts(result, 8, 6);
            // In x, neighbour (1,0,0) moves by -1/3 toward its own neighbours' average
            // (2/3,1/3,1/3), and the other two move by +1/3. The moves average 1/9, so 1/3 - 1/9 =
            // 2/9.
            AssertPoint(new Wb3fPoint(2f / 9f, 2f / 9f, 2f / 9f), result.VertexAt(0));

            // Without activation it is a plain Laplacian step.
            var plain = Subdivisions.LaplacianHC<Wesh>(Read("cube.obj"), OperationSettings.Create(1), 0.1f, 0f, 0f, 1f);
            AssertPoint(new Wb3fPoint(1f / 3f, 1f / 3f, 1f / 3f), plain.VertexAt(0));

            // The share of the original mesh acts from the second level on: there the corner's
            // neighbour average is 11/27, and its move is measured from 0.1 · original + 0.9 ·
            // current, giving 11/27 - (11/27 - 1/5) / 3 = 137/405.
            var twice = Subdivisions.LaplacianHC<Wesh>(Read("cube.obj"), OperationSettings.Create(2), 0.1f, 0f, 1f, 1f);
            AssertPoint(new Wb3fPoint(137f / 405f, 137f / 405f, 137f / 405f), twice.VertexAt(0));
        }

        [Fact]
        public void SplitPolygonsCutsACornerTriangleAtEachCorner()
        {
            // Each face corner gets a triangle (6 · 4 = 24) and each face keeps an inner quad of
            // its midpoints (6); the vertices are 8 corners and 12 midpoints.
            var cube = Subdivisions.SplitPolygons<Wesh>(Read("cube.obj"), OperationSettings.Create(1));
            AssertCounts(cube, 8 + 12, 24 + 6);
            Assert.Equal(24, cube.FacesWithNSides(3));
            AssertHasVertex(cube, 0.5f, 0f, 0f);
            AssertWoundOutwards(cube, new Wb3fPoint(0.5f, 0.5f, 0.5f));

            // An n-gon keeps an inner n-gon of its edge midpoints.
            var prism = Subdivisions.SplitPolygons<Wesh>(Read("pentaprism.obj"), OperationSettings.Create(1));
            // 10 corners and 15 midpoints; 30 corner triangles plus 7 inner polygons, two of which
            // are pentagons.
            AssertCounts(prism, 10 + 15, 30 + 7);
            Assert.Equal(2, prism.FacesWithNSides(5));
        }

        [Fact]
        public void SplitQuadsKeepsTheVerticesAndAddsFaceAndEdgePoints()
        {
            // 26 = 8 kept corners + 12 edge points + 6 face points; each face gives one quad per
            // corner.
            var result = Subdivisions.SplitQuads<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            Assert.Equal(26, result.VertexLength);
            Assert.Equal(24, result.FacesWithNSides(4));
            AssertHasVertex(result, 0f, 0f, 0f);
            AssertHasVertex(result, 0.5f, 0f, 0f);
            AssertHasVertex(result, 0.5f, 0.5f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void LoopOnATetrahedronGivesTenVerticesAndSixteenTriangles()
        {
            var result = Subdivisions.Loop<Wesh>(Read("tetra.obj"), OperationSettings.Create(1));

            // 10 = 4 corners + 6 edge points, and each triangle splits into 4. For vertex 0, w =
            // 1/5 and its neighbours sum to (1,1,1), so v' = 0.4 · 0 + 0.2 · (1,1,1). The edge
            // point is 3/8 · (1,0,0) + 1/8 · ((0,1,0) + (0,0,1)).
            AssertCounts(result, 10, 16);
            Assert.Equal(16, result.FacesWithNSides(3));
            // Warren-Weimer, valence 3: w = 3 / (3 · 5), v' = (1 - 3w) v + w Σn.
            AssertPoint(new Wb3fPoint(0.2f, 0.2f, 0.2f), result.VertexAt(0));
            // Edge (0,0,0)-(1,0,0): 3/8 of its ends and 1/8 of the two opposite vertices.
            AssertHasVertex(result, 0.375f, 0.125f, 0.125f);
            AssertWoundOutwards(result, new Wb3fPoint(0.25f, 0.25f, 0.25f));
        }

        [Fact]
        public void LoopFormulasAndLevels()
        {
            // Warren: w = 3/16 for valence 3.
            var warren = Subdivisions.Loop<Wesh>(Read("tetra.obj"), ELoopFormula.Warren, OperationSettings.Create(1));
            // 3/16 · (1,1,1) gives 0.1875 in each coordinate.
            AssertPoint(new Wb3fPoint(0.1875f, 0.1875f, 0.1875f), warren.VertexAt(0));
            // Loop: w = (5/8 - (3/8 + cos(2π/3)/4)²) / 3, also 3/16.
            var loop = Subdivisions.Loop<Wesh>(Read("tetra.obj"), ELoopFormula.Loop, OperationSettings.Create(1));
            // cos(2π/3) = -1/2, so 3/8 - 1/8 = 1/4, squared is 1/16, and (5/8 - 1/16) / 3 = 3/16.
            AssertPoint(new Wb3fPoint(0.1875f, 0.1875f, 0.1875f), loop.VertexAt(0));

            var twice = Subdivisions.Loop<Wesh>(Read("tetra.obj"), OperationSettings.Create(2));
            // Level 1 has 16 triangles and 16 · 3 / 2 = 24 edges, so level 2 has 10 + 24 vertices
            // and 16 · 4 = 64 triangles.
            AssertCounts(twice, 10 + 24, 64);
        }

        [Fact]
        public void LoopTriangulatesQuadsFirst()
        {
            // Each of the 12 triangles then splits into 4, giving 48 faces, with one new point per
            // edge added to the 8 corners.
            var result = Subdivisions.Loop<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            // 12 triangles with 18 edges.
            AssertCounts(result, 8 + 18, 48);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void LoopOnAnOpenTriangleFollowsTheNakedEdgeMode()
        {
            var triangle = Triangle();
            var smooth = Subdivisions.Loop<Wesh>(triangle, OperationSettings.Create(1, ENakedEdge.Smooth));
            // 3 corners + 3 edge points, 4 triangles. Corner 0's naked neighbours are (1,0,0) and
            // (0,1,0), so 3/4 · 0 + 1/8 · (1,1,0) = (0.125,0.125,0); naked edge points are plain
            // midpoints.
            AssertCounts(smooth, 6, 4);
            // A naked corner: 3/4 of itself and 1/8 of each naked neighbour.
            AssertPoint(new Wb3fPoint(0.125f, 0.125f, 0f), smooth.VertexAt(0));
            AssertHasVertex(smooth, 0.5f, 0f, 0f);

            var fixedResult = Subdivisions.Loop<Wesh>(triangle, OperationSettings.Create(1, ENakedEdge.Fixed));
            // Fixed keeps each naked corner where it was.
            AssertPoint(new Wb3fPoint(0f, 0f, 0f), fixedResult.VertexAt(0));
        }

        [Fact]
        public void SierpinskiTriangleKeepsTheThreeCornerTriangles()
        {
            var result = Subdivisions.SierpinskiTriangle<Wesh>(Read("tetra.obj"), OperationSettings.Create(1));

            // 4 corners + 6 midpoints. Each triangle keeps its 3 corner triangles and drops the
            // middle one, 4 · 3 = 12. Original vertex 1 keeps both its place and its index.
            AssertCounts(result, 10, 12);
            AssertHasVertex(result, 0.5f, 0.5f, 0f);
            AssertPoint(new Wb3fPoint(1, 0, 0), result.VertexAt(1));
        }

        [Fact]
        public void SplitTrisInTrisCutsEachTriangleIntoAGrid()
        {
            var two = Subdivisions.SplitTrisInTris<Wesh>(Read("tetra.obj"), 2, OperationSettings.Create(1));
            // With n divisions a triangle has (n+1)(n+2)/2 vertices and n² faces, counted per
            // triangle for all 4: n = 2 gives 6 and 4, n = 3 gives 10 and 9.
            AssertCounts(two, 4 * 6, 4 * 4);
            AssertHasVertex(two, 0f, 0.5f, 0f);
            AssertWoundOutwards(two, new Wb3fPoint(0.25f, 0.25f, 0.25f));

            var three = Subdivisions.SplitTrisInTris<Wesh>(Read("tetra.obj"), 3, OperationSettings.Create(1));
            AssertCounts(three, 4 * 10, 4 * 9);
            AssertHasVertex(three, 1f / 3f, 0f, 0f);
        }

        [Fact]
        public void TriangulateSplitsTheChosenFaces()
        {
            var knit = Subdivisions.Triangulate<Wesh>(Read("pentaprism.obj"), ETessellation.TriangleKnit, ETessellationApplyTo.AllFaces, OperationSettings.Create(1));
            // A knit adds no vertex: a pentagon gives 3 triangles and a quad 2, so 2 · 3 + 5 · 2 =
            // 16.
            AssertCounts(knit, 10, 2 * 3 + 5 * 2);
            Assert.Equal(knit.FaceLength, knit.FacesWithNSides(3));
            AssertWoundOutwards(knit, new Wb3fPoint(1f, 1.4f, 0.5f));

            // A fan adds the centre of each face.
            var fan = Subdivisions.Triangulate<Wesh>(Read("pentaprism.obj"), ETessellation.TriangleFan, ETessellationApplyTo.AllFaces, OperationSettings.Create(1));
            // One triangle per side of each face: 2 · 5 + 5 · 4 = 30.
            AssertCounts(fan, 10 + 7, 30);
            AssertHasVertex(fan, 1f, 1.4f, 0f);

            // Only the pentagons, and Skip leaves them out.
            var pentagons = Subdivisions.Triangulate<Wesh>(Read("pentaprism.obj"), ETessellation.TriangleHand, ETessellationApplyTo.PentaAndMore, OperationSettings.Create(1));
            // Only the 2 pentagons are split, 3 triangles each; the 5 quads stay.
            Assert.Equal(6 + 5, pentagons.FaceLength);
            Assert.Equal(5, pentagons.FacesWithNSides(4));
            var skip = Subdivisions.Triangulate<Wesh>(Read("pentaprism.obj"), ETessellation.Skip, ETessellationApplyTo.PentaAndMore, OperationSettings.Create(1));
            // Skip drops the pentagons and leaves the 5 quads, while all 10 vertices remain.
            Assert.Equal(5, skip.FaceLength);
            Assert.Equal(10, skip.VertexLength);
        }

        // ---- Movements ----

        [Fact]
        public void WindowShrinksEachFace()
        {
            // Each face becomes a smaller quad with its own 4 corners, so 6 · 4 = 24 vertices.
            // Corner (1,0,0) of the bottom face moves 0.25 in from both of its edges, to
            // (0.75,0.25,0).
            var result = Movements.Window<Wesh>(Read("cube.obj"), EInsetType.Parallelogram, Distance(0.25f));

            AssertCounts(result, 24, 6);
            AssertHasVertex(result, 0.75f, 0.25f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));

            // Percent: a share of each edge, so 25 on the unit cube is the same point.
            var percent = Movements.Window<Wesh>(Read("cube.obj"), EInsetType.Percent, Distance(25f));
            AssertHasVertex(percent, 0.75f, 0.25f, 0f);
        }

        [Fact]
        public void FrameRingsEachFaceWithOneQuadPerSide()
        {
            var result = Movements.Frame<Wesh>(Read("cube.obj"), EInsetType.Parallelogram, Distance(0.25f));

            // 8 original corners plus 24 inner corners; each face gives one quad per side (6 · 4 =
            // 24), and the middle is left open.
            AssertCounts(result, 8 + 24, 24);
            AssertHasVertex(result, 0f, 0f, 0f);
            AssertHasVertex(result, 0.25f, 0.25f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void CarpetRingsEachFaceWithTwoQuadsPerCorner()
        {
            var result = Movements.Carpet<Wesh>(Read("cube.obj"), EInsetType.Parallelogram, Distance(0.25f));

            // 8 corners, 24 points at 0.25 from each end of the 12 edges, and 24 inner corners.
            // Each face gives 8 quads, so 6 · 8 = 48.
            AssertCounts(result, 8 + 24 + 24, 48);
            AssertHasVertex(result, 0.25f, 0f, 0f);
            AssertHasVertex(result, 0.25f, 0.25f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
            // The corner square of the bottom face at (0,0,0).
            Assert.Contains(Faces(result), f => f.Count == 4 && f.Contains(new Wb3fPoint(0, 0, 0)) && f.Contains(new Wb3fPoint(0.25f, 0.25f, 0)));
        }

        [Fact]
        public void BevelVerticesPutsAFaceAtEachVertex()
        {
            // One triangle per cube corner, each with its own 3 points (8 · 3 = 24); at the origin
            // one of them lies in the bottom face at (0.25,0.25,0).
            var result = Movements.BevelVertices<Wesh>(Read("cube.obj"), EInsetType.Parallelogram, Distance(0.25f));

            AssertCounts(result, 24, 8);
            Assert.Equal(8, result.FacesWithNSides(3));
            AssertHasVertex(result, 0.25f, 0.25f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void FenceAndBevelEdgesJoinTheVertexFacesWithOneQuadPerEdge()
        {
            var fence = Movements.Fence<Wesh>(Read("cube.obj"), EInsetType.Parallelogram, Distance(0.25f));
            // Fence keeps the 8 corner triangles and joins them with one quad per edge, 20 faces
            // on the same 24 vertices; (0,0.25,0.25) is the origin triangle's point in the face x
            // = 0.
            AssertCounts(fence, 24, 8 + 12);
            Assert.Equal(12, fence.FacesWithNSides(4));
            AssertHasVertex(fence, 0f, 0.25f, 0.25f);
            AssertWoundOutwards(fence, new Wb3fPoint(0.5f, 0.5f, 0.5f));

            var bevel = Movements.BevelEdges<Wesh>(Read("cube.obj"), EInsetType.Parallelogram, Distance(0.25f));
            AssertCounts(bevel, 24, 20);
        }

        // ---- Spacing ----

        [Fact]
        public void OffsetMovesEachVertexAlongItsNormal()
        {
            // Each coordinate moves by 0.25/√3, so vertex 0 moves 0.25 outward along the corner
            // diagonal (1,1,1)/√3, and vertex 6 at (1,1,1) moves the other way.
            var result = Spacing.Offset<Wesh>(Read("cube.obj"), EOffsetType.DistanceOnDiagonals, Distance(0.25f));

            AssertCounts(result, 8, 6);
            float d = 0.25f / (float)Math.Sqrt(3);
            AssertPoint(new Wb3fPoint(-d, -d, -d), result.VertexAt(0));
            AssertPoint(new Wb3fPoint(1 + d, 1 + d, 1 + d), result.VertexAt(6));
        }

        [Fact]
        public void OffsetGrowsEveryPieceOfAMeshOfTwoCubes()
        {
            var result = Spacing.Offset<Wesh>(Read("two-cubes.obj"), EOffsetType.DistanceOnDiagonals, Distance(0.25f));

            float d = 0.25f / (float)Math.Sqrt(3);
            AssertPoint(new Wb3fPoint(-d, -d, -d), result.VertexAt(0));
            // Vertex 8 is the second cube's corner at (3,0,0); it moves along its own cube's
            // diagonal, so each piece grows about itself.
            AssertPoint(new Wb3fPoint(3 - d, -d, -d), result.VertexAt(8));
        }

        [Fact]
        public void ThickenAddsAnOffsetCopyTurnedTheOtherWay()
        {
            var result = Spacing.Thicken<Wesh>(Read("cube.obj"), EOffsetType.DistanceOnDiagonals, Distance(0.25f));

            // 8 original vertices plus 8 offset ones stored after them from index 8, and 6 faces
            // on each layer.
            AssertCounts(result, 16, 12);
            float d = 0.25f / (float)Math.Sqrt(3);
            AssertPoint(new Wb3fPoint(0, 0, 0), result.VertexAt(0));
            AssertPoint(new Wb3fPoint(-d, -d, -d), result.VertexAt(8));
            // The inner copy faces inward: its bottom face now points up.
            Assert.True(new NormalsArray(result).FaceNormalAt(0).Z > 0);
            Assert.True(new NormalsArray(result).FaceNormalAt(6).Z < 0);
        }

        [Fact]
        public void StellateRaisesAPyramidOnEachFace()
        {
            var result = Spacing.Stellate<Wesh>(Read("cube.obj"), Distance(0.25f));

            // 8 corners plus one apex per face; each quad becomes 4 triangles. The bottom face's
            // apex is its centre (0.5,0.5,0) moved 0.25 along its outward normal -Z, at index 8
            // right after the corners.
            AssertCounts(result, 8 + 6, 24);
            AssertPoint(new Wb3fPoint(0.5f, 0.5f, -0.25f), result.VertexAt(8));
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        // ---- WbStatic ----

        [Fact]
        public void DualOfACubeIsAnOctahedron()
        {
            var result = WbStatic.Dual<Wesh>(Read("cube.obj"), OperationSettings.Create(1));

            // One vertex per face centre, and one triangle per cube corner because each corner
            // meets 3 faces.
            AssertCounts(result, 6, 8);
            Assert.Equal(8, result.FacesWithNSides(3));
            AssertHasVertex(result, 0.5f, 0.5f, 0f);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void UnifyFaceWindingsTurnsAFlippedFaceBack()
        {
            var cube = Read("cube.obj");
            cube.ReverseFace(3);
            // Face 3 must first point toward the centre, so the check after unifying shows a real
            // change.
            Assert.True(Wb3fPoint.DotProduct(new NormalsArray(cube).FaceNormalAt(3), FaceCentre(cube, 3) - new Wb3fPoint(0.5f, 0.5f, 0.5f)) < 0);

            int complications;
            var result = WbStatic.WbUnifyFaceWindings<Wesh>(cube, WeshFactory.Instance, ThreadPolice.HappyOne, out complications);

            AssertCounts(result, 8, 6);
            AssertWoundOutwards(result, new Wb3fPoint(0.5f, 0.5f, 0.5f));
        }

        [Fact]
        public void EdgesFacesAndVerticesAreListed()
        {
            var tetra = Read("tetra.obj");

            Rhino.Geometry.Line[] edges = WbStatic.WbEdges<Rhino.Geometry.Line>(tetra, CommonFactory.Instance);
            Assert.Equal(6, edges.Length);
            Assert.Contains(new Rhino.Geometry.Line(0, 0, 0, 1, 0, 0), edges);

            Polyline[] faces = WbStatic.WbFaces<Polyline>(tetra, CommonFactory.Instance).Content;
            Assert.Equal(4, faces.Length);
            // Three corners, the first again to close it.
            Assert.Equal(4, faces[3].Count);
            Assert.Equal(new Point3d(1, 0, 0), faces[3][0]);

            Point3d[] vertices = WbStatic.WbVertices<Point3d>(tetra, true, CommonFactory.Instance);
            Assert.Equal(4, vertices.Length);
            Assert.Equal(new Point3d(0, 0, 1), vertices[3]);
        }

        [Fact]
        public void NakedBordersWalkTheOutlineOfAnOpenMesh()
        {
            IList<int[]> indices;
            IList<PointArray<Wb3fPoint>> borders = WbStatic.WbNakedBorders(Read("grid.obj"), out indices);

            // The grid has one outer border. Its indices leave out inner vertex 4, and the closed
            // cube has no border.
            Assert.Single(borders);
            // Eight naked vertices, the first repeated at the end.
            Assert.Equal(9, borders[0].VertexLength);
            Assert.DoesNotContain(4, indices[0]);
            Assert.Empty(WbStatic.WbNakedBorders(Read("cube.obj"), out indices));
        }

        [Fact]
        public void WeaveBackFindsTheFacesBetweenCurves()
        {
            // The 12 edges of the unit cube: bottom square, top square and four verticals.
            var lines = new LineCurve[]
            {
                new LineCurve(0, 0, 0, 1, 0, 0), new LineCurve(1, 0, 0, 1, 1, 0), new LineCurve(1, 1, 0, 0, 1, 0), new LineCurve(0, 1, 0, 0, 0, 0),
                new LineCurve(0, 0, 1, 1, 0, 1), new LineCurve(1, 0, 1, 1, 1, 1), new LineCurve(1, 1, 1, 0, 1, 1), new LineCurve(0, 1, 1, 0, 0, 1),
                new LineCurve(0, 0, 0, 0, 0, 1), new LineCurve(1, 0, 0, 1, 0, 1), new LineCurve(1, 1, 0, 1, 1, 1), new LineCurve(0, 1, 0, 0, 1, 1),
            };

            // The 24 line ends meet in the cube's 8 corners, and each of the 6 closed loops of
            // four lines comes back as a quad.
            var result = WbStatic.WbWeaveBack<Wesh, LineCurve>(lines, 4, WeshFactory.Instance, ThreadPolice.HappyOne, 0.001);

            AssertCounts(result, 8, 6);
            Assert.Equal(6, result.FacesWithNSides(4));
            AssertHasVertex(result, 1f, 1f, 1f);
        }

        [Fact]
        public void SolidsHaveTheirFacesAndCorners()
        {
            var top = new Wb3fPoint(0, 0, 2);

            // 6 faces with 24 vertices means each face has its own 4 corners; one top corner lies
            // at (1,0,2).
            var prism = WbStatic.WbPrism(Plane.WorldXY, 1f, 4, top, false).MakeWesh<Wesh>(WeshFactory.Instance);
            Assert.Equal(6, prism.FaceLength);
            Assert.Equal(24, prism.VertexLength);
            AssertHasVertex(prism, 1f, 0f, 2f);
            AssertWoundOutwards(prism, new Wb3fPoint(0, 0, 1));

            var antiprism = WbStatic.WbAntiprism(Plane.WorldXY, 1f, 4, top, false).MakeWesh<Wesh>(WeshFactory.Instance);
            Assert.Equal(8 + 2, antiprism.FaceLength);
            // The top square is turned by 45° against the prism's, which puts a corner at (√0.5,
            // √0.5, 2).
            AssertHasVertex(antiprism, (float)Math.Sqrt(0.5), (float)Math.Sqrt(0.5), 2f);
            AssertWoundOutwards(antiprism, new Wb3fPoint(0, 0, 1));

            var pyramid = WbStatic.WbPyramid(Plane.WorldXY, 1f, 4, top, false).MakeWesh<Wesh>(WeshFactory.Instance);
            Assert.Equal(4 + 1, pyramid.FaceLength);
            Assert.Equal(4, pyramid.FacesWithNSides(3));
            AssertHasVertex(pyramid, 0f, 0f, 2f);
            AssertWoundOutwards(pyramid, new Wb3fPoint(0, 0, 0.5f));

            var dipyramid = WbStatic.WbDipyramid(Plane.WorldXY, 1f, 4, top, false).MakeWesh<Wesh>(WeshFactory.Instance);
            Assert.Equal(8, dipyramid.FaceLength);
            // The lower apex mirrors the top point (0,0,2) through the base plane.
            AssertHasVertex(dipyramid, 0f, 0f, -2f);
            AssertWoundOutwards(dipyramid, new Wb3fPoint(0, 0, 0));

            var icosahedron = WbStatic.WbIcosahedron(Plane.WorldXY, 1f).MakeWesh<Wesh>(WeshFactory.Instance);
            // 12 vertices and 20 triangles, with one vertex on the z axis at distance 1.
            AssertCounts(icosahedron, 12, 20);
            AssertHasVertex(icosahedron, 0f, 0f, 1f);
            AssertWoundOutwards(icosahedron, new Wb3fPoint(0, 0, 0));

            var dodecahedron = WbStatic.WbDodecahedron(Plane.WorldXY, 1f).MakeWesh<Wesh>(WeshFactory.Instance);
            Assert.Equal(20, dodecahedron.VertexLength);
            Assert.Equal(12, dodecahedron.FacesWithNSides(5));
            AssertWoundOutwards(dodecahedron, new Wb3fPoint(0, 0, 0));
        }

        [Fact]
        public void ManifoldnessIsComputed()
        {
            // The open grid also counts as manifold, so naked edges are allowed.
            Assert.True(WbStatic.ComputeIsManifold<Wb3fPoint>(Read("cube.obj")));
            Assert.True(WbStatic.ComputeIsManifold<Wb3fPoint>(Read("grid.obj")));

            // Three triangles on one edge.
            var fin = new Wesh(3, 5);
            fin.SetVertex(0, new Wb3fPoint(0, 0, 0));
            fin.SetVertex(1, new Wb3fPoint(1, 0, 0));
            fin.SetVertex(2, new Wb3fPoint(0, 1, 0));
            fin.SetVertex(3, new Wb3fPoint(0, -1, 0));
            fin.SetVertex(4, new Wb3fPoint(0, 0, 1));
            fin.SetFace(0, 0, 1, 2);
            fin.SetFace(1, 1, 0, 3);
            fin.SetFace(2, 0, 1, 4);
            // Edge 0–1 is shared by all three faces, which makes the mesh non-manifold.
            Assert.False(WbStatic.ComputeIsManifold<Wb3fPoint>(fin));
        }

        [Fact]
        public void TriangulatedLeavesOnlyTriangles()
        {
            var result = WbStatic.Triangulated<Wesh>(Read("pentaprism.obj"), WeshFactory.Instance, ThreadPolice.HappyOne);

            // Same counts as the TriangleKnit case: no new vertex, 3 triangles per pentagon and 2
            // per quad.
            AssertCounts(result, 10, 16);
            Assert.Equal(16, result.FacesWithNSides(3));
            AssertWoundOutwards(result, new Wb3fPoint(1f, 1.4f, 0.5f));
        }

        // ---- helpers ----

        private static DistancingOperationSettings<Wesh> Distance(float distance)
        {
            return DistancingOperationSettings.Create<Wesh>(WeshFactory.Instance, distance);
        }

        private static void AssertCounts(IReadOnlyWesh<Wb3fPoint> wesh, int vertices, int faces)
        {
            Assert.Equal(vertices, wesh.VertexLength);
            Assert.Equal(faces, wesh.FaceLength);
        }

        private static bool HasVertex(IReadOnlyWesh<Wb3fPoint> wesh, float x, float y, float z)
        {
            for (int i = 0; i < wesh.VertexLength; i++)
            {
                // Scans every vertex, so it tells only whether the point is somewhere in the
                // result, not at which index.
                if (wesh.VertexAt(i).Equals(new Wb3fPoint(x, y, z), Tolerance))
                {
                    return true;
                }
            }
            return false;
        }

        private static void AssertHasVertex(IReadOnlyWesh<Wb3fPoint> wesh, float x, float y, float z)
        {
            Assert.True(HasVertex(wesh, x, y, z), string.Format("No vertex at ({0}, {1}, {2})", x, y, z));
        }

        private static void AssertPoint(Wb3fPoint expected, Wb3fPoint actual)
        {
            Assert.True(expected.Equals(actual, Tolerance), string.Format("Expected {0}, got {1}", expected, actual));
        }

        // Every face of a convex result turns away from a point inside it.
        private static void AssertWoundOutwards(IReadOnlyWesh<Wb3fPoint> wesh, Wb3fPoint inside)
        {
            // The normal must make an acute angle with the line from the inside point to the face
            // centre; on a non-convex shape a correctly wound face could fail this.
            var normals = new NormalsArray(wesh);
            for (int i = 0; i < wesh.FaceLength; i++)
            {
                Assert.True(Wb3fPoint.DotProduct(normals.FaceNormalAt(i), FaceCentre(wesh, i) - inside) > 0, "Face " + i + " " + wesh.FaceAt(i) + " is wound inwards");
            }
        }

        /// <summary>
        /// The plain average of the face's corners, not its area centroid; on a convex face this is
        /// enough to give a point inside it.
        /// </summary>
        private static Wb3fPoint FaceCentre(IReadOnlyWesh<Wb3fPoint> wesh, int face)
        {
            WeshFace f = wesh.FaceAt(face);
            Wb3fPoint sum = new Wb3fPoint(0, 0, 0);
            for (int i = 0; i < f.EdgesVerticesCount; i++)
            {
                sum = sum + wesh.VertexAt(f[i]);
            }
            return sum / f.EdgesVerticesCount;
        }

        /// <summary>
        /// Each face as the list of its corner points in face order; Contains on these lists
        /// compares points by their own equality, not with Tolerance.
        /// </summary>
        private static List<List<Wb3fPoint>> Faces(IReadOnlyWesh<Wb3fPoint> wesh)
        {
            var faces = new List<List<Wb3fPoint>>();
            for (int i = 0; i < wesh.FaceLength; i++)
            {
                WeshFace f = wesh.FaceAt(i);
                faces.Add(Enumerable.Range(0, f.EdgesVerticesCount).Select(k => wesh.VertexAt(f[k])).ToList());
            }
            return faces;
        }
    }
}
