// The host's part, a stand-in for the visual-programming host program: its steps, used by the program
// and by the tests. Load the libraries beside the program and create every component as the host does;
// find one by name or nickname; read "Input=value" answers into its inputs; solve it; tell what came
// back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Turtle;
using TurtleGh;

namespace GrasshopperHost
{
    public sealed class ComponentHost
    {
        /// <summary>The libraries the host loads from its folder: the Turtle library's part, when present, and the components.</summary>
        public static readonly string[] Libraries = { "TurtleGh.dll", "WeaverbirdBeakCommon.dll" };

        public IList<GH_Component> Components { get; private set; }

        /// <summary>
        /// Loads the libraries beside this program and creates every public non-abstract
        /// component with its parameterless constructor, which registers its inputs and outputs.
        /// </summary>
        public static ComponentHost Load()
        {
            var folder = Path.GetDirectoryName(typeof(ComponentHost).Assembly.Location);
            var components = new List<GH_Component>();
            foreach (var name in Libraries)
            {
                var path = Path.Combine(folder, name);
                if (!File.Exists(path))
                    continue;
                foreach (var type in Assembly.LoadFrom(path).GetExportedTypes())
                    if (type.IsSubclassOf(typeof(GH_Component)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                        components.Add((GH_Component)Activator.CreateInstance(type));
            }
            return new ComponentHost { Components = components };
        }

        /// <summary>
        /// The component with this name (with or without "Weaverbird's ") or nickname, ignoring
        /// case. Where two share a nickname, the one the host shows (not hidden) is taken.
        /// </summary>
        public GH_Component Find(string nameOrNickname)
        {
            var found = Components.Where(c => Same(c.Name, nameOrNickname) || Same(c.Name, "Weaverbird's " + nameOrNickname)).ToList();
            if (found.Count == 0)
                found = Components.Where(c => Same(c.NickName, nameOrNickname)).ToList();
            if (found.Count > 1)
                found = found.Where(c => c.Exposure != GH_Exposure.hidden).ToList();
            if (found.Count != 1)
                throw new ArgumentException(found.Count == 0 ? "No component is called " + nameOrNickname : "More than one component is called " + nameOrNickname);
            return found[0];
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Feeds each "Input=value" (input by nickname, else by name) and solves the component once.</summary>
        public static GH_DataAccess Solve(GH_Component component, IEnumerable<string> answers)
        {
            var access = new GH_DataAccess(component);
            foreach (var answer in answers)
            {
                int eq = answer.IndexOf('=');
                if (eq <= 0)
                    throw new ArgumentException("An input is given as Input=value, not " + answer);
                string key = answer.Substring(0, eq);
                var inputs = component.Params.Input;
                int index = inputs.FindIndex(p => p.NickName == key);
                if (index < 0)
                    index = inputs.FindIndex(p => Same(p.Name, key));
                if (index < 0)
                    throw new ArgumentException(component.NickName + " has no input " + key + "; it has " + string.Join(", ", inputs.Select(p => p.NickName + " (" + p.Name + ")")));
                access.SetInput(index, ReadValue(inputs[index], answer.Substring(eq + 1)));
            }
            component.Solve(access);
            return access;
        }

        /// <summary>
        /// Reads a value for an input of its type. Geometry comes from an OBJ file, each group ("g" or
        /// "o") one item, as is a file without group: a mesh, or curves when it holds only polylines;
        /// "curves:file.obj" reads faces as closed polylines and "turtle:file.obj" as a Turtle mesh; a
        /// line input takes the lines of every group; a file without geometry hands one empty (null)
        /// item, as the host does for geometry it could not get. A list input takes
        /// numbers separated by commas; a point is x,y,z; a plane is its origin x,y,z (axes of the
        /// world) or origin, x axis and y axis; an integer may be given by a named value (spaces
        /// ignored).
        /// </summary>
        public static List<object> ReadValue(IGH_Param param, string text)
        {
            var values = new List<object>();
            var integer = param as Param_Integer;
            switch (integer != null ? "Integer" : param.TypeName)
            {
                case "Geometry":
                case "Mesh":
                case "Curve":
                case "Line":
                    string kind = text.StartsWith("turtle:") ? "turtle" : text.StartsWith("curves:") ? "curves" : null;
                    var obj = ObjFile.Read(kind == null ? text : text.Substring(kind.Length + 1));
                    if (obj.Faces.Count == 0 && obj.Polylines.Count == 0)
                        values.Add(null);
                    else if (param.TypeName == "Line")
                        values.AddRange(obj.ToLines().Cast<object>());
                    else
                        foreach (var item in obj.Groups.Count > 0 ? obj.Groups : new List<ObjFile> { obj })
                        {
                            if (kind == "turtle")
                                values.Add(new GH_TurtleMesh(item.ToTurtleMesh()));
                            else if (kind == "curves" || param.TypeName == "Curve" || item.Faces.Count == 0)
                                values.AddRange(item.ToCurves().Select(c => new GH_ObjectWrapper(c)));
                            else
                                values.Add(new GH_ObjectWrapper(item.ToMesh()));
                        }
                    break;
                case "Boolean":
                    values.Add(bool.Parse(text));
                    break;
                case "Point":
                    var p = Numbers(text);
                    values.Add(new Point3d(p[0], p[1], p[2]));
                    break;
                case "Plane":
                    var n = Numbers(text);
                    values.Add(n.Length == 3
                        ? new Plane(new Point3d(n[0], n[1], n[2]), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0))
                        : new Plane(new Point3d(n[0], n[1], n[2]), new Vector3d(n[3], n[4], n[5]), new Vector3d(n[6], n[7], n[8])));
                    break;
                case "Integer":
                    foreach (var item in text.Split(','))
                    {
                        int value;
                        var named = integer.NamedValues.Where(v => Same(v.Key.Replace(" ", ""), item.Replace(" ", ""))).ToList();
                        if (named.Count > 0)
                            values.Add(named[0].Value);
                        else if (int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                            values.Add(value);
                        else
                            throw new ArgumentException(param.NickName + " takes an integer" + (integer.NamedValues.Count > 0 ? " or one of " + string.Join(", ", integer.NamedValues.Select(v => v.Key)) : ""));
                    }
                    break;
                default:
                    values.AddRange(Numbers(text).Cast<object>());
                    break;
            }
            return values;
        }

        private static double[] Numbers(string text)
        {
            return text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>The runtime messages of the component and of its inputs, one per line.</summary>
        public static List<string> Messages(GH_Component component)
        {
            var lines = new List<string>();
            foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
            {
                lines.AddRange(component.RuntimeMessages(level).Select(m => level + ": " + m));
                foreach (var input in component.Params.Input)
                    lines.AddRange(input.RuntimeMessages(level).Select(m => level + " on " + input.NickName + ": " + m));
            }
            return lines;
        }

        /// <summary>The items of one output, all branches in order, goo unwrapped.</summary>
        public static List<object> Output(GH_DataAccess access, int index)
        {
            return access.GetOutput(index).Values.SelectMany(b => b)
                .Select(item => item is IGH_Goo ? ((IGH_Goo)item).ScriptVariable() : item).ToList();
        }

        /// <summary>Each output branch: meshes by vertex and face counts, curves by point counts.</summary>
        public static List<string> Describe(GH_Component component, GH_DataAccess access)
        {
            var lines = new List<string>();
            for (int i = 0; i < component.Params.Output.Count; i++)
            {
                var output = access.GetOutput(i);
                string name = component.Params.Output[i].NickName;
                if (output.Count == 0)
                    lines.Add(name + ": nothing");
                foreach (var branch in output)
                {
                    var items = branch.Value.Select(item => item is IGH_Goo ? ((IGH_Goo)item).ScriptVariable() : item).ToList();
                    var curves = items.OfType<PolylineCurve>().ToList();
                    if (curves.Count > 0 && curves.Count == items.Count)
                        lines.Add(string.Format("{0} {{{1}}}: {2} curves, points {3}", name, branch.Key, curves.Count, string.Join(" ", curves.Select(c => c.PointCount))));
                    else
                        for (int k = 0; k < items.Count; k++)
                            lines.Add(string.Format("{0} {{{1}}}[{2}]: {3}", name, branch.Key, k, Describe(items[k])));
                }
            }
            return lines;
        }

        private static string Describe(object item)
        {
            var mesh = item as Mesh;
            if (mesh != null)
                return string.Format("mesh, {0} vertices, {1} faces", mesh.Vertices.Count, mesh.Faces.Count);
            var turtle = item as ITurtleMesh;
            if (turtle != null)
                return string.Format("Turtle mesh, {0} vertices, {1} faces", turtle.VertexCount, turtle.FaceCount);
            var curve = item as PolylineCurve;
            if (curve != null)
                return string.Format("curve, {0} points", curve.PointCount);
            return item == null ? "null" : item.GetType().Name + " " + item;
        }
    }
}
