namespace Pelvedor
{
	partial class DWLinearLayout
	{
		internal void YIN(global::Android.Widget.Orientation orientation)
		{
			SetOrientation(orientation);
		}
	}
}
