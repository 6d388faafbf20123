// Stand-in for the device's store behind Android.Content.ISharedPreferences: the values of one name in memory,
// written on Commit or Apply to an XML file in the app's shared_prefs folder and read from it at first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
	sealed partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		readonly string file;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal SharedPreferences(string file)
		{
			this.file = file;
			if (File.Exists(file))
				foreach (var e in XDocument.Load(file).Root.Elements())
					values[(string)e.Attribute("name")] = Read(e);
		}

		static object Read(XElement e)
		{
			var value = (string)e.Attribute("value");
			switch (e.Name.LocalName)
			{
				case "int": return int.Parse(value, CultureInfo.InvariantCulture);
				case "long": return long.Parse(value, CultureInfo.InvariantCulture);
				case "float": return float.Parse(value, CultureInfo.InvariantCulture);
				case "boolean": return bool.Parse(value);
				default: return e.Value;
			}
		}

		static XElement Write(string key, object value)
		{
			switch (value)
			{
				case string s: return new XElement("string", new XAttribute("name", key), s);
				case int i: return new XElement("int", new XAttribute("name", key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture)));
				case long l: return new XElement("long", new XAttribute("name", key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture)));
				case float f: return new XElement("float", new XAttribute("name", key), new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture)));
				default: return new XElement("boolean", new XAttribute("name", key), new XAttribute("value", (bool)value ? "true" : "false"));
			}
		}

		public IDictionary<string, object> All
		{
			get { lock (values) return new Dictionary<string, object>(values); }
		}

		public bool Contains(string key)
		{
			lock (values)
				return values.ContainsKey(key);
		}

		T Get<T>(string key, T defValue)
		{
			lock (values)
			{
				if (!values.TryGetValue(key, out var v))
					return defValue;
				if (v is T t)
					return t;
				throw new InvalidCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name);
			}
		}

		public string GetString(string key, string defValue) { return Get(key, defValue); }
		public int GetInt(string key, int defValue) { return Get(key, defValue); }
		public long GetLong(string key, long defValue) { return Get(key, defValue); }
		public float GetFloat(string key, float defValue) { return Get(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		void Save()
		{
			XDocument doc;
			lock (values)
				doc = new XDocument(new XElement("map", values.Select(p => Write(p.Key, p.Value))));
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			var temp = file + ".new";
			doc.Save(temp);
			File.Move(temp, file, true);
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences owner;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			bool clear;

			public Editor(SharedPreferences owner)
			{
				this.owner = owner;
			}

			ISharedPreferencesEditor Put(string key, object value)
			{
				lock (changes)
					changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
			public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }

			/// <summary>A removal is a change to null.</summary>
			public ISharedPreferencesEditor Remove(string key) { return Put(key, null); }

			public ISharedPreferencesEditor Clear()
			{
				clear = true;
				return this;
			}

			public bool Commit()
			{
				lock (owner.values)
				{
					if (clear)
						owner.values.Clear();
					lock (changes)
					{
						foreach (var change in changes)
						{
							if (change.Value == null)
								owner.values.Remove(change.Key);
							else
								owner.values[change.Key] = change.Value;
						}
						changes.Clear();
					}
					clear = false;
				}
				try
				{
					owner.Save();
					return true;
				}
				catch (IOException)
				{
					return false;
				}
			}

			public void Apply()
			{
				Commit();
			}
		}
	}
}
