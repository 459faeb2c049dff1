/*
 * Triangulates the source mesh's faces as a Rhino command, with two list options, FillBase and
 * ApplyTo, whose choices are stored in PluginSettings as ints. BakeMesh casts those ints back to
 * ETessellation and ETessellationApplyTo. Unlike the Loop command, list positions and enum values
 * are kept separate. AddOptions maps the stored value to a list position with GetEnumIndex, and
 * ChangeOptions maps the chosen position back to a value with GetEnumValueAt, so enum values need
 * not match their order. The level is capped at 1.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Computation;
using RMA.Rhino;
using Weaverbird.Properties;
using Weaverbird.Threading;

namespace Weaverbird.Commands.Subd
{
	public sealed class WbTessellateCommand : LocationConstantCommandBase
	{
        public WbTessellateCommand() : base(false) { }
        protected override int MaximumAbsoluteSubDLevel
        {
            get
            {
                return 1;
            }
        }
        public override Guid CommandUUID() { return new Guid("{c1831527-5a7b-4710-8121-246cd56c1918}"); }
        internal override Weaverbird.DotNetSdkSupport.IOnBakeable BakeMesh(Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> source, int subdLevel, ENakedEdge sorftenNakedEdge, ThreadPolice police)
        {
            return Subdivisions.Triangulate<OnMeshBaker>(source,
                ((ETessellation)PluginSettings.Instance.TessellationFill),
                ((ETessellationApplyTo)PluginSettings.Instance.TessellateApplyTo), 
                OperationSettings.Create<OnMeshBaker>(OnBakerFactory.Instance,
                subdLevel, PullingBrepMesh, Align, police));
        }
        /// <summary>
        /// Indices of the two list options, set by AddOptions and matched in ChangeOptions.
        /// </summary>
        private int fillBaseOptionIndex;
        private int applyToOptionIndex;
      
        protected override void AddOptions(MRhinoGetObject go)
        {
            base.AddOptions(go);
            this.fillBaseOptionIndex = (go.AddCommandOptionList(
               new MRhinoCommandOptionName("FillBase"),
               WbCommandBase.GetOptionValues<ETessellation>(), 
               WbCommandBase.GetEnumIndex<ETessellation>(PluginSettings.Instance.TessellationFill)
               ));
            this.applyToOptionIndex = (go.AddCommandOptionList(
               new MRhinoCommandOptionName("ApplyTo"),
               WbCommandBase.GetOptionValues<ETessellationApplyTo>(),
               WbCommandBase.GetEnumIndex<ETessellationApplyTo>(PluginSettings.Instance.TessellateApplyTo)
               ));
        }

        protected override void ChangeOptions(MRhinoGetObject go, int index)
        {
            base.ChangeOptions(go, index);
            // Each branch converts the chosen list position to its enum value before storing it,
            // and the first branch returns early, so one call changes only one setting.
            if (index == fillBaseOptionIndex)
            {
                PluginSettings.Instance.TessellationFill =
                    ((int)WbCommandBase.GetEnumValueAt<ETessellation>(go.Option().m_list_option_current));
                return;
            }
            if (index == applyToOptionIndex)
            {
                go.Option();
                PluginSettings.Instance.TessellateApplyTo = 
                    ((int)WbCommandBase.GetEnumValueAt<ETessellationApplyTo>(go.Option().m_list_option_current));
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
                return true;
            }
        }
    }
}
