/*
 * Stores translations in a two-level map grouped by id, and adds loading and single-string
 * registration to L.Translations. TranslationMap.Add files each key under its id and replaces a
 * value only when it differs. Flatten merges the entries of every id into one dictionary, and a
 * key met again overwrites the earlier value. Load calls S.LoadFromFile and falls back to
 * LoadEmbedded when maps[3] is still null afterwards. Add edits the shared strings dictionary
 * while holding synchronizationToken.
 */
using System;		
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace System
{
	internal static partial class L
	{
		#region Translations
		internal partial class Translations
		{
			private class TranslationMap
			{
				/// <summary>
				/// Ids are matched without regard to case, but the inner dictionaries use the
				/// default comparer, so keys inside an id are case-sensitive.
				/// </summary>
				Dictionary<string, Dictionary<string, string>> map = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

				/// <summary>
				/// Returns true only when a value was stored or changed. A null or empty id, key or
				/// value is logged under the Locale category and rejected.
				/// </summary>
				public bool Add(string id, string key, string value)
				{
					if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
					{
						Log.InfoWithCategory("Locale", "Skip: {0}.{1}={2}", id ?? "null", key ?? "null", value ?? "null");
						return false;
					}

					if (!map.ContainsKey(id))
					{
						map.Add(id, new Dictionary<string, string>());
					}

					// For an existing key, a different value replaces the old one without changing
					// Count, and an equal value returns false. For example, adding (menu, ok, OK)
					// twice returns true and then false, and Count stays 1.
					if (map[id].ContainsKey(key))
					{
						if (map[id][key] != value)
						{
							map[id][key] = value;
						}
						else
						{
							// Item with the same value already in there.
							return false;
						}
					}
					else
					{
						map[id].Add(key, value);
						Count++;
					}

					return true;
				}

				// number of tanslations loaded.
				public int Count { get; private set; }

				public Dictionary<string, string> this[string id]
				{
					// An unknown id gives null instead of throwing.
					get { return map.ContainsKey(id) ? map[id] : null; }
				}

				public string this[string id, string key]
				{
					get { return (map.ContainsKey(id) && map[id].ContainsKey(key)) ? map[id][key] : null; }
				}

				/// <summary>
				/// Copy the contents of the current translation map to dest
				///
				/// Duplicate key entries will be
				/// overwritten in the destination.
				/// </summary>
				public void Flatten(Dictionary<string, string> dest)
				{
					// All is used here as a loop. Each lambda returns true, so every id and every
					// entry is visited.
					map.All(kvp => {
						kvp.Value.All(trans => {
							if (dest.ContainsKey(trans.Key))
							{
								dest[trans.Key] = trans.Value;
							}
							else
							{
								dest.Add(trans.Key, trans.Value);
							}
							return true;
						});
						return true;
					});
				}

			}

			public void Load(string langCode)
			{
				S.LoadFromFile(MitaDexManager.TRANSLATION_DATA, null);

				if (maps[3] == null)
				{
					Log.Debug("Translation {0} not available, using embedded translation when available.", langCode);

					LoadEmbedded(langCode);
				}
			}

			public void Add(string key, string translation)
			{
				lock (synchronizationToken)
				{
					// An empty translation deletes the key. A non-empty translation is stored only
					// when the key is absent, so the first translation registered for a key is
					// kept.
					if (string.IsNullOrEmpty(translation))
					{
						if (strings.ContainsKey(key))
						{
							strings.Remove(key);
						}
						return;
					}

					if (!strings.ContainsKey(key))
					{
						strings.Add(key, translation);
					}
				}
			}
		}
		#endregion
	}
}
