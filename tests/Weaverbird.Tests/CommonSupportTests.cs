/*
 * Tests that run the scripting calls against the host's active document, then read back the added
 * object by its id through AddedMesh and check its vertex and face counts. Input meshes come from
 * OBJ files by way of HostMesh, which reads them with the core reader and converts them with
 * Export. Other tests check that a host mesh survives Wrap followed by Export, and that an n-gon
 * result built by CommonPolylinesFactory comes back in through ImportClosed. Every add goes into
 * the same RhinoDoc.ActiveDoc, so objects stay there across tests.
 */
using System;
using Rhino;
using Rhino.Geometry;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;
using Xunit;

namespace Weaverbird.Tests
{
    // 003 on the stand-in of the host's geometry API: the scripting calls on the host document, the
    // round trip of a host mesh through the core's view, and the polyline output of n-gon results.
    public class CommonSupportTests
    {
        [Fact]
        public void WeaverScriptAddCatmullClarkOnACubeAddsTwentySixVerticesAndTwentyFourQuads()
        {
            Guid source = RhinoDoc.ActiveDoc.Objects.Add(HostMesh("cube.obj"));

            // Catmull-Clark on a cube: 8 corners + 12 edge points + 6 face points = 26 vertices;
            // each of the 6 quads splits into 4, giving 24 quads.
            Mesh result = AddedMesh(WeaverScript.AddCatmullClark(source, 1, (int)ENakedEdge.Smooth));

            Assert.Equal(26, result.Vertices.Count);
            Assert.Equal(24, result.Faces.Count);
            Assert.Equal(24, result.Faces.QuadCount);
            Assert.Equal(26, result.Normals.Count);
            // The source still has its 8 vertices, so the call adds a new object beside the source
            // instead of changing it.
            Assert.Equal(8, ((Mesh)RhinoDoc.ActiveDoc.Objects.Find(source).Geometry).Vertices.Count);
        }

        [Fact]
        public void WeaverScriptAddLoopOnATetrahedronAddsTenVerticesAndSixteenTriangles()
        {
            Guid source = RhinoDoc.ActiveDoc.Objects.Add(HostMesh("tetra.obj"));

            // Loop on a tetrahedron: 4 corners + 6 edge points = 10 vertices; each of the 4
            // triangles splits into 4, giving 16.
            Mesh result = AddedMesh(WeaverScript.AddLoop(source, 1, (int)ELoopFormula.Loop, (int)ENakedEdge.Smooth));

            Assert.Equal(10, result.Vertices.Count);
            Assert.Equal(16, result.Faces.TriangleCount);
            Assert.Equal(16, result.Faces.Count);
        }

        [Fact]
        public void WeaverScriptAddMidEdgeOnACubeAddsACuboctahedron()
        {
            Guid source = RhinoDoc.ActiveDoc.Objects.Add(HostMesh("cube.obj"));

            // Each of the cube's 12 edges gives one vertex; each of the 8 corners gives a triangle
            // and each of the 6 faces a quad.
            Mesh result = AddedMesh(WeaverScript.AddMidEdge(source, 1, (int)ENakedEdge.Smooth));

            Assert.Equal(12, result.Vertices.Count);
            Assert.Equal(8, result.Faces.TriangleCount);
            Assert.Equal(6, result.Faces.QuadCount);
        }

        [Fact]
        public void WeaverScriptRefusesAnIdThatIsNotInTheDocument()
        {
            // A fresh Guid names no object in the document, so the call throws before doing any
            // work.
            Assert.Throws<ArgumentException>(() => WeaverScript.AddCatmullClark(Guid.NewGuid(), 1, 1));
        }

        [Fact]
        public void HostMeshGoesThroughWrapAndBackThroughExportUnchanged()
        {
            // A square pyramid: one quad and four triangles.
            var mesh = new Mesh();
            mesh.Vertices.Add(0f, 0f, 0f);
            mesh.Vertices.Add(2f, 0f, 0f);
            mesh.Vertices.Add(2f, 2f, 0f);
            mesh.Vertices.Add(0f, 2f, 0f);
            mesh.Vertices.Add(1f, 1f, 1.5f);
            // The quad is wound 0,3,2,1; the comparison at the end checks that this order comes
            // back as it went in.
            mesh.Faces.AddFace(0, 3, 2, 1);
            mesh.Faces.AddFace(0, 1, 4);
            mesh.Faces.AddFace(1, 2, 4);
            mesh.Faces.AddFace(2, 3, 4);
            mesh.Faces.AddFace(3, 0, 4);

            ReadOnlyMeshWrapper wrapped = mesh.Wrap();
            Assert.Equal(5, wrapped.VertexLength);
            Assert.Equal(4, wrapped.FaceAt(0).EdgesVerticesCount);
            Assert.Equal(3, wrapped.FaceAt(1).EdgesVerticesCount);

            // PentaAndMore limits tessellation to faces of five or more corners, so the quad and
            // the triangles here should come back unchanged.
            Mesh back = wrapped.Export(ETessellation.Best, ETessellationApplyTo.PentaAndMore);

            Assert.NotSame(mesh, back);
            Assert.Equal(mesh.Vertices.Count, back.Vertices.Count);
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Assert.Equal(mesh.Vertices[i], back.Vertices[i]);
            }
            Assert.Equal(mesh.Faces.Count, back.Faces.Count);
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                Assert.Equal(mesh.Faces.GetFace(i), back.Faces.GetFace(i));
            }
        }

        [Fact]
        public void NgonResultGoesThroughCommonPolylinesFactoryToOneClosedPolylinePerFace()
        {
            // Midedge on the pentagonal prism keeps the two pentagons, shrunk to the edge midpoints.
            PolylineCurve[] curves = Subdivisions.Midedge<PolylineCurve[]>(
                CoreMeshTests.Read("pentaprism.obj"), OperationSettings.Create(CommonPolylinesFactory.Instance, 1));

            // The prism has 7 faces and 10 vertices, and Midedge gives one face for each, so 17
            // curves. A closed curve repeats its first point, so a pentagon has 6 points, a quad 5
            // and a triangle 4.
            Assert.Equal(17, curves.Length);
            int pentagons = 0;
            foreach (var curve in curves)
            {
                Assert.True(curve.IsClosed);
                if (curve.PointCount == 6)
                {
                    pentagons++;
                }
                else
                {
                    Assert.InRange(curve.PointCount, 4, 5);
                }
            }
            Assert.Equal(2, pentagons);

            // Back in through the polyline input path, a curve gives the corners once.
            WbPolyline3fClosed pentagon = Array.Find(curves, c => c.PointCount == 6).ImportClosed();
            // ImportClosed drops the repeated closing point, which leaves the 5 corners.
            Assert.Equal(5, pentagon.VertexLength);
        }

        private static Mesh AddedMesh(Guid id)
        {
            // Find yields null for an unknown id, and the as cast yields null for a non-mesh
            // object; both fail the assert with a clear message.
            var added = RhinoDoc.ActiveDoc.Objects.Find(id);
            Assert.NotNull(added);
            var mesh = added.Geometry as Mesh;
            Assert.NotNull(mesh);
            Assert.True(mesh.IsValid);
            return mesh;
        }

        // A host mesh with the vertices and faces of an OBJ file, through the program's own export.
        private static Mesh HostMesh(string name)
        {
            return CoreMeshTests.Read(name).Export(ETessellation.Best, ETessellationApplyTo.PentaAndMore);
        }
    }
}
