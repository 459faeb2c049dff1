// Stand-in for the CAD host's document (assembly RhinoCommon): one active document with a model
// tolerance, an object table that keeps added geometry under new ids, and a view table. Not the
// host's code; written from the calls.
using System;
using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    public class RhinoDoc
    {
        private static RhinoDoc s_active = new RhinoDoc();

        private RhinoDoc()
        {
            Objects = new ObjectTable();
            Views = new ViewTable();
            ModelAbsoluteTolerance = 0.001;
        }

        /// <summary>A host always has a document open, so this is never null.</summary>
        public static RhinoDoc ActiveDoc
        {
            get { return s_active; }
        }

        public ObjectTable Objects { get; private set; }

        public ViewTable Views { get; private set; }

        /// <summary>Points closer than this count as one.</summary>
        public double ModelAbsoluteTolerance { get; private set; }
    }
}

namespace Rhino.DocObjects
{
    public enum ObjectType
    {
        None,
        Curve,
        Brep,
        Mesh,
    }

    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry)
        {
            Geometry = geometry;
        }

        public GeometryBase Geometry { get; private set; }

        public ObjectType ObjectType
        {
            get
            {
                if (Geometry is Mesh)
                    return ObjectType.Mesh;
                if (Geometry is Curve)
                    return ObjectType.Curve;
                if (Geometry is Brep)
                    return ObjectType.Brep;
                return ObjectType.None;
            }
        }
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable
    {
        private readonly Dictionary<Guid, RhinoObject> _objects = new Dictionary<Guid, RhinoObject>();

        internal ObjectTable()
        {
        }

        /// <summary>Keeps the geometry under a new id; nothing is added (empty id) for null.</summary>
        public Guid Add(GeometryBase geometry)
        {
            if (geometry == null)
                return Guid.Empty;
            var id = Guid.NewGuid();
            _objects.Add(id, new RhinoObject(geometry));
            return id;
        }

        /// <summary>Null when no object has this id.</summary>
        public RhinoObject Find(Guid id)
        {
            RhinoObject ro;
            return _objects.TryGetValue(id, out ro) ? ro : null;
        }
    }

    public class ViewTable
    {
        internal ViewTable()
        {
        }

        /// <summary>This host shows no views, so there is nothing to draw again.</summary>
        public void Redraw()
        {
        }
    }
}
