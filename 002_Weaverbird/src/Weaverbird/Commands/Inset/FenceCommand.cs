/*
 * Applies the fence inset to a selected wesh. BakeInset hands the distance provider and inset type
 * from the inset base class, plus the thread police, to Movements.Fence and bakes the result as a
 * mesh.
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
    public sealed class FenceCommand : IInsetCommandBase
    {
        public FenceCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{31616f18-65eb-4c29-82f1-236ca528f952}");
        }

        internal override IOnBakeable BakeInset(IReadOnlyWesh<Wb3fPoint> self, INumberProvider number, EInsetType type, ThreadPolice police)
        {
            return Movements.Fence<OnMeshBaker>(
                    self, type, DistancingOperationSettings.Create<OnMeshBaker>(
                                                 OnBakerFactory.Instance, number, police));
        }
    }
};
