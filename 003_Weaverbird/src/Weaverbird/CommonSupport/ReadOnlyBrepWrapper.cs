/*
 * Exposes a Rhino Brep as a read-only wesh. It converts the Brep with
 * Rhino.Runtime.Interop.ToOnBrep, then reads the resulting object's vertex (m_V) and face (m_F)
 * collections by reflection against the Rhino_DotNet assembly. The reflected types and getters sit
 * in static fields shared by every instance. They are resolved lazily, partly in the constructor
 * and partly on the first VertexAt call, so VertexAt relies on a constructor having already set
 * pointType. FaceAt and VertexAt index the two cached collections, and face vertex indices refer
 * to positions in m_V.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Rhino.Geometry;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Rhino;
using Weaverbird.Storage;

namespace Weaverbird.CommonSupport
{
    /// <summary>
    /// Represents a polygonal mesh as it's stored in OpenNURBS.
    /// </summary>

    public sealed class ReadOnlyBrepWrapper : IEquatableWeshBase, IReadOnlyWesh<Wb3fPoint>
    {
        #region Implementation

        /// <summary>
        /// Static reflection cache shared by all instances; each member is filled on first need and
        /// reused afterwards.
        /// </summary>
        static Type brepType;
        static Type brepFacesType;
        static Type brepVertexType;
        static MethodInfo itemMethodInfo;
        static MethodInfo getXMethodInfo;
        static MethodInfo getYMethodInfo;
        static MethodInfo getZMethodInfo;
        static MethodInfo getPointMethodInfo;
        static Type pointType;

        /// <summary>
        /// Holds the whole converted brep object, whose m_V and m_F properties are read in the
        /// constructor and whose IsValid is invoked later.
        /// </summary>
        object onBrepVertexArray;
        System.Collections.IEnumerable brepVertexAggregateEnumerator;
        System.Collections.IEnumerable brepFacesEnumerator;


        public ReadOnlyBrepWrapper(Brep brep)
        {
            onBrepVertexArray = Rhino.Runtime.Interop.ToOnBrep( brep);
            // The runtime type of the first converted brep is cached and reused for every later
            // instance.
            if (brepType == null)
            {
                brepType = onBrepVertexArray.GetType();
            }
            // getPointMethodInfo acts as the sentinel for this whole block. With throwOnError set
            // to true, a type that cannot be found throws here instead of yielding null.
            if (getPointMethodInfo == null)
            {
                var onPointType = (Type)Type.GetType("RMA.OpenNURBS.IOnPoint,  Rhino_DotNet", true);
                pointType = Type.GetType("RMA.OpenNURBS.IOn3dPoint,  Rhino_DotNet", true);
                // Getter for the point property of IOnPoint, returning an IOn3dPoint; VertexAt
                // uses it to read each vertex location.
                getPointMethodInfo = onPointType.GetProperty("point", pointType).GetGetMethod();
                brepVertexType = Type.GetType("RMA.OpenNURBS.OnBrepVertexArray, Rhino_DotNet", true);
                brepFacesType = Type.GetType("RMA.OpenNURBS.OnBrepFaceArray, Rhino_DotNet", true);
            }
            // The collections are cast to IEnumerable so that Vertices can iterate them with
            // foreach; VertexAt and FaceAt use them through reflected Item getters.
            brepVertexAggregateEnumerator = (System.Collections.IEnumerable)brepType.GetProperty("m_V",
                brepVertexType).GetGetMethod().Invoke(onBrepVertexArray, null);
            brepFacesEnumerator = (System.Collections.IEnumerable)brepType.GetProperty("m_F",
                 brepFacesType).GetGetMethod().Invoke(onBrepVertexArray, null);
        }

        public int FaceLength
        {
            get {

                // Count is invoked on the m_F collection object, so the value reflects the brep's
                // face array.
                return (int) brepFacesType.GetMethod("Count").Invoke( brepFacesEnumerator, null);
                 
            }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return null;  }
        }

        public IEnumerable<WeshFace> Faces
        {
            get { return null; }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return WeshFacesNgons.TrisAndQuads; }
        }

        public bool HasColors
        {
            get { return false; }
        }

        public bool HasCoordinates
        {
            get { return false; }
        }

        public bool HasFaceNormals
        {
            get { return false; }
        }

        public bool HasNormals
        {
            get { return false; }
        }

        public bool IsValid
        {
            get
            {
                return (bool)brepType.GetMethod("IsValid" ).Invoke(onBrepVertexArray, null);
                 
            }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return null;  }
        }

        public int VertexLength
        {
            get
            {
                return (int) brepVertexType.GetMethod("Count" ).Invoke( brepVertexAggregateEnumerator, null);
                 
            }
        }

        public IEnumerable<Wb3fPoint> Vertices
        {
            get {
                // Lazy iterator: each enumeration walks m_V again and converts every item with
                // ExportPoint rather than VertexAt.
                foreach ( var v in brepVertexAggregateEnumerator)
                {
                    yield return ExportPoint(v);
                }
            }
        }

        bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
        {
            get { return true;  }
        }

        public WeshFace this[int index]
        {
            get { return FaceAt(index); }
        }

        /// <summary>
        /// Reads the face at index and accepts it only when it has exactly one loop; zero loops or
        /// inner loops both throw WbProcessingException. The outer loop's vertex index list becomes
        /// the WeshFace, so a quad whose loop lists 0,1,2,3 yields a four-index face usable with
        /// VertexAt.
        /// </summary>
        public WeshFace FaceAt(int index)
        {
            // The Item getter and face type are looked up again on every call, not cached.
            System.Reflection.MethodInfo getMI = brepFacesType.GetProperty("Item").GetGetMethod();
            Type onBrepFaceTyp = Type.GetType("RMA.OpenNURBS.OnBrepFace, Rhino_DotNet", true);
            var onBrepFace = getMI.Invoke(brepFacesEnumerator, new object[] { index });
            int loopCount = (int)onBrepFaceTyp.GetMethod("LoopCount", Type.EmptyTypes).Invoke(onBrepFace, null);
            if (loopCount != 1)
            {
                throw new WbProcessingException("Inner loop was found");

            }
            var loop = onBrepFaceTyp.GetMethod("OuterLoop", Type.EmptyTypes).Invoke(onBrepFace, null);
            var onBrepLoopType = Type.GetType("RMA.OpenNURBS.OnBrepLoop, Rhino_DotNet", true);

            int[] vertexIndexList = (int[])onBrepLoopType.GetMethod("VertexIndexList", Type.EmptyTypes).Invoke(loop, null);
            var ret = new WeshFace(vertexIndexList);

            return ret;
          
        }

        private Wb3fPoint ExportPoint(object vertex)
        {
            return new Wb3fPoint();
        }

        public int FacesWithNSides(int n)
        {
            return 0;
        }

        public Wb3fPoint[] UncoverPrivateVertexArray()
        {
            var result = new Wb3fPoint[0];

            return result;
        }

        public Wb3fPoint VertexAt(int index)
        {
            // First call caches the Item getter and the x, y, z getters of IOn3dPoint; pointType
            // must already have been set by a constructor.
            if (itemMethodInfo == null)
            {
                itemMethodInfo = brepVertexType.GetProperty("Item").GetGetMethod();
                Type onBrepVertexType = Type.GetType("RMA.OpenNURBS.OnBrepVertex, Rhino_DotNet", true);
                getXMethodInfo = pointType.GetProperty("x").GetGetMethod();
                getYMethodInfo = pointType.GetProperty("y").GetGetMethod();
                getZMethodInfo = pointType.GetProperty("z").GetGetMethod();
            }
            System.Reflection.MethodInfo getMI = itemMethodInfo;
            var onBrepVertex = getMI.Invoke(brepVertexAggregateEnumerator, new object[] { index });

            var onPoint = getPointMethodInfo.Invoke(onBrepVertex, null);


            // Coordinates arrive boxed as double, are unboxed, then narrowed to float, so for
            // example 1.0000000001 becomes 1f.
            return new Wb3fPoint(
                (float)(double)getXMethodInfo.Invoke(onPoint, null),
                (float)(double)getYMethodInfo.Invoke(onPoint, null),
                (float)(double)getZMethodInfo.Invoke(onPoint, null)
                );
        }

        /// <summary>
        /// Returns the same instance; no face is reordered.
        /// </summary>
        public IReadOnlyWesh<Wb3fPoint> WithUnifiedFacesDirections()
        {
            return this;
        }

        #endregion
    }
}
