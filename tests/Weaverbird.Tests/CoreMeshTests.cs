/*
 * Checks the core mesh type and its topology: compaction and appending of a Wesh, edge counts and
 * closedness from TopologyBuilder, the order of edges around a vertex, and an OBJ round trip
 * through ObjDocumentFormat. Triangle, Read and DataPath are internal so the other test classes
 * can reuse them. Read requires exactly one geometry per file, and DataPath searches upward from
 * the test output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Storage;
using Xunit;

namespace Weaverbird.Tests
{
    // The rules of the core's mesh and topology that the mesh jobs rest on.
    public class CoreMeshTests
    {
        [Fact]
        public void CompactDropsUnusedVerticesAndRemapsFacesColoursAndCoordinates()
        {
            // The first two numbers are the face and vertex counts; the casts below reach the 2D
            // coordinates and colours kept beside each position.
            var wesh = new Wesh(1, 5, false, true, true, null, null);
            for (int i = 0; i < 5; i++)
            {
                // Every channel of vertex i carries i, so after compaction each value shows which
                // old vertex landed where.
                wesh.SetVertex(i, new Wb3fPoint(i, 0, 0));
                ((IVertex3fAggregate<Wb2fPoint>)wesh).SetVertex(i, new Wb2fPoint(i, 10));
                ((IVertex3fAggregate<WbDeepRgbColor>)wesh).SetVertex(i, new WbDeepRgbColor(1, i / 10f, 0, 0));
            }
            // Only vertices 1, 3 and 4 are used, which leaves 0 and 2 for Compact to drop.
            wesh.SetFace(0, 1, 3, 4);

            wesh.Compact();

            Assert.Equal(3, wesh.VertexLength);
            Assert.Equal(new WeshFace(0, 1, 2), wesh.FaceAt(0));
            // Old vertices 1, 3 and 4 become 0, 1 and 2 in their old order, which is why the face
            // reads (0, 1, 2).
            int[] kept = { 1, 3, 4 };
            for (int i = 0; i < kept.Length; i++)
            {
                Assert.True(wesh.VertexAt(i) == new Wb3fPoint(kept[i], 0, 0));
                Assert.Equal(new Wb2fPoint(kept[i], 10), ((IReadOnlyVertex3fAggregate<Wb2fPoint>)wesh).VertexAt(i));
                Assert.Equal(new WbDeepRgbColor(1, kept[i] / 10f, 0, 0), ((IReadOnlyVertex3fAggregate<WbDeepRgbColor>)wesh).VertexAt(i));
            }
        }

        [Fact]
        public void AppendOffsetsFaceIndicesByTheVerticesBeforeAndForgetsClosedness()
        {
            var first = Triangle();
            // Closedness is set first, so a null after Append shows that it was cleared and not
            // just never computed.
            first.SetOrComputeIsClosed(false);
            var second = new Wesh(1, 4);
            for (int i = 0; i < 4; i++)
            {
                second.SetVertex(i, new Wb3fPoint(i, 5, 0));
            }
            second.SetFace(0, 0, 1, 2, 3);

            // The second mesh's indices are shifted by the first mesh's 3 vertices: face (0,1,2,3)
            // becomes (3,4,5,6), and its vertex 1 at (1,5,0) becomes vertex 4.
            first.Append(new IReadOnlyWesh<Wb3fPoint>[] { second });

            Assert.Equal(7, first.VertexLength);
            Assert.Equal(2, first.FaceLength);
            Assert.Equal(new WeshFace(0, 1, 2), first.FaceAt(0));
            Assert.Equal(new WeshFace(3, 4, 5, 6), first.FaceAt(1));
            Assert.True(first.VertexAt(4) == new Wb3fPoint(1, 5, 0));
            Assert.Null(first.IsClosed);
        }

        [Fact]
        public void ClosedCubeHasTwelveEdgesAndIsClosed()
        {
            var cube = Read("cube.obj");
            var topology = TopologyBuilder.Build<Wb3fPoint>(cube, true);

            Assert.Equal(8, topology.VertexCount);
            // The 6 quads give 6 · 4 = 24 face-edge entries, and each edge is shared by two faces,
            // so 24 / 2 = 12 edges.
            Assert.Equal(12, topology.EdgeCount);
            Assert.Equal(24, topology.FaceEdgesIndexCount);
            Assert.True(topology.IsOrientedClosedManifold());
            // With null the mesh computes its closedness, and the result agrees with the
            // topology's.
            Assert.True(cube.SetOrComputeIsClosed(null));
        }

        [Fact]
        public void LoneQuadIsOpen()
        {
            var quad = Read("quad.obj");
            var topology = TopologyBuilder.Build<Wb3fPoint>(quad, true);

            // Each of the quad's 4 edges has only one face, so the mesh is open.
            Assert.Equal(4, topology.EdgeCount);
            Assert.False(topology.IsOrientedClosedManifold());
            Assert.False(quad.SetOrComputeIsClosed(null));
        }

        [Fact]
        public void SortedVertexEdgesRunAroundTheVertexFaceByFace()
        {
            var topology = TopologyBuilder.Build<Wb3fPoint>(Read("cube.obj"), true);

            for (int v = 0; v < topology.VertexCount; v++)
            {
                TopologyVertex vertex = topology.GetVertex(v);
                // The modulo pairs the last of the three edges with the first, so the whole ring
                // around the corner is checked.
                Assert.Equal(3, vertex.EdgeCount);
                for (int k = 0; k < vertex.EdgeCount; k++)
                {
                    int edge = vertex.GetEdgeIndex(k, topology);
                    int next = vertex.GetEdgeIndex((k + 1) % vertex.EdgeCount, topology);
                    // The next edge is the one reaching the vertex in the face this edge leaves it by.
                    Assert.True(LeavesAndReachesInOneFace(topology, v, edge, next), "vertex " + v + ", position " + k);
                }
            }
        }

        [Fact]
        public void ObjFileReadsIntoADocumentAndWritesTheSameMeshBack()
        {
            var cube = Read("cube.obj");
            var stream = new MemoryStream();
            ObjDocumentFormat.GroupingInstance.WriteGeometries(new IGeometry[] { cube }, stream);
            // Writing leaves the stream at its end, so it must be rewound before reading.
            stream.Position = 0;

            IDocument back = ObjDocumentFormat.GroupingInstance.ReadDocument(stream);

            Assert.Equal(1, back.Count);
            var again = (Wesh)back[0].Geometry;
            Assert.Equal(8, again.VertexLength);
            Assert.Equal(6, again.FaceLength);
            Assert.True(IEquatableWeshBase.ValueEquals(cube, again, Precision.ZeroToleranceInstance));

            // Normal and texture lines are not vertices.
            string text = System.Text.Encoding.ASCII.GetString(stream.ToArray());
            // The +1 places the insertion after the newline, so the normal and texture lines sit
            // just before the first vertex line.
            text = text.Insert(text.IndexOf("\nv ") + 1, "vn 0 0 1\nvt 0 0 0\n");
            var withNormals = (Wesh)ObjDocumentFormat.GroupingInstance.ReadDocument(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(text)))[0].Geometry;
            Assert.True(IEquatableWeshBase.ValueEquals(cube, withNormals, Precision.ZeroToleranceInstance));
        }

        /// <summary>
        /// For each face on the leaving edge, finds the side where that edge leaves the vertex; the
        /// side before it, (s + n - 1) % n, is the edge by which the same face reaches the vertex.
        /// With n = 4 and s = 0 that is side 3. Gives false when no face leaves the vertex along
        /// the edge.
        /// </summary>
        private static bool LeavesAndReachesInOneFace(WeshTopology topology, int vertex, int leaving, int reaching)
        {
            HalfEdge edge = topology.GetEdge(leaving);
            for (int i = 0; i < edge.FaceCount; i++)
            {
                TopologyFace face = topology.GetFace(edge.GetAdjacentFaceIndex(i, topology));
                int n = face.EdgeRevLength;
                for (int s = 0; s < n; s++)
                {
                    // The side's vertex picked by its revision value must be the given vertex;
                    // this is how the check tells the face that runs out of the vertex along this
                    // edge.
                    if (face.GetEdgeRevIndex(s, topology) == leaving && face.GetOrientedEdge(s, topology).GetVertex(face.GetRevisionValue(s, topology)) == vertex)
                    {
                        return face.GetEdgeRevIndex((s + n - 1) % n, topology) == reaching;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A right triangle in the XY plane, counterclockwise seen from +Z, whose three edges are
        /// all naked.
        /// </summary>
        internal static Wesh Triangle()
        {
            var wesh = new Wesh(1, 3);
            wesh.SetVertex(0, new Wb3fPoint(0, 0, 0));
            wesh.SetVertex(1, new Wb3fPoint(1, 0, 0));
            wesh.SetVertex(2, new Wb3fPoint(0, 1, 0));
            wesh.SetFace(0, 0, 1, 2);
            return wesh;
        }

        // The one mesh of an OBJ file in the Data folder, read by the core.
        internal static Wesh Read(string name)
        {
            using (var stream = File.OpenRead(DataPath(name)))
            {
                IDocument document = ObjDocumentFormat.GroupingInstance.ReadDocument(stream);
                // A file with more than one group fails here rather than giving only its first
                // mesh.
                Assert.Equal(1, document.Count);
                return (Wesh)document[0].Geometry;
            }
        }

        // The Data folder beside the tests, found from the output folder upwards.
        internal static string DataPath(string name)
        {
            // Climbs from the test output folder one parent at a time and returns the first
            // Data/name that exists; after the root, the null parent ends the loop and the file is
            // reported missing.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(Path.Combine(dir.FullName, "Data"), name);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            throw new FileNotFoundException("Test data not found", name);
        }
    }
}
