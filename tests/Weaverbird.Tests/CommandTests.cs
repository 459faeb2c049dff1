using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Weaverbird.Tests
{
    // Every command of the 002 plug-in, run by the host's part (stubs/RhinoHost) as a user runs it: each run a new start
    // of the host program with empty per-user folders, in a virtual X display, as commands pump the window system's
    // messages. The host reads a model of Data/ into the document, runs the command with the answers given (see
    // RMA.Rhino.AnswerQueue; "@2" is the document's second object; an object prompt with no answer left takes every
    // object it accepts), prints the command line and the document's objects, and writes their geometry to an OBJ file.
    // No run here takes a path that opens a window.
    public class CommandTests
    {
        // One row per command, and KeepOnSrf with either answer to the Align question: the model, the command, its
        // answers, the document afterwards (see HostRun.Document) and one point of the result ("x,y,z", or
        // "x,y,z,r,g,b" for a coloured vertex).
        [Theory]
        // Subdivision and smoothing.
        [InlineData("cube.obj", "wbCatmullClark", "Level=2", "mesh, 98 vertices, 96 faces (96 quads, 0 triangles), closed, selected", "0.5,0.3246528,0.0902778")]
        [InlineData("grid.obj", "wbLoop", "NakedEdges=Fixed", "mesh, 25 vertices, 32 faces (0 quads, 32 triangles), open, selected", "0,0,0")]
        [InlineData("cube.obj", "wbMidedge", "", "mesh, 12 vertices, 14 faces (6 quads, 8 triangles), closed, selected", "0.5,0,0")]
        [InlineData("cube.obj", "wbInnerPolygons", "", "mesh, 12 vertices, 6 faces (6 quads, 0 triangles), open, selected", "0,0.5,0")]
        [InlineData("cube.obj", "wbSplitPolygons", "", "mesh, 20 vertices, 30 faces (6 quads, 24 triangles), closed, selected", "0.5,0,0")]
        [InlineData("cube.obj", "wbSplitQuads", "", "mesh, 26 vertices, 24 faces (24 quads, 0 triangles), closed, selected", "0.5,0.5,0")]
        [InlineData("tetra.obj", "wbSplitTrisInTris", "Level=2", "mesh, 24 vertices, 16 faces (0 quads, 16 triangles), closed, selected", "0,0.5,0.5")]
        [InlineData("tetra.obj", "wbSplitTrisInTris", "Level=0", "mesh, 4 vertices, 4 faces (0 quads, 4 triangles), closed, selected", "0,0,1")]
        [InlineData("tetra.obj", "wbSierpinskiTriangle", "", "mesh, 10 vertices, 12 faces (0 quads, 12 triangles), open, selected", "0.5,0.5,0")]
        [InlineData("cube.obj", "wbTessellate", "FillBase=TriangleFan", "mesh, 14 vertices, 24 faces (0 quads, 24 triangles), closed, selected", "0.5,0.5,1")]
        [InlineData("cube.obj", "wbLaplacian", "Thin=0.5", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed, selected", "0.1666667,0.1666667,0.1666667")]
        [InlineData("cube.obj", "wbLaplacianHC", "", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed, selected", "0.0417778,0.0417778,0.0417778")]
        [InlineData("cube-red-corner.obj", "wbBlurMesh", "", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed, selected", "0,0,0,0.8,0,0")]
        [InlineData("grid-over-plane.obj", "wbCatmullClark", "KeepOnSrf @2 Yes @1", "mesh, 25 vertices, 16 faces (16 quads, 0 triangles), open, selected | mesh, 4 vertices, 1 faces (1 quads, 0 triangles), open", "0.5,0,1")]
        [InlineData("grid-over-plane.obj", "wbCatmullClark", "KeepOnSrf @2 No @1", "mesh, 25 vertices, 16 faces (16 quads, 0 triangles), open, selected | mesh, 4 vertices, 1 faces (1 quads, 0 triangles), open", "0.5,-1,1")]
        // Insets and offsets.
        [InlineData("cube.obj", "wbBevelEdges", "", "mesh, 24 vertices, 20 faces (12 quads, 8 triangles), open, selected", "0.995,0.005,0")]
        [InlineData("cube.obj", "wbBevelVertices", "Distance=0.25", "mesh, 24 vertices, 8 faces (0 quads, 8 triangles), open, selected", "0.0025,0.0025,0")]
        [InlineData("cube.obj", "wbCarpet", "", "mesh, 56 vertices, 48 faces (48 quads, 0 triangles), open, selected", "0,0.005,0")]
        [InlineData("cube.obj", "wbFence", "Inset=Parallelogram Distance=0.1", "mesh, 24 vertices, 20 faces (12 quads, 8 triangles), open, selected", "0.1,0.1,0")]
        [InlineData("cube.obj", "wbFrame", "Distance=0.25 Inset=Parallelogram", "mesh, 32 vertices, 24 faces (24 quads, 0 triangles), open, selected", "0.75,0.25,0")]
        [InlineData("cube.obj", "wbWindow", "", "mesh, 24 vertices, 6 faces (6 quads, 0 triangles), open, selected", "0.995,0.995,1")]
        [InlineData("cube.obj", "wbOffset", "", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed, selected", "-0.1154701,-0.1154701,-0.1154701")]
        [InlineData("grid.obj", "wbThicken", "Distance=0.5 Offset=PlanesIntersections", "mesh, 18 vertices, 16 faces (16 quads, 0 triangles), closed, selected", "2,2,0.5")]
        [InlineData("grid.obj", "wbThicken", "Distance=0.5 Offset=HypotenuseAverage", "mesh, 18 vertices, 16 faces (16 quads, 0 triangles), closed, selected", "1,1,0.5")]
        [InlineData("cube.obj", "wbStellate", "Distance=1", "mesh, 14 vertices, 24 faces (0 quads, 24 triangles), closed, selected", "0.5,0.5,-1")]
        // Solids: a circle (centre, then radius or diameter), then the height or a top point.
        [InlineData("empty.obj", "wbPrism", "0,0,0 1 2", "mesh, 24 vertices, 6 faces (6 quads, 0 triangles), closed", "1,0,2")]
        [InlineData("empty.obj", "wbAntiprism", "0,0,0 1 Sides=5 ToCircle=Inscribed FillBase=TriangleFan 5,5,3", "mesh, 52 vertices, 40 faces (0 quads, 40 triangles), closed", "1.236068,0,3")]
        [InlineData("empty.obj", "wbPyramid", "0,0,0 1 2", "mesh, 16 vertices, 5 faces (1 quads, 4 triangles), closed", "0,0,2")]
        [InlineData("empty.obj", "wbDipyramid", "0,0,0 Diameter=4 3", "mesh, 24 vertices, 8 faces (0 quads, 8 triangles), closed", "0,0,-3")]
        [InlineData("empty.obj", "wbDodecahedron", "0,0,0 1", "12 × curve, 6 points, closed", "0.607062,0,0.7946545")]
        [InlineData("empty.obj", "wbIcosahedron", "0,0,0 1", "mesh, 12 vertices, 20 faces (0 quads, 20 triangles), closed", "0,0,1")]
        // Extraction.
        [InlineData("cube.obj", "wbEdges", "", "12 × curve, 2 points, open", "1,1,1")]
        [InlineData("cube.obj", "wbFaces", "Replace=No", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed | 6 × curve, 5 points, closed", "1,1,1")]
        [InlineData("covering-joined.obj", "wbVertices", "AutoWeld=No", "8 × point", "2,1,0")]
        [InlineData("grid.obj", "wbNakedBorder", "", "curve, 9 points, closed, selected", "2,2,0")]
        [InlineData("cube.obj", "wbDual", "", "8 × curve, 4 points, closed, selected", "0.5,0.5,0")]
        [InlineData("brep-pentaprism.obj", "wbLoadBrep", "", "mesh, 10 vertices, 16 faces (0 quads, 16 triangles), closed", "-1,2,1")]
        [InlineData("grid-lines.obj", "wbMeshFromLines", "", "12 × curve, 2 points, open | mesh, 9 vertices, 4 faces (4 quads, 0 triangles), open", "1,1,0")]
        public void CommandGivesItsResult(string model, string command, string answers, string document, string point)
        {
            HostRun run = HostRun.Start(model, command, answers);

            Assert.True(run.Exit == 0, run.Output + run.Errors);
            Assert.Equal(document, run.Document);
            Assert.True(run.HasPoint(point), point + " is not among the points written:\n" + string.Join("\n", run.Obj));
        }

        // wbVertices welds coincident points unless AutoWeld is off (8 above).
        [Fact]
        public void VerticesAutoWeldJoinsCoincidentPoints()
        {
            Assert.Equal("6 × point", HostRun.Start("covering-joined.obj", "wbVertices", "").Document);
        }

        // wbOptions: Workers, Colors and Timeout set the core's settings and say so, ClearMemory resets the plug-in's and
        // ends the menu, FirstWelcome runs the first-run welcome again, ForceUpdates asks the update address (no answer
        // here) and says the check failed. (Report, Export and Import open windows.)
        [Fact]
        public void OptionsSetTheSettingsAndRunTheirActions()
        {
            HostRun run = HostRun.Start("cube.obj", "wbOptions", "Workers=Serial Continue Colors=HsvMode Timeout=5000 ClearMemory");
            Assert.Equal(0, run.Exit);
            Assert.Contains("New value of thread mode is Serial", run.Output);
            Assert.Contains("New value of color mode is HsvMode", run.Output);
            Assert.Contains("New value for threaded timeout is 5000", run.Output);
            Assert.Contains("( Report  Workers=Serial  Colors=HsvMode  Timeout=5000 ): ClearMemory", run.Output);
            Assert.Contains("Cleared memory", run.Output);

            HostRun welcome = HostRun.Start("cube.obj", "wbOptions", "FirstWelcome");
            Assert.Equal(0, welcome.Exit);
            Assert.Contains("Welcome to the new Weaverbird", welcome.Output.Substring(welcome.Output.IndexOf("Read 1 objects")));

            HostRun update = HostRun.Start("cube.obj", "wbOptions", "ForceUpdates");
            Assert.Equal(0, update.Exit);
            Assert.Contains("The update check failed: no answer from", update.Output);
        }

        // Replace on: the result takes the source's place; off: the source stays and the result is added beside it. The
        // closed curves selected are joined into one shape, so they give one mesh.
        [Theory]
        [InlineData("cube.obj", "wbFrame", "Replace=No", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed | mesh, 32 vertices, 24 faces (24 quads, 0 triangles), open, selected")]
        [InlineData("cube.obj", "wbEdges", "Replace=No", "mesh, 8 vertices, 6 faces (6 quads, 0 triangles), closed | 12 × curve, 2 points, open")]
        [InlineData("pentagon-curve.obj", "wbInnerPolygons", "", "curve, 6 points, closed, selected")]
        [InlineData("pentagon-curve.obj", "wbInnerPolygons", "Replace=No", "curve, 6 points, closed | curve, 6 points, closed, selected")]
        [InlineData("three-squares.obj", "wbCatmullClark", "", "mesh, 27 vertices, 12 faces (12 quads, 0 triangles), open, selected", "wbCatmullClark replaced and made one mesh from 3 objects selected.")]
        [InlineData("cube-tetra.obj", "wbCatmullClark", "", "mesh, 26 vertices, 24 faces (24 quads, 0 triangles), closed, selected | mesh, 14 vertices, 12 faces (12 quads, 0 triangles), closed, selected", "wbCatmullClark replaced and made 2 meshes from 2 objects selected.")]
        [InlineData("brep-pentaprism.obj", "wbLoadBrep", "Replace=No", "brep_object | mesh, 10 vertices, 16 faces (0 quads, 16 triangles), closed")]
        public void ReplaceOnTakesTheSourcesPlace_OffAddsBesideIt(string model, string command, string answers, string document, params string[] messages)
        {
            HostRun run = HostRun.Start(model, command, answers);

            Assert.True(run.Exit == 0, run.Output + run.Errors);
            Assert.Equal(document, run.Document);
            foreach (string message in messages)
            {
                Assert.Contains(message, run.Output);
            }
        }

        // A prompt cancelled at any step leaves the document as it was read.
        [Theory]
        [InlineData("cube.obj", "wbCatmullClark", "Level=2 Cancel")]
        [InlineData("cube.obj", "wbCatmullClark", "KeepOnSrf Cancel Cancel")]
        [InlineData("cube.obj", "wbVertices", "AutoWeld=No Cancel")]
        [InlineData("cube.obj", "wbPrism", "0,0,0 1 Sides=6 Cancel")]
        [InlineData("cube.obj", "wbIcosahedron", "Cancel")]
        [InlineData("brep-pentaprism.obj", "wbLoadBrep", "Cancel")]
        [InlineData("grid-lines.obj", "wbMeshFromLines", "Cancel")]
        public void CancelledPromptLeavesTheDocumentAsItWas(string model, string command, string answers)
        {
            HostRun run = HostRun.Start(model, command, answers);

            Assert.Equal(1, run.Exit);
            AssertAsRead(model, run);
        }

        // A selection the command does not take is refused with its message, and the document stays as it was read.
        [Theory]
        [InlineData("segments.obj", "wbCatmullClark", "@1", "is not an object that can be picked here.", "The wbCatmullClark command did not complete")]
        [InlineData("pentagon-curve.obj", "wbLaplacian", "", "Do not apply Laplacian on a single face.")]
        [InlineData("segments.obj", "wbEdges", "", "wbEdges failed: no mesh selected")]
        [InlineData("segments.obj", "wbProperties", "", "wbProperties failed: no mesh selected")]
        [InlineData("cube.obj", "wbLoadBrep", "@1", "is not an object that can be picked here.", "wbLoadBrep failed: no mesh selected")]
        [InlineData("segments.obj", "wbMeshFromLines", "", "You need at least three lines.")]
        public void SelectionNotTakenIsRefusedWithItsMessage(string model, string command, string answers, params string[] messages)
        {
            HostRun run = HostRun.Start(model, command, answers);

            Assert.Equal(1, run.Exit);
            foreach (string message in messages)
            {
                Assert.Contains(message, run.Output);
            }
            AssertAsRead(model, run);
        }

        // A Level above the command's alert threshold asks before it runs: Use_1 and Use_<threshold> change the level,
        // Continue keeps it, Cancel goes back to the selection with the earlier level.
        [Theory]
        [InlineData("cube.obj", "wbCatmullClark", "Level=5 Use_1", "Level higher than 4 might take a long time to compute", "mesh, 26 vertices, 24 faces (24 quads, 0 triangles), closed, selected")]
        [InlineData("cube.obj", "wbCatmullClark", "Level=5 Use_4", "Level higher than 4 might take a long time to compute", "mesh, 1538 vertices, 1536 faces (1536 quads, 0 triangles), closed, selected")]
        [InlineData("cube.obj", "wbCatmullClark", "Level=5 Continue", "Level higher than 4 might take a long time to compute", "mesh, 6146 vertices, 6144 faces (6144 quads, 0 triangles), closed, selected")]
        [InlineData("cube.obj", "wbCatmullClark", "Level=5 Cancel", "Level higher than 4 might take a long time to compute", "mesh, 26 vertices, 24 faces (24 quads, 0 triangles), closed, selected")]
        public void LevelAboveTheAlertThresholdAsksFirst(string model, string command, string answers, string question, string document)
        {
            HostRun run = HostRun.Start(model, command, answers);

            Assert.True(run.Exit == 0, run.Output + run.Errors);
            Assert.Contains(question, run.Output);
            Assert.Equal(document, run.Document);
        }

        // The document as the host reads the model: the same objects and the same points written.
        private static readonly ConcurrentDictionary<string, HostRun> AsRead = new ConcurrentDictionary<string, HostRun>();

        private static void AssertAsRead(string model, HostRun run)
        {
            HostRun read = AsRead.GetOrAdd(model, m => HostRun.Start(m, "wbNoSuchCommand", ""));
            Assert.Equal(read.Document, run.Document);
            Assert.Equal(read.Obj, run.Obj);
        }

        // One start of the host program: what it printed, its exit code and the OBJ file it wrote.
        private sealed class HostRun
        {
            public int Exit;
            public string Output;
            public string Errors;
            public string[] Obj;

            // The answers are separated by spaces. A run that opened a window would wait for a user: timeout ends it.
            public static HostRun Start(string model, string command, string answers)
            {
                string folder = RegistratorTests.NewTempFolder();
                string obj = Path.Combine(folder, "out.obj");
                string[] args = new[] { "-o", obj, CoreMeshTests.DataPath(model), command }.Concat(answers.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RhinoHost.exe");
                var info = new ProcessStartInfo("xvfb-run", "-a timeout 60 mono \"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(folder, "config");
                info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(folder, "data");
                var run = new HostRun();
                var errors = new StringBuilder();
                using (Process p = Process.Start(info))
                {
                    p.ErrorDataReceived += (sender, e) => errors.AppendLine(e.Data);
                    p.BeginErrorReadLine();
                    run.Output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    run.Exit = p.ExitCode;
                }
                run.Errors = errors.ToString();
                run.Obj = File.Exists(obj) ? File.ReadAllLines(obj) : new string[0];
                Directory.Delete(folder, true);
                return run;
            }

            // The document's objects in table order as the host describes them, without their number, id or point
            // coordinates; a run of equal ones as "N × ...", joined by " | ".
            public string Document
            {
                get
                {
                    var groups = new List<KeyValuePair<string, int>>();
                    foreach (string line in Output.Split('\n'))
                    {
                        Match m = Regex.Match(line.TrimEnd('\r'), @"^\d+\. (.*) \([0-9a-f-]{36}\)$");
                        if (!m.Success)
                        {
                            continue;
                        }
                        string description = Regex.Replace(m.Groups[1].Value, @"^point [^,]+,[^,]+,[^, ]+", "point");
                        if (groups.Count > 0 && groups[groups.Count - 1].Key == description)
                        {
                            groups[groups.Count - 1] = new KeyValuePair<string, int>(description, groups[groups.Count - 1].Value + 1);
                        }
                        else
                        {
                            groups.Add(new KeyValuePair<string, int>(description, 1));
                        }
                    }
                    return string.Join(" | ", groups.Select(g => g.Value == 1 ? g.Key : g.Value + " × " + g.Key));
                }
            }

            // True when a "v" record of the OBJ file written starts with these numbers, each within 1e-5.
            public bool HasPoint(string point)
            {
                double[] expected = point.Split(',').Select(Number).ToArray();
                return Obj.Where(l => l.StartsWith("v ")).Select(l => l.Substring(2).Split(' ').Select(Number).ToArray())
                    .Any(v => v.Length >= expected.Length && expected.Select((x, i) => Math.Abs(x - v[i]) <= 1e-5).All(ok => ok));
            }

            private static double Number(string text)
            {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }
        }
    }
}
