/*
 * Declares the option sets that mesh operations choose from: subdivision formula variants, dual
 * and inset modes, naked-edge behaviour, offset styles, polygon-to-circle fitting, tessellation
 * patterns and the faces they target, and internal threading modes. Several members carry WbHelp
 * attributes with user-facing descriptions.
 */
namespace Weaverbird
{
    public enum EButterflyFormula
    {
        DynLevinGregory,
        ZorinEtAl
    }

    public enum EDualMode
    {
        VertexAvarage,
        KeepSize
    }

    public enum EInsetType
    {
        /// <summary>
        /// Percent is a share of each edge's length; for example, 20 on an edge 10 units long gives
        /// 2 units.
        /// </summary>
        [WbHelp("Percentual of the length of the edge (must be < 50)")]
        Percent,
        [WbHelp("Parallelogram rule (value < than shortest edge length / 2)")]
        Parallelogram
    }

    public enum ELoopFormula
    {
        Loop,
        Warren,
        WarrenWeimer
    }

    /// <summary>
    /// Undefined uses -1, which puts it outside the 0 to 2 range of the real choices, and
    /// WbHelp(false) sets it apart from the described members.
    /// </summary>
    public enum ENakedEdge
    {
        [WbHelp(false)]
        Undefined = -1,
        [WbHelp("Naked edges will not move or be modified")]
        Fixed = 0,
        [WbHelp("The naked edge will tend toward a spline")]
        Smooth = 1,
        [WbHelp("Corners (2-sided vertices) will be fixed, while other naked vertices will tend toward a spline")]
        CornerFixed = 2
    }

    public enum EOffsetType
    {
        [WbHelp("The measurement on the diagonal decides the offset")]
        DistanceOnDiagonals,
        [WbHelp("Trigonometrical. This setting is experimental.")]
        HypotenuseAverage,
        [WbHelp("Planes intersections, works best with valence-three vertices. This setting is experimental.")]
        PlanesIntersections
    }

    public enum EPolygonToCircle
    {
        Inscribed,
        Circumscribed
    }

    public enum ETessellation
    {
        [WbHelp("No insertions at the targeted faces")]
        Skip,
        [WbHelp("Use the best combination available today")]
        Best,
        [WbHelp("A fan of triangles, with an addition center point")]
        TriangleFan,
        [WbHelp("A series of triangles, all pointing towards vertex zero")]
        TriangleHand,
        [WbHelp("Triangles start from vertex 0 and follow in rectangular way")]
        TriangleKnit,
        [WbHelp("Triangles start from vertex 0 and alternate")]
        TriangleZigzag,
        [WbHelp("Lays quads except in last segment if it is odd")]
        QuadStitch,
        [WbHelp("Adds a central point and positions quads every two edges")]
        QuadFan
    }

    /// <summary>
    /// The values are set explicitly and are not consecutive (0, 1, 2, 9, 16), so any code that
    /// stores or compares them as integers relies on these exact numbers; keep them when you add
    /// members.
    /// </summary>
    public enum ETessellationApplyTo
    {
        AllFaces = 0,
        [WbHelp("All except triangles")]
        QuadsAndMore = 1,
        [WbHelp("All except triangles and quads")]
        PentaAndMore = 2,
        [WbHelp("Triangles only")]
        Tris = 9,
        [WbHelp("Quads only")]
        Quads = 16
    }

    /// <summary>
    /// Internal, so the thread mode choice stays out of the assembly's public surface.
    /// </summary>
    internal enum EThreadSettings
    {
        Auto,
        Index,
        Serial,
        NP_Threads,
        BW_Threads
    }
}
