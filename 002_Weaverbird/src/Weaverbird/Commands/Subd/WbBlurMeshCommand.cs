/*
 * Runs Subdivisions.AverageColor on a selected wesh, optionally pulling toward the stored brep or
 * mesh. It adds a Thin number option whose value is saved in PluginSettings.LaplacianThinUnary and
 * passed as the last argument at bake time. Alignment is not supported.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Other;
using Weaverbird.Geometry.IWeshes.Wb3fAsMono;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Numbers;
using Weaverbird.Threading;
using Weaverbird.Properties;

namespace Weaverbird.Commands.Subd
{
    public sealed class WbBlurMeshCommand : LocationConstantCommandBase
    {
        /// <summary>
        /// Passes false as the base class's smooth-support flag.
        /// </summary>
        public WbBlurMeshCommand() : base(false) { }

        public override Guid CommandUUID()
        {
            return new Guid("{92BCE1C9-2F27-48b0-9CB5-56E0A73811C4}");
        }

        /// <summary>
        /// The naked-edge choice is not passed on. The thin value is read from PluginSettings at
        /// bake time, so the last option change applies.
        /// </summary>
        internal override IOnBakeable BakeMesh(IReadOnlyWesh<Wb3fPoint> self, Int32 intParameter, ENakedEdge naked, ThreadPolice police)
        {
            return Subdivisions.AverageColor<OnMeshBaker>(self, OperationSettings.Create<OnMeshBaker>(OnBakerFactory.Instance,
                                                                intParameter,
                                                                PullingBrepMesh,
                                                                police), PluginSettings.Instance.LaplacianThinUnary);
        }

        private int thinOptionIndex;
        protected override void AddOptions(MRhinoGetObject go)
        {
            base.AddOptions(go);
            // The option only accepts values from 0 to 1.
            thinOptionIndex = go.AddCommandOptionNumber(new MRhinoCommandOptionName("Thin"),
                                                new MRhinoGet.DoubleOption(PluginSettings.Instance.LaplacianThinUnary),
                                              "The post-process thinning method",false, 0,1);
        }

        protected override void ChangeOptions(MRhinoGetObject go, int index)
        {
            base.ChangeOptions(go, index);

            if (index == thinOptionIndex)
                PluginSettings.Instance.LaplacianThinUnary = (float)go.Number();
        }

        /// <summary>
        /// Returning false means ExecuteCommand leaves Align unset, and BakeMesh here never reads
        /// it.
        /// </summary>
        protected override bool SupportsAlign
        {
            get { return false; }
        }
    }
}
