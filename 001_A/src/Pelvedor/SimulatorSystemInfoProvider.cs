/*
 * Wraps another ISystemInfoProvider for the simulator and keeps settings in memory, seeded from
 * SimulatorConfiguration entries under the "previewer." prefix, instead of passing them to the
 * wrapped provider. The cache folder can be overridden by configuration, while resolution, device
 * id, data folder and startup pass through unchanged.
 */
namespace Pelvedor
{
	internal class SimulatorSystemInfoProvider : ISystemInfoProvider
	{
		ISystemInfoProvider isip;
		PropertyBag settings = new PropertyBag();

		public SimulatorSystemInfoProvider(ISystemInfoProvider isip)
		{
			this.isip = isip;
			// Replaces the empty bag set by the field initializer.
			this.settings = PropertyBag.From(RuntimeBase.Base.SimulatorConfiguration, "previewer.");
		}

		public void Startup()
		{
			this.isip.Startup();
		}

		/// <summary>
		/// An empty or null name is ignored; a null value removes an existing key.
		/// </summary>
		public void SaveSetting(string name, string value)
		{
			if (!string.IsNullOrEmpty(name))
			{
				if (settings.ContainsKey(name))
				{
					if (value == null)
						settings.Remove(name);
					else
						settings[name] = value;
				}
				else if (value != null)
					settings.Add(name, value);
			}
		}

		public string LoadSetting(string name, string defaultValue)
		{
			if (settings.ContainsKey(name))
				return settings[name];
			else
				return defaultValue;
		}

		public string LoadSetting(string name)
		{
			return LoadSetting(name, null);
		}

		public void ScreenResolution(out int width, out int height)
		{
			isip.ScreenResolution(out width, out height);
		}

		public string DeviceID
		{
			get { return isip.DeviceID; }
		}

		public string CacheFolder
		{
			get
			{
				// A non-null "cachefolder" configuration value takes precedence over the wrapped
				// provider's folder.
				return RuntimeBase.Base.SimulatorConfiguration["cachefolder"] ?? isip.CacheFolder;
			}
		}

		public string DataFolder
		{
			get
			{
				return isip.DataFolder;
			}
		}
	}
}
