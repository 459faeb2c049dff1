/*
 * Measures a polygon mesh (total area, per-face areas, a centroid and enclosed volume) and
 * reorders, reverses, pulls and re-winds its faces. Every measurement follows one path. A
 * TriangleInversor struct wraps a per-triangle function. FaceAccumulator.AddTriangleFan feeds it
 * each face as triangles. A combiner then folds the per-triangle values into one total, which
 * GetResult reads. The static constructor builds and caches the area and centroid delegates, while
 * volume builds its own delegate because it captures a reference point. UnifyFacesWinding floods
 * face directions across shared topology edges, flips the faces that disagree, and uses signed
 * volume to turn closed meshes so their volume is not negative.
 */
using System;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IWeshes.Extensions
{
	internal static class WeshExtensions
	{
		/// <summary>
		/// Returns the length of the triangle's cross product, which is twice its area; callers
		/// apply the 0.5.
		/// </summary>
		private static Func<IReadOnlyWesh<Wb3fPoint>, int, int, int, WbDouble> _areaCalc;

		/// <summary>
		/// Pairs the triangle's vertex mean with the same doubled-area length as its weight value.
		/// </summary>
		private static Func<IReadOnlyWesh<Wb3fPoint>, int, int, int, AreaCentroid<Wb3fPoint, WbDouble>> _centroidCalc;

		static WeshExtensions()
		{
			Func<IReadOnlyWesh<Wb3fPoint>, int, int, int, WbDouble> areaCalc = (IReadOnlyWesh<Wb3fPoint> point, int face0, int face1, int face2) => {
				Wb3fPoint vertex0 = point.VertexAt(face0);
				Wb3fPoint vertex1 = point.VertexAt(face1);
				Wb3fPoint vertex2 = point.VertexAt(face2);
				Wb3fPoint normal = TriangleNormal(vertex0, vertex1, vertex2);
				// Example: for (0,0,0), (1,0,0), (0,1,0) the cross product is (0,0,1) with length
				// 1, which GetArea later halves to 0.5.
				double length = Math.Sqrt((double)(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z));
				return new WbDouble(length);
			};
			WeshExtensions._areaCalc = areaCalc;
			Func<IReadOnlyWesh<Wb3fPoint>, int, int, int, AreaCentroid<Wb3fPoint, WbDouble>> centroidCalc = (IReadOnlyWesh<Wb3fPoint> point, int face0, int face1, int face2) => {
				Wb3fPoint vertex0 = point.VertexAt(face0);
				Wb3fPoint vertex1 = point.VertexAt(face1);
				Wb3fPoint vertex2 = point.VertexAt(face2);
				Wb3fPoint normal = TriangleNormal(vertex0, vertex1, vertex2);
				Wb3fPoint centroid = vertex0;
				centroid.Add(vertex1);
				centroid.Add(vertex2);
				// 0.333333343f is the float nearest one third, so the three-vertex sum becomes
				// their mean.
				centroid.Multiply(0.333333343f);
				double length = Math.Sqrt((double)(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z));
				return CentroidCalculator.Create<Wb3fPoint, WbDouble>(centroid, new WbDouble(length));
			};
			WeshExtensions._centroidCalc = centroidCalc;
		}

		public static float GetArea<T>(this T thisWesh)
		where T : IReadOnlyWesh<Wb3fPoint>
		{
			if (thisWesh == null)
			{
				throw new ArgumentNullException();
			}
			// The struct is passed to AddTriangleFan by ref, so the totals it gathers land in this
			// local; passing a copy would lose them.
			TriangleInversor<SumCombiner<WbDouble>, WbDouble> triangleInversor = new TriangleInversor<SumCombiner<WbDouble>, WbDouble>(WeshExtensions._areaCalc, thisWesh);
			int counter = 0;
			for (int i = 0; i < thisWesh.FaceLength; i++)
			{
				WeshFace weshFace = thisWesh.FaceAt(i);
				FaceAccumulator.AddTriangleFan<TriangleInversor<SumCombiner<WbDouble>, WbDouble>>(ref triangleInversor, weshFace, i, ref counter);
			}
			// Halving turns the summed cross-product lengths into area; the double total is
			// narrowed to float only here.
			return (float)(0.5 * triangleInversor.GetResult().X);
		}

		public static AreaCentroid<Wb3fPoint, WbDouble> GetAreaCentroid<T>(this T thisWesh)
		where T : IReadOnlyWesh<Wb3fPoint>
		{
			if (thisWesh == null)
			{
				throw new ArgumentNullException();
			}
			TriangleInversor<PointSumCombiner<Wb3fPoint>, AreaCentroid<Wb3fPoint, WbDouble>> triangleInversor = new TriangleInversor<PointSumCombiner<Wb3fPoint>, AreaCentroid<Wb3fPoint, WbDouble>>(WeshExtensions._centroidCalc, thisWesh);
			int counter = 0;
			for (int i = 0; i < thisWesh.FaceLength; i++)
			{
				WeshFace weshFace = thisWesh.FaceAt(i);
				FaceAccumulator.AddTriangleFan<TriangleInversor<PointSumCombiner<Wb3fPoint>, AreaCentroid<Wb3fPoint, WbDouble>>>(ref triangleInversor, weshFace, i, ref counter);
			}
			AreaCentroid<Wb3fPoint, WbDouble> areaCentroid = triangleInversor.GetResult();
			// Centroid is scaled by the inverse of the accumulated weight, while Area keeps the
			// doubled value because no 0.5 is applied here, unlike in GetArea. A zero weight makes
			// the factor 1/0, which in double is infinity.
			areaCentroid.Centroid.Multiply((float)(1 / areaCentroid.Area.X));
			return areaCentroid;
		}

		public static float[] GetAreas<T>(this T thisWesh)
		where T : IReadOnlyWesh<Wb3fPoint>
		{
			if (thisWesh == null)
			{
				throw new ArgumentNullException();
			}
			TriangleInversor<SumCombiner<WbDouble>, WbDouble> triangleInversor = new TriangleInversor<SumCombiner<WbDouble>, WbDouble>(WeshExtensions._areaCalc, thisWesh);
			float[] areas = new float[thisWesh.FaceLength];
			int counter = 0;
			for (int i = 0; i < thisWesh.FaceLength; i++)
			{
				WeshFace weshFace = thisWesh.FaceAt(i);
				FaceAccumulator.AddTriangleFan<TriangleInversor<SumCombiner<WbDouble>, WbDouble>>(ref triangleInversor, weshFace, i, ref counter);
				// Reading before Reset gives only this face's total, so areas[i] belongs to face
				// i; without Reset each entry would be a running total.
				areas[i] = (float)(0.5 * triangleInversor.GetResult().X);
				triangleInversor.Reset();
			}
			return areas;
		}

		public static float GetVolume<T>(this T thisWesh)
		where T : IReadOnlyWesh<Wb3fPoint>
		{
			// The reference point is the middle of the vertices' bounding box. For a closed mesh
			// the signed total is the same for any reference point, and a nearby one keeps the
			// float differences small.
			return thisWesh.GetVolume<T>(Box.CreateFromPoints<T>(thisWesh).Middle);
		}

		internal static float GetVolume<T>(this T thisWesh, Wb3fPoint origin)
		where T : IReadOnlyWesh<Wb3fPoint>
		{
			Wb3fPoint reference = origin;
			if (thisWesh == null)
			{
				throw new ArgumentNullException();
			}
			TriangleInversor<SumCombiner<WbDouble>, WbDouble> triangleInversor = new TriangleInversor<SumCombiner<WbDouble>, WbDouble>(delegate(IReadOnlyWesh<Wb3fPoint> p, int f0, int f1, int f2)
			{
				Wb3fPoint vertex0 = p.VertexAt(f0) - reference;
				Wb3fPoint vertex1 = p.VertexAt(f1) - reference;
				Wb3fPoint vertex2 = p.VertexAt(f2) - reference;
				// Scalar triple product v0·(v1×v2): six times the signed volume of the tetrahedron
				// spanned by the reference point and the triangle. Example: reference (0,0,0) with
				// triangle (1,0,0),(0,1,0),(0,0,1) gives 1, which becomes 1/6 after scaling.
				double volume = vertex0.X * (vertex1.Y * vertex2.Z - vertex1.Z * vertex2.Y) + vertex1.X * (vertex2.Y * vertex0.Z - vertex2.Z * vertex0.Y) + vertex2.X * (vertex0.Y * vertex1.Z - vertex0.Z * vertex1.Y);
				return new WbDouble(volume);
			}, thisWesh);
			int counter = 0;
			for (int i = 0; i < thisWesh.FaceLength; i++)
			{
				WeshFace weshFace = thisWesh.FaceAt(i);
				FaceAccumulator.AddTriangleFan<TriangleInversor<SumCombiner<WbDouble>, WbDouble>>(ref triangleInversor, weshFace, i, ref counter);
			}
			// 0.1666… is 1/6; the sign of the total follows the faces' winding, which
			// ClosedAndVolumeIsNegative relies on.
			return (float)(0.16666666666666666 * triangleInversor.GetResult().X);
		}

		/// <summary>
		/// Moves each vertex independently, in place, to the result of pullable.PullToArea on
		/// itself.
		/// </summary>
		internal static void PullOnBrep(this IWesh<Wb3fPoint> point, IPointPullable pullable)
		{
			for (int i = 0; i < point.VertexLength; i++)
			{
				Wb3fPoint wb3fPoint = pullable.PullToArea(point.VertexAt(i));
				point.SetVertex(i, wb3fPoint);
			}
		}

		internal static void PullOnBrepAndStretchEdges(this IWesh<Wb3fPoint> point, IPointPullable pullable)
		{
			WeshTopology topology = new WeshTopology(point);
			for (int i = 0; i < topology.VertexLength; i++)
			{
				TopologyVertex vertex = topology.GetVertex(i);
				// Every mesh vertex index grouped under one topology vertex receives the same
				// pulled point, so the group ends at one position. Vertices where
				// HasNoBoundaryFace holds go to PullToArea; all others go to PullToEdge.
				if (TopologyExtensions.HasNoBoundaryFace(vertex, topology))
				{
					Wb3fPoint pulled = pullable.PullToArea(vertex.GetVertexAt<Wb3fPoint, WeshTopology>(topology, point));
					for (int j = 0; j < vertex.VertexCount; j++)
					{
						point.SetVertex(vertex.GetVertexIndexAt<WeshTopology>(j, topology), pulled);
					}
				}
				else
				{
					Wb3fPoint pulledToEdge = pullable.PullToEdge(vertex.GetVertexAt<Wb3fPoint, WeshTopology>(topology, point));
					for (int k = 0; k < vertex.VertexCount; k++)
					{
						point.SetVertex(vertex.GetVertexIndexAt<WeshTopology>(k, topology), pulledToEdge);
					}
				}
			}
		}

		/// <summary>
		/// Reverses every face of any face aggregate in place; FaceLength is read once, before the
		/// loop.
		/// </summary>
		internal static void Reverse<T>(this T thisMesh)
		where T : IFacesAggregate
		{
			if (thisMesh == null)
			{
				throw new ArgumentNullException();
			}
			int faceLength = thisMesh.FaceLength;
			for (int i = 0; i < faceLength; i++)
			{
				thisMesh.ReverseFace(i);
			}
		}

		public static IWrapperWesh<T, Wb3fPoint> InvariantOrder<T>(this IWrapperWesh<T, Wb3fPoint> orig)
		{
			if (orig == null)
			{
				throw new ArgumentNullException();
			}
			Wb3fComparer wb3fComparer = Wb3fComparer.New();
			int[] order = NumberUtil.FillNewIntegerArray(orig.VertexLength);
			// After sorting by the comparer, order[i] is the old index placed at new position i,
			// and inverse maps back. Example: order [2,0,1] gives inverse[2]=0, inverse[0]=1,
			// inverse[1]=2, so face (0,1,2) becomes (1,2,0) before Canonicalize.
			ImmutableSorter.SortIndices<Wb3fPoint>(orig.UncoverPrivateVertexArray(), order, wb3fComparer, ImmutableSorter.SorterAlgorithm.QuickSort);
			// The new mesh comes from orig's own factory with the same face and vertex counts, so
			// it has the same wrapper type T.
			IWrapperWesh<T, Wb3fPoint> mesh = orig.GetConstructor().Construct(orig.FaceLength, orig.VertexLength, false, false, null, null);
			int[] inverse = new int[orig.VertexLength];
			for (int i = 0; i < orig.VertexLength; i++)
			{
				mesh.SetVertex(i, orig.VertexAt(order[i]));
				inverse[order[i]] = i;
			}
			for (int j = 0; j < orig.FaceLength; j++)
			{
				WeshFace weshFace = orig.FaceAt(j);
				WeshFace reorderedFace = new WeshFace(weshFace.EdgesVerticesCount, true);
				for (int k = 0; k < weshFace.EdgesVerticesCount; k++)
				{
					reorderedFace[k] = inverse[weshFace[k]];
				}
				reorderedFace.Canonicalize(false);
				((IFacesAggregate)mesh).SetFace(j, reorderedFace);
			}
			return mesh;
		}

		internal static IWrapperWesh<T, Wb3fPoint> UnifyFacesWinding<T>(this IWrapperWesh<T, Wb3fPoint> iWrapperWesh)
		{
			int underdefined;
			return iWrapperWesh.UnifyFacesWinding<T>(out underdefined);
		}

		internal static IWrapperWesh<T, Wb3fPoint> UnifyFacesWinding<T>(this IReadOnlyWesh<Wb3fPoint> origmesh, IWeshFactory<T, Wb3fPoint> weshFactory)
		{
			int underdefined;
			return WeshExtensions.UnifyFacesWinding<T>(origmesh, weshFactory, out underdefined);
		}

		internal static IWrapperWesh<T, Wb3fPoint> UnifyFacesWinding<T>(this IWrapperWesh<T, Wb3fPoint> origmesh, out int underdefined)
		{
			if (origmesh == null)
			{
				throw new ArgumentNullException("origmesh");
			}
			IWeshFactory<T, Wb3fPoint> constructor = origmesh.GetConstructor();
			IWrapperWesh<T, Wb3fPoint> unified = WeshExtensions.UnifyFacesWinding<T>(origmesh, constructor, out underdefined);
			// A null from the core overload falls back to the input mesh itself.
			return (unified != null ? unified : origmesh);
		}

		internal static IWrapperWesh<T, Wb3fPoint> UnifyFacesWinding<T>(this IReadOnlyWesh<Wb3fPoint> origmesh, IWeshFactory<T, Wb3fPoint> weshFactory, out int underdefined)
		{
			return WeshExtensions.UnifyFacesWinding<T>(false, origmesh, weshFactory, out underdefined);
		}

		internal static IWrapperWesh<T, Wb3fPoint> UnifyFacesWinding<T>(bool onlyCheck, IReadOnlyWesh<Wb3fPoint> origmesh, IWeshFactory<T, Wb3fPoint> weshFactory, out int underdefined)
		{
			IWrapperWesh<T, Wb3fPoint> result;
			if (origmesh == null)
			{
				throw new ArgumentNullException("origmesh");
			}
			// faceDirs holds None for faces not yet reached, then Forward or Reversed. pending is
			// the depth-first stack of faces whose neighbours still need checking.
			FaceDir[] faceDirs = new FaceDir[origmesh.FaceLength];
			System.Collections.Generic.Stack<int> pending = new System.Collections.Generic.Stack<int>(origmesh.FaceLength);
			IWeshTopology weshTopology = TopologyBuilder.Build<Wb3fPoint>(origmesh, true);
			WeshFace weshFace = origmesh.FaceAt(0);
			int seedFace = -1;
			TopologyFace topologyFace = weshTopology.GetFace(0);
			topologyFace.GetOrientedEdge<IWeshTopology>(0, weshTopology);
			// Face 0 seeds the first piece; its direction depends on whether its first oriented
			// edge is reversed in the topology.
			faceDirs[0] = (topologyFace.IsReversed<IWeshTopology>(0, weshTopology) ? FaceDir.Reversed : FaceDir.Forward);
			pending.Push(0);
			// visited counts the faces that already have a direction; the outer loop ends when it
			// reaches FaceLength.
			int visited = 1;
			while (visited < origmesh.FaceLength)
			{
				// The current connected piece is exhausted, so the next face with no direction
				// seeds a new piece with face 0's direction, which rests on how face 0's first
				// edge is stored; so pieces wound alike come out alike.
				if (pending.Count == 0)
				{
					do
					{
						seedFace++;
					}
					while (faceDirs[seedFace] != FaceDir.None);
					pending.Push(seedFace);
					visited++;
					faceDirs[seedFace] = faceDirs[0];
				}
				while (pending.Count > 0)
				{
					int current = pending.Pop();
					TopologyFace currentFace = weshTopology.GetFace(current);
					for (int i = 0; i < currentFace.EdgeRevLength; i++)
					{
						HalfEdge edge = currentFace.GetOrientedEdge<IWeshTopology>(i, weshTopology);
						for (int j = 0; j < edge.FaceCount; j++)
						{
							int neighbour = edge.GetAdjacentFaceIndex(j, weshTopology);
							// An unvisited neighbour across a shared edge takes current's
							// direction when EdgeDirectionEquals is true, and the opposite
							// direction otherwise. Multiplying by -1 swaps Forward and Reversed.
							// Where an edge touches more than two faces, every unvisited one is
							// oriented from current.
							if (neighbour != current && faceDirs[neighbour] == FaceDir.None)
							{
								if (WeshExtensions.EdgeDirectionEquals(origmesh, weshTopology, current, neighbour))
								{
									faceDirs[neighbour] = faceDirs[current];
								}
								else if (neighbour < (int)faceDirs.Length)
								{
									faceDirs[neighbour] = (FaceDir)((int)faceDirs[current] * -1);
								}
								pending.Push(neighbour);
								visited++;
							}
						}
					}
				}
			}
			int reversedCount = 0;
			for (int k = 0; k < origmesh.FaceLength; k++)
			{
				if (faceDirs[k] == FaceDir.Reversed)
				{
					reversedCount++;
				}
				// After the flood every face should hold a direction; any None left here throws.
				if (faceDirs[k] == FaceDir.None)
				{
					throw new WbProcessingException("Should never be underdefined!");
				}
			}
			// underdefined ends as the number of faces marked Reversed, or 0 when none or all are,
			// since all-Reversed is still one consistent winding.
			if (reversedCount != origmesh.FaceLength)
			{
				underdefined = reversedCount;
			}
			else
			{
				underdefined = 0;
			}
			// With no factory only the count is wanted, so nothing is built.
			if (weshFactory == null)
			{
				return null;
			}
			bool flag = false;
			// Uniform directions mean the winding is already consistent. The mesh is returned as
			// it is, or cloned into type T, unless it is closed with negative volume; then flag
			// asks for a full flip. Under onlyCheck, null means no change was needed, but a needed
			// change is still built and returned.
			if (reversedCount == 0 || reversedCount == origmesh.FaceLength)
			{
				if (!WeshExtensions.ClosedAndVolumeIsNegative(origmesh))
				{
					if (onlyCheck)
					{
						return null;
					}
					return origmesh as IWrapperWesh<T, Wb3fPoint> ?? WbStatic.Clone<T>(origmesh, weshFactory, null);
				}
				flag = true;
			}
			result = WbStatic.Clone<T>(origmesh, weshFactory, null);
			if (!flag)
			{
				for (int l = 0; l < origmesh.FaceLength; l++)
				{
					// Faces marked Reversed are flipped to agree with the Forward ones, since no
					// None can remain here. A closed result with negative volume is then turned
					// over as a whole.
					if (faceDirs[l] <= FaceDir.None)
					{
						result.ReverseFace(l);
					}
				}
				if (WeshExtensions.ClosedAndVolumeIsNegative(result))
				{
					WeshExtensions.Reverse<IWrapperWesh<T, Wb3fPoint>>(result);
				}
			}
			else
			{
				WeshExtensions.Reverse<IWrapperWesh<T, Wb3fPoint>>(result);
			}
			return result;
		}

		/// <summary>
		/// Only a mesh that SetOrComputeIsClosed reports as closed has its volume tested, using the
		/// bounding-box-middle reference; open meshes always return false.
		/// </summary>
		private static bool ClosedAndVolumeIsNegative(IReadOnlyWesh<Wb3fPoint> mesh)
		{
			if (mesh.SetOrComputeIsClosed(null))
			{
				float volume = mesh.GetVolume<IReadOnlyWesh<Wb3fPoint>>();
				return volume < 0f;
			}
			return false;
		}

		private static bool EdgeDirectionEquals(IReadOnlyWesh<Wb3fPoint> origmesh, IWeshTopology topology, int face0Id, int face1Id)
		{
			int firstIndex;
			int secondIndex = -1;
			TopologyFace firstFace = topology.GetFace(face0Id);
			TopologyFace secondFace = topology.GetFace(face1Id);
			bool flag = false;
			firstIndex = 0;
			// Searches for the first pair of positions whose edge-revision indices match, meaning
			// the edge the faces share, and throws if none is found. The result is true when the
			// faces hold that edge with different revision values; the caller treats this as the
			// same direction.
			while (firstIndex < firstFace.EdgeRevLength)
			{
				for (secondIndex = 0; secondIndex < secondFace.EdgeRevLength; secondIndex++)
				{
					if (firstFace.GetEdgeRevIndex<IWeshTopology>(firstIndex, topology) != secondFace.GetEdgeRevIndex<IWeshTopology>(secondIndex, topology))
					{
						continue;
					}
					flag = true;
					break;
				}
				if (flag)
				{
					break;
				}
				firstIndex++;
			}
			if (!flag)
			{
				throw new ApplicationException("Faces do not share an edge.");
			}
			return firstFace.GetRevisionValue<IWeshTopology>(firstIndex, topology) != secondFace.GetRevisionValue<IWeshTopology>(secondIndex, topology);
		}

		/// <summary>
		/// Unnormalized cross product (p1 - p0) × (p2 - p0); its length is twice the triangle area
		/// and its direction follows the vertex order.
		/// </summary>
		private static Wb3fPoint TriangleNormal(Wb3fPoint point0, Wb3fPoint point1, Wb3fPoint point2)
		{
			float x = point1.X - point0.X;
			float y = point1.Y - point0.Y;
			float z = point1.Z - point0.Z;
			float x1 = point2.X - point0.X;
			float y1 = point2.Y - point0.Y;
			float z1 = point2.Z - point0.Z;
			return new Wb3fPoint(y * z1 - z * y1, z * x1 - x * z1, x * y1 - y * x1);
		}

		/// <summary>
		/// A face sink in which only the SetFace overloads taking triangles, Reset and GetResult
		/// work; every other member throws NotSupportedException. Each triangle's value comes from
		/// triangleFunction on target and is folded into accumulated by a fresh default Tn, so a
		/// combiner can keep no state between calls.
		/// </summary>
		private struct TriangleInversor<Tn, TObj> : IFacesAggregate, IReadOnlyFacesAggregate
		where Tn : struct, IInterpolator<TObj>
		where TObj : struct
		{
			private readonly Func<IReadOnlyWesh<Wb3fPoint>, int, int, int, TObj> triangleFunction;

			private TObj accumulated;

			private readonly IReadOnlyWesh<Wb3fPoint> target;

			public TriangleInversor(Func<IReadOnlyWesh<Wb3fPoint>, int, int, int, TObj> function, IReadOnlyWesh<Wb3fPoint> target)
			{
				this.triangleFunction = function;
				this.accumulated = new TObj();
				this.target = target;
			}

			public int FaceLength
			{
				get
				{
					throw new NotSupportedException();
				}
			}

			public WeshFacesNgons FaceSupport
			{
				get
				{
					throw new NotSupportedException();
				}
			}

			public WeshFace FaceAt(int index)
			{
				throw new NotSupportedException();
			}

			public int FacesWithNSides(int n)
			{
				throw new NotSupportedException();
			}

			public void Reset()
			{
				this.accumulated = new TObj();
			}

			public void SetFace(int i, int A, int B, int C, int D)
			{
				throw new NotSupportedException();
			}

			public void SetFace(int i, int A, int B, int C)
			{
				TObj tObj = this.triangleFunction(this.target, A, B, C);
				Tn combiner = default(Tn);
				this.accumulated = combiner.Interpolate(i, tObj, this.accumulated);
			}

			public void SetFace(int i, WeshFace weshFace)
			{
				// Only triangles are accepted; larger faces must arrive already split.
				if (weshFace.EdgesVerticesCount != 3)
				{
					throw new NotSupportedException();
				}
				this.SetFace(i, weshFace[0], weshFace[1], weshFace[2]);
			}

			public void ReverseFace(int i)
			{
				throw new NotSupportedException();
			}

			public TObj GetResult()
			{
				return this.accumulated;
			}
		}

		/// <summary>
		/// The values 1 and -1 let a direction be negated by multiplying by -1, and None (0) stays
		/// None; the "&lt;= None" test therefore picks out Reversed.
		/// </summary>
		private enum FaceDir
		{
			None = 0,
			Forward = 1,
			Reversed = -1
		}
	}
}
