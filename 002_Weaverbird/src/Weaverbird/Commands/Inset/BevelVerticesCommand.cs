/*
 * Bevels the vertices of a selected wesh. BakeInset receives the distance provider and inset type
 * gathered by the inset base class and forwards them, with the thread police, to
 * Movements.BevelVertices, always baking to a mesh.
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
    public sealed class BevelVerticesCommand : IInsetCommandBase
    {
        public BevelVerticesCommand() { }

        public override Guid CommandUUID()
        {
            return new Guid("{e1a17b62-657b-4c29-2df8-236cd5184955}");
        }

        internal override IOnBakeable BakeInset(IReadOnlyWesh<Wb3fPoint> self, INumberProvider number, EInsetType type, ThreadPolice police)
        {
            return Movements.BevelVertices<OnMeshBaker>(
                    self, type, DistancingOperationSettings.Create<OnMeshBaker>(
                                                 OnBakerFactory.Instance, number, police));
        }
    }
};
