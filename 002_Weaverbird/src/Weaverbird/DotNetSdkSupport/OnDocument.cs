/*
 * Exposes whichever Rhino document is active as a single shared IDocumentBase. It reports the
 * object count, title, path and notes, finds objects by Guid, and adds geometry. Add checks the
 * runtime type of the geometry and hands it to the matching AddSpecific overload. That overload
 * converts it with Support.Export, inserts it and returns the new object's id. Every member calls
 * ActiveDoc() again on the application handle cached in a static field, so each call works on the
 * document active at that moment. Count and GetGuidEnumerable walk the same set of normal, locked
 * and hidden active objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;
using System.Drawing;
using Weaverbird.Logic;
namespace Weaverbird.DotNetSdkSupport
{
	public class OnDocument : IDocumentBase
	{
		/// <summary>
		/// The constructor is private, and the static field below creates the only instance.
		/// </summary>
		private OnDocument()
		{
		}
		public override int Count
		{
			get
			{
				int num;
				// Count has no stored total. It walks the whole iterator and counts every object,
				// so its cost grows with the size of the document.
				using (MRhinoObjectIterator mRhinoObjectIterator = new MRhinoObjectIterator(OnDocument.rhinoApp.ActiveDoc(), IRhinoObjectIterator.object_state.normal_objects | IRhinoObjectIterator.object_state.locked_objects | IRhinoObjectIterator.object_state.hidden_objects, IRhinoObjectIterator.object_category.active_objects))
				{
					int num2 = 0;
					foreach (object current in mRhinoObjectIterator)
					{
						num2++;
					}
					num = num2;
				}
				return num;
			}
		}
		public override bool IsValid
		{
			get
			{
				return true;
			}
		}
		public override string Location
		{
			get
			{
				return OnDocument.rhinoApp.ActiveDoc().GetPathName();
			}
			set
			{
			}
		}
		public override string Name
		{
			get
			{
				return OnDocument.rhinoApp.ActiveDoc().GetTitle();
			}
			set
			{
				OnDocument.rhinoApp.ActiveDoc().SetTitle(value);
			}
		}
		/// <summary>
		/// An id that is not in the document throws ArgumentException instead of returning null.
		/// Use Contains when the caller needs a check that does not throw.
		/// </summary>
		public override AttributedGeometry this[Guid id]
		{
			get
			{
				MRhinoObject mRhinoObject = OnDocument.rhinoApp.ActiveDoc().LookupObject(id);
				if (mRhinoObject == null)
				{
					throw new ArgumentException("Object is impossible to find");
				}
				return new AttributedGeometry(Support.Import(mRhinoObject), id);
			}
		}
		public override AttributedGeometry this[int index]
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Only the Geometry of each entry in the other document is copied across. The ids of the
		/// added objects are not collected, so this overload returns Guid.Empty.
		/// </summary>
		public override Guid Add(IDocument doc)
		{
			foreach (Guid current in doc.GetGuidEnumerable())
			{
				this.Add(doc[current].Geometry);
			}
			return Guid.Empty;
		}
		/// <summary>
		/// The type checks run in this order: float point, double point, Plane, Circle, TextDot,
		/// then any ICurve, then any read-only float-point wesh. A type that matches more than one
		/// check goes to the first one that matches, and an unmatched type throws
		/// ArgumentException.
		/// </summary>
		public override Guid Add(IGeometry geometry)
		{
			if (geometry == null)
			{
				throw new ArgumentNullException("geometry is null");
			}
			if (geometry is Wb3fPoint)
			{
				return this.AddSpecific((Wb3fPoint)((object)geometry));
			}
			if (geometry is Wb3dPoint)
			{
				return this.AddSpecific((Wb3dPoint)((object)geometry));
			}
			if (geometry is Plane)
			{
				return this.AddSpecific((Plane)((object)geometry));
			}
			if (geometry is Circle)
			{
				return this.AddSpecific((Circle)((object)geometry));
			}
			if (geometry is TextDot)
			{
				return this.AddSpecific((TextDot)((object)geometry));
			}
			ICurve curve = geometry as ICurve;
			if (curve != null)
			{
				return this.AddSpecific(curve);
			}
			IReadOnlyWesh<Wb3fPoint> readOnlyWesh = geometry as IReadOnlyWesh<Wb3fPoint>;
			if (readOnlyWesh == null)
			{
				throw new ArgumentException("geometry type is unhandled: " + geometry.GetType().Name, "geometry");
			}
			return this.AddSpecific(readOnlyWesh);
		}
		public virtual Guid AddSpecific(ICurve c)
		{
			OnCurve onCurve = Support.Export(c);
			return OnDocument.rhinoApp.ActiveDoc().AddCurveObject(onCurve).ModelObjectId();
		}
		/// <summary>
		/// A Plane is added as a clipping plane object built on a plane surface. If the document
		/// rejects it, ApplicationException is thrown instead of returning an id.
		/// </summary>
		public virtual Guid AddSpecific(Plane plane)
		{
			MRhinoClippingPlaneObject mRhinoClippingPlaneObject = new MRhinoClippingPlaneObject();
			OnPlaneSurface onPlaneSurface = new OnPlaneSurface(Support.Export(plane));
			mRhinoClippingPlaneObject.SetPlaneSurface(onPlaneSurface);
			if (!OnDocument.rhinoApp.ActiveDoc().AddObject(mRhinoClippingPlaneObject))
			{
				throw new ApplicationException("Cannot add plane");
			}
			return mRhinoClippingPlaneObject.ModelObjectId();
		}
		public virtual Guid AddSpecific(Circle circle)
		{
			MRhinoCurveObject mRhinoCurveObject = OnDocument.rhinoApp.ActiveDoc().AddCurveObject(Support.Export(circle));
			return mRhinoCurveObject.ModelObjectId();
		}
		public virtual Guid AddSpecific(Wb3fPoint pt)
		{
			MRhinoPointObject mRhinoPointObject = OnDocument.rhinoApp.ActiveDoc().AddPointObject(Support.Export(pt));
			return mRhinoPointObject.ModelObjectId();
		}
		public virtual Guid AddSpecific(Wb3dPoint pt)
		{
			MRhinoPointObject mRhinoPointObject = OnDocument.rhinoApp.ActiveDoc().AddPointObject(Support.Export(pt));
			return mRhinoPointObject.ModelObjectId();
		}
		public virtual Guid AddSpecific(IReadOnlyWesh<Wb3fPoint> wesh)
		{
			OnMesh mesh = Support.Export(wesh);
			MRhinoMeshObject mRhinoMeshObject = OnDocument.rhinoApp.ActiveDoc().AddMeshObject(mesh);
			return mRhinoMeshObject.ModelObjectId();
		}
		/// <summary>
		/// The dot starts from the document's default object attributes. Only its colour is
		/// overridden, and only when the dot carries one.
		/// </summary>
		public virtual Guid AddSpecific(TextDot dot)
		{
			using (On3dPoint onPoint = Support.Export(dot.Point))
			{
				On3dmObjectAttributes on3dmObjectAttributes = new On3dmObjectAttributes();
				OnDocument.rhinoApp.ActiveDoc().GetDefaultObjectAttributes(ref on3dmObjectAttributes);
				MRhinoObjectAttributes mRhinoObjectAttributes = new MRhinoObjectAttributes(on3dmObjectAttributes);
				if (dot.HasColor)
				{
					Color color = dot.Color;
					// The alpha is inverted. An opaque System.Drawing colour (A = 255) is passed
					// as 0, and A = 0 is passed as 255.
					mRhinoObjectAttributes.m_color = new OnColor((int)color.R, (int)color.G, (int)color.B, 255 - color.A);
					// Without this colour source the object would keep its layer colour, and the
					// colour set just above would be ignored.
					mRhinoObjectAttributes.SetColorSource(IOn.object_color_source.color_from_object);
				}
				MRhinoTextDot mRhinoTextDot = new MRhinoTextDot(mRhinoObjectAttributes);
				mRhinoTextDot.SetPoint(onPoint);
				mRhinoTextDot.SetTextString(dot.Text);
				OnDocument.rhinoApp.ActiveDoc().AddObject(mRhinoTextDot);
				return mRhinoTextDot.ModelObjectId();
			}
		}
		public override void Clear()
		{
			// Clears the document by running the New command as a script rather than deleting
			// objects one by one. After this, ActiveDoc() returns whatever document the command
			// leaves active.
			OnDocument.rhinoApp.RunScript("! _New", 0);
		}
		public override bool Contains(Guid id)
		{
			return !(OnDocument.rhinoApp.ActiveDoc().LookupObject(id) == null);
		}
		/// <summary>
		/// Enumeration is lazy. The iterator is created on the first MoveNext and disposed when the
		/// loop ends or the enumerator is disposed.
		/// </summary>
		public override IEnumerable<Guid> GetGuidEnumerable()
		{
			using (MRhinoObjectIterator iterator = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.normal_objects | IRhinoObjectIterator.object_state.locked_objects | IRhinoObjectIterator.object_state.hidden_objects, IRhinoObjectIterator.object_category.active_objects))
			{
				MRhinoObject mRhinoObject = iterator.First();
				// The First/Next iteration ends at the first null, so a Guid is yielded only for
				// objects that actually exist.
				while (mRhinoObject != null)
				{
					yield return mRhinoObject.ModelObjectId();
					mRhinoObject = iterator.Next();
				}
			}
		}
		/// <summary>
		/// A missing id throws, just as the indexer does. Otherwise the result is whatever
		/// DeleteObject reports.
		/// </summary>
		public override bool Remove(Guid id)
		{
			MRhinoObject mRhinoObject = OnDocument.rhinoApp.ActiveDoc().LookupObject(id);
			if (mRhinoObject == null)
			{
				throw new ArgumentException("Id is not in document");
			}
			return OnDocument.rhinoApp.ActiveDoc().DeleteObject(new MRhinoObjRef(mRhinoObject));
		}
		public override void Replace(Guid id, IGeometry geometry)
		{
			throw new NotImplementedException();
		}
		public override void UpdateView()
		{
			OnDocument.rhinoApp.ActiveDoc().Regen();
			// Wait(0) lets Rhino process pending work after the regen. The base update then runs
			// once the document has been redrawn.
			OnDocument.rhinoApp.Wait(0u);
			base.UpdateView();
		}
		public override string Notes
		{
			get
			{
				return RhUtil.RhinoApp().ActiveDoc().Properties().Notes().m_notes;
			}
			// Writes only when the text actually changes. It copies the existing notes and forces
			// the visible and HTML flags on before storing them.
			set
			{
				IOn3dmNotes on3dmNotes = RhUtil.RhinoApp().ActiveDoc().Properties().Notes();
				if (value != on3dmNotes.m_notes)
				{
					On3dmNotes on3dmNotes2 = new On3dmNotes(on3dmNotes);
					on3dmNotes2.m_bVisible = true;
					on3dmNotes2.m_bHTML = true;
					on3dmNotes2.m_notes = value;
					RhUtil.RhinoApp().ActiveDoc().Properties().SetNotes(on3dmNotes2);
				}
			}
		}
		/// <summary>
		/// Yields the Geometry() of each object in the active document that matches the given state
		/// and category and passes the predicate. A null predicate includes every object. The
		/// iterator is created in the constructor and owned by this object.
		/// </summary>
		internal class GeometryEnumerable : IEnumerable<IOnGeometry>, IEnumerable, IDisposable
		{
			public GeometryEnumerable(IRhinoObjectIterator.object_state state, IRhinoObjectIterator.object_category category, InclusionPredicate<MRhinoObject> inclusion)
			{
				if (inclusion == null)
				{
					inclusion = AlwaysInPredicate<MRhinoObject>.Instance;
				}
				this.inclusionPredicate = inclusion;
				this.objectIterator = new MRhinoObjectIterator(RhUtil.RhinoApp().ActiveDoc(), state, category);
			}
			/// <summary>
			/// Only the explicit Dispose path releases the iterator and suppresses the finalizer.
			/// The finalizer's Dispose(false) releases nothing.
			/// </summary>
			public virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					this.objectIterator.Dispose();
					GC.SuppressFinalize(this);
				}
			}
			public void Dispose()
			{
				this.Dispose(true);
			}
			~GeometryEnumerable()
			{
				this.Dispose(false);
			}
			public IEnumerator<IOnGeometry> GetEnumerator()
			{
				foreach (MRhinoObject current in this.objectIterator)
				{
					if (current != null && this.inclusionPredicate.IsIn(current))
					{
						yield return current.Geometry();
					}
				}
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}
			private MRhinoObjectIterator objectIterator;
			private InclusionPredicate<MRhinoObject> inclusionPredicate;
		}

		/// <summary>
		/// The application handle is taken once, when the type is initialized. The active document
		/// is still looked up on every use.
		/// </summary>
		private static MRhinoApp rhinoApp = RhUtil.RhinoApp();
		private static OnDocument instance = new OnDocument();
		public static OnDocument Instance
		{
			get
			{
				return OnDocument.instance;
			}
		}
	}
}
