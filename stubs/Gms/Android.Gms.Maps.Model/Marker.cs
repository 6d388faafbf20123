// Stand-in for Google Play services' Android.Gms.Maps.Model.Marker: a marker on a GoogleMap, kept in the
// map's list until removed. At most one marker of a map shows its info window.
using System;

namespace Android.Gms.Maps.Model
{
	public sealed partial class Marker : Java.Lang.Object
	{
		readonly GoogleMap map;
		LatLng position;

		internal Marker(GoogleMap map, string id, MarkerOptions options)
		{
			this.map = map;
			Id = id;
			position = options.Position ?? throw new ArgumentException("no position in the marker options", nameof(options));
			Title = options.Title;
			Snippet = options.Snippet;
			Icon = options.Icon;
			Draggable = options.IsDraggable;
			Visible = true;
		}

		public string Id { get; private set; }

		public LatLng Position {
			get => position;
			set => position = value ?? throw new ArgumentNullException(nameof(value), "latlng cannot be null");
		}

		public string Title { get; set; }

		public string Snippet { get; set; }

		public bool Draggable { get; set; }

		public bool Visible { get; set; }

		internal BitmapDescriptor Icon { get; private set; }

		public void SetIcon(BitmapDescriptor icon)
		{
			Icon = icon;
		}

		public bool IsInfoWindowShown => map.InfoWindowMarker == this;

		// As on a device, a hidden marker or one without a title shows no info window.
		public void ShowInfoWindow()
		{
			if (Visible && Title != null && map.Markers.Contains(this))
				map.InfoWindowMarker = this;
		}

		public void HideInfoWindow()
		{
			if (IsInfoWindowShown)
				map.InfoWindowMarker = null;
		}

		public void Remove()
		{
			HideInfoWindow();
			map.Markers.Remove(this);
		}
	}
}
