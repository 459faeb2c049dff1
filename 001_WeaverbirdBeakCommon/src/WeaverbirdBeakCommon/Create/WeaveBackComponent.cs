/*
 * Turns a list of lines into a mesh whose faces have at most a given number of sides, using the
 * document tolerance. The lines and the valence are checked first, and the construction runs in a
 * shared static routine. A null result is reported as a warning rather than an error.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Weaverbird;
using Weaverbird.CommonSupport;
using Weaverbird.Threading;

namespace WeaverbirdBeakCommon.Create
{
    public class WeaveBackComponent : AWbComponent
    {
        public WeaveBackComponent()
            : base("Mesh From Lines (Weave Back)", "wbWeave", "Transforms a list of lines in a mesh. (This component is experimental and allows to try in advance future functionality)", "Create")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{01533BEE-A0AC-42f7-8426-5662FBE2D928}"); }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.Register_LineParam("Lines", "L", "The lines from which to derive the mesh", GH_ParamAccess.list);
            pManager[0].Optional = false;
            // The valence defaults to 4, so four-sided faces are the largest allowed unless it is
            // changed.
            pManager.Register_IntegerParam("Maximum valence", "V", "Maximum face valence", 4);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_MeshParam("Mesh", "O", "The new mesh");
        }

        protected override void SafeSolveInstance(IGH_DataAccess DA)
        {
            var lines = new List<Rhino.Geometry.Line>();
            int valence = 0;

            // A missing or empty list ends the solve without a message.
            if (!DA.GetDataList(0, lines) || lines == null || lines.Count == 0)
            {
                return;
            }
            if (!DA.GetData(1, ref valence))
            {
                return;
            }
            // A face needs at least three sides, so a valence of 2 posts an error that quotes "2"
            // and gives no output.
            if (valence < 3)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("Valence is too small. Must be at least \"3\", but is now set to \"{0}\"", valence.ToString()));
                return;
            }

            // The lines are converted to the library's own line type, and the type argument with
            // the factory makes the result a Rhino mesh. Tolerance comes from the active document.
            Rhino.Geometry.Mesh mesh = WbStatic.WbWeaveBack<Rhino.Geometry.Mesh, Weaverbird.Geometry.IPoints.LineCurve>(
                Support.Import(lines),
                valence,
                CommonFactory.Instance,
                ThreadPolice.HappyOne,
                DocumentTolerance());

            if (mesh == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Construction of the mesh was unsuccessful. Try changing input lines or valence");
                return;
            }
            DA.SetData(0, mesh);
        }
    }
}
