// Stand-in for the n-gon mesh library's visual-programming part (assembly TurtleGh): the goo that
// carries a Turtle mesh between parameters. Not the library's code; written from the calls.
using Grasshopper.Kernel.Types;
using Turtle;

namespace TurtleGh
{
    public class GH_TurtleMesh : GH_Goo<TurtleMesh>
    {
        public GH_TurtleMesh(TurtleMesh mesh)
            : base(mesh)
        {
        }
    }
}
