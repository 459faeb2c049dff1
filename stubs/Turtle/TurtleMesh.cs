// Stand-in for the outside n-gon mesh library (assembly Turtle): a mesh of vertices and faces of any
// number of corners. Not the library's code; written from the calls.
using System.Collections.Generic;

namespace Turtle
{
    public interface ITurtleMesh
    {
        int VertexCount { get; }

        int FaceCount { get; }

        TurtleVertex VertexAt(int index);

        TurtleFace FaceAt(int index);
    }

    public struct TurtleVertex
    {
        public float X;
        public float Y;
        public float Z;

        public TurtleVertex(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>The vertex indices of one face, in winding order.</summary>
    public class TurtleFace : List<int>
    {
        public int EdgesVerticesCount
        {
            get { return Count; }
        }
    }

    public class TurtleMesh : ITurtleMesh
    {
        private readonly List<TurtleVertex> _vertices = new List<TurtleVertex>();
        private readonly List<TurtleFace> _faces = new List<TurtleFace>();

        public int VertexCount
        {
            get { return _vertices.Count; }
        }

        public int FaceCount
        {
            get { return _faces.Count; }
        }

        public TurtleVertex VertexAt(int index)
        {
            return _vertices[index];
        }

        public TurtleFace FaceAt(int index)
        {
            return _faces[index];
        }

        /// <summary>Returns the new vertex's index.</summary>
        public int AddVertex(TurtleVertex vertex)
        {
            _vertices.Add(vertex);
            return _vertices.Count - 1;
        }

        /// <summary>Returns the new face's index.</summary>
        public int AddFace(TurtleFace face)
        {
            _faces.Add(face);
            return _faces.Count - 1;
        }
    }
}
