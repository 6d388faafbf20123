using System;
using System.Diagnostics;
using Pelvedor;

namespace A
{
	[DebuggerDisplay("{TrackNr}: {Title}")]
	partial class Track
	{

		public Track(Pelvedor.CMSListContent cms, SLB album = null)
		{
			this.Album = album;
			this.Title = cms.Name;
			this.StreamUrl = cms.Url;
			this.ArtworkUrl = cms.ImageId;
			this.TrackNr = cms.Order;
			this.Artists = cms.ExtraFields.Q(Strings.S6_1_1_0_11_1_012, string.Empty) as string;
			this.iTunesUrl = cms.ExtraFields.Q(Strings.S6_1_1_0_11_1_1, string.Empty) as string;
			this.PurchaseUrl = cms.ExtraFields.Q(Strings.S6_1_1_0_11_1_2, string.Empty) as string;
			this.Offset = Convert.ToDouble(cms.ExtraFields.Q(Strings.S6_1_1_0_11_1_3, 0d));
			this.Duration = Convert.ToInt32(cms.ExtraFields.Q(Strings.S6_1_1_0_11_1_4, 0));
			this.DiscNumber = Convert.ToInt32(cms.ExtraFields.Q(Strings.S2_5_4_7_1_5, 0));
			this.TrackNumber = Convert.ToInt32(cms.ExtraFields.Q(Strings.S6_1_1_0_11_1_5, 0));
			// An empty external source ID leaves ExternalId null instead of an empty string.
			if (!string.IsNullOrEmpty(cms.ExternalDataSourceID)) { this.ExternalId = cms.ExternalDataSourceID; }
			this.CMSListContent = cms;
			this.SourceId = cms.ApplicationItemId;
		}

		internal enum TrackKind
		{
			Unknown = 0,
			AudioTrack = 1,
			VideoTrack = 2,
			Advertisement = 3,
			Feedback = 4
		}

		public TrackKind TrackType { get; set; }

		#region Properties
		private WZZ m_Wrapper;
		/// <summary>
		/// Created on first use and kept, so every caller shares one wrapper per track.
		/// </summary>
		internal WZZ Wrapper => m_Wrapper ?? (m_Wrapper = new WZZ(this));

		/// <summary>
		/// Title of the track
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Artists credited for the track
		/// </summary>
		public string Artists { get; set; }

		/// <summary>
		/// URL for streaming the track
		/// </summary>
		public string StreamUrl { get; set; }

		/// <summary>
		/// URL for purchasing the track on iTunes
		/// </summary>
		public string iTunesUrl { get; set; }

		/// <summary>
		/// URL for purchasing the track
		/// </summary>
		public string PurchaseUrl { get; set; }

		/// <summary>
		/// URL for the artwork associated with the track
		/// </summary>
		public string ArtworkUrl { get; set; }

		/// <summary>
		/// Evaluates the callback with the current artwork URL
		/// </summary>
		public System.Action<System.Action<string>> GetArtworkUrl { get; set; }

		/// <summary>
		/// A reserved identifier for identifying the track
		/// </summary>
		public string ExternalId { get; set; }

		/// <summary>
		/// Offset of a live track in seconds
		/// </summary>
		public double Offset { get; set; }

		/// <summary>
		/// Track number
		/// </summary>
		public int TrackNr { get; set; }

		public int? DiscNr { get; set; }

		public int? DiscNumber { get; set; }

		public int? TrackNumber { get; set; }

		public int Duration { get; set; }

		public SLB Album { get; set; }

		/// <summary>
		/// Reference to original CMS list content
		/// </summary>
		public Pelvedor.CMSListContent CMSListContent { get; set; }

		/// <summary>
		/// is the item likable
		/// </summary>
		public bool IsLikable { get; set; }

		/// <summary>
		/// is the item sharable
		/// </summary>
		public bool IsSharable { get; set; }

		/// <summary>
		/// A unique identifier which distinguishes the item across the app
		/// </summary>
		public Guid SourceId { get; set; }

		/// <summary>
		/// Publishing date as a string
		/// </summary>
		public string PublicationDateString { get; set; }

		/// <summary>
		/// Publication date
		/// </summary>
		public DateTime PublicationDate { get; set; }
		#endregion
	}

	sealed class ControlDataBinding : Pelvedor.IControlDataBinding
	{
		internal ControlDataBinding() { }
		internal ControlDataBinding(SRC atd)
			: this()
		{
			this.Binding = atd.Name;
			this.Text = atd.DisplayName;
			// A nullable attribute becomes an optional field, a non-nullable one a required field.
			this.IsRequired = !atd.IsNullable;
			// The control is named by the attribute's data type ID rendered as text.
			this.Control = atd.DataTypeId.ToString();
		}

		public string Text { get; set; }
		public string Binding { get; set; }
		public string Control { get; set; }
		public bool IsRequired { get; set; }
		public Type Type { get; set; }
		public string Group { get; set; }
	}

	sealed class JsonDeserializer
	{
		internal static object SyncRoot = new object();

		internal static T Deserialize<T>(string json)
		{
			try
			{
				// Every deserialization in the process runs under this one lock, so concurrent
				// callers wait for each other rather than run in parallel.
				lock (SyncRoot)
				{
					// This value is always replaced by ReadObject below and is only returned if
					// that call throws before the assignment, which cannot happen since the catch
					// returns default(T).
					var result = QDB.Q<T>(typeof(T));
                    // The JSON text is encoded as UTF-16 little-endian, which
                    // DataContractJsonSerializer detects and reads, so the text need not be
                    // re-encoded as UTF-8 first.
                    using (var stream = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(json)))
					{
						var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
						result = (T)serializer.ReadObject(stream);
                        stream.Close();
					}
					return result;
				}
			}
			catch (Exception ex) { PJB.R(Strings.S5_7_2_2_0_4_0_2, new object[] { ex }); }
			// Any failure, including a null json or text that does not match T, is logged and
			// yields default(T), so callers must check for null rather than catch.
			return default(T);
		}
	}
}
