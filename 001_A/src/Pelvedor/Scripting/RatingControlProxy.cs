namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a rating: its value is the number of stars given.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class RatingControlProxy : ControlProxy
	{
		public RatingControlProxy(DWRatingControl control)
			: base(control)
		{
		}

		public DWRatingControl Rating
		{
			get { return view as DWRatingControl; }
		}

		public override string Value
		{
			get { return Rating != null ? ToText(Rating.Rating) : null; }
			set
			{
				float rating;
				if (Rating != null && float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rating))
					Rating.Rating = rating;
			}
		}
	}
}
