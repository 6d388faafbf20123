/*
 * Declares the attributes that tag classes, interfaces and methods with command, data source, SOAP
 * header, version, layout and exposure metadata. Command and DataSource may be repeated on a class
 * or interface and are not inherited. Their shorter constructors chain to the three-argument one,
 * which throws ArgumentException for a null, empty or whitespace name.
 */
using System;

#pragma warning disable 1591

namespace Pelvedor.IxvoVo {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
	sealed class CommandAttribute : Attribute {
		/// <summary>
		/// A name alone gives an id of 0 and the text of Threads.Permission as the display value.
		/// </summary>
		public CommandAttribute(string name)
			: this(name, 0, Threads.Permission.ToString()) {
		}

		/// <summary>
		/// The display value defaults to the id as text, so an id of 7 yields "7".
		/// </summary>
		public CommandAttribute(string name, int weergaveId)
			: this(name, weergaveId, weergaveId.ToString()) {
		}

		public CommandAttribute(string name, int weergaveId, string weergave) {
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentException(Sollevan.Strings._3TZ);
			Name = name;
			WeergaveId = weergaveId;
			Weergave = weergave;
		}

		public string Name { get; set; }
		public int WeergaveId { get; set; }
		public string Weergave { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
	sealed class DataSourceAttribute : Attribute {
		public DataSourceAttribute(string name)
			: this(name, 0, Threads.Permission.ToString()) {
		}
		/// <summary>
		/// Same defaults as CommandAttribute: an id of 3 alone yields a DataSource of "3".
		/// </summary>
		public DataSourceAttribute(string name, int dataSourceId)
			: this(name, dataSourceId, dataSourceId.ToString()) {
		}

		public DataSourceAttribute(string name, int dataSourceId, string dataSource) {
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentException(Sollevan.Strings._3Ta);
			Name = name;
			DataSourceId = dataSourceId;
			DataSource = dataSource;
		}

		public string Name { get; set; }
		public int DataSourceId { get; set; }
		public string DataSource { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
	sealed class ExtraSoapHeaderAttribute : Attribute {
		/// <summary>
		/// The constructor is internal, so this attribute can only be applied to code in its own
		/// assembly.
		/// </summary>
		internal ExtraSoapHeaderAttribute(string methodName) {
			MethodName = methodName;
		}

		public string MethodName { get; set; }
	}


	/// <summary>
	/// Versioning attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	sealed class VersionAttribute : Attribute {
		public VersionAttribute(string requiredVersion, string preferedVersion) {
			RequiredVersion = requiredVersion;
			PreferedVersion = preferedVersion;
		}
		internal string RequiredVersion { get; set; }
		internal string PreferedVersion { get; set; }
	}

	/// <summary>
	/// Layout file, attached to a class
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	sealed class LayoutAttribute : Attribute {
		public LayoutAttribute(string layoutFile) {
			Ignore.Contract(Sollevan.Strings._3Tb, layoutFile);
			LayoutFile = layoutFile;
		}
		internal string LayoutFile { get; set; }

	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	sealed class ExposureAttribute : Attribute {
		/// <summary>
		/// The private parameterless constructor means every use must name an ExposureType.
		/// </summary>
		private ExposureAttribute() { }
		public ExposureAttribute(ExposureType type) {
			Type = type;
		}
		internal ExposureType Type { get; private set; }

		internal enum ExposureType {
			Internal = 0,
			External = 1,
		}
	}

}
