using Weaverbird.Numbers;

namespace Weaverbird.Experience.Settings.CommonOperationsParameters
{
    /// <summary>
    /// What an inset operation builds: each strategy names the weaver that makes its faces from
    /// the distance and the inset type.
    /// </summary>
    internal abstract class InsetStrategy
    {
        protected INumberProvider distance;
        protected EInsetType insetType;

        protected InsetStrategy(INumberProvider distance, EInsetType insetType)
        {
            this.distance = distance;
            this.insetType = insetType;
        }

        internal abstract InsetWeaverBase CreateWeaver();
    }

    /// <summary>
    /// Each face shrinks to a copy with the same number of sides.
    /// </summary>
    internal sealed class WindowStrategy : InsetStrategy
    {
        public WindowStrategy(INumberProvider distance, EInsetType insetType)
            : base(distance, insetType)
        {
        }

        internal override InsetWeaverBase CreateWeaver()
        {
            return new PointTaskFactory(this.distance, this.insetType);
        }
    }

    /// <summary>
    /// Each face becomes a ring of quads, one per side, around a hole: a picture frame.
    /// </summary>
    internal sealed class FrameStrategy : InsetStrategy
    {
        public FrameStrategy(INumberProvider distance, EInsetType insetType)
            : base(distance, insetType)
        {
        }

        internal override InsetWeaverBase CreateWeaver()
        {
            return new InsetTaskFactory(this.distance, this.insetType);
        }
    }

    /// <summary>
    /// Each face becomes a ring of two quads per corner, a corner square and a side strip,
    /// around a hole.
    /// </summary>
    internal sealed class CarpetStrategy : InsetStrategy
    {
        public CarpetStrategy(INumberProvider distance, EInsetType insetType)
            : base(distance, insetType)
        {
        }

        internal override InsetWeaverBase CreateWeaver()
        {
            return new InsetTaskProvider(this.distance, this.insetType);
        }
    }

    /// <summary>
    /// Each vertex is replaced by a face joining the inset corners of the faces around it.
    /// </summary>
    internal sealed class BevelVerticesStrategy : InsetStrategy
    {
        public BevelVerticesStrategy(INumberProvider distance, EInsetType insetType)
            : base(distance, insetType)
        {
        }

        internal override InsetWeaverBase CreateWeaver()
        {
            return new NgonInsetWeaver(this.distance, this.insetType);
        }
    }

    /// <summary>
    /// Each edge is replaced by a quad between the inset corners of its two faces, joined at the
    /// vertices by the vertex faces.
    /// </summary>
    internal sealed class BevelEdgesStrategy : InsetStrategy
    {
        public BevelEdgesStrategy(INumberProvider distance, EInsetType insetType)
            : base(distance, insetType)
        {
        }

        internal override InsetWeaverBase CreateWeaver()
        {
            return new WeshNgonBuilder(this.distance, this.insetType);
        }
    }

    /// <summary>
    /// The vertex faces and edge quads of a closed, consistently wound mesh, with a hole in
    /// place of each face.
    /// </summary>
    internal sealed class FenceStrategy : InsetStrategy
    {
        public FenceStrategy(INumberProvider distance, EInsetType insetType)
            : base(distance, insetType)
        {
        }

        internal override InsetWeaverBase CreateWeaver()
        {
            return new WeshNgonBuilder(this.distance, this.insetType);
        }
    }
}
