/*
 * Reads string settings by key through the lookup each subclass supplies, where a null result
 * means the key is missing. GetValue turns a missing key into an empty string and rewrites values
 * that start with "~" through FQA.Q and WWA.amu. The string indexers return raw values instead.
 * ApplyContentSettings fills ContentMode and ContentAlignment from the settings; when
 * Settings.Version is 1 or less it also reads the older htmlcontent keys.
 */
using Pelvedor;

namespace A
{
	internal abstract class IWA
	{
		public DWAlignment ContentMode;
		public DWAlignment ContentAlignment;
		private LWA settings;
		
		protected abstract string GetRawValue(string key);

		public IWA(LWA settings)
		{
			Settings = settings;
		}
		
		public LWA Settings
		{
			get
			{
				return settings;
			}
			private set
			{
				settings = value;
			}
		}
		
		public virtual void SetValue(string key, string value)
		{
		}

		/// <summary>
		/// Never returns null, unlike the indexers.
		/// </summary>
		public string GetValue(string key)
		{
			string text = GetRawValue(key);
			if (text == null)
			{
				return string.Empty;
			}
			if (text.StartsWith("~"))
			{
				return WWA.amu(FQA.Q(text, GWA.MJ, null).LJ(null));
			}
			return text;
		}

		public string this[string key]
		{
			get
			{
				return GetRawValue(key);
			}
			set
			{
				SetValue(key, value);
			}
		}

		/// <summary>
		/// Returns the first key whose raw value is not null, so an empty string counts as found;
		/// for example "a" missing and "b" set to "x" yields "x".
		/// </summary>
		public string this[params string[] keys]
		{
			get
			{
				string[] array = keys;
				for (int i = 0; i < array.Length; i++)
				{
					string text = this[array[i]];
					if (text != null)
					{
						return text;
					}
				}
				return null;
			}
		}
		
		/// <summary>
		/// Order matters: the htmlcontent keys are applied first, so contentmode and
		/// contentalignment override them when present.
		/// </summary>
		protected virtual void ApplyContentSettings()
		{
			if (Settings.Version <= 1)
			{
				string text;
				DWAlignment dWAlignment = DWAlignment.Default;
				text = GetRawValue("htmlcontentmode");
				if (!string.IsNullOrEmpty(text))
				{
					dWAlignment = FYA.J(text);
					if (dWAlignment == DWAlignment.ScaleAspectFill || dWAlignment == DWAlignment.ScaleAspectFit)
					{
						// In this class SetValue does nothing unless a subclass overrides it.
						SetValue("noscaling", dWAlignment.ToString());
					}
				}
				// A non-empty alignment value replaces the mode value held in dWAlignment, and
				// only a result other than Default is split into ContentMode and ContentAlignment.
				text = GetRawValue("htmlcontentalignment");
				if (!string.IsNullOrEmpty(text))
				{
					dWAlignment = FYA.J(text);
				}
				if (dWAlignment != DWAlignment.Default)
				{
					ContentMode = FYA.J(dWAlignment);
					ContentAlignment = FYA.N(dWAlignment);
				}
			}
			string text2;
			text2 = GetRawValue("contentmode");
			if (!string.IsNullOrEmpty(text2))
			{
				ContentMode = FYA.J(text2);
			}
			text2 = GetRawValue("contentalignment");
			if (!string.IsNullOrEmpty(text2))
			{
				ContentAlignment = FYA.J(text2);
			}
		}
	}
}
