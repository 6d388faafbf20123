namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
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
	}
}
