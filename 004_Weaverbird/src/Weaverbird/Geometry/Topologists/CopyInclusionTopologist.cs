/*
 * Copies the faces of a source mesh that pass an index predicate into an output face store,
 * packing them into consecutive slots. StorageSize counts those faces so the output can be sized
 * before ActOntoInternal runs, so the predicate must give the same answers both times.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

namespace Weaverbird.Geometry.Topologists
{
    internal class CopyInclusionTopologist<K, T, V> : FaceTaskBase<K, T, V>
        where K : IFacesAggregate where T : struct, IPrecisionEquatable<T>, ICalculable<T> where V : IWeshTopology, IReadOnlyVertex3fAggregate<T>
    {
        private readonly IReadOnlyWesh<T> _wesh;
        private readonly InclusionPredicate<int> _incl;

        public CopyInclusionTopologist(IReadOnlyWesh<T> source)
            : this(source, null)
        {
        }

        public CopyInclusionTopologist(IReadOnlyWesh<T> source, InclusionPredicate<int> predicate)
            : base(default(V))
        {
            this._wesh = source;
            // Without a predicate every face is taken.
            this._incl = predicate ?? AlwaysInPredicate<int>.Instance;
        }

        public override int StorageSize
        {
            get
            {
                var result = 0;
                for (int i = 0; i < this._wesh.FaceLength; i++)
                {
                    if (this._incl.IsIn(i)) result++;
                }
                return result;
            }
        }

        public override void ActOntoInternal(ThreadPolice police)
        {
            int len = this._wesh.FaceLength;
            // Starting at -1 and pre-incrementing places the first kept face at Progress; keeping
            // faces 1 and 3 of five fills Progress and Progress+1.
            int offset = -1;
            for (int i = 0; i < len; ++i)
            {
                if (this._incl.IsIn(i))
                {
                    this.output.SetFace(++offset + this.Progress, new WeshFace(this._wesh.FaceAt(i)));
                }
            }
        }
    }
}
