namespace A
{
	/// <summary>
	/// The device's settings store and folders as the copies of the framework in this folder name them:
	/// <see cref="Pelvedor.ISystemInfoProvider"/> with its members renamed (C Startup, N SaveSetting, G
	/// LoadSetting, W the cache folder, Y the data folder, V the screen resolution). Each IGQ is a
	/// Pelvedor.ISystemInfoProvider: the framework's members hand on to the renamed ones.
	/// </summary>
	internal interface IGQ : Pelvedor.ISystemInfoProvider
	{
		void C();

		void N(string key, string value);

		string G(string key);

		string G(string key, string defaultValue);

		string W { get; }

		string Y { get; }

		void V(out int width, out int height);

		void Pelvedor.ISystemInfoProvider.Startup()
		{
			C();
		}

		void Pelvedor.ISystemInfoProvider.SaveSetting(string name, string value)
		{
			N(name, value);
		}

		string Pelvedor.ISystemInfoProvider.LoadSetting(string name)
		{
			return G(name);
		}

		string Pelvedor.ISystemInfoProvider.LoadSetting(string name, string defaultValue)
		{
			return G(name, defaultValue);
		}

		string Pelvedor.ISystemInfoProvider.CacheFolder
		{
			get { return W; }
		}

		string Pelvedor.ISystemInfoProvider.DataFolder
		{
			get { return Y; }
		}

		void Pelvedor.ISystemInfoProvider.ScreenResolution(out int width, out int height)
		{
			V(out width, out height);
		}
	}
}
