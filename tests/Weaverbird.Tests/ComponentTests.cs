/*
 * Runs real Grasshopper components through the ComponentHost stub on OBJ files from the Data
 * folder and checks what comes out. Solve turns an answer string into input values, replacing each
 * .obj name by its full path from CoreMeshTests.DataPath, then calls ComponentHost.Solve.
 * ComponentHost.Output gives the items of output 0. Summary reduces those items to a count text
 * and Points flattens them to coordinates, so one data row can state both the shape of the result
 * and one point it must hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using GrasshopperHost;
using Rhino.Geometry;
using Turtle;
using TurtleGh;
using Xunit;

namespace Weaverbird.Tests
{
    // The 29 components of 001, each created and solved through the host's steps (stubs/GrasshopperHost) on a
    // file of Data/, then the rules every mesh component shares.
    public class ComponentTests
    {
        /// <summary>
        /// Loaded once and shared by every test of the class; each test only looks up its component
        /// by name.
        /// </summary>
        static readonly ComponentHost Host = ComponentHost.Load();

        // Answers are Input=value separated by ';'; a value ending in .obj names a file of Data/ (after turtle: or curves:).
        static GH_DataAccess Solve(GH_Component component, string answers)
        {
            // Empty entries are dropped, so a row with no answers gives an empty list and the test
            // sets no input.
            var list = answers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a =>
            {
                if (!a.EndsWith(".obj"))
                    return a;
                // Only what follows the later of the first '=' and the last ':' is replaced. For
                // "M=curves:pentaprism.obj", '=' is at 1 and ':' at 8, so at = 9 and "M=curves:"
                // stays before the full path. With neither sign, at = 0 and the whole entry
                // becomes the path.
                int at = Math.Max(a.IndexOf('='), a.LastIndexOf(':')) + 1;
                return a.Substring(0, at) + CoreMeshTests.DataPath(a.Substring(at));
            });
            return ComponentHost.Solve(component, list);
        }

        // "mesh V F", "turtle V F" or "curves N" for what came out.
        static string Summary(List<object> output)
        {
            // Count > 0 is needed because All is true on an empty list; without it an empty output
            // would read "curves 0" instead of the empty string that Join gives.
            if (output.Count > 0 && output.All(o => o is PolylineCurve))
                return "curves " + output.Count;
            // Items are joined in output order, as in "mesh 26 24 + mesh 14 12"; an item of any
            // other type shows its type name.
            return string.Join(" + ", output.Select(o => o is Mesh
                ? "mesh " + ((Mesh)o).Vertices.Count + " " + ((Mesh)o).Faces.Count
                : o is ITurtleMesh ? "turtle " + ((ITurtleMesh)o).VertexCount + " " + ((ITurtleMesh)o).FaceCount : o.GetType().Name));
        }

        /// <summary>
        /// Mesh vertices are copied into Point3d and polyline points are yielded as they are; any
        /// other item, such as a Turtle mesh, adds no point.
        /// </summary>
        static IEnumerable<Point3d> Points(List<object> output)
        {
            foreach (var o in output)
            {
                var mesh = o as Mesh;
                var curve = o as PolylineCurve;
                if (mesh != null)
                    for (int i = 0; i < mesh.Vertices.Count; i++)
                        yield return new Point3d(mesh.Vertices[i].X, mesh.Vertices[i].Y, mesh.Vertices[i].Z);
                if (curve != null)
                    for (int i = 0; i < curve.PointCount; i++)
                        yield return curve.Point(i);
            }
        }

        /// <summary>
        /// Each row gives the component name, its answers, the expected Summary text and one point
        /// that must be among the output's points.
        /// </summary>
        [Theory]
        [InlineData("wbAntiprism", "", "mesh 48 16", 5.773503, 0, 10)]
        [InlineData("wbDipyramid", "", "mesh 36 12", 0, 0, -10)]
        [InlineData("wbPrism", "S=4;W=1;T=0,0,2;C=false", "mesh 24 6", 0, 1, 2)]
        [InlineData("wbPyramid", "", "mesh 24 8", 0, 0, 10)]
        [InlineData("wbTile", "M=curves:pentaprism.obj", "mesh 32 15", 1, 1.4, 0)]
        [InlineData("wbWeave", "L=grid.obj", "mesh 9 4", 1, 1, 0)]
        [InlineData("wbBlur", "M=cube.obj", "mesh 8 6", 1, 1, 1)]
        [InlineData("wbLaplace", "M=grid.obj;T=0.5", "mesh 9 4", 0.25, 0.25, 0)]
        [InlineData("wbLaplaceHC", "M=grid.obj", "mesh 9 4", 1, 1, 0)]
        [InlineData("wbDiscover", "O=covering-apart.obj;R=covering-joined.obj;T=covering-joined.obj", "curves 1", 2, 1, 0)]
        [InlineData("wbDiscover", "O=covering-apart.obj;tO=0.0001;R=covering-near.obj;tR=0.01;T=covering-near.obj", "curves 1", 2, 1, 0)]
        [InlineData("wbCatmullClark", "M=cube.obj", "mesh 26 24", 2 / 9.0, 2 / 9.0, 2 / 9.0)]
        [InlineData("wbDual", "M=cube.obj", "curves 8", 0.5, 0.5, 0)]
        [InlineData("wbInnerPolygons", "M=cube.obj", "mesh 12 6", 0.5, 0, 0)]
        [InlineData("wbLoop", "M=tetra.obj", "mesh 10 16", 0.375, 0.125, 0.125)]
        [InlineData("wbMidedge", "M=cube.obj", "curves 14", 0.5, 0, 0)]
        [InlineData("wbMidedge", "M=cubes-on-edge.obj", "curves 26", 0.5, 0, 0)]
        [InlineData("wbSierpinski", "M=tetra.obj", "mesh 10 12", 0.5, 0, 0)]
        [InlineData("wbSplitPolygons", "M=cube.obj", "mesh 20 30", 0.5, 0, 0)]
        [InlineData("Constant Quads Subdivision", "M=cube.obj", "mesh 26 24", 0.5, 0.5, 0)]
        [InlineData("wbSplitQuads", "M=cube.obj", "mesh 26 24", 0.5, 0.5, 0)]
        [InlineData("wbTriangles", "M=tetra.obj;L=2", "mesh 24 16", 0.5, 0, 0)]
        [InlineData("wbUnify", "M=cube.obj", "mesh 8 6", 1, 1, 1)]
        [InlineData("wbBevelEdges", "M=cube.obj", "mesh 24 20", 0.05, 0.05, 0)]
        [InlineData("wbBevelVertices", "M=cube.obj;Output geometry as mesh=false", "curves 8", 0.05, 0.05, 0)]
        [InlineData("wbCarpet", "M=quad.obj", "mesh 16 8", 0.05, 0.05, 0)]
        [InlineData("wbFrame", "M=quad.obj", "mesh 8 4", 0.05, 0.05, 0)]
        [InlineData("wbOffset", "M=quad.obj;D=0.5", "mesh 4 1", 0, 0, 0.5)]
        [InlineData("wbOffset", "M=quad.obj;D=0,1", "mesh 4 1", 1, 0, 1)]
        [InlineData("wbOffset", "M=cube-duplicate.obj;D=0.5;T=HypotenuseAverage", "mesh 9 6", 1.5, -0.5, -0.5)]
        [InlineData("wbStellate", "M=quad.obj;D=1", "mesh 5 4", 0.5, 0.5, 1)]
        [InlineData("wbThicken", "M=quad.obj;D=1", "mesh 8 6", 0, 0, 1)]
        [InlineData("wbThicken", "M=fin.obj;D=0.1", "mesh 16 15", 0, 0, 0)]
        [InlineData("wbWindow", "M=quad.obj", "mesh 4 1", 0.05, 0.05, 0)]
        public void ComponentGivesItsResult(string name, string answers, string expected, double x, double y, double z)
        {
            var component = Host.Find(name);
            var output = ComponentHost.Output(Solve(component, answers), 0);
            // Warnings are allowed; only messages starting with "Error" fail the test.
            Assert.DoesNotContain(ComponentHost.Messages(component), m => m.StartsWith("Error"));
            Assert.Equal(expected, Summary(output));
            // A point matches when its coordinate differences sum to less than 1e-4, e.g.
            // wbLaplace must give (0.25, 0.25, 0).
            Assert.Contains(Points(output), p => Math.Abs(p.X - x) + Math.Abs(p.Y - y) + Math.Abs(p.Z - z) < 1e-4);
        }

        [Theory]
        [InlineData("wbCatmullClark", "M=empty.obj", "Warning: Input M failed to load a mesh or a group of polylines.")]
        [InlineData("wbWindow", "M=segments.obj", "Error: Input M must be made of meshes or list of closed polylines.")]
        public void ComponentTellsOfMissingOrInvalidMesh(string name, string answers, string message)
        {
            var component = Host.Find(name);
            // Read straight from the data access: output 0 must hold nothing when the input is
            // empty or rejected.
            Assert.Empty(Solve(component, answers).GetOutput(0));
            Assert.Contains(message, ComponentHost.Messages(component));
        }

        // A Rhino mesh gives a Rhino mesh, closed polylines give polylines, a Turtle mesh gives a Turtle mesh.
        [Theory]
        [InlineData("M=pentaprism.obj", typeof(Mesh))]
        [InlineData("M=curves:pentaprism.obj", typeof(PolylineCurve))]
        [InlineData("M=turtle:pentaprism.obj", typeof(GH_TurtleMesh))]
        public void ComponentOutputFollowsItsInput(string answers, Type expected)
        {
            // NotEmpty is needed because Assert.All passes on an empty collection.
            var output = Solve(Host.Find("wbInnerPolygons"), answers).GetOutput(0);
            Assert.NotEmpty(output[0]);
            Assert.All(output[0], item => Assert.IsType(expected, item));
        }

        // Each group of the file is one item of the input, in file order.
        [Fact]
        public void HostGivesOneItemPerGroup()
        {
            // Catmull-Clark gives 26 vertices and 24 quads on a cube and 4 + 6 + 4 = 14 vertices
            // and 12 quads on a tetrahedron, so the order of the two parts shows the file order of
            // the groups.
            var output = ComponentHost.Output(Solve(Host.Find("wbCatmullClark"), "M=cube-tetra.obj"), 0);
            Assert.Equal("mesh 26 24 + mesh 14 12", Summary(output));
        }

        // Vertex colours are read from "v x y z r g b" and written back the same way.
        [Fact]
        public void HostReadsAndWritesVertexColours()
        {
            // The result is written to a temporary file and read back line by line; the exact line
            // needs the corner's position followed by its colour.
            string path = Path.GetTempFileName();
            ObjFile.Write(path, ComponentHost.Output(Solve(Host.Find("wbSplitQuads"), "M=cube-red-corner.obj"), 0));
            Assert.Contains("v 0 0 0 1 0 0", File.ReadAllLines(path));
            File.Delete(path);
        }
    }
}
