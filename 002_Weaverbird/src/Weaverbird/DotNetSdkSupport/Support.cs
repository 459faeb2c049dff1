namespace Weaverbird.DotNetSdkSupport
{
    using System;

    using RMA.OpenNURBS;

    using Weaverbird.Geometry;
    using Weaverbird.Geometry.IPoints;
    using Weaverbird.Geometry.IWeshes;
    using Weaverbird.Numbers;
    using Weaverbird.Numbers.Implementation.Storage;
    using Weaverbird.AbstractSupport;
    using Weaverbird.Threading;
    using Weaverbird.Experience;

    /// <summary>
    /// <para id="tagWbStatic">Support methods to make Weaverbird type really easy to use. </para>
    /// </summary>
    public static class Support
    {
        #region 'On'
        #region On3dPoint

        /// <summary>
        /// <para id="tagExportAsDoublePoint">Copies the values from a Weaverbird
        /// <see cref="Wb3fPoint">float point</see>
        /// to another prexisting implementation compatible with
        /// <see cref="On3dPoint">the On3dPoint struct</see>.</para>
        /// </summary>
        /// <param name="pt"><para id="tagPointToBeCopied">The point to be copied.</para></param>
        /// <param name="original"><para id="tagOutputOn3dPoint">the object that will store the values.</para></param>
        public static void Export(this Wb3fPoint pt, On3dPoint original)
        {
            original.Set(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// <para id="tagExportAsDoublePoint">Creates an OpenNURBS point 
        /// <see cref="RMA.OpenNURBS.On3dPoint">On3dPoint struct</see> from a Weaverbird 
        /// <see cref="Wb3fPoint">float point</see>.</para>
        /// </summary>
        /// <param name="pt"><para id="tagPointToBeCopied">The point to be copied.</para></param>
        /// <returns><para id="tagOutputOn3dPoint">the object that will store the values.</para></returns>
        public static On3dPoint Export(this Wb3fPoint pt)
        {
            return new On3dPoint(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// <para id="tagExportAsDoublePoint">Creates an OpenNURBS point 
        /// <see cref="RMA.OpenNURBS.On3dPoint">On3dPoint struct</see> from a Weaverbird 
        /// <see cref="Wb3dPoint">double point</see>.</para>
        /// </summary>
        /// <param name="pt"><para id="tagPointToBeCopied">The point to be copied.</para></param>
        /// <returns><para id="tagOutputOn3dPoint">the object that will store the values.</para></returns>
        public static On3dPoint Export(this Wb3dPoint pt)
        {
            return new On3dPoint(pt.X, pt.Y, pt.Z);
        }

        
        /// <summary>
        /// <para id="tagExportOnColor">Converts a .NET <see cref="System.Drawing.Color">RGBA color</see> 
        /// into an openNURBS color <see cref="RMA.OpenNURBS.OnColor">OnColor struct</see>.</para>
        /// </summary>
        /// <returns><para id="tagOnColorStruct">Returns the converted color.</para></returns>
        public static OnColor Export(this System.Drawing.Color color)
        {
            return new OnColor(ref color);
        }

        /// <summary>
        /// Copies a Weaverbird colour, its channels rounded to 0..255, into an existing openNURBS colour.
        /// </summary>
        public static void Export(this WbDeepRgbColor color, OnColor original)
        {
            System.Drawing.Color value = color.Value;
            original.SetRGBA(value.R, value.G, value.B, value.A);
        }
        #endregion

        #region OnMesh

        /// <summary>
        /// <para id="tagExportOnMesh">Exports a generic Weaver Mesh to an OpenNURBS mesh
        /// using the default tesselation strategy</para>
        /// </summary>
        /// <typeparam name="Tn"><para id="tagTn">Can be either <see cref="Wb3fPoint">float point implementation</see> 
        /// or <see cref="Wb3dPoint">double point implementation</see>.</para></typeparam>
        /// <param name="wesh">
        /// <para id="tagStrategyWesh">Acquired from <see cref="ToMesh"/>.</para>
        /// </param>
        /// <returns><para id="tagOpenNurbsMesh">Weaver mesh converted into OpenNURBS mesh.</para>
        /// <para id="tagOnMeshInfo">It can be transformed into an <see cref="RMA.Rhino.IRhinoMeshObject">OpenNURBS mesh</see>
        /// throughm the appropriate method in MRhinoDocument.</para></returns>
        public static OnMesh Export<Tn>(this IReadOnlyWesh<Wb3fPoint> wesh)
        {
            // Every face with more than three points is split into triangles; the generic
            // Tn is never used, so any type argument gives the same result.
            return wesh.Export(ETessellation.TriangleKnit, ETessellationApplyTo.QuadsAndMore);
        }

        /// <summary>
        /// <para id="tagExportOnMesh">Exports a generic Weaver Mesh to an OpenNURBS mesh
        /// using a customized tesselation strategy< /para>
        /// </summary>
        /// <typeparam name="Tn"><para id="tagTn">Can be either <see cref="Wb3fPoint">float point implementation</see> 
        /// or <see cref="Wb3dPoint">double point implementation</see>.</para></typeparam>
        /// <param name="wesh">
        /// <para id="tagStrategyWesh">Acquired from <see cref="ToMesh"/>.</para>
        /// </param>
        /// <param name="strategy">
        /// The strategy to tesselate other face type. <para id="tagTheseConstantsBlank" />
        /// <para id="tagLinkTypeSupportX">"Type support":
        /// <see cref="RhinoConstants.TesselationType"/></para>
        /// </param>
        /// <param name="applyTo">
        /// <para id="tagTesselateCurvesInfo">Apply the strategy either to boundary edges or to inner 
        /// (e.g., picks points sequence or intermediate points).</para>
        /// </param>
        /// <returns><para id="tagOpenNurbsMesh">Weaver mesh converted into OpenNURBS mesh.</para>
        /// <para id="tagOnMeshInfo">It can be transformed into an <see cref="RMA.Rhino.IRhinoMeshObject">OpenNURBS mesh</see>
        /// throughm the appropriate method in MRhinoDocument.</para></returns>
        public static OnMesh Export<Tn>(this IReadOnlyWesh<Wb3fPoint> wesh, int strategy, ETessellationApplyTo applyTo)
        {
            // The integer strategy is mapped to an ETessellation value by
            // WbStatic.ParseFillStrategy before the shared overload does the work.
            return wesh.Export(WbStatic.ParseFillStrategy(strategy), applyTo);
        }

        public static OnMesh Export(
            this IReadOnlyWesh<Wb3fPoint> wesh, ETessellation strategy, ETessellationApplyTo applyTo)
        {
            // The triangulator output is prepared for the document before its wrapped OnMesh is
            // taken out, so the returned mesh is ready to be added to a Rhino document.
            OnMesh mesh = ((IWrapper<OnMesh>)WbStatic.Triangulator<OnMesh>(wesh, strategy, applyTo)
                .Invoke(OnFactory.Instance, ThreadPolice.HappyOne)
                .PrepareForDocument()).Content;
            return mesh;
        }

        /// <summary>
        /// Exports a mesh with the default tessellation strategy, as Export&lt;Tn&gt; does.
        /// </summary>
        public static OnMesh Export(this IReadOnlyWesh<Wb3fPoint> wesh)
        {
            return wesh.Export<Wb3fPoint>();
        }
        #endregion

        #region Polyline
        // exporters

        /// <summary>
        /// <para id="tagExportOnPolyline">Exports an OpenNURBS polyline
        /// into an 3f-points proprietary data type.</para>
        /// </summary>
        /// <param name="polyline"><para id="tagPolylineIn">Custom type containing an array
        /// of 3 float coordinates.</para></param>
        /// <returns><para id="tagOnPolyline">A polyline built from 3 double coordinates NURBS curve.</para></returns>
        public static OnPolyline Export(this PointArray<Wb3fPoint> polyline)
        {
            OnPolyline p = new OnPolyline();
            // Capacity is reserved up front so appending VertexLength points does not grow the
            // array repeatedly.
            p.SetCapacity(polyline.VertexLength);

            for (int i = 0; i < polyline.VertexLength; i++)
            {
                var vertex = polyline[i];
                // Float coordinates widen to double without loss, so every vertex is copied
                // exactly.
                p.Append(vertex.X, vertex.Y, vertex.Z);
            }

            return p;
        }

        public static OnCircle Export(this Circle circle)
        {
            // The circle keeps its radius and takes its plane from the Plane export below.
            return new OnCircle(circle.Plane.Export(), circle.Radius);
        }

        public static OnPlane Export(this Plane plane)
        {
            // Only origin, X axis and Y axis are passed; OnPlane derives the normal from the two
            // axes, so any stored Z axis is not carried over.
            return new OnPlane(
                plane.Origin.Export(),
                new On3dVector(plane.XAxis.X, plane.XAxis.Y, plane.XAxis.Z),
                new On3dVector(plane.YAxis.X, plane.YAxis.Y, plane.YAxis.Z));
        }

        public static OnLineCurve Export(this ILineCurve lc)
        {
            return new OnLineCurve(lc.Start.Export(), lc.End.Export());
        }
        public static OnPolylineCurve Export(this IClosedPolylineCurve lc)
        {
            // The point array is sized to VertexLength + 1 so the appends below, with the closing
            // point, fill it without reallocation.
            On3dPointArray array = new On3dPointArray(lc.VertexLength + 1);

            for (int i = 0; i < lc.VertexLength; i++)
            {
                var vertex = lc[i];
                array.Append(vertex.X, vertex.Y, vertex.Z);
            }

            // Closes the loop, as OnPolylineArray's setter does: the last point is the first.
            array.Append(lc[0].X, lc[0].Y, lc[0].Z);
            return new OnPolylineCurve(array);
        }

        public static OnCurve Export(this ICurve c)
        {
            // Line curves are tested first, so a type that implements both interfaces is exported
            // as a line.
            ILineCurve lc = c as ILineCurve;
            if (lc != null)
            {
                return lc.Export();

            }
            IClosedPolylineCurve plc = c as IClosedPolylineCurve;
            if (plc == null)
            {
                // Any other ICurve is rejected here rather than returning null.
                throw new ArgumentException("ICurve elements should either derive from ILineCurve or IClosedPolylineCurve");
            }
            return plc.Export();
        }

        #endregion
        #endregion
        
        #region Import methods

        #region On3dPoint
        /// <summary>
        /// Imports a IOn3dPoint into a Wb3dPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3dPoint.</returns>
        public static Wb3dPoint Import(
            this IOn3dPoint pt)
        {
            // Unlike the other importers, this overload checks for null and throws
            // ArgumentNullException.
            if (pt == null) throw new ArgumentNullException("pt");
            return new Wb3dPoint(pt.x, pt.y, pt.z);
        }


        /// <summary>
        /// Imports a On3dPoint into a Wb3fPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3fPoint.</returns>
        public static Wb3fPoint ImportAsFloat(this On3dPoint pt)
        {
            // Casting to float drops precision; for example 1.0000000001 becomes 1.0f, and values
            // beyond float range become infinity.
            return new Wb3fPoint((float)pt.x, (float)pt.y, (float)pt.z);
        }


        /// <summary>
        /// Imports a On3dPoint into a Wb3dPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3dPoint.</returns>
        public static Wb3dPoint Import(
            this On3dPoint pt)
        {
            return new Wb3dPoint(pt.x, pt.y, pt.z);
        }

        /// <summary>
        /// Imports a IOn3dVector into a Wb3dPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3dPoint.</returns>
        public static Wb3dPoint Import(
            this IOn3dVector pt)
        {
            return new Wb3dPoint(pt.x, pt.y, pt.z);
        }

        /// <summary>
        /// Imports a IOn3dPoint into a Wb3fPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3fPoint.</returns>
        public static Wb3fPoint ImportAsFloat(this IOn3dPoint pt)
        {
            return new Wb3fPoint((float)pt.x, (float)pt.y, (float)pt.z);
        }

        /// <summary>
        /// Imports a IOn3fPoint into a Wb3fPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3fPoint.</returns>
        public static Wb3fPoint Import(
            this IOn3fPoint pt)
        {
            return new Wb3fPoint(pt.x, pt.y, pt.z);
        }

        /// <summary>
        /// Imports a IOn2fPoint into a Wb2fPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb2fPoint.</returns>
        public static Wb2fPoint Import(
            this IOn2fPoint pt)
        {
            return new Wb2fPoint(pt.x, pt.y);
        }

        /// <summary>
        /// Imports a IOn3fVector into a Wb3fPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3fPoint.</returns>
        public static Wb3fPoint Import(
            this IOn3fVector pt)
        {
            return new Wb3fPoint(pt.x, pt.y, pt.z);
        }
        #endregion

        #region OnColor
        /// <summary>
        /// <para id="tagImportOnColor">Imports a <see cref="RMA.OpenNURBS.OnColor">OpenNURBS color</see>.</para>
        /// </summary>
        /// <param name="col"><para id="tagOnColorToBeImported">The color to be imported.</para></param>
        /// <returns><para id="tagANeoNativeWbDeepRgbColor">A neo-native <see cref="WbDeepRgbColor" /> 
        /// color.</para></returns>
        public static WbDeepRgbColor Import(
            this IOnColor col)
        {
            // Channels are passed in alpha, red, green, blue order to match the WbDeepRgbColor
            // constructor.
            return new WbDeepRgbColor(col.Alpha(), col.Red(), col.Green(), col.Blue());
        }
        #endregion

        /// <summary>
        /// Imports a On3fPoint into a Wb3fPoint.
        /// </summary>
        /// <param name="pt">The imported point.</param>
        /// <returns>A neo-native Wb3fPoint.</returns>
        public static Wb3fPoint Import(
            this On3fPoint pt)
        {
            return new Wb3fPoint(pt.x, pt.y, pt.z);
        }

        #region OnMesh
        /// <summary>
        /// <para id="tagImportOnMeshFace">Imports a OpenNURBS mesh face</para>
        /// </summary>
        /// <param name="meshFace"><para id="tagOnMeshFaceToBeImported">The face to be imported.</para></param>
        /// <returns><para id="tagPrimitiveAwareWbEshFace">A primitive-aware 
        /// <see cref="WeshFace">wesh face</see>.</para></returns>
        /// <remarks>
        /// This method is used in importers inside the Weaverbird library.
        /// </remarks>
        public static WeshFace Import(this IOnMeshFace meshFace)
        {
            // A face is read as three or four vertex indices; any face that is not a triangle is
            // taken as a quad with all four indices.
            if (meshFace.IsTriangle())
            {
                return new WeshFace(
                    meshFace.get_vi(0),
                    meshFace.get_vi(1),
                    meshFace.get_vi(2));
            }
            else
            {
                return new WeshFace(
                    meshFace.get_vi(0),
                    meshFace.get_vi(1),
                    meshFace.get_vi(2),
                    meshFace.get_vi(3));
            }
        }
        #endregion

        #region OnPolyline
        /// <summary>
        /// <para id="tagImportOnPolyline">Imports an OpenNURBS polyline.</para>
        /// </summary>
        /// <param name="polyline"><para id="tagOnPolylineToBeImported">The polyline to be imported.</para></param>
        /// <returns><para id="tagPointArrayWith3fVertices">Point array with 3f vertices from OpenNURBS 
        /// polyline.</para></returns>
        public static WbPolyline3fClosed Import(this OnPolyline polyline)
        {
            // A closed source repeats its first point at the end, which is not copied, as in
            // ImportPolylineVertices.
            int count = polyline.Count();
            if (polyline.IsClosed()) count--;
            WbPolyline3fClosed wb3fpa = new WbPolyline3fClosed(count);

            for (int i = 0; i < count; i++)
            {
                wb3fpa[i] = new Wb3fPoint(
                    (float)polyline.get_X(i),
                    (float)polyline.get_Y(i),
                    (float)polyline.get_Z(i));
            }

            return wb3fpa;
        }
        #endregion

        #region OnCircle
        /// <summary>
        /// <para id="tagImportOnCircle">Imports an openNURBS circle.</para>
        /// </summary>
        /// <param name="circle"><para id="tagOnCircleToBeImported">The circle from OpenNURBS 
        /// library to be imported.</para></param>
        /// <returns><para id="tagImportWbCircle">A <see cref="Circle">neo-native Wb circle</see>.</para></returns>
        public static Circle Import(this IOnCircle circle)
        {
            // The radius is rounded through float before widening back to double, so a radius of
            // 0.1 comes back as about 0.100000001.
            return new Circle(circle.plane.Import(), (double)(float)circle.radius);
        }
        #endregion

        #region OnPlane
        /// <summary>
        /// <para id="tagImportOnPlane">Imports an OpenNURBS plane.</para>
        /// </summary>
        /// <param name="plane"><para id="tagOnPlaneToBeImported">OpenNURBS plane to be imported.</para></param>
        /// <returns><para id="tagImportOnPlane">A Wb 
        /// <see cref="RMA.OpenNURBS.OnPlane">imported plane</see>.</para></returns>
        /// <remarks>
        /// This method is used by importers inside the Weaverbird library.
        /// </remarks>
        public static Plane Import(this IOnPlane plane)
        {
            return new Plane(plane.origin.Import(), plane.xaxis.Import(), plane.yaxis.Import());
        }
        #endregion

        public static IGeometry Import(RMA.Rhino.IRhinoObject obj)
        {
            // Only curves, points, text dots and meshes are handled; every other type reaches the
            // NotImplementedException at the end.
            RMA.OpenNURBS.IOn.object_type type = obj.ObjectType();
            switch (type)
            {
                // Gestisce un oggetto rhino curva.
                case RMA.OpenNURBS.IOn.object_type.curve_object:
                    {
                        RMA.OpenNURBS.IOnCurve curve = RMA.OpenNURBS.OnCurve.ConstCast(obj.Geometry());
                        // Closed curves are imported as arcs or polylines; open curves go through
                        // the curve adapter and become line curves.
                        if (curve.IsClosed())
                        {
                            if (curve.IsArc())
                            {
                                // An arc curve is cast again from the object geometry so its m_arc
                                // can be read and imported as a circle.
                                return Import(RMA.OpenNURBS.OnArcCurve.ConstCast(obj.Geometry()).m_arc);
                            }
                            WbPolyline3fClosed wb3fpa_Imported;
                            if (TryImportPolyline(curve, out wb3fpa_Imported))
                            {
                                return wb3fpa_Imported;
                            }
                            // A closed curve that no polyline importer accepts throws
                            // NotImplementedException, which Wrap(MRhinoGetObject) catches and
                            // reports.
                            throw new NotImplementedException("This curve is not importable");
                        }
                        return curve.WrapCurveGeometry().ToLineCurve();
                    }
                // Gestisce un oggetto rhino punto.
                case RMA.OpenNURBS.IOn.object_type.point_object:
                    return RMA.OpenNURBS.OnPoint.ConstCast(obj.Geometry()).point.Import();

                case RMA.OpenNURBS.IOn.object_type.text_dot:
                    {
                        RMA.Rhino.IRhinoTextDot textDot = RMA.Rhino.MRhinoTextDot.ConstCast(obj);
                        // The text dot position is stored with float precision.
                        return new TextDot(textDot.Point().ImportAsFloat(), textDot.TextString());
                    }

                case RMA.OpenNURBS.IOn.object_type.mesh_object:
                    return RMA.OpenNURBS.OnMesh.ConstCast(obj.Geometry()).WrapMeshGeometry();
            }
            throw new NotImplementedException("This geometry type is not importable");
        }

        public static IGeometry Import(RMA.Rhino.IRhinoObjRef obj)
        {
            return Import(obj.Object());
        }


       
        #endregion

        #region More complicated methods

        /// <summary>
        /// <para id="tagOnBrepVertexIndecesFromLoop">Retrieves the indeces of vertices from a loop</para>
        /// </summary>
        /// <param name="loop"><para id="tagOnBrepLoopToBeQueried">An OpenNURBS loop</para></param>
        /// <returns><para id="tagIntIndexCollection">An index collection</para></returns>
        public static System.Collections.Generic.List<int> VertexIndexList(this OnBrepLoop loop)
        {
            OnBrep brep = loop.Brep();
            // The list is sized to the trim count of the loop, with one vertex index per trim.
            var res = new System.Collections.Generic.List<int>(loop.m_ti.Count());
            for (int i = 0; i < loop.m_ti.Count(); i++)
            {
                // Each trim contributes the index of its start vertex, so a closed loop of n trims
                // yields n indices with no repeat.
                res.Add(brep.m_T[loop.m_ti[i]].Vertex(0).m_vertex_index);
            }
            return res;
        }
        #endregion



        #region 'Wrappers'

        /// <summary>
        /// <para id="tagWrapOnMesh">Exposes helpers to use a 
        /// <see cref="RMA.OpenNURBS.OnMesh">mesh implementation belonging 
        /// to RhinoSDK .NET</see> through a <see cref="Wesh">Wesh interface</see>.</para>
        /// </summary>
        /// <param name="mesh">The OpenNURBS mesh.</param>
        /// <returns>A weaver mesh.</returns>
        internal static OnMeshWesh WrapMeshGeometry(this IOnMesh mesh)
        {
            return new OnMeshWesh(mesh);
        }

        /// <summary>
        /// <para id="tagWrapOnMesh">Exposes helpers to use a 
        /// <see cref="RMA.OpenNURBS.OnMesh">mesh implementation belonging 
        /// to RhinoSDK .NET</see> through a <see cref="Wesh">Wesh interface</see>.</para>
        /// </summary>
        /// <param name="meshIn">
        /// <para id="tagNativeRhinoSdkOnMesh">Instance of openNURBS mesh.</para>
        /// </param>
        /// <returns><para id="tagWeaverMesh">A weaver mesh.</para></returns>
        public static IWrapperWesh<OnMesh, Wb3fPoint> Wrap(
            this OnMesh meshIn)
        {
            // A null mesh gives null instead of a wrapper, so callers must check the result.
            if (meshIn == null)
            {
                return null;
            }
            return new OnMeshWesh2(meshIn);
        }



        /// <summary>
        /// <para id="tagWrapOnBrep">Wraps an OpenNURBS brep into a neo-native API.</para>
        /// </summary>
        /// <param name="brep"><para id="tagOpenNURBSBrep">The brep to be wrapped.</para></param>
        /// <returns><para id="tagNeoNativeAPI">The neo-native API returned.</para></returns>
        public static IPointPullable Wrap(this IOnBrep brep)
        {
            if (brep == null)
            {
                return null;
            }
            return new BrepWesh(brep);
        }


        /// <summary>
        /// <para id="tagWrapMRhinoGetObject">Wraps a GetObject call</para>
        /// </summary>
        /// <param name="getter"><para id="tagMRhinoGetObjectToBeWrapped">The GetObject call to be wrapped</para></param>
        /// <returns><para id="tagIGeometryEnumerator">An enumerator for IGeometry</para></returns>
        public static System.Collections.Generic.IEnumerable<IGeometry> Wrap(this RMA.Rhino.MRhinoGetObject getter)
        {
            // Objects that cannot be imported are skipped after a message on the prompt, so the
            // sequence may hold fewer items than ObjectCount.
            for (int i = 0; i < getter.ObjectCount(); i++)
            {
                IGeometry geometry = null;
                try
                {
                    // tries to import the geometry pointed by the object, if supported
                    geometry = Import(getter.Object(i));
                }
                catch (NotImplementedException e)
                {
                    // Only NotImplementedException is handled here; any other exception from
                    // Import ends the enumeration.
                    WbPrompt.Comment(e.Message);
                    geometry = null;
                }
                if (geometry == null)
                {
                    continue;
                }
                yield return geometry;
            }
        }
        #endregion

        #region support for polycurve importing
        /// <summary>
        /// <para id="tagSupport">Counts the faces of a mesh that have the given number of vertices
        /// (3 for triangles, 4 for quads).</para>
        /// </summary>
        /// <param name="mesh">The OpenNURBS mesh.</param>
        /// <param name="faceVertexCount">The number of vertices of the faces to count.</param>
        /// <returns>The number of faces, or 0 for any other vertex count.</returns>
        internal static int CountMeshFaces(this IOnMesh mesh, int faceVertexCount)
        {
            switch (faceVertexCount)
            {
                case 3:
                    return mesh.TriangleCount();

                case 4:
                    return mesh.QuadCount();
            }
            // Face vertex counts other than 3 and 4 give 0 rather than an error.
            return 0;
        }

        #region Polycurve importer support
        /// <summary>
        /// <para id="tagOnPolylineToWbPointArrayConverter">Converts a 
        /// <see cref="IOnPolyline">polyline implementation belonging to RhinoSDK .NET</see>
        /// via <see cref="RMA.OpenNURBS.IArrayOn3dPoint">IArrayOn3dPoint</see> 
        /// into a <see cref="WbPolyline3fClosed">Weaverbird polyline</see>.</para>
        /// </summary>
        /// <param name="polyline"><para id="tagInputOnPolyline3d">The 
        /// <see cref="RMA.OpenNURBS.IOnPolyline">polyline object</see> to be converted.</para> </param>
        /// <returns><para id="tagWbPolylineFromONPolyline3d">The neo-native 
        /// <see cref="WbPolyline3fClosed">Weaverbird polyline</see> imported 
        /// from the given <see cref="IOnPolyline">on polyline</see>.</para></returns>
        internal static WbPolyline3fClosed ImportPolylineVertices(this IOnPolyline polyline)
        {
            // sets the size of the destination array
            int count = polyline.PointCount();

            // a closed source repeats its first point at the end, which is not copied
            if (polyline.IsClosed() == true)
            {
                count--;
            }
            // For a closed source of five points, where the last repeats the first, four vertices
            // are copied.
            WbPolyline3fClosed wb3fpa = new WbPolyline3fClosed(count);

            int i = 0;
            while (i < count)
            {
                // imports the original into a newly created Weaverbird point array
                wb3fpa[i] = ((IArrayOn3dPoint)polyline)[i].ImportAsFloat();
                i++;
            }

            // ensures that the new wb polyline is not closed
            while (wb3fpa.IsClosed == true)
            {
                // forces it out of the loop
                wb3fpa.IsClosed = false;
            }
            return wb3fpa;
        }

        /// <summary>
        /// <para id="tagImportToPointArrayInterpreterSupport">Tries to import a polyline, polycurve
        /// or NURBS curve as a Weaverbird polyline.</para>
        /// </summary>
        /// <param name="onGeometry">The OpenNURBS geometry.</param>
        /// <param name="wb3fpa_Imported">The imported polyline, or null.</param>
        /// <returns>True if the geometry could be imported.</returns>
        internal static bool TryImportPolyline(
            IOnGeometry onGeometry,
            out WbPolyline3fClosed wb3fpa_Imported)
        {
            // Polyline curves, polycurves and NURBS curves are tried in that order; the first kind
            // that matches decides the result.
            if (onGeometry.IsKindOf(RMA.OpenNURBS.OnPolylineCurve.m_ON_PolylineCurve_class_id))
            {
                wb3fpa_Imported = RMA.OpenNURBS.OnPolylineCurve.ConstCast(onGeometry).m_pline.ImportPolylineVertices();
                return true;
            }

            if (onGeometry.IsKindOf(RMA.OpenNURBS.OnPolyCurve.m_ON_PolyCurve_class_id))
            {
                // A copy of the polycurve is made, which is disposed at the end of the segment
                // branch.
                var polyCurve = new RMA.OpenNURBS.OnPolyCurve(
                    RMA.OpenNURBS.OnPolyCurve.ConstCast(onGeometry));

                if (polyCurve.IsPolyline() > 0)
                {
                    RMA.OpenNURBS.ArrayOn3dPoint array = new RMA.OpenNURBS.ArrayOn3dPoint();
                    // This second IsPolyline call fills the array with the polyline points.
                    polyCurve.IsPolyline(array);

                    // A closed polycurve repeats its first point at the end, so that point is left
                    // out; four points on a closed square give three vertices.
                    wb3fpa_Imported = new WbPolyline3fClosed(
                        polyCurve.IsClosed()
                        ? array.Count() - 1
                        : array.Count());

                    for (int j = 0; j < wb3fpa_Imported.VertexLength; j++)
                    {
                        wb3fpa_Imported[j] = array[j].ImportAsFloat();
                    }
                    return true;
                }
                else
                {
                    // When the polycurve is not a polyline, each segment contributes only its
                    // start point, so curved segments are reduced to straight chords.
                    int segmentsNo = polyCurve.Count();
                    var arrayWp = new System.Collections.Generic.List<Wb3fPoint>(segmentsNo);

                    for (int i = 0; i < segmentsNo; ++i)
                    {
                        var pt = polyCurve[i].PointAtStart();
                        arrayWp.Add(pt.ImportAsFloat());
                        // Each start point is disposed after its value has been copied.
                        pt.Dispose();
                    }
                    wb3fpa_Imported = new WbPolyline3fClosed(arrayWp);
                    polyCurve.Dispose();
                    return true;
                }
            }

            if (onGeometry.IsKindOf(RMA.OpenNURBS.OnNurbsCurve.m_ON_NurbsCurve_class_id))
            {
                var nc = RMA.OpenNURBS.OnCurve.ConstCast(onGeometry);
                var on = nc.NurbsCurve();

                // loops the controlpoints and stores the casted result
                var ptList = new System.Collections.Generic.List<Wb3fPoint>(on.CVCount());
                RMA.OpenNURBS.On3dPoint startPt = new RMA.OpenNURBS.On3dPoint();
                // The loop starts at index 1, so the first control point is not included; control
                // points are taken as vertices, not points on the curve.
                for (int i = 1; i < on.CVCount(); ++i)
                {
                    // A control point that GetCV cannot read is skipped, so the list may hold
                    // fewer points than CVCount minus one.
                    if (on.GetCV(i, ref startPt))
                    {
                        ptList.Add(startPt.ImportAsFloat());
                    }
                }
                wb3fpa_Imported = new WbPolyline3fClosed(ptList);
                return true;
            }

            wb3fpa_Imported = null;
            return false;
        }
        #endregion


        

        /// <summary>
        /// <para id="tagWrapOnBrepLoop">Wraps an OpenNURBS curve into a neo-native API.</para>
        /// </summary>
        /// <param name="curve">The OpenNURBS curve.</param>
        /// <returns>The curve adapter.</returns>
        internal static OnCurveAdapter WrapCurveGeometry(this IOnCurve curve)
        {
            return new OnCurveAdapter(curve);
        }

        #endregion
    }
}
