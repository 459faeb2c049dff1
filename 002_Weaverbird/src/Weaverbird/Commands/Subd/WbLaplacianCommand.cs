/*
 * Runs Laplacian smoothing on the selected mesh as a Rhino command and adds one command-line
 * option, Thin. BakeMesh chooses the output kind from the source's FaceSupport. It builds
 * OperationSettings from the command's level, pulling, align and naked-edge choices, then passes
 * the stored thin value to Subdivisions.Laplacian. AddOptions registers Thin and keeps its index.
 * ChangeOptions compares against that index and writes the new value back to PluginSettings, so
 * the value is still there on the next run.
 */
using System;
using Weaverbird.Threading;
using Weaverbird.Properties;
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Computation;
using Weaverbird.DotNetSdkSupport;

namespace Weaverbird.Commands.Subd
{
	public sealed class WbLaplacianCommand : LocationConstantCommandBase
	{
        public WbLaplacianCommand() : base() { }
		public override Guid CommandUUID() { return new Guid("{F6C5E0C9-1F21-42b0-9CA5-56E0A738FBC6}"); }

        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            // When FaceSupport cast to int equals int.MaxValue, the result is built as a polyline
            // array through the ngon-aware factory; any other value gives a baked mesh.
            if ((int)source.FaceSupport == int.MaxValue)
            {
                return Subdivisions.Laplacian<OnPolylineArray>(source,
                    OperationSettings.Create<OnPolylineArray>(OnNgonAwareFactory.Instance,
                       subdLevel, this.PullingBrepMesh, this.Align, sorftenNakedEdge, police)
                       , PluginSettings.Instance.LaplacianThinUnary
                    );
            }
            else
            {
                return Subdivisions.Laplacian<OnMeshBaker>(source,
                    OperationSettings.Create<OnMeshBaker>(
                        OnBakerFactory.Instance, subdLevel, PullingBrepMesh, Align,
                        sorftenNakedEdge, police)
                        , PluginSettings.Instance.LaplacianThinUnary
                        );
            }
        }

        /// <summary>
        /// Index returned by AddCommandOptionNumber; it only has meaning after AddOptions has run
        /// on the current getter.
        /// </summary>
        private int thinOptionIndex;
        protected override void AddOptions(MRhinoGetObject go)
        {
            base.AddOptions(go);
            // The option starts from the stored setting and is bounded to the range 0 to 1.
            this.thinOptionIndex = (go.AddCommandOptionNumber(new MRhinoCommandOptionName("Thin"), new MRhinoGet.DoubleOption
                ((PluginSettings.Instance.LaplacianThinUnary)),
                ("The post-process thinning method"), false,(0.0), (1.0)));
        }

        protected override void ChangeOptions(MRhinoGetObject go, int index)
        {
            base.ChangeOptions(go, index);
            if (index == thinOptionIndex)
            {
                // The entered double is narrowed to float to match the setting's type.
                PluginSettings.Instance.LaplacianThinUnary = ((float)go.Number());
            }
        }
        protected override bool SupportsAlign
        {
            get
            {
                return true;
            }
        }
    }
}
