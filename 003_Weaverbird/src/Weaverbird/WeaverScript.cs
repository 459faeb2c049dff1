/*
 * Runs a subdivision on a mesh already in the active Rhino document, found by its id, and adds the
 * result as a new document object. Each Add method follows the same path: GetMeshFromId finds and
 * checks the object, a Weaverbird.Common.Subdivision routine builds the subdivided mesh at the
 * given level, and AddMeshToRhinoDocument adds it, redraws the views and returns the new object's
 * id.
 */
using System;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Weaverbird
{
    /// <summary>
    /// Abstracts control a bit more.  Class serves as driver.
    /// </summary>
    public static class WeaverScript
    {
        #region Geometry Processors

        public static Guid AddCatmullClark(Guid id, int level, int smoothNakedEdges)
        {
            Mesh cage = GetMeshFromId(id);
            cage = Weaverbird.Common.Subdivision.CatmullClark(cage, level, smoothNakedEdges);
            // Returns the id of the new object; this code does not delete or replace the source
            // object.
            return AddMeshToRhinoDocument(cage);
        }

        public static Guid AddLoop(Guid id, int level, int formula, int smoothNakedEdges)
        {
            Mesh cage = GetMeshFromId(id);
            cage = Weaverbird.Common.Subdivision.Loop(cage, level, formula, smoothNakedEdges);
            return AddMeshToRhinoDocument(cage);
        }

        public static Guid AddMidEdge(Guid id, int level, int smoothNakedEdges)
        {
            Mesh cage = GetMeshFromId(id);
            cage = Weaverbird.Common.Subdivision.MidEdge(cage, level, smoothNakedEdges);
            return AddMeshToRhinoDocument(cage);
        }

        private static Guid AddMeshToRhinoDocument(Mesh mesh)
        {
            Guid g = RhinoDoc.ActiveDoc.Objects.Add(mesh);
            // Redraws the views after each add, so every Add method shows its result right away.
            RhinoDoc.ActiveDoc.Views.Redraw();
            return g;
        }

        private static Mesh GetMeshFromId(Guid id)
        {
            RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(id);
            Mesh cage;
            // An unknown id and a non-mesh object each throw ArgumentException naming id, and a
            // mesh object whose geometry does not cast to Mesh throws InvalidOperationException.
            if (null != ro)
            {
                if (ro.ObjectType == ObjectType.Mesh)
                {
                    cage = ro.Geometry as Mesh;
                    if (null == cage)
                    {
                        throw new InvalidOperationException("The Mesh is unexpectedly null."); // should never happen
                    }
                }
                else
                {
                    throw new ArgumentException("id is not referring to a Mesh.", "id");
                }
            }
            else
            {
                throw new ArgumentException("id cannot be found", "id");
            }
            return cage;
        }

        #endregion
    }
}
