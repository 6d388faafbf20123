// Stand-in for Google Play services' Android.Gms.Maps.Model.MarkerOptions: the settings a marker is added
// with; each setter returns the options so that calls chain.
namespace Android.Gms.Maps.Model
{
	public sealed partial class MarkerOptions : Java.Lang.Object
	{
		public LatLng Position { get; private set; }

		public string Title { get; private set; }

		public string Snippet { get; private set; }

		public BitmapDescriptor Icon { get; private set; }

		public bool IsDraggable { get; private set; }

		public MarkerOptions SetPosition(LatLng position)
		{
			Position = position;
			return this;
		}

		public MarkerOptions SetTitle(string title)
		{
			Title = title;
			return this;
		}

		public MarkerOptions SetSnippet(string snippet)
		{
			Snippet = snippet;
			return this;
		}

		public MarkerOptions InvokeIcon(BitmapDescriptor icon)
		{
			Icon = icon;
			return this;
		}

		public MarkerOptions Draggable(bool draggable)
		{
			IsDraggable = draggable;
			return this;
		}
	}
}
