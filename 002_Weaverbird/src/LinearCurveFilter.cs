/*
 * Limits object picking to open curves, and CustomGeometryFilter further rejects any candidate
 * that the base filter refuses or whose curve is not linear.
 */
using RMA.Rhino;
using RMA.OpenNURBS;

internal class LinearCurveFilter : MRhinoGetObject
{
	public LinearCurveFilter()
	{
		SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object);
		SetGeometryAttributeFilter(IRhinoGetObject.GEOMETRY_ATTRIBUTE_FILTER.open_curve);
	}

	public override bool CustomGeometryFilter(IRhinoObject rh_object, IOnGeometry geometry, OnCOMPONENT_INDEX component_index)
	{
		if (!base.CustomGeometryFilter(rh_object, geometry, component_index))
		{
			return false;
		}
		IOnCurve onCurve = OnCurve.ConstCast(geometry);
		return onCurve != null && onCurve.IsLinear();
	}
}
