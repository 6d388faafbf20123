/*
 * Gives a Location that starts from RegionEventArgs with three zeros and an empty string.
 */
namespace Pelvedor.Services
{
	class Location : RegionEventArgs
	{
		public Location()
			: base(0, 0, 0, string.Empty)
		{

		}

	}
}
