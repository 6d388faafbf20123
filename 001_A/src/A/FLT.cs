using Android.Content;
using Android.Graphics;
using Android.Locations;
using Newtonsoft.Json;

namespace A
{
	/// <summary>
	/// Return of error reaching external source, like web or databanks.
	/// </summary>
    internal delegate void FLT(Pelvedor.ITwitterDataSource sender, object exceptionObject, EGT request);
}
