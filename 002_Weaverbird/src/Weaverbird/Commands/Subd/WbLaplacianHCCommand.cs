/*
 * Runs the HC variant of Laplacian smoothing as a Rhino command, with four numeric options that
 * are read from and written back to PluginSettings. BakeMesh always bakes a mesh and passes null
 * where the other commands pass Align, which matches SupportsAlign returning false. Base-class
 * overrides set the absolute level cap to 32 and the alert threshold to 9. AddOptions stores one
 * index per option, and ChangeOptions matches the selected index against them to update the single
 * matching setting.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using RMA.OpenNURBS;
using Weaverbird.Computation;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Threading;
using Weaverbird.Properties;
namespace Weaverbird.Commands.Subd
{
	public sealed class WbLaplacianHCCommand : LocationConstantCommandBase
	{
        public WbLaplacianHCCommand() : base() { }

        /// <summary>
        /// Upper bound on the subdivision level that this command reports to the base class.
        /// </summary>
        protected override int MaximumAbsoluteSubDLevel
        {
            get
            {
                return 32;
            }
        }

        protected override int MaximumThresholdAlertLevel
        {
            get
            {
                return 9;
            }
        }
        public override Guid CommandUUID() { return new Guid("{6C1A9B2D-8EBE-34C4-5E34-630F1948453A}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // The four unary settings go in the order original, counteract, strength, thin. All of
            // them share one type, so swapping two would pass a value to the wrong parameter
            // without any compile error.
            return Subdivisions.LaplacianHC<OnMeshBaker>(source,
                OperationSettings.Create<OnMeshBaker>(
                    OnBakerFactory.Instance, subdLevel, PullingBrepMesh, null,
                    sorftenNakedEdge, police),
                    PluginSettings.Instance.LaplacianOriginalUnary,
                    PluginSettings.Instance.LaplacianCounteractUnary,
                    PluginSettings.Instance.LaplacianStrengthUnary,
                    PluginSettings.Instance.LaplacianThinUnary);
        }

        /// <summary>
        /// One option index per setting, filled by AddOptions and compared in ChangeOptions to
        /// route the entered number to its setting.
        /// </summary>
        private int originalOptionIndex;
        private int counteractOptionIndex;
        private int strengthOptionIndex;
        private int thinOptionIndex;
        protected override void AddOptions(MRhinoGetObject go)
        {
            base.AddOptions(go);
            // Every option is bounded to 0 to 1 and starts from the stored value, so a later run
            // shows the last choice.
            originalOptionIndex = (go.AddCommandOptionNumber(new MRhinoCommandOptionName("Original"),
                new MRhinoGet.DoubleOption(PluginSettings.Instance.LaplacianOriginalUnary),
                ("The ratio of influence of the original mesh (alpha)"),
                false,(0.0), (1.0))); 
            counteractOptionIndex = (go.AddCommandOptionNumber(new MRhinoCommandOptionName("Counteract"),
                new MRhinoGet.DoubleOption(PluginSettings.Instance.LaplacianCounteractUnary),
                ("The counteracting activity of the volume-saving measure"),
                false, (0.0), (1.0)));
            strengthOptionIndex = (go.AddCommandOptionNumber(new MRhinoCommandOptionName("Strenght"),
                new MRhinoGet.DoubleOption(PluginSettings.Instance.LaplacianStrengthUnary),
                ("The post-process thinning method"),
                false, (0.0), (1.0)));
            thinOptionIndex = (go.AddCommandOptionNumber(new MRhinoCommandOptionName("Thin"), 
                new MRhinoGet.DoubleOption(PluginSettings.Instance.LaplacianThinUnary),
                ("The post-process thinning method"), false, (0.0), (1.0)));
        }

        protected override void ChangeOptions(MRhinoGetObject go, int index)
        {
            base.ChangeOptions(go, index);
            // Each branch returns after writing its setting, so a single call updates at most one
            // setting.
            if (index == originalOptionIndex)
            {
                PluginSettings.Instance.LaplacianOriginalUnary = ((float)go.Number());
                return;
            }
            if (index == counteractOptionIndex)
            {
                PluginSettings.Instance.LaplacianCounteractUnary = ((float)go.Number());
                return;
            }
            if (index == strengthOptionIndex)
            {
                PluginSettings.Instance.LaplacianStrengthUnary = ((float)go.Number());
                return;
            }
            if (index == thinOptionIndex)
            {
                PluginSettings.Instance.LaplacianThinUnary = ((float)go.Number());
            }
        }

        protected override void DisposeOptions(MRhinoGetObject go)
        {
            base.DisposeOptions(go);
        }
        protected override bool SupportsAlign
        {
            get
            {
                return false;
            }
        }
    }
}
