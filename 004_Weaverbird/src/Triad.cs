/// <summary>
/// Triangle record holding three vertex indices and three edge slots that start at -1. quality also
/// starts at -1, while scale and offset stay zero. ToString lists the edges in first, second, third
/// order.
/// </summary>
internal class Triad
{
    public int VertexA, VertexB, VertexC, FirstEdge, ThirdEdge, SecondEdge;
    public float quality, scale, offset;

    public Triad(int vertexA, int vertexB, int vertexC)
    {
        this.VertexA = vertexA;
        this.VertexB = vertexB;
        this.VertexC = vertexC;
        this.FirstEdge = -1;
        this.ThirdEdge = -1;
        this.SecondEdge = -1;
        this.quality = -1f;
    }

    public override string ToString()
    {
        return string.Format(
            "Triad vertices {0} {1} {2} ; edges {3} {4} {5}",
            new object[] { this.VertexA, this.VertexB, this.VertexC, this.FirstEdge, this.SecondEdge, this.ThirdEdge });
    }
}
