/*
 * Copies faces into an output face store from either a topology or a read-only mesh. A fixed
 * offset is added to every vertex index, and each face's order can be reversed. The topology, when
 * present, takes priority in both StorageSize and ActOntoInternal, and output face i goes to slot
 * Progress + i.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

namespace Weaverbird.Geometry.Topologists
{
    internal class CopyTopologist<K, T, V> : FaceTaskBase<K, T, V>
        where K : IFacesAggregate where T : struct, ICalculable<T>, IPrecisionEquatable<T> where V : IWeshTopology, IReadOnlyVertex3fAggregate<T>
    {
        private readonly bool _invert;
        /// <summary>
        /// Added to each copied vertex index.
        /// </summary>
        private readonly int _newStorageOffset;
        private readonly IReadOnlyWesh<T> _wesh;

        /// <summary>
        /// No offset and no reversal.
        /// </summary>
        public CopyTopologist(V source) : this(source, 0, false) {}

        public CopyTopologist(IReadOnlyWesh<T> source) : this(source, 0, false) {}

        public CopyTopologist(IReadOnlyWesh<T> source, int newStorageOffset, bool invertWeshFacesWindingOrder) : base(default(V))
        {
            this._wesh = source;
            this._newStorageOffset = newStorageOffset;
            this._invert = invertWeshFacesWindingOrder;
        }

        /// <summary>
        /// Leaves _wesh unset, so only the topology can supply faces.
        /// </summary>
        public CopyTopologist(V source, int newStorageOffset, bool invertWeshFacesWindingOrder) : base(source)
        {
            this._newStorageOffset = newStorageOffset;
            this._invert = invertWeshFacesWindingOrder;
        }

        public override int StorageSize
        {
            get
            {
                if (this.topology != null)
                {
                    return this.topology.FaceCount;
                }
                return this._wesh.FaceLength;
            }
        }

        public override void ActOntoInternal(ThreadPolice police)
        {
            if (this.topology != null)
            {
                int topologyFacesLength = this.topology.FaceCount;
                for (int i = 0; i < topologyFacesLength; i++)
                {
                    TopologyFace currentFace = this.topology.GetFace(i);
                    int lengthCurrentFace = currentFace.EdgeRevLength;
                    var face = new WeshFace(lengthCurrentFace);
                    // Reading the corners backwards flips the winding: corners 2,5,7 with offset
                    // 10 become 17,15,12.
                    if (this._invert)
                    {
                        for (int j = lengthCurrentFace - 1; j > -1; j--)
                        {
                            face.Add(this.topology.GetVertexNeighbourAt(i, j) + this._newStorageOffset);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < lengthCurrentFace; j++)
                        {
                            face.Add(this.topology.GetVertexNeighbourAt(i, j) + this._newStorageOffset);
                        }
                    }
                    this.output.SetFace(i + this.Progress, face);
                }
            }
            else if (this._wesh != null)
            {
                // Mesh faces are used only without a topology; with neither source set, nothing is
                // written.
                int faceLength = this._wesh.FaceLength;
                for (int i = 0; i < faceLength; i++)
                {
                    // The WeshFace constructor receives the offset and the reversal flag and
                    // applies both to each mesh face.
                    this.output.SetFace(i + this.Progress, new WeshFace(this._wesh.FaceAt(i), this._newStorageOffset, this._invert));
                }
            }
        }
    }
}
