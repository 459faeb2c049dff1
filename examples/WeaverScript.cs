// Example of the 003 scripting calls, as a user's script in the CAD host makes them; here the host's part
// is a few lines that put a cube mesh into the geometry stand-in's document. Built by no project: the README
// gives the command that compiles and runs it against the built assemblies.
using System;
using Rhino;
using Rhino.Geometry;
using Weaverbird;

public static class WeaverScriptExample
{
    public static void Main()
    {
        var cube = new Mesh();
        cube.Vertices.Add(0, 0, 0);
        cube.Vertices.Add(1, 0, 0);
        cube.Vertices.Add(1, 1, 0);
        cube.Vertices.Add(0, 1, 0);
        cube.Vertices.Add(0, 0, 1);
        cube.Vertices.Add(1, 0, 1);
        cube.Vertices.Add(1, 1, 1);
        cube.Vertices.Add(0, 1, 1);
        cube.Faces.AddFace(0, 3, 2, 1);
        cube.Faces.AddFace(4, 5, 6, 7);
        cube.Faces.AddFace(0, 1, 5, 4);
        cube.Faces.AddFace(1, 2, 6, 5);
        cube.Faces.AddFace(2, 3, 7, 6);
        cube.Faces.AddFace(3, 0, 4, 7);
        Guid id = RhinoDoc.ActiveDoc.Objects.Add(cube);

        Print("AddCatmullClark", WeaverScript.AddCatmullClark(id, 1, (int)ENakedEdge.Smooth));
        Print("AddLoop", WeaverScript.AddLoop(id, 1, (int)ELoopFormula.Loop, (int)ENakedEdge.Smooth));
        Print("AddMidEdge", WeaverScript.AddMidEdge(id, 1, (int)ENakedEdge.Smooth));
    }

    private static void Print(string call, Guid added)
    {
        var mesh = (Mesh)RhinoDoc.ActiveDoc.Objects.Find(added).Geometry;
        Console.WriteLine("{0}: {1} vertices, {2} faces", call, mesh.Vertices.Count, mesh.Faces.Count);
    }
}
