/*
 * Applies the window inset to a selected wesh. BakeInset takes the distance provider and inset
 * type prepared by the inset base class and passes them, together with the thread police, to
 * Movements.Window, baking the result as a mesh.
 */
using System;
using RMA.Rhino;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Threading;

namespace Weaverbird.Commands.Inset
{
    public sealed class WindowCommand : IInsetCommandBase
    {
        public WindowCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{4402E459-454E-1909-C046-916483230F83}");
        }

        internal override IOnBakeable BakeInset(IReadOnlyWesh<Wb3fPoint> self, INumberProvider number, EInsetType type, ThreadPolice police)
        {
            return Movements.Window<OnMeshBaker>(
                    self,
                    type,
                    DistancingOperationSettings.Create<OnMeshBaker>(
                                                 OnBakerFactory.Instance,
                                                 number,
                                                 police));
        }
    }
}
