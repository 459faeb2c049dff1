// The host's part, a stand-in for the CAD host program of the old SDK:
//   mono RhinoHost.exe [-o out.obj] model.obj <command> [answer ...]
// loads the plug-in beside the program, reads model.obj into the document (each group a mesh, coloured where its
// vertices are, a group named brep... a polysurface of its planar faces, each "l" a curve), runs the command with
// the answers in order, prints the command line and the document's objects, writes their geometry to out.obj, and
// unloads the plug-in. Exit code 0 when the command succeeded, 1 when it did not, 2 when the host could not run it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RMA.Rhino;

namespace RhinoHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var rest = new List<string>(args);
            string outPath = null;
            if (rest.Count >= 2 && rest[0] == "-o")
            {
                outPath = rest[1];
                rest.RemoveRange(0, 2);
            }
            if (rest.Count < 2)
            {
                Console.Error.WriteLine("usage: RhinoHost.exe [-o out.obj] model.obj <command> [answer ...]");
                Console.Error.WriteLine("model.obj: each group (g or o) a mesh (v x y z r g b colours a vertex), a group whose name starts with brep a polysurface of its planar faces, each l a curve.");
                return 2;
            }
            TextWriter stdout = Console.Out;
            // The host is a windowed program: what a plug-in writes to the standard output is not seen there, its
            // command line is.
            Console.SetOut(TextWriter.Null);
            try
            {
                PlugInHost host = PlugInHost.Load();
                stdout.Write(host.TakeCommandLine());
                if (host.LoadResult < 0)
                {
                    stdout.WriteLine("The plug-in did not load.");
                    return 2;
                }
                stdout.WriteLine("Read {0} objects from {1}.", host.ReadObj(rest[0]).Count, rest[0]);
                IRhinoCommand.result result = host.Run(rest[1], rest.Skip(2).ToArray());
                stdout.Write(host.TakeCommandLine());
                stdout.WriteLine("{0}: {1}", rest[1], result);
                foreach (string line in host.Describe())
                    stdout.WriteLine(line);
                if (outPath != null)
                    stdout.WriteLine("Wrote {0} objects to {1}.", host.WriteObj(outPath), outPath);
                host.Unload();
                stdout.Write(host.TakeCommandLine());
                return result == IRhinoCommand.result.success ? 0 : 1;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 2;
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }
    }
}
