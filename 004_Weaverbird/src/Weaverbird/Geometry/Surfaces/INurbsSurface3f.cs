using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry.Surfaces
{
    public interface INurbsSurface3f
    {
        int OrderU { get; }
        int OrderV { get; }
        int KnotCountU { get;}
        int KnotCountV { get;}
        double GetUKnot( int index );
        double GetVKnot( int index );
        void SetUKnot(int index, double val);
        void SetVKnot(int index, double val);
        int VertexCountU { get;}
        int VertexCountV { get;}
        /// <summary>
        /// Each control vertex comes with its rational weight.
        /// </summary>
        Wb3dPoint GetControlVertex(int usub1, int vsub1, out double weight);
        /// <summary>
        /// Sets the pos int i, int j control vertex. This value is defined on the control hull
        /// </summary>
        /// <param name="sub_u">index from 0 to num cross vertices minus one.</param>
        /// <param name="sub_v">index from 0 to num cross vertices minuz one.</param>
        /// <param name="pos">value of control vertex, in 3 dimensions</param>
        /// <param name="weight">value of weight associated with control vertex.</param>
        void SetControlVertex(int sub_u, int sub_v, Wb3dPoint pos,double weight);
    }
}
