/*
 * Limits object picking to meshes, or to meshes and closed curves when the constructor gets true.
 * CustomGeometryFilter then accepts every mesh. It accepts a curve only if it is a polyline with
 * more than one point, or if it is closed with more than one G1 discontinuity.
 */
using RMA.Rhino;
using RMA.OpenNURBS;

internal class PolylineOrClosedFilter : MRhinoGetObject
{
	/// <summary>
	/// With false, only meshes can be picked, so the curve branch of CustomGeometryFilter is never
	/// reached; with true, the attribute filter also limits curves to closed ones.
	/// </summary>
	public PolylineOrClosedFilter(bool alsoOther)
	{
		if (!alsoOther)
		{
			SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
		}
		if (alsoOther)
		{
			SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
			SetGeometryAttributeFilter(IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.closed_curve | IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.closed_mesh | IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.open_mesh);
		}
	}

	public override bool CustomGeometryFilter(IRhinoObject rh_object, IOnGeometry geometry, OnCOMPONENT_INDEX component_index)
	{
		if (!base.CustomGeometryFilter(rh_object, geometry, component_index))
		{
			return false;
		}
		IOn.object_type object_type = geometry.ObjectType();
		if (object_type != IOn.object_type.curve_object)
		{
			if (object_type == IOn.object_type.mesh_object)
			{
				return true;
			}
			return false;
		}
		IOnCurve onCurve = OnCurve.ConstCast(geometry);
		if (onCurve != null)
		{
			// IsPolyline gives the polyline's point count, or 0 for a curve that is not a
			// polyline, so any polyline with at least two points passes.
			int num = onCurve.IsPolyline();
			if (num > 1)
			{
				return true;
			}
			// The G1 discontinuities of closed non-polyline curves are counted, and a curve with
			// more than one is accepted.
			if (onCurve.IsClosed())
			{
				int num2 = 0;
				double range_start = 0.0;
				double range_end = 0.0;
				if (onCurve.GetDomain(ref range_start, ref range_end))
				{
					IOn.continuity type = IOn.continuity.G1_continuous;
					// Each call writes the found parameter back into range_start, so the next
					// search begins after it. A closed curve with zero or one kink ends with num2
					// at most 1 and is rejected.
					while (onCurve.GetNextDiscontinuity(type, range_start, range_end, ref range_start))
					{
						num2++;
					}
				}
				return num2 > 1;
			}
		}
		return false;
	}
}
