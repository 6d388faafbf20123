/*
 * Turns one CMS list entry into a playable track record, copying its name, URL, image id and
 * order, plus optional extras looked up by key. Apart from the constructor, the type is plain
 * get/set state, and the linked item behind PL is created once on first access and then reused.
 */
using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The debugger shows each instance as its running order and title, for example "3: Intro".
	/// </summary>
	[System.Diagnostics.DebuggerDisplay ("{TrackNr}: {Title}")]
	class FEL
	{
		internal enum KEL
		{
			Q,
			N,
			T,
			J,
			I
		}

        /// <summary>
        /// Leaves every field at its default, so strings are null and DiscNumber and TrackNumber
        /// stay null.
        /// </summary>
        public FEL() { }
		public FEL(CMSListContent content, Pelvedor.DWAlbum album = null)
		{
			Album = album;
			Title = content.Name;
			StreamUrl = content.Url;
			ArtworkUrl = content.ImageId;
			TrackNr = content.Order;
			// "as string" gives null when the stored extra is not a string, so Artists, iTunesUrl
			// and PurchaseUrl can be null even though the fallback is an empty string.
			Artists = content.ExtraFields.TryGetWithDefault("Interpret", string.Empty) as string;
			iTunesUrl = content.ExtraFields.TryGetWithDefault("iTunesUrl", string.Empty) as string;
			PurchaseUrl = content.ExtraFields.TryGetWithDefault("PurchaseUrl", string.Empty) as string;
			Offset = Convert.ToDouble(content.ExtraFields.TryGetWithDefault("Offset", 0.0));
			Duration = Convert.ToInt32(content.ExtraFields.TryGetWithDefault("Duration", 0));
			// Wrapped in int? so this constructor always sets a value, 0 when the fallback is
			// used, while the separate DiscNr is never set here and stays null.
			DiscNumber = new int?(Convert.ToInt32(content.ExtraFields.TryGetWithDefault("DiscNumber", 0)));
			TrackNumber = new int?(Convert.ToInt32(content.ExtraFields.TryGetWithDefault("TrackNumber", 0)));

			// ExternalId is only assigned for a non-empty id, so an empty one leaves it null.
			if (!string.IsNullOrEmpty (content.ExternalDataSourceID)) {
				ExternalId = content.ExternalDataSourceID;
			}
			// The source entry is kept so that fields not copied above can still be reached.
			CMSListContent = content;

			SourceId = content.ApplicationItemId;
		}

		private KVL _MachineLinkActivityItem;

		internal KVL PL {
			get {
				// Created on the first read and cached in the field, so every later read returns
				// the same instance built around this track.
				return this._MachineLinkActivityItem ?? (this._MachineLinkActivityItem = new KVL (this));
			}
		}


		private FEL.KEL _TrackType;
		public FEL.KEL TrackType {
			get { return this._TrackType; }
			set { this._TrackType = value; }
		}

		private string _Title;
		public string Title {
			get { return this._Title; }
			set { this._Title = value; }
		}

		private string _Artists;
		public string Artists {
			get { return this._Artists; }
			set { this._Artists = value; }
		}

		private string _StreamUrl;
		public string StreamUrl {
			get { return this._StreamUrl; }
			set { this._StreamUrl = value; }
		}

		private string _iTunesUrl;
		public string iTunesUrl {
			get { return this._iTunesUrl; }
			set { this._iTunesUrl = value; }
		}

		private string _PurchaseUrl;
		public string PurchaseUrl {
			get { return this._PurchaseUrl; }
			set { this._PurchaseUrl = value; }
		}

		private string _ArtworkUrl;
		public string ArtworkUrl {
			get { return this._ArtworkUrl; }
			set { this._ArtworkUrl = value; }
		}

		/// <summary>
		/// Lets a caller supply the artwork URL later by invoking the given callback, instead of
		/// reading the fixed ArtworkUrl.
		/// </summary>
		private Action<Action<string>> _GetArtworkUrl;
		public Action<Action<string>> GetArtworkUrl {
			get { return this._GetArtworkUrl; }
			set { this._GetArtworkUrl = value; }
		}

		private string _ExternalId;
		public string ExternalId {
			get { return this._ExternalId; }
			set { this._ExternalId = value; }
		}

		private double _Offset;
		public double Offset {
			get { return this._Offset; }
			set { this._Offset = value; }
		}

		private int _TrackNr;
		public int TrackNr {
			get { return this._TrackNr; }
			set { this._TrackNr = value; }
		}

		private int? _DiscNr;
		public int? DiscNr {
			get { return this._DiscNr; }
			set { this._DiscNr = value; }
		}

		private int? _DiscNumber;
		public int? DiscNumber {
			get { return this._DiscNumber; }
			set { this._DiscNumber = value; }
		}

		private int? _TrackNumber;
		public int? TrackNumber {
			get { return this._TrackNumber; }
			set { this._TrackNumber = value; }
		}

		private int _Duration;
		public int Duration {
			get { return this._Duration; }
			set { this._Duration = value; }
		}

		private Pelvedor.DWAlbum _Album;
		public Pelvedor.DWAlbum Album {
			get { return this._Album; }
			set { this._Album = value; }
		}

		private CMSListContent _cMSListContent;
		public CMSListContent CMSListContent {
			get { return this._cMSListContent; }
			set { this._cMSListContent = value; }
		}

		private bool _IsLikable;
		public bool IsLikable {
			get { return _IsLikable; }
			set { _IsLikable = value; }
		}

		private bool _IsSharable;
		public bool IsSharable {
			get { return _IsSharable; }
			set { _IsSharable = value; }
		}

		private Guid _SourceId;
		public Guid SourceId {
			get { return _SourceId; }
			set { _SourceId = value; }
		}

		private string _PublicationDateString;
		public string PublicationDateString {
			get { return _PublicationDateString; }
			set { _PublicationDateString = value; }
		}

		private DateTime _PublicationDate;
		public DateTime PublicationDate {
			get { return _PublicationDate; }
			set { _PublicationDate = value; }
		}


	}
}
