/*
 * Runs Loop subdivision as a Rhino command, with a Scheme option that lists the ELoopFormula
 * values. The chosen scheme is stored in PluginSettings as an int and cast back to ELoopFormula in
 * BakeMesh. The list position saved by ChangeOptions is used directly as the enum value, so list
 * order and enum values must agree.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Properties;
using RMA.Rhino;
using Weaverbird.Threading;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Computation;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Experience;

namespace Weaverbird.Commands.Subd
{
	public sealed class WbLoopCommand : LocationConstantCommandBase
	{
        public WbLoopCommand() : base() { }
        public override Guid CommandUUID() { return new Guid("{3B100931-80F6-B599-06D7-F1935C83E181}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
           return Subdivisions.Loop<OnMeshBaker>(source, ((ELoopFormula)PluginSettings.Instance.LoopScheme),
                OperationSettings.Create<OnMeshBaker>(
                    OnBakerFactory.Instance, subdLevel, PullingBrepMesh, Align,
                    sorftenNakedEdge, police));
        }

        /// <summary>
        /// Set by AddOptions; ChangeOptions compares the selected option index with it.
        /// </summary>
        private int schemeOptionIndex;
        protected override void AddOptions(MRhinoGetObject go)
        {
            base.AddOptions(go);
            this.schemeOptionIndex = (go.AddCommandOptionList(
                new MRhinoCommandOptionName("Scheme"),
                WbCommandBase.GetOptionValues<ELoopFormula>(), PluginSettings.Instance.LoopScheme
               ));
        }

        protected override void ChangeOptions(MRhinoGetObject go, int index)
        {
            base.ChangeOptions(go, index);
            if (index == schemeOptionIndex)
            {
                // The list position is stored unchanged and also passed to Enum.GetName. The
                // echoed name is therefore the enum member whose numeric value equals that
                // position; for example, position 1 names the member with value 1.
                int sel = go.Option().m_list_option_current;
                PluginSettings.Instance.LoopScheme = sel;
                WbPrompt.Comment("New value for LoopScheme is "  + Enum.GetName(typeof(ELoopFormula), sel));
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
