using System;
using System.Linq;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience;
using Weaverbird.Experience.Settings.CommonOperationsParameters;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;

namespace Weaverbird {
	public static partial class Movements {

		/// <summary>
		/// The static constructor sets up logging before the first Movements member runs.
		/// </summary>
		static Movements() {
			WbLog.Instance.Initialize();
		}

		/// <summary>
		/// Creates a bevel on the edge of a mesh. It doesn't work well if the mesh has vertex values since the edges already exist.
		/// </summary>
		///	<remarks>
		/// BevelEdges allows you to extrude around the edges of your model and rectify
		/// the corners. Use the negative Distance to extrude inside the mesh. Use
		/// the 'SharpEdgeAngleThreshold' settings to determine which edges have been created by the creases
		/// rather than being part of your original mesh boundary. If the 'KeepSharpEdges' setting is true the
		/// edge between a boundary and crease will remain as a sharp edge when extruded.
		/// </remarks> 
		public static T BevelEdges<T>(this IReadOnlyWesh<Wb3fPoint> meshIn, EInsetType distancingType, DistancingOperationSettings<T> settings) {
			if (settings == null) throw new ArgumentNullException("settings");
			// Every style goes through the same InsetOperation.Distance. Only the strategy object
			// and its distance differ.
			return InsetOperation.Distance(meshIn, new BevelEdgesStrategy(settings.Distance, distancingType), settings);
		}

		/// <summary>
		/// Move the edges of your mesh vertexes and faces, creating an edge along the whole weshStructure
		/// </summary>
		/// <remarks>
		/// Use the negative Distance to extrude inside the mesh. 
		/// </remarks>
		/// <param name="distancingType">The plan of reference the vertex will be moved along.</param>
		/// <param name="settings">The settings defining who the method will react.</param>
		/// <returns>The same mesh with the operation applied to</returns>
		/// <exception cref="ArgumentNullException">meshIn is null</exception>
		/// <exception cref="ArgumentNullException">settings is null</exception>
		public static T BevelVertices<T>(this IReadOnlyWesh<Wb3fPoint> meshIn, EInsetType distancingType, DistancingOperationSettings<T> settings) {
            if (meshIn == null) throw new ArgumentNullException("meshIn");
            if (settings == null) throw new ArgumentNullException("settings");
            int complications;
		    // Face windings are unified before the bevel. The out value is not used here.
		    var tryTidyUp = WeshExtensions.UnifyFacesWinding(true, meshIn, WeshFactory.Instance, out complications);
            // A null result means the original mesh is kept as it is.
            if (tryTidyUp != null) {
                meshIn = tryTidyUp;
            }


            return InsetOperation.Distance(meshIn, new BevelVerticesStrategy(settings.Distance, distancingType), settings);
		}

		/// <summary>
		/// Creates a carpet-like weshStructure that looks like a classic game carpet, with broken lines and patterns.
		/// </summary>
		/// <remarks>
		/// Carpet allows you to extrude around the edges of your model and rectify
		/// the corners. Use the negative value to extrude inside the mesh. Use
		/// the 'SharpEdgeAngleThreshold' settings to determine which edges have been created by the creases
		/// rather than being part of your original mesh boundary.If the 'KeepSharpEdges' setting is true the
		/// edge between a boundary and crease will remain as a sharp edge when extruded.
		/// </remarks>
		public static T Carpet<T>(this IReadOnlyWesh<Wb3fPoint> meshIn, EInsetType distancingType, DistancingOperationSettings<T> settings) {
			if (meshIn == null) throw new ArgumentNullException("meshIn");
			if (settings == null) throw new ArgumentNullException("settings");
			return InsetOperation.Distance(meshIn, new CarpetStrategy(settings.Distance, distancingType), settings);
		}

		/// <summary>
		/// Cretaes a Fenced weshStructure that looks like a classic hatchet. 
		/// </summary>
		/// <remarks>
		/// Fence allows you to extrude around the edges of your model and rectify the corners
		/// Use the negative Distance to extrude inside the mesh. Use the 'SharpEdgeAngleThreshold' 
		/// settings to determine which edges have been created by the creases rather than being part
		/// of your original mesh boundary.If the 'KeepSharpEdges' setting is true the
		/// edge between a boundary and crease will remain as a sharp edge when extruded.
		/// </remarks>
		public static T Fence<T>(this IReadOnlyWesh<Wb3fPoint> meshIn, EInsetType distancingType, DistancingOperationSettings<T> settings) {
			if (meshIn == null) throw new ArgumentNullException("meshIn");
			if (settings == null) throw new ArgumentNullException("settings");
			int complications;
			// Here the mesh is always replaced by the unification result, which uses the factory
			// from settings.
			meshIn = WeshExtensions.UnifyFacesWinding(meshIn, settings.Factory, out complications);
			return InsetOperation.Distance(meshIn, new FenceStrategy(settings.Distance, distancingType), settings);
		}

		/// <remarks>
		/// The Frame function allows you to extrude around the edges of your model to create a 
		/// closed/solid mesh and rectify the corners. Use the negative Distance to extrude inside the
		/// mesh. Use the 'SharpEdgeAngleThreshold' settings to determine which edges have been created
		/// by the creases rather than being part of your original mesh boundary.If the 'KeepSharpEdges'
		/// setting is true the edge between a boundary and crease will remain as a sharp edge when extruded.
		/// </remarks>
		public static T Frame<T>(this IReadOnlyWesh<Wb3fPoint> meshIn, EInsetType distancingType, DistancingOperationSettings<T> settings) {
			if (meshIn == null) throw new ArgumentNullException("meshIn");
			if (settings == null) throw new ArgumentNullException("settings");
			return InsetOperation.Distance(meshIn, new FrameStrategy(settings.Distance, distancingType), settings);
		}
		
		/// <summary>
		/// Creates a window weshStructure by removing the faces on the meshIn selected by the predicate.
		/// </summary>
		/// <remarks>
		/// Window allows you to remove faces from your model.
		/// Use the negative value to extrude inside the mesh. Use the 'SharpEdgeAngleThreshold' settings
		/// to  determine which edges have been created by the creases rather than being part of your original mesh boundary.
		/// </remarks>
		public static T Window<T>(this IReadOnlyWesh<Wb3fPoint> meshIn, EInsetType distancingType, DistancingOperationSettings<T> settings) {
			if (meshIn == null) throw new ArgumentNullException("meshIn");
			return InsetOperation.Distance(meshIn, new WindowStrategy(settings.Distance, distancingType), settings);
		}
	}
}
