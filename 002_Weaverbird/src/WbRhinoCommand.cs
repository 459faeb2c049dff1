/*
 * RunCommand wraps each command's ExecuteCommand so that any exception is logged, then either
 * printed to the command line or shown in a report dialog; command and help names come from the
 * class name. CircleSolidCommandBase asks for a base circle and, if NeedsTop, a top point or
 * height. While asking, it lets the user change sides, circumscribed or inscribed method and base
 * fill, storing each choice in PluginSettings and rebuilding the preview. It then adds the solid
 * to the document as a mesh or as polylines.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.Solids;
using Weaverbird.Experience;
using Weaverbird.Experience.Report;
using Weaverbird.Properties;
using Weaverbird.Storage;

/// <summary>
/// Base for all commands: help link, command name and error reporting.
/// </summary>
public abstract class WbCommandBase : MRhinoCommand
{
	/// <summary>
	/// RunCommand is sealed and calls this, so subclasses do their work here and let exceptions
	/// reach ReportError.
	/// </summary>
	internal abstract IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context);

	public WbCommandBase()
		: this(false, false)
	{
	}

	public WbCommandBase(bool bTransparent, bool bDoNotRepeat)
		: base(bTransparent, bDoNotRepeat)
	{
	}

	/// <summary>
	/// The page name is the command name plus .html; for a class WbFooCommand that is wbFoo.html.
	/// If anything throws, it is logged and no URL is given.
	/// </summary>
	public sealed override bool ContextHelpURL(ref string url)
	{
		try
		{
			url = WbSystemProperties.ResAddressOf(EnglishCommandName() + ".html");
			return true;
		}
		catch (Exception ex)
		{
			WbLog.Instance.Add(ex);
			return false;
		}
	}

	public override void DoHelp()
	{
		base.DoHelp();
	}

	public sealed override string EnglishCommandName()
	{
		return ToWbCommandName(GetType().Name);
	}

	/// <summary>
	/// Any exception becomes a failure result through ReportError instead of leaving the command.
	/// </summary>
	public sealed override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
	{
		try
		{
			IRhinoCommand.result result = ExecuteCommand(context);
			return result;
		}
		catch (Exception ex)
		{
			return ReportError(ex);
		}
	}

	/// <summary>
	/// Exceptions that ReportHelpers flags open the report dialog; all others are only printed. If
	/// printing or reporting throws too, a message box shows both messages. The result is always
	/// failure, so callers can return it as is.
	/// </summary>
	internal static IRhinoCommand.result ReportError(Exception exception)
	{
		try
		{
			WbLog.Instance.Add(exception);
			if (ReportHelpers.ShouldBeReported(exception))
			{
				ShowReport(exception);
			}
			else
			{
				PrintError(exception);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(string.Format("{0}.\n\nAdditionally:\n Impossible to print or report error:\n{1}", exception.Message, ex.Message), "Error in Weaverbird");
		}
		return IRhinoCommand.result.failure;
	}

	/// <summary>
	/// Only entries whose help attribute has Show set become options, each named by its enum member
	/// name.
	/// </summary>
	internal static MRhinoCommandOptionValue[] GetOptionValues<T>() where T : struct
	{
		KeyValuePair<T, WbHelpAttribute>[] helpValues = WbHelpAttribute.HelpValues<T>();
		List<MRhinoCommandOptionValue> values = new List<MRhinoCommandOptionValue>();
		for (int i = 0; i < helpValues.Length; i++)
		{
			if (helpValues[i].Value.Show)
			{
				string name = Enum.GetName(typeof(T), helpValues[i].Key);
				values.Add(new MRhinoCommandOptionValue(name));
			}
		}
		return values.ToArray();
	}

	/// <summary>
	/// The index is a position in Enum.GetValues order; an index outside that range makes GetValue
	/// throw.
	/// </summary>
	internal static T GetEnumValueAt<T>(int index) where T : struct
	{
		Array values = Enum.GetValues(typeof(T));
		object value = values.GetValue(index);
		return (T)value;
	}

	/// <summary>
	/// The int is boxed and then unboxed as T, which only works when T's underlying type is int.
	/// </summary>
	internal static int GetEnumIndex<T>(int value) where T : struct
	{
		return IndexOfEnumValue<T>((T)(object)value);
	}

	/// <summary>
	/// Returns -1 when the value is not a defined member of T.
	/// </summary>
	internal static int IndexOfEnumValue<T>(T value) where T : struct
	{
		Array values = Enum.GetValues(typeof(T));
		int index = Array.IndexOf(values, value);
		return index;
	}

	/// <summary>
	/// WbSmoothCommand becomes wbSmooth and Polyline becomes wbPolyline. StartsWith is
	/// case-sensitive, so a name already starting with lowercase wb gets a second prefix. The 7 is
	/// the length of "Command".
	/// </summary>
	internal static string ToWbCommandName(string name)
	{
		if (name.StartsWith("Wb"))
		{
			name = "wb" + name.Substring(2);
		}
		else
		{
			name = "wb" + name;
		}
		if (name.EndsWith("Command"))
		{
			return name.Substring(0, name.Length - 7);
		}
		return name;
	}

	private static string PrintError(Exception exception)
	{
		// The word Exception is removed from the type name, so an ArgumentException prints as
		// (Argument).
		string message = string.Format("{0} ({1}).\n", exception.Message, exception.GetType().Name.Replace("Exception", ""));
		RhUtil.RhinoApp().Print(message);
		return message;
	}

	private static void ShowReport(Exception exception)
	{
		string message = PrintError(exception);
		Document document;
		// When the exception carries a wesh under this key, the report is built from that
		// geometry. Otherwise it gets the active file path and notes listing time, user, domain
		// and application details.
		if (exception.Data.Contains("WB_WESH_CONTENT"))
		{
			document = new Document((Weaverbird.Geometry.IWeshes.Wesh)exception.Data["WB_WESH_CONTENT"]);
		}
		else
		{
			string language, license, application, build;
			WbApplication.GetUsingApplication(out language, out license, out application, out build);
			RhUtil.RhinoApp().GetBuildDate(ref build);
			string time = DateTime.Now.ToLongTimeString();
			string userDomain = null;
			// Reading the domain name can throw, and that leaves it null instead of stopping the
			// report.
			try
			{
				userDomain = Environment.UserDomainName;
			}
			catch
			{
			}
			document = new Document();
			document.Location = RhUtil.RhinoApp().ActiveDoc().GetPathName();
			document.Notes = string.Format("Date: {0}\r\n            User: {1}\r\n            UserDom: {2}\r\n            Lang: {3}\r\n            Lic: {4}\r\n            App: {5}\r\n            Build {6}",
				time, Environment.UserName, userDomain, language, license, application, build);
		}
		WbReportForm form = new WbReportForm(document, message);
		form.ShowDialog();
	}
}

/// <summary>
/// For commands that get a circle that will determine
/// the base contour of a solid.
/// </summary>
public abstract class CircleSolidCommandBase : WbCommandBase
{
	/// <summary>
	/// top is null when NeedsTop is false, because the height prompt is skipped.
	/// </summary>
	protected abstract ISolid CreateSolid(OnCircle circle, On3dPoint top);

	protected CircleSolidCommandBase()
	{
	}

	// Methods
	internal static OnCircle GetCircleFromUser()
	{
		OnCircle circle = new OnCircle();
		MArgsRhinoGetCircle circle2 = new MArgsRhinoGetCircle();
		circle2.SetAllowDeformable(false);
		circle2.SetPrompt0("Center of the base plane");
        circle2.SetRadiusPrompt("Radius of the circle around base");
        circle2.SetDiameterPrompt("Diameter of the circle around base");
		// Any result other than success, such as a cancel, makes the method return null.
		IRhinoCommand.result result=RMA.Rhino.RhUtil.RhinoGetCircle(circle2,  ref circle);
        if (result == IRhinoCommand.result.success)
		{
			return circle;
		}
		return null;
	}

	protected virtual bool NeedsTop
	{
		get { return true; }
	}

	/// <summary>
	/// When false, the solid is added as polylines built with the ngon-aware factory instead of a
	/// mesh.
	/// </summary>
	protected virtual bool ResultIsMesh
	{
		get { return true; }
	}

	internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
	{
		OnCircle circle = GetCircleFromUser();
		// A zero-radius circle is treated like a cancel.
		if (circle == null || circle.radius == 0.0)
		{
			return WbPrompt.Cancel(EnglishCommandName());
		}

		ISolid previewSolid = MakePreviewSolid(circle);
		On3dPoint top = null;

		if (NeedsTop)
		{
			SolidHeightPicker picker = new SolidHeightPicker(previewSolid, circle.plane, circle.radius);
			// These option objects keep the current values across loop passes. Each pass clears
			// the picker's options and adds them again.
			MRhinoGet.BooleanOption inscribedOption = new MRhinoGet.BooleanOption(PluginSettings.Instance.SolidMethod == 1);
			MRhinoGet.IntegerOption sidesOption = new MRhinoGet.IntegerOption(PluginSettings.Instance.SolidSides);
			MRhinoCommandOptionValue[] fillValues = GetOptionValues<ETessellation>();

			// The loop repeats until a picked point or a nonzero height sets top. Each option
			// change is saved to PluginSettings and the preview is rebuilt before asking again.
			while (top == null)
			{
				picker.ClearCommandOptions();
				int toCircleIndex = picker.AddCommandOptionToggle(new MRhinoCommandOptionName("ToCircle"), new MRhinoCommandOptionValue("Circumscribed"), new MRhinoCommandOptionValue("Inscribed"), PluginSettings.Instance.SolidMethod == 1, inscribedOption);
				int sidesIndex = picker.AddCommandOptionInteger(new MRhinoCommandOptionName("Sides"), sidesOption, "Number of sides", 3.0, 99.0);
				int fillIndex = picker.AddCommandOptionList(new MRhinoCommandOptionName("FillBase"), fillValues, PluginSettings.Instance.TessellationFill);

				IRhinoGet.result result = picker.GetPoint();
				if (result == IRhinoGet.result.nothing || result == IRhinoGet.result.cancel)
				{
					return WbPrompt.Cancel(EnglishCommandName());
				}
				if (result == IRhinoGet.result.point)
				{
					top = picker.Point();
				}
				else if (result == IRhinoGet.result.number)
				{
					// A typed number is a height along the circle's normal from its center. For
					// example, 5 on a circle in the world XY plane puts top 5 units above the
					// center; negative values go below.
					double height = picker.Number();
					if (height != 0.0)
					{
						On3dVector offset = new On3dVector(circle.Normal());
						On3dVector.op_MultiplicationAssignment(offset, height);
						top = circle.plane.origin + offset;
					}
					else
					{
						WbPrompt.Comment(new string[]
						{
							"Height cannot be 0",
							"You can only set positive and negative heights compared to the construction plane."
						});
					}
				}
				else if (result == IRhinoGet.result.option)
				{
					IRhinoCommandOption option = picker.Option();
					int optionIndex = option.m_option_index;
					if (optionIndex == sidesIndex)
					{
						PluginSettings.Instance.SolidSides = (int)option.m_number_option_value;
						picker.Solid = MakePreviewSolid(circle);
					}
					else if (optionIndex == toCircleIndex)
					{
						// The stored method flips between 0 (circumscribed) and 1 (inscribed)
						// rather than reading the toggle's value.
						PluginSettings.Instance.SolidMethod = PluginSettings.Instance.SolidMethod == 1 ? 0 : 1;
						picker.Solid = MakePreviewSolid(circle);
					}
					else if (optionIndex == fillIndex)
					{
						PluginSettings.Instance.TessellationFill = option.m_list_option_current;
						picker.Solid = MakePreviewSolid(circle);
					}
				}
				else
				{
					return WbPrompt.Failure(EnglishCommandName(), "IRhinoGet.result.option was not an answer!");
				}
			}
		}

		if (ResultIsMesh)
		{
			// The base fill from settings is applied to all faces when the solid is exported as a
			// mesh.
			OnMesh mesh = Support.Export(CreateSolid(circle, top).MakeWesh(), (ETessellation)PluginSettings.Instance.TessellationFill, ETessellationApplyTo.AllFaces);
			context.m_doc.AddMeshObject(mesh);
		}
		else
		{
			((IWrapper<OnPolylineArray>)CreateSolid(circle, top).MakeWesh<OnPolylineArray>(OnNgonAwareFactory.Instance).PrepareForDocument()).Content.AddInDoc(context.m_doc, null);
		}
		context.m_doc.Redraw();
		return WbPrompt.GoodResult(EnglishCommandName(), new string[] { "added a solid mesh." });
	}

	/// <summary>
	/// The preview top is the circle's center moved by the world vector (0,0,1), not along the
	/// circle's normal.
	/// </summary>
	protected virtual ISolid MakePreviewSolid(OnCircle specificCircle)
	{
		return CreateSolid(specificCircle, specificCircle.plane.origin + new On3dPoint(0.0, 0.0, 1.0));
	}
}
