namespace A
{
	/// <summary>
	/// The platform library that A/MOL loads, as the copies of the framework in this folder name it:
	/// <see cref="Pelvedor.ISystemInfoProvider"/> with its members renamed (T Startup, J SaveSetting, I
	/// LoadSetting, X the cache folder, Y the data folder, D the screen resolution). Each YOL is a
	/// Pelvedor.ISystemInfoProvider: the framework's members hand on to the renamed ones.
	/// </summary>
	internal interface YOL : Pelvedor.ISystemInfoProvider
	{
		void T();

		void J(string key, string value);

		string I(string key);

		string I(string key, string defaultValue);

		string X { get; }

		string Y { get; }

		void D(out int width, out int height);

		void Pelvedor.ISystemInfoProvider.Startup()
		{
			T();
		}

		void Pelvedor.ISystemInfoProvider.SaveSetting(string name, string value)
		{
			J(name, value);
		}

		string Pelvedor.ISystemInfoProvider.LoadSetting(string name)
		{
			return I(name);
		}

		string Pelvedor.ISystemInfoProvider.LoadSetting(string name, string defaultValue)
		{
			return I(name, defaultValue);
		}

		string Pelvedor.ISystemInfoProvider.CacheFolder
		{
			get { return X; }
		}

		string Pelvedor.ISystemInfoProvider.DataFolder
		{
			get { return Y; }
		}

		void Pelvedor.ISystemInfoProvider.ScreenResolution(out int width, out int height)
		{
			D(out width, out height);
		}
	}
}
