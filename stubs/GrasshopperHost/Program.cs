// The host's part, a stand-in for the visual-programming host program:
//   mono GrasshopperHost.exe [-o out.obj] <component name or nickname> [Input=value ...]
// solves one component with the given inputs, prints its runtime messages and outputs, and writes the
// output geometry to out.obj.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrasshopperHost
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
            if (rest.Count == 0)
            {
                Console.Error.WriteLine("usage: GrasshopperHost.exe [-o out.obj] <component name or nickname> [Input=value ...]");
                return 2;
            }
            try
            {
                var host = ComponentHost.Load();
                var component = host.Find(rest[0]);
                var access = ComponentHost.Solve(component, rest.Skip(1));
                Console.WriteLine(component.Name + " (" + component.NickName + ")");
                foreach (var line in ComponentHost.Messages(component).Concat(ComponentHost.Describe(component, access)))
                    Console.WriteLine(line);
                if (outPath != null)
                {
                    var geometry = Enumerable.Range(0, component.Params.Output.Count).SelectMany(i => ComponentHost.Output(access, i));
                    Console.WriteLine("wrote " + ObjFile.Write(outPath, geometry) + " objects to " + outPath);
                }
                return ComponentHost.Messages(component).Any(m => m.StartsWith("Error")) ? 1 : 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.GetType().Name + ": " + ex.Message);
                return 2;
            }
        }
    }
}
