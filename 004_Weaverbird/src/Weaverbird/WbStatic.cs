/*
 * Offers static entry points over the mesh library: copying and creating meshes, topology queries,
 * triangulation, splitting a mesh by a face pattern, joining, dual and weave-back builds, and
 * parametric solids. Most mesh-producing methods send the input through SubdivisionOperations with
 * an OperationSettings built from a caller's factory and ThreadPolice, so the factory's type
 * parameter decides the output type. Topology queries first build a WeshTopology from the mesh and
 * then read faces and edges from it. A reflection helper gathers the public static generic methods
 * of Movements, Spacing and Subdivisions as typed delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Solids;
using Weaverbird.Geometry.Surfaces;
using Weaverbird.Numbers;
using Weaverbird.Threading;

namespace Weaverbird
{
    public static class WbStatic
    {
        public const string RhpDllName = "Weaverbird.rhp";
        public const string SingleFolderName = "Weaverbird";

        /// <summary>
        /// The type initializer runs once, before any static member of this class is first used, so
        /// the log is initialized before any operation here runs.
        /// </summary>
        static WbStatic()
        {
            WbLog.Instance.Initialize();
        }
            
        public static WbVersion WbVersion
        {
            get
            {
                return WbSystemProperties.WbVersion;
            }
        }

        public static void CheckTime()
        {
        }

        /// <summary>
        /// Produces the copy by running a subdivision pass with WeldOperation.Unwelded, so the
        /// output is built by the factory and has its type T.
        /// </summary>
        public static IWrapperWesh<T, Wb3fPoint> Clone<T>(IReadOnlyWesh<Wb3fPoint> mesh, IWeshFactory<T, Wb3fPoint> factory, ThreadPolice threadPolice)
        {
            return SubdivisionOperations.SubdivideMesh<T>(mesh, WeldOperation.Unwelded, OperationSettings.Create(factory, threadPolice));
        }

        public static bool ComputeIsManifold<T>(this IReadOnlyWesh<T> mesh) where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            // Builds a full topology of the mesh with the flag set to true and answers from that
            // topology's manifold test.
            return TopologyBuilder.Build(mesh, true).IsManifold();
        }

        public static bool IsValidAndClosed<T>(T mesh) where T : IReadOnlyWesh<Wb3fPoint>
        {
            // Any exception while building the topology or reading its flags yields false rather
            // than propagating.
            try
            {
                // Uses exact equality with TopologyTraits.Valid, not a bit test, so a flag set
                // beyond Valid also gives false.
                return (TopologyFlagsExtensions.GetTopologyFlags<WeshTopology>(TopologyBuilder.Build<Wb3fPoint>(mesh, true))) == TopologyTraits.Valid;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Counts faces whose edge-vertex count equals sides; for a mesh of four quads and two
        /// triangles, sides 4 gives 4 and sides 5 gives 0.
        /// </summary>
        public static int CountFacesWithNSides(this IReadOnlyFacesAggregate faces, int sides)
        {
            int eularMagic = 0;
            for (var i = 0; i < faces.FaceLength; i++)
            {
                if (faces.FaceAt(i).EdgesVerticesCount == sides)
                {
                    eularMagic++;
                }
            }
            return eularMagic;
        }

        public static void ComputeNormals(this IReadOnlyWesh<Wb3fPoint> mesh, out IPointArrayBase<Wb3fPoint> vertexNormals, out IPointArrayBase<Wb3fPoint> faceNormals)
        {
            // Both outputs come from the same NormalsArray computed once for this mesh, so vertex
            // and face normals match each other.
            var errorSum = new NormalsArray(mesh);
            vertexNormals = errorSum.AllVertexNormals;
            faceNormals = errorSum.AllFaceNormals;
        }

        public static IWrapperWesh<Wesh, Wb3fPoint> CreateWesh(int faceCount, int vertexCount, bool? isClosed, bool? isWelded)
        {
            return new Wesh(faceCount, vertexCount, isClosed, isWelded);
        }

        public static IWrapperWesh<Wesh, Wb3fPoint> CreateWesh(int faceCount, int vertexCount, bool hasNormals, bool hasCoordinates, bool hasColors)
        {
            // The last two Wesh constructor arguments are passed as null.
            return new Wesh(faceCount, vertexCount, hasNormals, hasCoordinates, hasColors, null, null);
        }

        public static IWrapperWesh<Wesh, Wb3fPoint> CreateWesh(IReadOnlyWesh<Wb3fPoint> mesh)
        {
            return new Wesh(mesh);
        }

        public static IList<PointArray<Wb3fPoint>> WbNakedBorders(IReadOnlyWesh<Wb3fPoint> mesh, out IList<int[]> indices)
        {
            if (mesh == null)
            {
                // A null mesh is rejected here, before any query runs.
                throw new ArgumentNullException("weshIn");
            }
            // The result and the indices both come from MeshQueries.SplitComponents, which fills
            // indices through its out parameter.
            return MeshQueries.SplitComponents(mesh, out indices);
        }

        public static PointArray<Wb3fPoint> WbNakedBorders(IReadOnlyWesh<Wb3fPoint> mesh, int edgeIndex, out int[] indices)
        {
            if (mesh == null)
            {
                throw new ArgumentNullException("weshIn");
            }
            // The topology is rebuilt on every call, and the walk starts from the edge at
            // edgeIndex.
            WeshTopology topology = TopologyBuilder.Build<Wb3fPoint>(mesh, true);
            // A fresh flag array with one entry per topology edge is passed, so each call starts
            // with no edges marked.
            return MeshQueries.BuildComponentPoints<Wb3fPoint, WeshTopology>(topology, topology.GetEdge(edgeIndex), out indices, new bool[topology.EdgeCount]);
        }

        public static ETessellation ParseFillStrategy(int fillMethod)
        {
            // The int is boxed so Enum.IsDefined checks it against the defined ETessellation
            // values; any undefined value throws instead of being cast.
            if (!Enum.IsDefined(typeof (ETessellation), (object) fillMethod))
            {
                throw new ArgumentException("Error in parameter 'fillMethod', should be an int from 0-7.");
            }
            return (ETessellation) fillMethod;
        }

        public static T WithUnifiedDirection<T>(IWrapperWesh<T, Wb3fPoint> mesh, ThreadPolice threadPolice)
        {
            // Uses the mesh's own constructor as the factory, so the result has the same wrapper
            // type T as the input.
            return WithUnifiedDirection(mesh, mesh.GetConstructor(), threadPolice);
        }

        public static T WithUnifiedDirection<T>(IReadOnlyWesh<Wb3fPoint> mesh, IWeshFactory<T, Wb3fPoint> factory, ThreadPolice threadPolice)
        {
            // Winding is unified first, and the document pass then runs on that reoriented mesh
            // rather than on the input.
            mesh = WeshExtensions.UnifyFacesWinding(mesh, factory);
            return SubdivisionOperations.SubdivideForDocument(mesh, WeldOperation.Unwelded, OperationSettings.Create(factory, threadPolice));
        }

        public static IWrapperWesh<T, Wb3fPoint> Triangulated<T>(this IReadOnlyWesh<Wb3fPoint> mesh, IWeshFactory<T, Wb3fPoint> factory, ThreadPolice threadPolice)
        {
            // Defaults to ETessellation.TriangleKnit.
            return Triangulated(mesh, ETessellation.TriangleKnit, factory, threadPolice);
        }

        public static IWrapperWesh<T, Wb3fPoint> Triangulated<T>(this IReadOnlyWesh<Wb3fPoint> mesh, ETessellation tessellation, IWeshFactory<T, Wb3fPoint> factory, ThreadPolice threadPolice)
        {
            // The weaver is always built with ETessellationApplyTo.QuadsAndMore here; Triangulator
            // takes the apply-to setting as a parameter.
            return SubdivisionOperations.SubdivideMesh(mesh, new TessellationWeaver(tessellation, ETessellationApplyTo.QuadsAndMore), OperationSettings.Create(factory, threadPolice));
        }

        /// <summary>
        /// Makes a triangulator function that is differed (cuts NOT performed immediately!) until the second closure is invoked
        /// </summary>
        public static Func<IWeshFactory<T, Wb3fPoint>, ThreadPolice, IWrapperWesh<T, Wb3fPoint>> Triangulator<T>(
            IReadOnlyWesh<Wb3fPoint> mesh, 
            ETessellation tessellation, 
            ETessellationApplyTo tessellationApplyTo)
        {
            // The closure captures these locals, so the mesh reference is held until the returned
            // function runs, and any change made to that mesh before then shows in the result.
            var wesh = mesh;
            var strategy = tessellation;
            var applyTo = tessellationApplyTo;
            // Each invocation builds a new weaver and settings from the supplied factory and
            // ThreadPolice and runs the subdivision again.
            return (a, b) => SubdivisionOperations.SubdivideMesh(wesh,  new TessellationWeaver(strategy, applyTo), OperationSettings.Create(a, b));
        }

        public static ISolid WbAntiprism(Plane plane, float radius, int sides, Wb3fPoint top, bool circumscribed)
        {
            // Rejects fewer than three sides or a radius at or below float.Epsilon before the
            // solid is built.
            CheckSidesAndWidth(radius, sides);
            // The circumscribed flag picks whether the polygon is circumscribed about or inscribed
            // in the circle of the given plane and radius.
            return new PolygonalAntiprismSolid(sides, new Circle(plane, radius), top, circumscribed ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static ISolid WbDipyramid(Plane plane, float radius, int sides, Wb3fPoint apex, bool circumscribed)
        {
            CheckSidesAndWidth(radius, sides);
            // Builds a PolygonalDomeSolid from the sides, circle and apex.
            return new PolygonalDomeSolid(sides, new Circle(plane, radius), apex, circumscribed ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static T[] WbEdges<T>(IReadOnlyWesh<Wb3fPoint> mesh, ILineArrayFactory<T> factory)
        {
            return MeshQueries.ToLineArray<T, Wb3fPoint>(mesh, factory);
        }

        public static void WbExtractMeshAndAntiByPattern<T, U>(IReadOnlyWesh<Wb3fPoint> mesh, IWeshFactory<T, Wb3fPoint> factory, U pattern, out IWrapperWesh<T, Wb3fPoint> matchingMesh, out IWrapperWesh<T, Wb3fPoint> antiMesh) where U : IList<bool>
        {
            // Validates the pattern before the meshes are allocated; an empty pattern would
            // otherwise cause a modulo by zero below.
            if (pattern == null)
            {
                throw new ArgumentNullException("tests");
            }
            if (pattern.Count == 0)
            {
                throw new ArgumentOutOfRangeException("tests", "Tests has 0 patterns");
            }
            // The first pass counts faces on each side so that both result meshes can be allocated
            // with exact face counts. The pattern repeats cyclically: with pattern {true, false}
            // and five faces, faces 0, 2 and 4 match (num 3) and faces 1 and 3 do not (num2 2).
            var num = 0;
            var num2 = 0;
            for (var i = 0; i < mesh.FaceLength; i++)
            {
                if (pattern[i % pattern.Count])
                {
                    num++;
                }
                else
                {
                    num2++;
                }
            }
            // Both meshes are built with the same settings and receive the full vertex list, so
            // faces copied with their original vertex indices still refer to the right vertices.
            var wideWesh = factory.Construct(num, mesh.VertexLength, mesh.HasCoordinates, mesh.HasColors, null, mesh.IsWelded);
            var wideWesh2 = factory.Construct(num2, mesh.VertexLength, mesh.HasCoordinates, mesh.HasColors, null, mesh.IsWelded);
            for (var k = 0; k < mesh.VertexLength; k++)
            {
                wideWesh.SetVertex(k, mesh.VertexAt(k));
                wideWesh2.SetVertex(k, mesh.VertexAt(k));
            }
            // Separate counters pack the faces of each mesh from index 0 while keeping their
            // original relative order.
            var num3 = 0;
            var num4 = 0;
            for (var j = 0; j < mesh.FaceLength; j++)
            {
                if (pattern[j % pattern.Count])
                {
                    ((IFacesAggregate)wideWesh).SetFace(num3++, mesh.FaceAt(j));
                    continue;
                }
                ((IFacesAggregate)wideWesh2).SetFace(num4++, mesh.FaceAt(j));
            }
            // Compact runs on each mesh after all of its faces are set.
            wideWesh.Compact();
            matchingMesh = wideWesh;
            wideWesh2.Compact();
            antiMesh = wideWesh2;
        }

        public static void WbExtractMeshAndAntiMesh<T>(IEnumerable<int> faceIndices, IReadOnlyWesh<Wb3fPoint> mesh, out IWrapperWesh<T, Wb3fPoint> matchingMesh, out IWrapperWesh<T, Wb3fPoint> antiMesh, IWeshFactory<T, Wb3fPoint> factory)
        {
            // The pattern has exactly one entry per face, so no cyclic repetition happens; indices
            // outside 0..FaceLength-1 are ignored, and duplicates just set the same entry again.
            var array = new bool[mesh.FaceLength];
            foreach (var current in faceIndices)
            {
                if (current > -1 && current < array.Length)
                {
                    array[current] = true;
                }
            }
            WbExtractMeshAndAntiByPattern(mesh, factory, array, out matchingMesh, out antiMesh);
        }

        public static IPolylineArray<T> WbFaces<T>(IReadOnlyWesh<Wb3fPoint> mesh, IPolylineArrayFactory<T> factory)
        {
            return MeshQueries.ToPolylineArray(mesh, factory);
        }

        public static T WbJoinMeshes<T>(IWrapperWesh<T, Wb3fPoint> mesh, IEnumerable<IReadOnlyWesh<Wb3fPoint>> otherMeshes, bool weld, IWeshFactory<T, Wb3fPoint> factory)
        {
            // The appended meshes are added into mesh itself, so the caller's mesh is
            // changed as well as returned.
            mesh.Append(otherMeshes);
            // The welded path rebuilds through SubdivideForDocument with settings made from the
            // factory only, with no ThreadPolice; otherwise the appended mesh is prepared for the
            // document as it is.
            if (weld)
            {
                var welded = WeldOperation.Welded;
                return SubdivisionOperations.SubdivideForDocument(mesh, welded, OperationSettings.Create(factory));
            }
            return mesh.PrepareForDocument().Content;
        }

        public static ISolid WbPrism(Plane plane, float radius, int sides, Wb3fPoint top, bool circumscribed)
        {
            CheckSidesAndWidth(radius, sides);
            return new PrismSolid(sides, new Circle(plane, radius), top, circumscribed ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static ISolid WbPyramid(Plane plane, float radius, int sides, Wb3fPoint apex, bool circumscribed)
        {
            CheckSidesAndWidth(radius, sides);
            return new PyramidBuilder(sides, new Circle(plane, radius), apex, circumscribed ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static ISolid WbIcosahedron(Plane plane, float radius)
        {
            // The side count passed is the constant 20, which always passes the three-side check,
            // so only the radius is validated.
            CheckSidesAndWidth(radius, 20);
            return new IcosahedronSolid(plane, radius);
        }

        public static ISolid WbDodecahedron(Plane plane, float radius)
        {
            // As above, only the radius is checked; the solid built is a PlaneSphereSolid.
            CheckSidesAndWidth(radius, 20);
            return new PlaneSphereSolid(plane, radius);
        }

        public static T[] WbVertices<T>(IReadOnlyWesh<Wb3fPoint> mesh, bool weld, IPointArrayFactory<Wb3fPoint, T> factory)
        {
            // The weld flag and the conversion are handed directly to MeshQueries.ToPointArray.
            return MeshQueries.ToPointArray(mesh, weld, factory);
        }

        static void CheckSidesAndWidth(float width, int sides)
        {
            // Sides below 3 throw; for example, sides 2 gives the message ending in "(2)."
            if (sides < 3)
            {
                throw new WbGeometryException(string.Format("This type of geometry cannot have less than 3 sides ({0}).", sides.ToString()));
            }
            // Zero, negative and tiny positive widths all fail this test, since float.Epsilon is
            // the smallest positive float.
            if (width <= float.Epsilon)
            {
                throw new WbGeometryException("The width is zero");
            }
        }

        /// <summary>
        /// Collects the public static methods of type that can be closed over TT and bound as
        /// delegate T. Candidates must be generic method definitions with exactly one generic
        /// parameter and the same parameter count as T's Invoke.
        /// </summary>
        static List<T> CollectGenericDelegates<T, TT>(Type type) where T : class
        {
            var methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public);
            var typeFromHandle = typeof(T);
            // Only types whose direct base is MulticastDelegate pass, which ordinary delegate
            // types satisfy.
            if (typeFromHandle.BaseType != typeof(MulticastDelegate))
            {
                throw new ArgumentException("Must be delegate type");
            }
            var method = typeFromHandle.GetMethod("Invoke", BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
            {
                throw new InvalidOperationException("Invoke is impossible to find");
            }
            // Only the parameter count of Invoke is used for the first filter; the full signature
            // check happens when the delegate is created.
            var parameters = method.GetParameters();
            var list = new List<T>();
            foreach (var methodInfo in methods)
            {
                if (methodInfo != null
                    && methodInfo.IsGenericMethod
                    && methodInfo.IsGenericMethodDefinition
                    && !methodInfo.IsConstructor
                   && !methodInfo.IsAbstract
                   && methodInfo.ContainsGenericParameters)
                    {
                        var parameters2 = methodInfo.GetParameters();
                        if (parameters2 != null
                            && parameters2.Length == parameters.Length
                           && methodInfo.GetGenericArguments().Length == 1)
                               {
                                   MethodInfo methodInfo2 = null;
                                   try
                                   {
                                       // MakeGenericMethod throws when TT violates the method's
                                       // constraints; such methods are skipped.
                                       methodInfo2 = methodInfo.MakeGenericMethod(typeof(TT));
                                   }
                                   catch
                                   {
                                       continue;
                                   }
                                   // With throwOnBindFailure false, CreateDelegate returns null
                                   // when the signature does not fit, and null fails the is test.
                                   // Each call creates a delegate, and the one created on the next
                                   // line is the one stored.
                                   if (Delegate.CreateDelegate(typeFromHandle, methodInfo2, false) is T)
                                   {
                                       list.Add(Delegate.CreateDelegate(typeFromHandle, methodInfo2, false) as T);
                                   }
                               }
                }
            }
            return list;
        }

        public static void Difference<T>(T meshA, T meshB, float toleranceA, float toleranceB, out IList<int> firstFaces, out IList<int> firstEdgeIndices, out IList<int> secondFaces, out IList<int> secondEdgeIndices) where T : IReadOnlyWesh<Wb3fPoint>
        {
            if (meshA == null)
            {
                throw new ArgumentNullException("a");
            }
            if (meshB == null)
            {
                throw new ArgumentNullException("b");
            }
            // Faces are compared by index across the two meshes, so both must have the same face
            // count.
            if (meshA.FaceLength != meshB.FaceLength)
            {
                throw new ArgumentException("Face lengths do not coincide");
            }
            // Each topology is built with its own tolerance, so vertices can merge differently in
            // the two meshes.
            var topologyA = TopologyBuilder.BuildWithTolerance<Wb3fPoint>(meshA, toleranceA);
            var topologyB = TopologyBuilder.BuildWithTolerance<Wb3fPoint>(meshB, toleranceB);
            var list = new List<int>();
            var list2 = new List<int>();
            var list3 = new List<int>();
            var list4 = new List<int>();
            // The four lists are filled in step, one entry each per edge found, so index k refers
            // to the same edge in all of them.
            CollectBorderDifferences(topologyA, topologyB, list, list2, list3, list4);
            firstFaces = list;
            firstEdgeIndices = list2;
            secondFaces = list3;
            secondEdgeIndices = list4;
        }

        /// <summary>
        /// Pairs face i of A with face i of B and compares their edges by position. It records an
        /// edge that is naked in A (one face) but shared by two faces in B whose first adjacent
        /// face is i. The last test reports each shared edge once, from its first face. For
        /// example, if edge 1 of face 3 is naked in A but joins faces 3 and 7 in B, the entries are
        /// 3, the wrapped offset 1, 7, and that edge's wrapped position on face 7.
        /// </summary>
        static void CollectBorderDifferences(WeshTopology topologyA, WeshTopology topologyB, List<int> firstFaces, List<int> firstEdgeIndices, List<int> secondFaces, List<int> secondEdgeIndices)
        {
            for (var i = 0; i < topologyA.FaceCount; i++)
            {
                var topologyFace = topologyA.GetFace(i);
                var topologyFace2 = topologyB.GetFace(i);
                // A face whose edge count differs between the meshes makes the positional
                // comparison meaningless, so it throws.
                if (topologyFace.EdgeRevLength != topologyFace2.EdgeRevLength)
                {
                    throw new ArgumentException("Face valence change");
                }
                for (var j = 0; j < topologyFace.EdgeRevLength; j++)
                {
                    var edgeA = topologyFace.GetOrientedEdge(j, topologyA);
                    var edgeB = topologyFace2.GetOrientedEdge(j, topologyB);
                    if (edgeA.FaceCount == 1 && edgeB.FaceCount == 2 && edgeB.GetAdjacentFaceIndex(0, topologyB) == i)
                    {
                        // num equals i because of the test above, so the offset is wrapped against
                        // face i of A.
                        var num = edgeB.GetAdjacentFaceIndex(0, topologyB);
                        firstFaces.Add(num);
                        firstEdgeIndices.Add(HalfEdge.WrapFaceOffset(j, topologyA.GetFace(num)));
                        var num2 = edgeB.GetAdjacentFaceIndex(1, topologyB);
                        secondFaces.Add(num2);
                        var topologyFace3 = topologyB.GetFace(num2);
                        // The edge's position on the second face is found by search, because its
                        // index there need not match j.
                        var num3 = TopologyExtensions.FindEdgeOnFace(edgeB, topologyFace3, topologyB);
                        secondEdgeIndices.Add(HalfEdge.WrapFaceOffset(num3, topologyFace3));
                    }
                }
            }
        }

        public static T Dual<T>(IReadOnlyWesh<Wb3fPoint> mesh, OperationSettings<T> settings)
        {
            if (mesh == null)
            {
                // A null mesh or null settings throw before any work starts.
                throw new ArgumentNullException("meshIn");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Winding is unified into an intermediate Wesh using settings.ContinueRequest as the
            // ThreadPolice. The WeldedWeaver pass then builds the final result with the caller's
            // settings, so the output type is T.
            mesh = WithUnifiedDirection<Wesh>(mesh, (IWeshFactory<Wesh, Wb3fPoint>)WeshFactory.Instance, settings.ContinueRequest);
            return SubdivisionOperations.SubdivideForDocument(mesh, new WeldedWeaver(), settings);
        }

        public static MovementMethod<T>[] GetMovementMethods<T>()
        {
            // Binds every suitable generic method of Movements closed over T, which is the
            // delegate's own type argument.
            var list = CollectGenericDelegates<MovementMethod<T>, T>(typeof(Movements));
            return list.ToArray();
        }

        public static SpacingMethod<T>[] GetSpacingMethods<T>()
        {
            var list = CollectGenericDelegates<SpacingMethod<T>, T>(typeof(Spacing));
            return list.ToArray();
        }

        public static SubdMethod<T>[] GetSubdivisionMethods<T>()
        {
            var list = CollectGenericDelegates<SubdMethod<T>, T>(typeof(Subdivisions));
            return list.ToArray();
        }

        public static IWrapperWesh<T, Wb3fPoint> WbUnifyFaceWindings<T>(IReadOnlyWesh<Wb3fPoint> mesh, IWeshFactory<T, Wb3fPoint> factory, ThreadPolice threadPolice, out int underdefined)
        {
            // A null result is replaced by an unchanged copy, so the caller always gets a new
            // mesh; underdefined carries the count reported by the unify step.
            var num = Weaverbird.Geometry.IWeshes.Extensions.WeshExtensions.UnifyFacesWinding(mesh, factory, out underdefined);
            return num ?? Clone(mesh, factory, threadPolice);
        }

        public static T WbWeaveBack<T, U>(U[] curves, int maxDepth, IWeshFactory<T, Wb3fPoint> factory, ThreadPolice threadPolice, double tolerance) where U : ICurve
        {
            // The faces are gathered by traversing the curve topology up to maxDepth, and covered
            // faces are pruned before the mesh is built.
            var faceSet = new FaceSet();
            var curveTopology = new CubeCurveTopology<U>(curves, tolerance);
            curveTopology.TraverseFaces(faceSet, maxDepth);
            faceSet.PruneCoveredFaces();
            // The curve topology also serves as the vertex source, so face vertex indices refer to
            // its vertices.
            var wesh = BuildWeshFromFaces(faceSet, curveTopology);
            // The topology is built with the flag set to false before the sub-mesh is made with
            // the caller's factory.
            var topology = TopologyBuilder.Build<Wb3fPoint>(wesh, false);
            var wrapperWesh = topology.CreateSubWesh(factory);
            if (wrapperWesh == null)
            {
                // When no sub-mesh can be created, the default of T is returned, which is null for
                // reference types.
                return default(T);
            }
            wrapperWesh.Compact();
            // The compacted sub-mesh has its winding unified and is then prepared for the
            // document; its content is the result.
            var num = Weaverbird.Geometry.IWeshes.Extensions.WeshExtensions.UnifyFacesWinding(wrapperWesh).PrepareForDocument();
            return num.Content;
        }

        internal static Wesh BuildWeshFromFaces<T>(FaceSet faceSet, T vertexSource) where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
        {
            // Allocates exactly faceSet.Count faces and copies every vertex from the source in
            // index order.
            var wesh = new Wesh(faceSet.Count, vertexSource.VertexLength);
            for (var i = 0; i < vertexSource.VertexLength; i++)
            {
                wesh.SetVertex(i, vertexSource.VertexAt(i));
            }
            // Starts at -1 and pre-increments, so the first face goes to index 0; the using block
            // disposes the enumerator even if SetFace throws.
            var num = -1;
            using (var enumerator = faceSet.GetFaceEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    wesh.SetFace(++num, enumerator.Current);
                }
            }
            return wesh;
        }

        public static int[] SelectFaces(IReadOnlyWesh<Wb3fPoint> mesh, IPointArrayBase<Wb3fPoint> points)
        {
            if (mesh == null)
            {
                throw new ArgumentNullException("meshIn");
            }
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            // Both arguments are null-checked before MeshQueries.FindClosestFaceVertices runs.
            return MeshQueries.FindClosestFaceVertices(mesh, points);
        }

        public static T[] MakePatches<T>(IReadOnlyWesh<Wb3fPoint> mesh, ISurfaceFactory<T> factory)
        {
            // Always returns a one-element array: one surface built with Construct(4, 4, 4, 4) and
            // filled with sample data.
            var patches = new T[1];
            var factoryProduct = factory.Construct(4, 4, 4, 4);
            FillSampleSurface(factoryProduct);
            patches[0] = factoryProduct.Content;
            return patches;
        }

        /// <summary>
        /// Places control vertex (i, j) at Wb3fPoint(i, j) with weight 1.0, and sets every knot to
        /// its own index; for example, six U knots become 0 through 5.
        /// </summary>
        static void FillSampleSurface(INurbsSurface3f surface)
        {
            for (var i = 0; i < surface.VertexCountU; i++)
            {
                for (var j = 0; j < surface.VertexCountV; j++)
                {
                    surface.SetControlVertex(i, j, new Wb3fPoint(i, j), 1.0);
                }
            }
            for (var k = 0; k < surface.KnotCountU; k++)
            {
                surface.SetUKnot(k, k);
            }
            for (var l = 0; l < surface.KnotCountV; l++)
            {
                surface.SetVKnot(l, l);
            }
        }
    }
}
