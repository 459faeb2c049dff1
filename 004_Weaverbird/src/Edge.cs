/*
 * Stores a directed edge as a start and end vertex index, taken directly or from consecutive
 * corners of a face, and orders edges by end vertex first, then start vertex.
 */
using System;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

internal struct Edge : IEquatable<Edge>, IComparable<Edge> {
    private int startVertex;
    private int endVertex;

    public Edge(int start, int end) {
        startVertex = start;
        endVertex = end;
    }

    public Edge(WeshFace face, int index) {
        // Wrapping modulo the corner count closes the loop: with four corners, index 3 gives
        // face[3] to face[0].
        startVertex = face[index % face.EdgesVerticesCount];
        endVertex = face[(index + 1) % face.EdgesVerticesCount];
    }

    public int StartVertex {
        get {
            return startVertex;
        }
    }

    public int EndVertex {
        get {
            return endVertex;
        }
    }

    public override string ToString() {
        int start = StartVertex;
        return start + " " + EndVertex;
    }

    public override bool Equals(object obj) {
        return obj is Edge && Equals((Edge)obj);
    }

    public bool Equals(Edge other) {
        // Direction counts, so an edge from 1 to 2 is not equal to one from 2 to 1.
        return startVertex == other.startVertex && endVertex == other.endVertex;
    }

    public override int GetHashCode() {
        return BitOperations.RotateLeft(startVertex, 16) ^ endVertex;
    }

    public int CompareTo(Edge other) {
        return Compare(this, other);
    }

    private static int Compare(Edge first, Edge second) {
        // The end vertex fills the high 32 bits and the start vertex the low 32, so keys compare
        // by end first.
        long firstKey = ((long)first.endVertex << 32) | (uint)first.startVertex;
        long secondKey = ((long)second.endVertex << 32) | (uint)second.startVertex;
        return Math.Sign(unchecked(firstKey - secondKey));
    }
}
