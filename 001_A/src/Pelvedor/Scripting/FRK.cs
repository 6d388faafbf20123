namespace Pelvedor.Scripting
{
	using Pelvedor;

    /// <summary>
	/// FRK represents a lat/lon pair.
	/// </summary>
	sealed partial class FRK : ARK
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FRK"/> class.
		/// </summary>
		/// <param name="control">The current control</param>
		/// <param name="latMethod">The lat script method</param>
		/// <param name="lonMethod">The lon script method</param>
		/// <param name="accuracyMethod">The accuracy script method</param>
		public FRK(Pelvedor.Scripting.ControlProxy control, FNK latMethod, FNK lonMethod, FNK accuracyMethod)
			: base(control, latMethod)
		{
			// The latitude script is handed to the base class and read back as lat_; only
			// longitude and accuracy are kept here.
			lon = lonMethod;
			accuracy = accuracyMethod;
		}

		/// <summary>
		/// Intentionally empty: a marker is placed only by T, so this pass leaves the map
		/// untouched.
		/// </summary>
		public override void R(object dataObject)
		{
		}

		/// <summary>
		/// Places a marker at the evaluated location on the map view.
		/// The accuracy of the location is used as the marker label.
		/// </summary>
		/// <param name="dataObject">Data object.</param>
		public override void T(object dataObject)
		{
            // Controls whose view is not an ICMapView are skipped without error.
            var r = J.View as Pelvedor.ICMapView;
			if (r != null)
			{
                var latitude = KRK.jvw(lat_.Evaluate(dataObject));
                var longitude = KRK.jvw(lon.Evaluate(dataObject));
                // No marker is set unless both coordinates convert; a missing latitude or
                // longitude leaves any existing marker as it is.
                if (latitude.HasValue && longitude.HasValue)
                {
                    // An accuracy that cannot be converted falls back to an empty label rather
                    // than blocking the marker.
                    var txt = PSK.T(KRK.jvq(accuracy.Evaluate(dataObject)), string.Empty);
                    r.SetMarker(latitude.Value, longitude.Value, txt, string.Empty, true); 
                }
			}
		}
	}
}
