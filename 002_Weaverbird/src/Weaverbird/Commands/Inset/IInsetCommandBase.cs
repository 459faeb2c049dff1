/*
 * Shared base for the inset commands. It registers a Distance number option and an Inset list
 * option and writes each change straight into PluginSettings. At bake time BakeMesh reads those
 * settings back and hands them to the subclass's BakeInset, so whatever values are stored when
 * baking starts decide the result.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Properties;
using Weaverbird.Geometry.IWeshes.Other;
using Weaverbird.Threading;
using Weaverbird.Geometry.IWeshes.Facing;

namespace Weaverbird.Commands.Inset
{
    public abstract class IInsetCommandBase : WeshBasedCommandBase
    {
        /// <summary>
        /// These indices come from AddOptions, and ChangeOptions compares the clicked index against
        /// them, so they only mean something after AddOptions has run.
        /// </summary>
        private int distanceOptionIndex;
        private int insetOptionIndex;
        /// <summary>
        /// Values built from EInsetType; the stored InsetType setting serves as the current index
        /// into this list.
        /// </summary>
        private MRhinoCommandOptionValue[] insetTypeValues;

        #region Abstracts and overrides to our parent
        internal abstract IOnBakeable BakeInset(IReadOnlyWesh<Wb3fPoint> self, INumberProvider number, EInsetType type, ThreadPolice police);

        public IInsetCommandBase()
            : base(false) { }

        protected override int MaximumAbsoluteSubDLevel
        {
            get { return 1; }
        }

        protected override int MaximumThresholdAlertLevel
        {
            get { return 1; }
        }

        /// <summary>
        /// subDCount is not used here. naked must arrive as -1 cast to ENakedEdge, and any other
        /// value throws ArgumentException. The inset size and type come from PluginSettings, not
        /// from the arguments.
        /// </summary>
        internal override IOnBakeable BakeMesh(IReadOnlyWesh<Wb3fPoint> self, int subDCount, ENakedEdge naked, ThreadPolice police)
        {
            if ((int)naked != -1)
                throw new ArgumentException("Smooth must be null because its use is non-dependant");
            return BakeInset(self, new SingleFloatProvider(PluginSettings.Instance.InsetSize), (EInsetType)PluginSettings.Instance.InsetType, police);
        }

        protected override void AddOptions(MRhinoGetObject go)
        {
            base.AddOptions(go);
            // The float.MinValue to float.MaxValue bounds let negative distances through; the
            // chosen value is stored as a float in InsetSize.
            distanceOptionIndex =
                go.AddCommandOptionNumber(new MRhinoCommandOptionName("Distance"),
                            new MRhinoGet.DoubleOption(PluginSettings.Instance.InsetSize), "Please insert the distance for the inset",
                            false, float.MinValue, float.MaxValue, 1);
            insetTypeValues = WbCommandBase.GetOptionValues<EInsetType>();
            insetOptionIndex =
                go.AddCommandOptionList(new MRhinoCommandOptionName("Inset"),
                            insetTypeValues, PluginSettings.Instance.InsetType);
        }

        protected override void ChangeOptions(MRhinoGetObject go, int index)
        {
            base.ChangeOptions(go, index);
            if (index == distanceOptionIndex)
            {
                PluginSettings.Instance.InsetSize = (float)go.Number();
            }
            else if (index == insetOptionIndex)
            {
                // Stores the list position of the picked value, which the next AddOptions uses as
                // the current entry.
                PluginSettings.Instance.InsetType = go.Option().m_list_option_current;
            }
        }
        #endregion
    }
};
