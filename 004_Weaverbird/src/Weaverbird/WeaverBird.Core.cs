using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Threading;

namespace Weaverbird
{
	public abstract class OperationSettings
	{
		private readonly int level;

		private readonly IPointPullable brep;

		private readonly ThreadPolice continueRequest;

		private readonly bool? align;

		private readonly ENakedEdge smooth;

		public int Level
		{
			get
			{
				return this.level;
			}
		}

		public bool HasBrep
		{
			get
			{
				return this.brep != null;
			}
		}

		public IPointPullable Brep
		{
			get
			{
				return this.brep;
			}
		}

		public ThreadPolice ContinueRequest
		{
			get
			{
				return this.continueRequest;
			}
		}

		public ENakedEdge Smooth
		{
			get
			{
				return this.smooth;
			}
		}

		public bool? Align
		{
			get
			{
				return this.align;
			}
		}

		public static ThreadPolice ContinueRequestOrDefault(OperationSettings settings)
		{
			if (settings == null)
			{
				return ThreadPolice.HappyOne;
			}
			return settings.ContinueRequest;
		}

		public static OperationSettings<Wesh> Create()
		{
			return OperationSettings.Create<Wesh>(WeshFactory.Instance);
		}

		public static OperationSettings<Wesh> Create(ENakedEdge smooth)
		{
			return OperationSettings.Create<Wesh>(WeshFactory.Instance, smooth);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory)
		{
			return OperationSettings.Create<T>(factory, 1);
		}

		public static OperationSettings<Wesh> Create(int level, ENakedEdge smooth)
		{
			return OperationSettings.Create<Wesh>(WeshFactory.Instance, level, null, null, smooth, ThreadPolice.HappyOne);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, ENakedEdge smooth)
		{
			return OperationSettings.Create<T>(factory, 1, null, null, smooth, ThreadPolice.HappyOne);
		}

		public static OperationSettings<Wesh> Create(int level)
		{
			return OperationSettings.Create<Wesh>(WeshFactory.Instance, level);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, int level)
		{
			return OperationSettings.Create<T>(factory, level, null, ThreadPolice.HappyOne);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, int level, ENakedEdge smooth)
		{
			return OperationSettings.Create<T>(factory, level, null, null, smooth, ThreadPolice.HappyOne);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, ThreadPolice continueRequest)
		{
			return OperationSettings.Create<T>(factory, 1, null, continueRequest);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, int level, ThreadPolice continueRequest)
		{
			return OperationSettings.Create<T>(factory, level, null, continueRequest);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, int level, IPointPullable brep, ThreadPolice continueRequest)
		{
			return OperationSettings.Create<T>(factory, level, brep, null, continueRequest);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, int level, IPointPullable brep, bool? align, ThreadPolice continueRequest)
		{
			return OperationSettings.Create<T>(factory, level, brep, align, ENakedEdge.Undefined, continueRequest);
		}

		public static OperationSettings<T> Create<T>(IWeshFactory<T, Wb3fPoint> factory, int level, IPointPullable brep, bool? align, ENakedEdge smooth, ThreadPolice continueRequest)
		{
			return new OperationSettings<T>(factory, level, brep, align, smooth, continueRequest);
		}

		public OperationSettings(int level, IPointPullable brep, bool? align, ENakedEdge smooth, ThreadPolice continueRequest)
		{
			this.level = Math.Abs(level);
			this.brep = brep;
			this.align = align;
			if (continueRequest != null)
			{
				this.continueRequest = continueRequest;
			}
			else
			{
				this.continueRequest = ThreadPolice.HappyOne;
			}
			this.smooth = smooth;
		}
	}
}

namespace Weaverbird
{
	public class OperationSettings<T> : OperationSettings
	{
		private readonly IWeshFactory<T, Wb3fPoint> factory;

		public IWeshFactory<T, Wb3fPoint> Factory
		{
			get
			{
				return this.factory;
			}
		}

		public OperationSettings(IWeshFactory<T, Wb3fPoint> factory, int level, IPointPullable brep, bool? align, ENakedEdge smooth, ThreadPolice continueRequest) : base(level, brep, align, smooth, continueRequest)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("ctor");
			}
			this.factory = factory;
		}
	}
}

namespace Weaverbird.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	public sealed class CoreSettings : ApplicationSettingsBase
	{
		private static CoreSettings defaultInstance = ((CoreSettings)(SettingsBase.Synchronized(new CoreSettings())));

		public static CoreSettings Default
		{
			get
			{
				return CoreSettings.defaultInstance;
			}
		}

		[DebuggerNonUserCode]
		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool UpdatesEnabled
		{
			get
			{
				return (bool)this["UpdatesEnabled"];
			}
			set
			{
				this["UpdatesEnabled"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int ThreadMode
		{
			get
			{
				return (int)this["ThreadMode"];
			}
			set
			{
				this["ThreadMode"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("60000")]
		public int ThreadTimeout
		{
			get
			{
				return (int)this["ThreadTimeout"];
			}
			set
			{
				this["ThreadTimeout"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2010-01-01")]
		public DateTime UpdatesLastCheck
		{
			get
			{
				return (DateTime)this["UpdatesLastCheck"];
			}
			set
			{
				this["UpdatesLastCheck"] = value;
			}
		}

		[DebuggerNonUserCode]
		[DefaultSettingValue("14")]
		[UserScopedSetting]
		public int UpdatesCycle
		{
			get
			{
				return (int)this["UpdatesCycle"];
			}
			set
			{
				this["UpdatesCycle"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public int LoopScheme
		{
			get
			{
				return (int)this["LoopScheme"];
			}
			set
			{
				this["LoopScheme"] = value;
			}
		}

		[DebuggerNonUserCode]
		[UserScopedSetting]
		[DefaultSettingValue("1")]
		public int ButterflyScheme
		{
			get
			{
				return (int)this["ButterflyScheme"];
			}
			set
			{
				this["ButterflyScheme"] = value;
			}
		}

		[DebuggerNonUserCode]
		[UserScopedSetting]
		[DefaultSettingValue("0")]
		public int ColorScheme
		{
			get
			{
				return (int)this["ColorScheme"];
			}
			set
			{
				this["ColorScheme"] = value;
			}
		}

		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		[UserScopedSetting]
		public string LastExecutionVersion
		{
			get
			{
				return (string)this["LastExecutionVersion"];
			}
			set
			{
				this["LastExecutionVersion"] = value;
			}
		}
	}
}

namespace Weaverbird.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceManager;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Weaverbird.Properties.Resources.resourceManager, null))
				{
					ResourceManager manager = new ResourceManager("Weaverbird.Properties.Resources", typeof(Weaverbird.Properties.Resources).Assembly);
					Weaverbird.Properties.Resources.resourceManager = manager;
				}
				return Weaverbird.Properties.Resources.resourceManager;
			}
		}

		internal static Bitmap NewVersion
		{
			get
			{
				object obj = Weaverbird.Properties.Resources.ResourceManager.GetObject("new_version", Weaverbird.Properties.Resources.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal Resources()
		{
		}
	}
}

namespace Weaverbird
{
	public static class Spacing
	{
		static Spacing()
		{
			WbLog.Instance.Initialize();
		}

		public static T Offset<T>(IReadOnlyWesh<Wb3fPoint> meshIn, EOffsetType offsetType, DistancingOperationSettings<T> settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			meshIn = meshIn.UnifyFacesWinding(settings.Factory);
			return SubdivisionOperations.SubdivideForDocument<T>(meshIn, new NormalsProcessor((meshIn is INormalsCarrier) ? ((INormalsCarrier)meshIn).GetNormals() : new NormalsArray(meshIn), offsetType, settings.Distance), settings);
		}

		public static T Thicken<T>(IReadOnlyWesh<Wb3fPoint> meshIn, EOffsetType offsetType, DistancingOperationSettings<T> settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			meshIn = meshIn.UnifyFacesWinding(settings.Factory);
			return SubdivisionOperations.SubdivideForDocument<T>(meshIn, new OffsetWeaver((meshIn is INormalsCarrier) ? ((INormalsCarrier)meshIn).GetNormals() : new NormalsArray(meshIn), offsetType, settings.Distance), settings);
		}

		public static T Stellate<T>(IReadOnlyWesh<Wb3fPoint> meshIn, DistancingOperationSettings<T> settings)
		{
			if (meshIn == null)
			{
				throw new ArgumentNullException("meshIn");
			}
			return SubdivisionOperations.SubdivideForDocument<T>(meshIn, new NumberDrivenWeaver(settings.Distance), settings);
		}
	}
}

namespace Weaverbird.Storage
{
	public class AttributedGeometry
	{
		private IGeometry geometry;

		private Attributes attributes;

		public IGeometry Geometry
		{
			get
			{
				return this.geometry;
			}
			set
			{
				this.geometry = value;
			}
		}

		public Attributes Attribute
		{
			get
			{
				return this.attributes;
			}
			set
			{
				this.attributes = value;
			}
		}

		public Guid Id
		{
			get
			{
				return this.Attribute.Id;
			}
		}

		public AttributedGeometry(IGeometry geom) : this(geom, new Attributes())
		{
		}

		public AttributedGeometry(IGeometry geom, Guid id) : this(geom, new Attributes(id))
		{
		}

		public AttributedGeometry(IGeometry geom, Attributes attributes)
		{
			if (geom == null)
			{
				throw new ArgumentNullException("geom");
			}
			this.Geometry = geom;
			if (attributes == null)
			{
				attributes = new Attributes();
			}
			this.Attribute = attributes;
		}
	}

	public class Attributes
	{
		private Guid id;

		private Color color;

		private string name;

		public Guid Id
		{
			get
			{
				return this.id;
			}
			private set
			{
				this.id = value;
			}
		}

		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public Attributes() : this(Guid.NewGuid())
		{
		}

		public Attributes(Guid id)
		{
			this.Id = id;
		}
	}
}
