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

        public static IWrapperWesh<T, Wb3fPoint> Clone<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, ThreadPolice threadPolice_0)
        {
            // Subdividing with the unwelded operation is used here as a plain copy into the
            // factory's mesh type.
            return SubdivisionOperations.SubdivideMesh<T>(ireadOnlyWesh_0, WeldOperation.Unwelded, OperationSettings.Create(iweshFactory_0, threadPolice_0));
        }

        public static bool ComputeIsManifold<T>(this IReadOnlyWesh<T> ireadOnlyWesh_0) where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        {
            return TopologyBuilder.Build(ireadOnlyWesh_0, true).IsManifold();
        }

        /// <summary>
        /// True only when the topology flags equal Valid exactly, with no other flag set.
        /// </summary>
        public static bool IsValidAndClosed<T>(T gparam_0) where T : IReadOnlyWesh<Wb3fPoint>
        {
            try
            {
                // Any exception while building the topology is reported as false rather than
                // passed on.
                return (TopologyFlagsExtensions.GetTopologyFlags<WeshTopology>(TopologyBuilder.Build<Wb3fPoint>(gparam_0, true))) == TopologyTraits.Valid;
            }
            catch
            {
                return false;
            }
        }

        public static int CountFacesWithNSides(this IReadOnlyFacesAggregate ireadOnlyFacesAggregate_0, int int_0)
        {
            int eularMagic = 0;
            for (var i = 0; i < ireadOnlyFacesAggregate_0.FaceLength; i++)
            {
                if (ireadOnlyFacesAggregate_0.FaceAt(i).EdgesVerticesCount == int_0)
                {
                    eularMagic++;
                }
            }
            return eularMagic;
        }

        public static void ComputeNormals(this IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, out IPointArrayBase<Wb3fPoint> ipointArrayBase_0, out IPointArrayBase<Wb3fPoint> ipointArrayBase_1)
        {
            var errorSum = new NormalsArray(ireadOnlyWesh_0);
            ipointArrayBase_0 = errorSum.AllVertexNormals;
            ipointArrayBase_1 = errorSum.AllFaceNormals;
        }

        public static IWrapperWesh<Wesh, Wb3fPoint> CreateWesh(int int_0, int int_1, bool? nullable_0, bool? nullable_1)
        {
            return new Wesh(int_0, int_1, nullable_0, nullable_1);
        }

        public static IWrapperWesh<Wesh, Wb3fPoint> CreateWesh(int int_0, int int_1, bool bool_0, bool bool_1, bool nullable_0)
        {
            return new Wesh(int_0, int_1, bool_0, bool_1, nullable_0, null, null);
        }

        public static IWrapperWesh<Wesh, Wb3fPoint> CreateWesh(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0)
        {
            return new Wesh(ireadOnlyWesh_0);
        }

        public static IList<PointArray<Wb3fPoint>> WbNakedBorders(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, out IList<int[]> ilist_0)
        {
            if (ireadOnlyWesh_0 == null)
            {
                throw new ArgumentNullException("weshIn");
            }
            return MeshQueries.SplitComponents(ireadOnlyWesh_0, out ilist_0);
        }

        public static PointArray<Wb3fPoint> WbNakedBorders(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, int int_0, out int[] int_1)
        {
            if (ireadOnlyWesh_0 == null)
            {
                throw new ArgumentNullException("weshIn");
            }
            WeshTopology topology = TopologyBuilder.Build<Wb3fPoint>(ireadOnlyWesh_0, true);
            // A fresh mask with one flag per edge is passed in, so each call walks from the given
            // edge without state from earlier calls.
            return MeshQueries.BuildComponentPoints<Wb3fPoint, WeshTopology>(topology, topology.GetEdge(int_0), out int_1, new bool[topology.EdgeCount]);
        }

        public static ETessellation ParseFillStrategy(int int_0)
        {
            // Only values defined in ETessellation are accepted; the cast below would otherwise
            // allow any integer.
            if (!Enum.IsDefined(typeof (ETessellation), (object) int_0))
            {
                throw new ArgumentException("Error in parameter 'fillMethod', should be an int from 0-7.");
            }
            return (ETessellation) int_0;
        }

        public static T WithUnifiedDirection<T>(IWrapperWesh<T, Wb3fPoint> iwrapperWesh_0, ThreadPolice threadPolice_0)
        {
            return WithUnifiedDirection(iwrapperWesh_0, iwrapperWesh_0.GetConstructor(), threadPolice_0);
        }

        public static T WithUnifiedDirection<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, ThreadPolice threadPolice_0)
        {
            ireadOnlyWesh_0 = WeshExtensions.UnifyFacesWinding(ireadOnlyWesh_0, iweshFactory_0);
            return SubdivisionOperations.SubdivideForDocument(ireadOnlyWesh_0, WeldOperation.Unwelded, OperationSettings.Create(iweshFactory_0, threadPolice_0));
        }

        public static IWrapperWesh<T, Wb3fPoint> Triangulated<T>(this IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, ThreadPolice threadPolice_0)
        {
            return Triangulated(ireadOnlyWesh_0, ETessellation.TriangleKnit, iweshFactory_0, threadPolice_0);
        }

        public static IWrapperWesh<T, Wb3fPoint> Triangulated<T>(this IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, ETessellation etessellation_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, ThreadPolice threadPolice_0)
        {
            return SubdivisionOperations.SubdivideMesh(ireadOnlyWesh_0, new TessellationWeaver(etessellation_0, ETessellationApplyTo.QuadsAndMore), OperationSettings.Create(iweshFactory_0, threadPolice_0));
        }

        /// <summary>
        /// Makes a triangulator function that is differed (cuts NOT performed immediately!) until the second closure is invoked
        /// </summary>
        public static Func<IWeshFactory<T, Wb3fPoint>, ThreadPolice, IWrapperWesh<T, Wb3fPoint>> Triangulator<T>(
            IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, 
            ETessellation etessellation_0, 
            ETessellationApplyTo etessellationApplyTo_0)
        {
            // The arguments are captured now, but no subdivision happens until the returned
            // function is called with a factory and a thread police.
            var wesh = ireadOnlyWesh_0;
            var strategy = etessellation_0;
            var applyTo = etessellationApplyTo_0;
            return (a, b) => SubdivisionOperations.SubdivideMesh(wesh,  new TessellationWeaver(strategy, applyTo), OperationSettings.Create(a, b));
        }

        public static ISolid WbAntiprism(Plane plane_0, float float_0, int int_0, Wb3fPoint wb3fPoint_0, bool bool_0)
        {
            CheckSidesAndWidth(float_0, int_0);
            return new PolygonalAntiprismSolid(int_0, new Circle(plane_0, float_0), wb3fPoint_0, bool_0 ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static ISolid WbDipyramid(Plane plane_0, float float_0, int int_0, Wb3fPoint wb3fPoint_0, bool bool_0)
        {
            CheckSidesAndWidth(float_0, int_0);
            return new PolygonalDomeSolid(int_0, new Circle(plane_0, float_0), wb3fPoint_0, bool_0 ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static T[] WbEdges<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, ILineArrayFactory<T> ilineArrayFactory_0)
        {
            return MeshQueries.ToLineArray<T, Wb3fPoint>(ireadOnlyWesh_0, ilineArrayFactory_0);
        }

        public static void WbExtractMeshAndAntiByPattern<T, U>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, U gparam_0, out IWrapperWesh<T, Wb3fPoint> iwrapperWesh_0, out IWrapperWesh<T, Wb3fPoint> wrapperWesh01) where U : IList<bool>
        {
            if (gparam_0 == null)
            {
                throw new ArgumentNullException("tests");
            }
            // An empty pattern would make the modulo below divide by zero, so it is rejected up
            // front.
            if (gparam_0.Count == 0)
            {
                throw new ArgumentOutOfRangeException("tests", "Tests has 0 patterns");
            }
            var num = 0;
            // First pass only counts faces per side, so each output mesh can be constructed with
            // its exact face count before any face is copied.
            var num2 = 0;
            for (var i = 0; i < ireadOnlyWesh_0.FaceLength; i++)
            {
                // The pattern repeats over the faces: with a pattern of 3 entries, face 7 uses
                // entry 7 % 3 = 1. A pattern longer than the face count simply has its tail
                // ignored.
                if (gparam_0[i % gparam_0.Count])
                {
                    num++;
                }
                else
                {
                    num2++;
                }
            }
            var wideWesh = iweshFactory_0.Construct(num, ireadOnlyWesh_0.VertexLength, ireadOnlyWesh_0.HasCoordinates, ireadOnlyWesh_0.HasColors, ireadOnlyWesh_0.IsClosed, ireadOnlyWesh_0.IsWelded);
            var wideWesh2 = iweshFactory_0.Construct(num2, ireadOnlyWesh_0.VertexLength, ireadOnlyWesh_0.HasCoordinates, ireadOnlyWesh_0.HasColors, ireadOnlyWesh_0.IsClosed, ireadOnlyWesh_0.IsWelded);
            // Both outputs receive every vertex so the copied faces keep their original vertex
            // indices; unused vertices are dropped by Compact afterwards.
            for (var k = 0; k < ireadOnlyWesh_0.VertexLength; k++)
            {
                wideWesh.SetVertex(k, ireadOnlyWesh_0.VertexAt(k));
                wideWesh2.SetVertex(k, ireadOnlyWesh_0.VertexAt(k));
            }
            var num3 = 0;
            var num4 = 0;
            // This loop must classify faces with the same test as the counting loop, otherwise
            // num3 or num4 would run past the face count chosen at construction.
            for (var j = 0; j < ireadOnlyWesh_0.FaceLength; j++)
            {
                if (gparam_0[j % gparam_0.Count])
                {
                    ((IFacesAggregate)wideWesh).SetFace(num3++, ireadOnlyWesh_0.FaceAt(j));
                    continue;
                }
                ((IFacesAggregate)wideWesh2).SetFace(num4++, ireadOnlyWesh_0.FaceAt(j));
            }
            // Compact runs only after all faces are set, since the face indices still refer to the
            // full vertex list until then.
            wideWesh.Compact();
            iwrapperWesh_0 = wideWesh;
            wideWesh2.Compact();
            wrapperWesh01 = wideWesh2;
        }

        public static void WbExtractMeshAndAntiMesh<T>(IEnumerable<int> ienumerable_0, IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, out IWrapperWesh<T, Wb3fPoint> iwrapperWesh_0, out IWrapperWesh<T, Wb3fPoint> iwrapperWesh_1, IWeshFactory<T, Wb3fPoint> iweshFactory_0)
        {
            // Indices outside 0..FaceLength-1 are silently skipped, and duplicates just set the
            // same flag again; the resulting mask is as long as the face list, so the pattern
            // never wraps.
            var array = new bool[ireadOnlyWesh_0.FaceLength];
            foreach (var current in ienumerable_0)
            {
                if (current > -1 && current < array.Length)
                {
                    array[current] = true;
                }
            }
            WbExtractMeshAndAntiByPattern(ireadOnlyWesh_0, iweshFactory_0, array, out iwrapperWesh_0, out iwrapperWesh_1);
        }

        public static IPolylineArray<T> WbFaces<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IPolylineArrayFactory<T> ipolylineArrayFactory_0)
        {
            return MeshQueries.ToPolylineArray(ireadOnlyWesh_0, ipolylineArrayFactory_0);
        }

        public static T WbJoinMeshes<T>(IWrapperWesh<T, Wb3fPoint> iwrapperWesh_0, IEnumerable<IReadOnlyWesh<Wb3fPoint>> ienumerable_0, bool bool_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0)
        {
            // The appended meshes are added into iwrapperWesh_0 itself, so the caller's mesh is
            // changed as well as returned.
            iwrapperWesh_0.Append(ienumerable_0);
            // Without welding, the appended meshes are only prepared for the document and their
            // vertices stay separate.
            if (bool_0)
            {
                var welded = WeldOperation.Welded;
                return SubdivisionOperations.SubdivideForDocument(iwrapperWesh_0, welded, OperationSettings.Create(iweshFactory_0));
            }
            return iwrapperWesh_0.PrepareForDocument().Content;
        }

        public static ISolid WbPrism(Plane plane_0, float float_0, int int_0, Wb3fPoint wb3fPoint_0, bool bool_0)
        {
            CheckSidesAndWidth(float_0, int_0);
            return new PrismSolid(int_0, new Circle(plane_0, float_0), wb3fPoint_0, bool_0 ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static ISolid WbPyramid(Plane plane_0, float float_0, int int_0, Wb3fPoint wb3fPoint_0, bool bool_0)
        {
            CheckSidesAndWidth(float_0, int_0);
            return new PyramidBuilder(int_0, new Circle(plane_0, float_0), wb3fPoint_0, bool_0 ? EPolygonToCircle.Circumscribed : EPolygonToCircle.Inscribed);
        }

        public static ISolid WbIcosahedron(Plane plane_0, float float_0)
        {
            // A fixed count of 20 always passes the side test, so only the width is effectively
            // checked here.
            CheckSidesAndWidth(float_0, 20);
            return new IcosahedronSolid(plane_0, float_0);
        }

        public static ISolid WbDodecahedron(Plane plane_0, float float_0)
        {
            CheckSidesAndWidth(float_0, 20);
            return new PlaneSphereSolid(plane_0, float_0);
        }

        public static T[] WbVertices<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, bool bool_0, IPointArrayFactory<Wb3fPoint, T> ipointArrayFactory_0)
        {
            return MeshQueries.ToPointArray(ireadOnlyWesh_0, bool_0, ipointArrayFactory_0);
        }

        static void CheckSidesAndWidth(float float_0, int int_0)
        {
            // Fewer than 3 sides cannot close a polygon, so it is rejected before any solid is
            // built.
            if (int_0 < 3)
            {
                throw new WbGeometryException(string.Format("This type of geometry cannot have less than 3 sides ({0}).", int_0.ToString()));
            }
            // Widths at or below float.Epsilon, including zero and negatives, count as zero.
            if (float_0 <= float.Epsilon)
            {
                throw new WbGeometryException("The width is zero");
            }
        }

        static List<T> CollectGenericDelegates<T, TT>(Type type_0) where T : class
        {
            // Only public static methods of the given type are candidates, and a candidate must
            // have exactly one generic parameter and as many parameters as the delegate's Invoke.
            var methods = type_0.GetMethods(BindingFlags.Static | BindingFlags.Public);
            var typeFromHandle = typeof(T);
            if (typeFromHandle.BaseType != typeof(MulticastDelegate))
            {
                throw new ArgumentException("Must be delegate type");
            }
            var method = typeFromHandle.GetMethod("Invoke", BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
            {
                throw new InvalidOperationException("Invoke is impossible to find");
            }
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
                                   // Closing the method over TT can fail when its generic
                                   // constraints reject TT; such methods are skipped instead of
                                   // aborting the whole listing.
                                   try
                                   {
                                       methodInfo2 = methodInfo.MakeGenericMethod(typeof(TT));
                                   }
                                   catch
                                   {
                                       continue;
                                   }
                                   // CreateDelegate with throwOnBindFailure false returns null
                                   // when the signature does not match, so the type test filters
                                   // out incompatible methods.
                                   if (Delegate.CreateDelegate(typeFromHandle, methodInfo2, false) is T)
                                   {
                                       list.Add(Delegate.CreateDelegate(typeFromHandle, methodInfo2, false) as T);
                                   }
                               }
                }
            }
            return list;
        }

        public static void Difference<T>(T gparam_0, T gparam_1, float float_0, float float_1, out IList<int> ilist_0, out IList<int> ilist_1, out IList<int> ilist_2, out IList<int> ilist_3) where T : IReadOnlyWesh<Wb3fPoint>
        {
            if (gparam_0 == null)
            {
                throw new ArgumentNullException("a");
            }
            if (gparam_1 == null)
            {
                throw new ArgumentNullException("b");
            }
            // Faces are paired by index across both meshes, so equal face counts are required; the
            // per-face edge count is checked later and throws if a face changed valence.
            if (gparam_0.FaceLength != gparam_1.FaceLength)
            {
                throw new ArgumentException("Face lengths do not coincide");
            }
            // Each mesh is welded with its own tolerance, so the same vertices can be joined in
            // one topology and left apart in the other.
            var topologyA = TopologyBuilder.BuildWithTolerance<Wb3fPoint>(gparam_0, float_0);
            var topologyB = TopologyBuilder.BuildWithTolerance<Wb3fPoint>(gparam_1, float_1);
            var list = new List<int>();
            var list2 = new List<int>();
            var list3 = new List<int>();
            var list4 = new List<int>();
            CollectBorderDifferences(topologyA, topologyB, list, list2, list3, list4);
            ilist_0 = list;
            ilist_1 = list2;
            ilist_2 = list3;
            ilist_3 = list4;
        }

        static void CollectBorderDifferences(WeshTopology topologyA, WeshTopology topologyB, List<int> list_0, List<int> list_1, List<int> list_2, List<int> list_3)
        {
            for (var i = 0; i < topologyA.FaceCount; i++)
            {
                var topologyFace = topologyA.GetFace(i);
                var topologyFace2 = topologyB.GetFace(i);
                if (topologyFace.EdgeRevLength != topologyFace2.EdgeRevLength)
                {
                    throw new ArgumentException("Face valence change");
                }
                for (var j = 0; j < topologyFace.EdgeRevLength; j++)
                {
                    var edgeA = topologyFace.GetOrientedEdge(j, topologyA);
                    var edgeB = topologyFace2.GetOrientedEdge(j, topologyB);
                    // An edge counts as a difference when it is a border in A but shared by two
                    // faces in B, and only when face i is B's first face on that edge, so each
                    // such edge is recorded once rather than from both sides.
                    if (edgeA.FaceCount == 1 && edgeB.FaceCount == 2 && edgeB.GetAdjacentFaceIndex(0, topologyB) == i)
                    {
                        // The four lists stay parallel: entry n of each describes the same edge,
                        // as first face, its local edge index, second face and that face's local
                        // edge index.
                        var num = edgeB.GetAdjacentFaceIndex(0, topologyB);
                        list_0.Add(num);
                        // The local index j is taken from A's face but converted against A's face
                        // num; this relies on num equalling i, which the condition above
                        // guarantees.
                        list_1.Add(HalfEdge.WrapFaceOffset(j, topologyA.GetFace(num)));
                        var num2 = edgeB.GetAdjacentFaceIndex(1, topologyB);
                        list_2.Add(num2);
                        var topologyFace3 = topologyB.GetFace(num2);
                        var num3 = TopologyExtensions.FindEdgeOnFace(edgeB, topologyFace3, topologyB);
                        list_3.Add(HalfEdge.WrapFaceOffset(num3, topologyFace3));
                    }
                }
            }
        }

        public static T Dual<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, OperationSettings<T> operationSettings_0)
        {
            if (ireadOnlyWesh_0 == null)
            {
                throw new ArgumentNullException("meshIn");
            }
            if (operationSettings_0 == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Windings are unified first, so the dual is built from consistently oriented faces;
            // this intermediate step always uses the plain Wesh factory and only the final result
            // uses the caller's settings.
            ireadOnlyWesh_0 = WithUnifiedDirection<Wesh>(ireadOnlyWesh_0, (IWeshFactory<Wesh, Wb3fPoint>)WeshFactory.Instance, operationSettings_0.ContinueRequest);
            return SubdivisionOperations.SubdivideForDocument(ireadOnlyWesh_0, new WeldedWeaver(), operationSettings_0);
        }

        public static MovementMethod<T>[] GetMovementMethods<T>()
        {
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

        public static IWrapperWesh<T, Wb3fPoint> WbUnifyFaceWindings<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, ThreadPolice threadPolice_0, out int int_0)
        {
            // A null result is replaced by an unchanged copy, so the caller always gets a new
            // mesh; int_0 carries the count reported by the unify step.
            var num = Weaverbird.Geometry.IWeshes.Extensions.WeshExtensions.UnifyFacesWinding(ireadOnlyWesh_0, iweshFactory_0, out int_0);
            return num ?? Clone(ireadOnlyWesh_0, iweshFactory_0, threadPolice_0);
        }

        public static T WbWeaveBack<T, U>(U[] gparam_0, int int_0, IWeshFactory<T, Wb3fPoint> iweshFactory_0, ThreadPolice threadPolice_0, double double_0) where U : ICurve
        {
            var faceSet = new FaceSet();
            var curveTopology = new CubeCurveTopology<U>(gparam_0, double_0);
            // Covered faces are pruned before the mesh is built, so the face count passed to the
            // Wesh constructor matches what is written.
            curveTopology.TraverseFaces(faceSet, int_0);
            faceSet.PruneCoveredFaces();
            var wesh = BuildWeshFromFaces(faceSet, curveTopology);
            var topology = TopologyBuilder.Build<Wb3fPoint>(wesh, false);
            var wrapperWesh = topology.CreateSubWesh(iweshFactory_0);
            // When no sub-mesh can be created the default of T is returned, which is null for
            // reference types.
            if (wrapperWesh == null)
            {
                return default(T);
            }
            wrapperWesh.Compact();
            var num = Weaverbird.Geometry.IWeshes.Extensions.WeshExtensions.UnifyFacesWinding(wrapperWesh).PrepareForDocument();
            return num.Content;
        }

        internal static Wesh BuildWeshFromFaces<T>(FaceSet faceSet, T gparam_0) where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
        {
            var wesh = new Wesh(faceSet.Count, gparam_0.VertexLength);
            for (var i = 0; i < gparam_0.VertexLength; i++)
            {
                wesh.SetVertex(i, gparam_0.VertexAt(i));
            }
            // Starting at -1 with a pre-increment writes faces at 0, 1, 2 and so on, in
            // enumeration order.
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

        public static int[] SelectFaces(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, IPointArrayBase<Wb3fPoint> ipointArrayBase_0)
        {
            if (ireadOnlyWesh_0 == null)
            {
                throw new ArgumentNullException("meshIn");
            }
            if (ipointArrayBase_0 == null)
            {
                throw new ArgumentNullException("points");
            }
            return MeshQueries.FindClosestFaceVertices(ireadOnlyWesh_0, ipointArrayBase_0);
        }

        public static T[] MakePatches<T>(IReadOnlyWesh<Wb3fPoint> ireadOnlyWesh_0, ISurfaceFactory<T> isurfaceFactory_0)
        {
            // The mesh argument is not read; the result always holds one sample surface built from
            // a 4 by 4 setup.
            var patches = new T[1];
            var factoryProduct = isurfaceFactory_0.Construct(4, 4, 4, 4);
            FillSampleSurface(factoryProduct);
            patches[0] = factoryProduct.Content;
            return patches;
        }

        static void FillSampleSurface(INurbsSurface3f inurbsSurface3f_0)
        {
            for (var i = 0; i < inurbsSurface3f_0.VertexCountU; i++)
            {
                for (var j = 0; j < inurbsSurface3f_0.VertexCountV; j++)
                {
                    // Control points lie on an integer grid in the XY plane with weight 1, and
                    // knots below are 0, 1, 2 and so on, giving uniform spacing.
                    inurbsSurface3f_0.SetControlVertex(i, j, new Wb3fPoint(i, j), 1.0);
                }
            }
            for (var k = 0; k < inurbsSurface3f_0.KnotCountU; k++)
            {
                inurbsSurface3f_0.SetUKnot(k, k);
            }
            for (var l = 0; l < inurbsSurface3f_0.KnotCountV; l++)
            {
                inurbsSurface3f_0.SetVKnot(l, l);
            }
        }
    }
}
