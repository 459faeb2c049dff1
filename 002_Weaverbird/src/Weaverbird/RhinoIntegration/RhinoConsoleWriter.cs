using System;
using System.IO;
using System.Text;
using System.Globalization;
using RMA.Rhino;

namespace Weaverbird.RhinoIntegration
{
	/// <summary>
	/// A text writer that prints to the Rhino command line.
	/// </summary>
	public class RhinoConsoleWriter : TextWriter
	{
		#region singleton
		/// <summary>
		/// Sets the base TextWriter line terminator from NewLine so that inherited WriteLine
		/// overloads end lines the same way as this class.
		/// </summary>
		private RhinoConsoleWriter()
		{
			//we know that the option NewlLine is not very useful here
			//we just redefine it just in case.
			CoreNewLine = NewLine.ToCharArray();
		}

		private static readonly RhinoConsoleWriter instance = new RhinoConsoleWriter();
/// <summary>
/// Singleton
/// </summary>
		public static RhinoConsoleWriter Instance
		{
			get 
			{ 
				return instance; 
			}
		}
		#endregion
		
		/// <summary>
		/// Captured once, when the singleton is built, so every write goes to the same Rhino
		/// application object.
		/// </summary>
		private MRhinoApp rhinoApp = RhUtil.RhinoApp();
		
		public override Encoding Encoding
		{
			get { return Encoding.UTF8; }
		}

		/// <summary>
		/// Invariant culture, so numbers written through formatted overloads look the same whatever
		/// the user's locale is.
		/// </summary>
		private IFormatProvider formatProvider = CultureInfo.InvariantCulture;

		public override IFormatProvider FormatProvider
		{
			get
			{
				return formatProvider;
			}
		}

		private string newLine = Environment.NewLine;

		public override string NewLine
		{
			get
			{
				return newLine;
			}
			set
			{
				newLine = value;
			}
		}

		/// <summary>
		/// Every other Write and WriteLine overload here routes through this one, so it is the only
		/// place that touches the command line.
		/// </summary>
		public override void Write(string value)
		{
			rhinoApp.Print(value);
		}

		public override void Write(char value)
		{
			Write(value.ToString());
		}

		public override void Write(char[] buffer, int index, int count)
		{
			Write(new string(buffer, index, count));
		}

		public override void Write(char[] buffer)
		{
			Write(new string(buffer));
		}

		public override void Write(string format, params object[] arg)
		{
			Write(String.Format(format, arg));
		}

		/// <summary>
		/// Appends the current newLine field, so a NewLine set at runtime takes effect here even
		/// though CoreNewLine was fixed in the constructor.
		/// </summary>
		public override void WriteLine(string value)
		{
			Write(value + newLine);
		}

		public override void WriteLine(char[] buffer)
		{
			WriteLine(new string(buffer));
		}
	}
}
