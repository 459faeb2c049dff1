/*
 * Wraps a Rhino OnMesh so that Weaverbird code can read and edit it through one object, as a mesh
 * of 3D vertices, of 2D texture coordinates or of colors. The class caches references to the
 * mesh's face, vertex, coordinate and color arrays, so reads and writes by index go straight into
 * the wrapped OnMesh. Faces cross that boundary as WeshFace values, and every SetFace variant
 * accepts only triangles or quads. Append merges other meshes and then clears the cached closed
 * and welded state. Dispose disposes the wrapped OnMesh, even one the caller passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using RMA.OpenNURBS;
using RMA.Rhino;
using Weaverbird.AbstractSupport;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Wb3fPoint=Weaverbird.Geometry.IPoints.Wb3fPoint;
using Wb2fPoint=Weaverbird.Geometry.IPoints.Wb2fPoint;
using Weaverbird.Numbers;

/// <summary>
/// The instance is its own coordinates and colors view. Whether those channels exist depends only
/// on whether the cached coordinate and color arrays are null.
/// </summary>
sealed class OnMeshWesh2 : IEquatableWeshBase, IWesh<Wb3fPoint>, IWesh<Wb2fPoint>, IWesh<WbDeepRgbColor>, IWrapperWesh<OnMeshBaker, Wb3fPoint> , IWrapperWesh<OnMeshBaker, Wb2fPoint> , IWrapperWesh<OnMeshBaker, WbDeepRgbColor> , IWrapperWesh<OnMesh, Wb3fPoint> , IWrapperWesh<OnMesh, Wb2fPoint> , IWrapperWesh<OnMesh, WbDeepRgbColor> , IDisposable, INormalsCarrier {
	#region Variables
	/// <summary>
	/// The wrapped mesh. The array fields below point into it, and Dispose releases it.
	/// </summary>
	private readonly OnMesh onMesh;

	/// <summary>
	/// Null means the mesh has no color channel, so HasColors reads false.
	/// </summary>
	private ArrayOnColor meshColors;

	[ThreadStatic]
	private OnColor scratchColor= new OnColor();

	/// <summary>
	/// Face array of onMesh, read and written by index through FaceAt and SetFace.
	/// </summary>
	private ArrayOnMeshFace meshFaces;

	/// <summary>
	/// Reused by the color SetVertex so that each write does not allocate. It is created lazily,
	/// once per thread.
	/// </summary>
	[ThreadStatic]
	private static OnColor sharedColor;

	/// <summary>
	/// Null means the mesh has no texture coordinates, so HasCoordinates reads false.
	/// </summary>
	private On2fPointArray meshCoordinates;

	/// <summary>
	/// Must stay the same object as onMesh.m_V. ReplaceVertexArray updates both of them together.
	/// </summary>
	private On3fPointArray meshVertices;
	private struct QuadIndices
{private int vertex0,vertex1,vertex2,vertex3;public QuadIndices(int v0,int v1 ,int v2,int v3){vertex0=v0;vertex1=v1;vertex2=v2;vertex3=v3;}}


	#endregion

	#region Constructors

	/// <summary>
	/// Closed state is computed eagerly from the mesh here, while the welded state is left unset.
	/// </summary>
	public OnMeshWesh2(OnMesh mesh){
		onMesh=mesh;
		meshFaces=mesh.m_F;
		meshVertices=mesh.m_V;
		_isClosed=mesh.IsClosed();
		meshColors=mesh.m_C;
		meshCoordinates=mesh.m_T;
	}

	/// <summary>
	/// Builds a mesh with sized face and vertex slots only: no normals, coordinates or colors, and
	/// closed and welded unknown.
	/// </summary>
	public OnMeshWesh2(int faceLength, int vertexLength):this(faceLength,vertexLength,null,null){
	}

	public OnMeshWesh2(int faceLength, int vertexLength, bool? isClosed, bool? isWelded):this(faceLength,vertexLength, false, false,false,isClosed, isWelded){
	}

	/// <summary>
	/// Allocates the arrays and sets their counts so that slots can be filled by index at once. For
	/// example, faceLength 10 gives ten face slots for SetFace.
	/// </summary>
	public OnMeshWesh2(int faceLength, int vertexLength, bool has_vertex_normals, bool has_texture_coords,bool hasColors, bool? isClosed, bool? isWelded){
		onMesh=new OnMesh(faceLength,vertexLength,has_vertex_normals,has_texture_coords);

		meshVertices=onMesh.m_V;
		// SetCount is needed because SetVertex and the array setters write into existing slots
		// rather than appending.
		onMesh.m_V.SetCapacity(vertexLength);
		onMesh.m_V.SetCount(vertexLength);

		meshFaces=onMesh.m_F;
		meshFaces.SetCapacity(faceLength);
		meshFaces.SetCount(faceLength);

		// Without this flag meshCoordinates stays null, so the coordinates view reports no
		// implementation.
		if(has_texture_coords){
			meshCoordinates=onMesh.m_T;
			meshCoordinates.SetCapacity(vertexLength);
			meshCoordinates.SetCount(vertexLength);
		}

		if(hasColors){
			meshColors=onMesh.m_C;
			meshColors.SetCapacity(vertexLength);
			meshColors.SetCount(vertexLength);
		}

		_isClosed=isClosed;
		_isWelded=isWelded;
	}



	#endregion Constructors

	#region Properties

	public IWesh<WbDeepRgbColor> ColorsWesh{
		get{return this;}
	}

	public OnMesh Content{
		get{return onMesh;}
	}

	/// <summary>
	/// Each read returns a new OnMeshBaker wrapping the same mesh.
	/// </summary>
	OnMeshBaker IWrapper<OnMeshBaker>.Content{
		get{return new OnMeshBaker(Content);}
	}

	public IWesh<Wb2fPoint> CoordinatesWesh{
		get{return this;}
	}

	#region IReadOnlyWesh<Wb2fPoint> Members

	/// <summary>
	/// The coordinates view exists only when a coordinate array is cached.
	/// </summary>
	bool IReadOnlyWesh<Wb2fPoint>.InstanceHasImplementation{
		get{return HasCoordinates;}
	}

	#endregion

	#region IReadOnlyWesh<Wb3fPoint> Members

	bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation{
		get{return true;}
	}

	#endregion

	#region IReadOnlyWesh<WbDeepRgbColor> Members

	bool IReadOnlyWesh<WbDeepRgbColor>.InstanceHasImplementation{
		get{return HasColors;}
	}

	#endregion

	public int FaceLength{
		get{return  meshFaces.Count();}
	}

	public IVertex3fAggregate<Wb3fPoint> FaceNormals{
		get{return new NormalVertexAggregate2(onMesh.m_FN);}
	}

	public WeshFacesNgons FaceSupport{
		get{return WeshFacesNgons.TrisAndQuads;}
	}

	public bool HasColors{
		get{return !(meshColors == null);}
	}

	public bool HasCoordinates{
		get{return !(meshCoordinates == null);}
	}

	/// <summary>
	/// Setting true recomputes face normals from the geometry, and setting false empties the normal
	/// array. Setting the current value does nothing.
	/// </summary>
	public bool HasFaceNormals{
		get{return onMesh.HasFaceNormals();}
		set{
			if(value != HasFaceNormals){
				if(value){
					onMesh.ComputeFaceNormals();
				} else{
					onMesh.m_FN.SetCount(0);
				}
			}
		}
	}

	public bool HasNormals{
		get{return onMesh.HasVertexNormals();}
		set{
			if(value != HasNormals){
				if(value){
					onMesh.ComputeVertexNormals();
				} else{
					onMesh.m_N.SetCount(0);
				}
			}
		}
	}

	/// <summary>
	/// When the base value is unknown, it is set from the mesh's own test before it is returned.
	/// </summary>
	public override bool? IsClosed{
		get{
			if (!base.IsClosed.HasValue) {
				SetOrComputeIsClosed(onMesh.IsClosed());
			}
			return base.IsClosed.Value;
		}
	}

	public bool IsValid{
		get{
			StringWriter sw=new StringWriter();
			OnTextLog log=new OnTextLog(sw);
			onMesh.IsValid(log);
			string text=sw.ToString();
			return onMesh.IsValid();
		}
	}

	public IVertex3fAggregate<Wb3fPoint> Normals{
		get{return new NormalVertexAggregate2(onMesh.m_N);}
	}

	public int VertexLength{
		get{return meshVertices.Count();}
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// Works in two passes: the first sums face and vertex counts to reserve capacity, and the
	/// second appends. Null entries are skipped in both passes, so the sequence is enumerated twice
	/// and must yield the same items each time.
	/// </summary>
	public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> wesh){
		int faceCount=FaceLength;
		int vertexCount=VertexLength;
		foreach(IReadOnlyWesh<Wb3fPoint> weshToAdd in wesh){
			if(weshToAdd == null){
				continue;
			}
			faceCount+=weshToAdd.FaceLength;
			vertexCount+=weshToAdd.VertexLength;
		}
		meshFaces.Reserve(meshFaces.Count() + faceCount);
		meshVertices.Reserve(meshVertices.Count()+vertexCount);
		foreach(IReadOnlyWesh<Wb3fPoint> weshToAdd in wesh){
			if(weshToAdd == null){
				continue;
			}
			// Meshes with arbitrary n-gons are exported to an OnMesh, and Rhino does the append.
			if(weshToAdd.FaceSupport==WeshFacesNgons.NgonAnyType){
				IOnMesh iWesh;
				iWesh=Support.Export(weshToAdd);
				onMesh.Append(iWesh);
				continue;
			}
			if(weshToAdd is OnMeshWesh2){
				IOnMesh iWesh=(weshToAdd as OnMeshWesh2).onMesh;
				onMesh.Append(iWesh);
				continue;
			}
			if(weshToAdd is OnMeshWesh){
				IOnMesh iWesh=(weshToAdd as OnMeshWesh).GetMesh();
				onMesh.Append(iWesh);
				continue;
			}
			// A single OnMeshFace is reused for every copied face and is disposed after the loop.
			OnMeshFace onMeshFace=new OnMeshFace();
			// Indices are shifted past the existing vertices. For example, with 100 vertices
			// already present, a triangle (0,1,2) is stored as (100,101,102,102).
			int vertexOffset=meshVertices.Count();
			for(int i=0;i<weshToAdd.FaceLength;i++){
				WeshFace face=weshToAdd.FaceAt(i);
				if(face.EdgesVerticesCount==3){
					onMeshFace.set_vi(0,face[0]+vertexOffset);
					onMeshFace.set_vi(1,face[1]+vertexOffset);
					onMeshFace.set_vi(2,face[2]+vertexOffset);
					// A triangle is stored with its fourth index repeating the third one.
					onMeshFace.set_vi(3,face[2]+vertexOffset);
					meshFaces.Append(onMeshFace);
					continue;
				}
				onMeshFace.set_vi(0,face[0]+vertexOffset);
				onMeshFace.set_vi(1,face[1]+vertexOffset);
				onMeshFace.set_vi(2,face[2]+vertexOffset);
				onMeshFace.set_vi(3,face[3]+vertexOffset);
				meshFaces.Append(onMeshFace);
			}
			onMeshFace.Dispose();
			for(int i=0;i<weshToAdd.VertexLength;i++){
				Wb3fPoint v=weshToAdd.VertexAt(i);
				meshVertices.Append(v.X,v.Y,v.Z);
			}
		}
		// After the merge, the mesh is compacted and its tree and topology are dropped. Closed and
		// welded go back to unknown so that they can be computed again.
		onMesh.Compact();
		onMesh.DestroyTree();
		onMesh.DestroyTopology();
		_isClosed=null;
		_isWelded=null;
	}

	/// <summary>
	/// Overwrites existing slots by index. The array must not be longer than VertexLength.
	/// </summary>
	public void CommitPrivateVertexArray(Wb3fPoint[] vertices){
		for(int i=0;i<vertices.Length;i++){
			Wb3fPoint vertex=vertices[i];
			meshVertices.set_X(i,vertex.X);
			meshVertices.set_Y(i,vertex.Y);
			meshVertices.set_Z(i,vertex.Z);
		}
	}

	public void Compact(){
		onMesh.Compact();
	}

	public void Dispose(){
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The native face returned by the indexer is disposed once it has been imported.
	/// </summary>
	public WeshFace FaceAt(int index){
		OnMeshFace onMeshFace=meshFaces[index];
		WeshFace face=Support.Import(onMeshFace);
		onMeshFace.Dispose();
		return face;
	}

	public int FacesWithNSides(int n){
		return Support.CountMeshFaces(onMesh, n);
	}

	public IWeshFactory<OnMesh, Wb3fPoint> GetConstructor(){
		return OnFactory.Instance;
	}

	/// <summary>
	/// Reads the face, reverses it and writes it back. This throws through SetFace if the face is
	/// neither a triangle nor a quad.
	/// </summary>
	public void ReverseFace(int i){
		WeshFace face=FaceAt(i);
		face.Reverse();
		SetFace(i,face);
	}

	Wb2fPoint IReadOnlyVertex3fAggregate<Wb2fPoint>.VertexAt(int index){
		return new Wb2fPoint(meshCoordinates.get_X(index),meshCoordinates.get_Y(index));
	}

	WbDeepRgbColor IReadOnlyVertex3fAggregate<WbDeepRgbColor>.VertexAt(int index){
		OnColor color=meshColors[index];
		WbDeepRgbColor value=Support.Import(color);
		color.Dispose();
		return value;
	}

	Wb2fPoint[] IReadOnlyWesh<Wb2fPoint>.UncoverPrivateVertexArray(){
		Wb2fPoint[] coords=new Wb2fPoint[meshCoordinates.Count()];
		for(int i=0;i<coords.Length;i++){
			coords[i]=new Wb2fPoint(meshCoordinates.get_X(i),meshCoordinates.get_Y(i));
		}
		return coords;
	}

	WbDeepRgbColor[] IReadOnlyWesh<WbDeepRgbColor>.UncoverPrivateVertexArray(){
		WbDeepRgbColor[] colors=new WbDeepRgbColor[meshColors.Count()];
		for(int i=0;i<colors.Length;i++){
			OnColor color=meshColors[i];
			colors[i]=Support.Import(color);
			color.Dispose();
		}
		return colors;
	}

	/// <summary>
	/// On the first write, the coordinate array is resized to match the vertex count. For example,
	/// with 8 vertices and 0 coordinates it gets 8 slots, so any vertex index can be written.
	/// </summary>
	void IVertex3fAggregate<Wb2fPoint>.SetVertex(int index, Wb2fPoint location){
		if(meshCoordinates.Count()!=meshVertices.Count()){
			meshCoordinates.Reserve(meshVertices.Count());
			meshCoordinates.SetCount(meshVertices.Count());
		}
		meshCoordinates.set_X(index,location.X);
		meshCoordinates.set_Y(index,location.Y);
	}

	/// <summary>
	/// The color array is resized to the vertex count in the same way, and then the value is
	/// exported into sharedColor before it is assigned.
	/// </summary>
	void IVertex3fAggregate<WbDeepRgbColor>.SetVertex(int index, WbDeepRgbColor location){
		if(meshColors.Count()!=meshVertices.Count()){
			meshColors.Reserve(meshVertices.Count());
			meshColors.SetCount(meshVertices.Count());
		}
		if(sharedColor==null){
			sharedColor=new OnColor();
		}
		Support.Export(location,sharedColor);
		meshColors[index]=sharedColor;
	}

	IWeshFactory<OnMeshBaker, Wb3fPoint> IWrapperWesh<OnMeshBaker, Wb2fPoint>.GetConstructor(){
		return OnBakerFactory.Instance;
	}

	/// <summary>
	/// The three baker-typed overloads delegate to the public PrepareForDocument and cast its
	/// result.
	/// </summary>
	IWrapperWesh<OnMeshBaker, Wb3fPoint> IWrapperWesh<OnMeshBaker, Wb2fPoint>.PrepareForDocument(){
		return (IWrapperWesh<OnMeshBaker, Wb3fPoint>)this.PrepareForDocument();
	}

	IWeshFactory<OnMeshBaker, Wb3fPoint> IWrapperWesh<OnMeshBaker, Wb3fPoint>.GetConstructor(){
		return OnBakerFactory.Instance;
	}

	IWrapperWesh<OnMeshBaker, Wb3fPoint> IWrapperWesh<OnMeshBaker, Wb3fPoint>.PrepareForDocument(){
		return (IWrapperWesh<OnMeshBaker, Wb3fPoint>)this.PrepareForDocument();
	}

	IWeshFactory<OnMeshBaker, Wb3fPoint> IWrapperWesh<OnMeshBaker, WbDeepRgbColor>.GetConstructor(){
		return OnBakerFactory.Instance;
	}

	IWrapperWesh<OnMeshBaker, Wb3fPoint> IWrapperWesh<OnMeshBaker, WbDeepRgbColor>.PrepareForDocument(){
		return (IWrapperWesh<OnMeshBaker, Wb3fPoint>)this.PrepareForDocument();
	}

	void IWesh<Wb2fPoint>.CommitPrivateVertexArray(Wb2fPoint[] coords){
		for(int i=0;i<coords.Length;i++){
			meshCoordinates.set_X(i,coords[i].X);
			meshCoordinates.set_Y(i,coords[i].Y);
		}
	}

	/// <summary>
	/// scratchColor is reused for each entry, filled from the ARGB channels of the input color.
	/// </summary>
	void IWesh<WbDeepRgbColor>.CommitPrivateVertexArray(WbDeepRgbColor[] colors){
		for(int i=0;i<colors.Length;i++){
			Color color=colors[i].Value;
			scratchColor.SetRGBA(color.R,color.G,color.B,color.A);
			meshColors[i]=scratchColor;
		}
	}

	/// <summary>
	/// Computes vertex normals only when they are missing. A failure is logged rather than thrown,
	/// and the same instance is returned either way.
	/// </summary>
	public IWrapperWesh<OnMesh, Wb3fPoint> PrepareForDocument(){
		if(!onMesh.HasVertexNormals()){
			if(!onMesh.ComputeVertexNormals()){
				WbLog.Instance.Add(new WbLog.LogEntry("Rhino's ToOnMesh(): ComputeVertexNormals() failed","Probably the mesh offsets overlap in some points"));
			}
		}
		return this;
	}

	/// <summary>
	/// Throws WbProcessingException when OnMesh rejects the quad, for example when the index is out
	/// of range.
	/// </summary>
	public void SetFace(int faceIndex, int v0, int v1, int v2, int v3){
		if(!onMesh.SetQuad(faceIndex,v0,v1,v2,v3)){
			throw WbProcessingException.MakeOne("SetFace 4");
		}
	}

	public void SetFace(int faceIndex, int v0, int v1, int v2){
		if(!onMesh.SetTriangle(faceIndex,v0,v1,v2)){
			throw WbProcessingException.MakeOne("SetFace 3");
		}
	}

	/// <summary>
	/// Triangles are tested before quads. Any other face shape throws.
	/// </summary>
	public void SetFaceFromOnMesh(int i, OnMeshFace onMeshFace){
		if(onMeshFace.IsTriangle()){
			if(!onMesh.SetTriangle(i, onMeshFace.get_vi(0),onMeshFace.get_vi(1),onMeshFace.get_vi(2))){
			   throw WbProcessingException.MakeOne("SetFace OnMeshFace 3");
			}
		}else if(onMeshFace.IsQuad()){
			if(!onMesh.SetQuad(i, onMeshFace.get_vi(0),onMeshFace.get_vi(1),onMeshFace.get_vi(2),onMeshFace.get_vi(3))){
			   throw WbProcessingException.MakeOne("SetFace OnMeshFace 4");
			}
		}else{
			throw WbProcessingException.MakeOne("OnMesh only stores triangles or quads!");
		}
	}

	public void SetFace(int i, WeshFace weshFace){
		if(weshFace.EdgesVerticesCount==3){
			if(!onMesh.SetTriangle(i,weshFace[0],weshFace[1],weshFace[2])){
			   throw WbProcessingException.MakeOne("SetFace WeshFace 3");
			}
		}else if(weshFace.EdgesVerticesCount==4){
			if(!onMesh.SetQuad(i,weshFace[0],weshFace[1],weshFace[2],weshFace[3])){
			   throw WbProcessingException.MakeOne("SetFace WeshFace 4");
			}
		}else{
			throw WbProcessingException.MakeOne("OnMesh only stores triangles or quads!");
		}
	}

	public void SetVertex(int index, Wb3fPoint location){
		if(!onMesh.SetVertex(index,location.X,location.Y,location.Z)){
			throw new WbProcessingException("Set Vertex failed");
		}
	}

	/// <summary>
	/// Returns a copy. Edits to the returned array reach the mesh only through
	/// CommitPrivateVertexArray.
	/// </summary>
	public Wb3fPoint[] UncoverPrivateVertexArray(){
		Wb3fPoint[] vertexArray=new Wb3fPoint[meshVertices.Count()];
		for(int i=0;i<vertexArray.Length;i++){
			On3fPoint point=meshVertices[i];
			vertexArray[i]=Support.Import(point);
			point.Dispose();
		}
		return vertexArray;
	}

	public Wb3fPoint VertexAt(int index){
		return Support.Import(onMesh.m_V[index]);
	}

	/// <summary>
	/// Updates the mesh and the cached field together, so later reads and writes reach the new
	/// array.
	/// </summary>
	internal void ReplaceVertexArray(On3fPointArray newVertices) {
		onMesh.m_V=newVertices;
		meshVertices=newVertices;
	}

	/// <summary>
	/// With disposing false nothing is released.
	/// </summary>
	private void Dispose(bool disposing){
		if(disposing){
			onMesh.Dispose();
		}
	}
	#endregion Methods


	#region INormalsCarrier Members

	/// <summary>
	/// Returns a normals view built over the wrapped mesh.
	/// </summary>
	public INormalsArray GetNormals(){
		return new NormalsArrayView(onMesh);
	}

	#endregion
}
