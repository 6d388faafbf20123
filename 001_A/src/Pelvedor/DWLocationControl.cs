/*
 * Input control for picking a location, by typing an address, by long-pressing a map, or, for the
 * address text only, by pressing the map's location button. The chosen point is stored in Value as
 * "latitude;longitude" and pushed at once to the bound WSInputParameter. Initialize builds the
 * text field and map from ShowSearchField, ShowMapview, SearchFieldPlaceholder and ParentFragment,
 * so those must be set before it runs. Assigning ParameterBinding loads the bound value and,
 * depending on Mode, either geocodes it as an address or parses it as a coordinate pair. Lookups
 * go through an Android Geocoder, and text-field updates are routed through UIManager.Execute.
 */
using System;
using Android.Content;
using Android.Locations;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using MitaDex;
using System.Threading.Tasks;
using System.Drawing;
using Android.Util;
using System.Globalization;
using System.Linq;
using Pelvedor.DataModel;
using String = System.String;
using Locale = Java.Util.Locale;

namespace Pelvedor
{
	class DWLocationControl : DWLinearLayout, IInputControl
	{
		/// <summary>
		/// With Address, the bound value is treated as text to geocode; with Coordinate, the
		/// default, it is two numbers split by Separator.
		/// </summary>
		internal enum LocationMode { Coordinate, Address }
		internal LocationMode Mode = LocationMode.Coordinate;

		/// <summary>
		/// Used both to write Value and to split it again, so changing it between the two would
		/// stop a stored pair from parsing.
		/// </summary>
		char _separator = ';';
		DWMapView _mapView;
		DWTextField _textField;
		Geocoder _geoCoder;
		string _address;

		internal Fragment ParentFragment { get; set; }

		/// <summary>
		/// A new Geocoder with the device's default locale is created whenever the cached one
		/// reports itself disposed.
		/// </summary>
		Geocoder GeoCoder { get {
			if (_geoCoder.IsDisposed())
				_geoCoder = new Geocoder(Context, Locale.Default);
			return _geoCoder;
		}}

		public DWLocationControl(IntPtr handle,  global::Android.Runtime.JniHandleOwnership tranfer) : base(handle, tranfer)
		{ }

		public DWLocationControl(Context context) : base(context)
		{ }

		public DWLocationControl(Context context, Style style) : base(context, style)
		{ }

		public DWLocationControl(Context context, IControlDataBinding dataBinding, Style style) : base(context, dataBinding, style)
		{ }

		public void Initialize()
		{
			SetOrientation(global::Android.Widget.Orientation.Vertical);
			// This assigns the private style field, not the Style property inherited from
			// DWLinearLayout. It falls back to the current item's style, or to a fresh Style(null)
			// when there is no current item.
			style = style ?? (AppData.CurrentItem == null ? new Style(null) : AppData.CurrentItem.Style);

			if (ShowSearchField)
			{
				Focusable = true;
				FocusableInTouchMode = true;

				RequestFocus();

				_textField = new DWTextField(Context);
				_textField.DestroyBackground(false);
				_textField.SetBackgroundColor(global::Android.Graphics.Color.White);
				// Each text change passes through HandleEditingDidEnd, which geocodes the new text
				// into coordinates.
				_textField.AfterTextChanged += HandleEditingDidEnd;
                _textField.Hint = SearchFieldPlaceholder.OrWhenNullOrEmpty(DefaultSearchFieldPlaceholder);
                AddView(_textField);
            }

			if (ShowMapview)
			{
                _mapView = new DWMapView(Context, ParentFragment);
				_mapView.SetSize(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				_mapView.ShowsUserLocation = true;
				_mapView.ScrollEnabled = true;
				_mapView.ZoomEnabled = true;
				// A long press sets Value and the pin, then reverse geocodes the point to fill the
				// text field.
				_mapView.MapLongClick += (object s, DWMapView.LocationEventArgs a) => AddAnnotationToMapview(a.Latitude, a.Longitude, reverseGeocodeLocation: true);
                // The location button only fills the address text; Value and the binding are left
                // as they were.
                _mapView.LocationButtonClick += (object s, DWMapView.LocationEventArgs a) => GetAddressFromGeocoder(a.Latitude, a.Longitude);
				
                AddView(_mapView);
			}
		}

		/// <summary>
		/// The handler is detached while the text is set, so writing the address programmatically
		/// does not geocode it straight back into coordinates.
		/// </summary>
		void UpdateAddress(string address)
		{
			if (_textField.IsDestroyed())
				return;

			_address = address;
			_textField.AfterTextChanged -= HandleEditingDidEnd;
			_textField.Text = address;
			_textField.AfterTextChanged += HandleEditingDidEnd;
		}

		void GetUserLocation(object sender, EventArgs e)
		{
			// The work runs on the thread pool. A location with a latitude or a longitude of
			// exactly 0 is ignored.
			Task.Run(async () =>
			{
				if (_textField != null)
				{
					var location = await AppData.Services.IUserLocationService.GetLocationAsync();
					if (location.Latitude != 0 && location.Longitude != 0)
						GetAddressFromGeocoder(location.Latitude, location.Longitude);
				}
			});
		}

		/// <summary>
		/// This fires on every change, so typing "Rome" can start lookups for "R", "Ro" and so on.
		/// Blank text and text equal to _address are skipped.
		/// </summary>
		void HandleEditingDidEnd(object sender, EventArgs e)
		{
			if (_textField.IsDestroyed())
				return;

			var address = _textField.Text;
			if (String.IsNullOrWhiteSpace(address) || _address == address)
				return;

			_address = address;
			GetCoordinateFromGeocoder(address);
		}

		void AddAnnotationToMapview(double latitude, double longitude, bool animated = false, bool reverseGeocodeLocation = false, bool draggable = false)
		{
			// Value and the binding are updated even when there is no map to show the pin.
			SetResultValue(latitude, longitude);
			if (reverseGeocodeLocation)
				GetAddressFromGeocoder(latitude, longitude);

			if (_mapView == null)
				return;

			_mapView.AddAnnotation(latitude, longitude, L.S["Location"], String.Empty, true, animated, draggable);
		}

		async void GetAddressFromGeocoder(double latitude, double longitude)
		{
			// The point (0,0) counts as no location. Without a text field there is nowhere to show
			// the result, so no lookup is made.
			if ((latitude == 0.0 && longitude == 0.0) || _textField == null)
				return;

			try
			{
				var addressList = await GeoCoder.GetFromLocationAsync(latitude, longitude, 1);
				if (!addressList.IsEmpty())
				{
					System.Log.Info("Found {0} result(s) for latitude: {1} longitude:{2}", addressList.Count(), latitude, longitude);
					if (addressList.Count() > 0)
					{
						var address = addressList[0];
                        UIManager.Execute(() =>
                        {
                            // The first four address lines are joined with spaces, and a missing
                            // line formats as empty. For example, lines "A" and "B" give "A B  ".
                            UpdateAddress(string.Format("{0} {1} {2} {3}", address.GetAddressLine(0), address.GetAddressLine(1), address.GetAddressLine(2), address.GetAddressLine(3)));
                        });
					}
				}
			}
			catch (Exception ex)
			{
				// On a failed lookup the text field keeps its current text.
				System.Log.Info("Error while retreiving address for lat/long: {0}", ex.ToString());
			}
		}

		/// <summary>
		/// The first match becomes Value through AddAnnotationToMapview, with updateCamera passed
		/// as the animation flag. No reverse lookup follows, so the typed text stays as it is.
		/// </summary>
		async void GetCoordinateFromGeocoder(string location, bool updateCamera = true)
		{
			if (String.IsNullOrWhiteSpace(location))
				return;

			try
			{
				var addressList = await GeoCoder.GetFromLocationNameAsync(location, 1);
				if (!addressList.IsEmpty())
				{
					System.Log.Info("Found {0} result(s) for {1}", addressList.Count(), location);
					if (addressList.Count() > 0)
						AddAnnotationToMapview(addressList[0].Latitude, addressList[0].Longitude, animated: updateCamera);
				}
			}
			catch (Exception ex)
			{
				System.Log.Warning("Error while parsing address ['{1}'] to coordinate: {0}", ex, location);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_mapView.Destroy();
				_mapView = null;

				// The handler is removed before the field is destroyed, so the teardown cannot
				// trigger another geocoding call.
				if (!_textField.IsDisposed())
				{
					_textField.AfterTextChanged -= HandleEditingDidEnd;
					_textField.Destroy();
					_textField = null;
				}

				if (_geoCoder != null)
				{
					_geoCoder.Dispose();
					_geoCoder = null;
				}
			}
			base.Dispose(disposing);
		}

		internal bool ShowSearchField { get; set; }
		internal bool ShowMapview { get; set; }
        internal bool ShowUserLocationButton { get; set; }
		internal String SearchFieldPlaceholder { get; set; }
        protected string DefaultSearchFieldPlaceholder { get { return L.S["Search..."]; } }

		internal char Separator { get { return _separator; } set { _separator = value; } }

		internal void AddDraggableAnnotation(double lat, double lng)
		{
			AddDraggableAnnotationInternal(lat, lng);
		}

		internal void AddAddressLocation(string address)
		{
			AddAddressLocationInternal(address);
		}

		internal void SetResultValue(double latitude, double longitude)
		{
			System.Log.Info("Result location Latitude:{0}  Longitude:{1}", latitude, longitude);
			// The fixed en-GB culture always writes '.' as the decimal mark, so it cannot clash
			// with the separator. For example, 51.5 and -0.12 give "51.5;-0.12".
			Value = String.Format(new CultureInfo("en-GB"), "{0}{2}{1}", latitude, longitude, Separator);
			Bind();
		}

		void AddDraggableAnnotationInternal(double lat, double lng)
		{
			// Rejects (0,0) and anything outside ±90 latitude or ±180 longitude, so a latitude of
			// 95 places nothing.
			if ((lat == 0.0 && lng == 0.0) || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
				return;

			AddAnnotationToMapview(lat, lng, animated: true, reverseGeocodeLocation: false);
		}

		void AddAddressLocationInternal(string address)
		{
			if (_textField != null)
				UIManager.Execute(() =>
				{
					UpdateAddress(address);
				});
			// Geocoding runs even with no text field, and a match replaces Value with a coordinate
			// pair.
			GetCoordinateFromGeocoder(address);
		}

		/// <summary>
		/// This clears only the address text and the pins; Value and the binding keep the last
		/// coordinates.
		/// </summary>
		void ResetInternal()
		{
			if(!_textField.IsDestroyed())
				UIManager.Execute(() =>
				{
					UpdateAddress(string.Empty);
				});

			if (!_mapView.IsDestroyed())
				UIManager.Execute(() =>
				{
					_mapView.RemoveAnnotations();
				});
		}

		void UpdateControlFromBinding()
		{
			// The binding's value is used only when Value is still null, so a value that is
			// already set takes precedence.
			if (Value == null)
				Value = ParameterBinding.GetValue();

			switch (Mode)
			{
				case LocationMode.Address:
					var value = (Value as string) ?? String.Empty;
					AddAddressLocation(value);
					break;
				default:
					// Empty entries are dropped, so ";51.5;;-0.12" still yields [51.5, -0.12]. A
					// single number or three of them place nothing.
					var tokens = (Value as string ?? string.Empty).Split(new [] { Separator }, StringSplitOptions.RemoveEmptyEntries).Select(x => Global.DBDouble(x)).ToArray() ?? new double[0];
					if (tokens.Count() == 2)
						AddDraggableAnnotationInternal(tokens[0], tokens[1]);
					break;
			}
		}

		#region IInputControl implementation

		public void Bind()
		{
			if (ParameterBinding != null)
			{
				Validate();
				ParameterBinding.SetValue(GetValue(), false);
			}
		}

		public bool Validate()
		{
			return AppData.Services.IValidationService.IsValid(this);
		}

		/// <summary>
		/// errorMessage is always empty; the result comes from the validation service alone.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;
			return Validate();
		}

		public object GetValue()
		{
			return Value;
		}

		public void Reset()
		{
			ResetInternal();
		}

		public bool IsRequired { get; set; }
		public string DataType { get; set; }

		WSInputParameter parameterBinding;
		Style style;
		public WSInputParameter ParameterBinding
		{
			get { return parameterBinding; }
			// DataType is lowercased with "xsd:" removed, so "xsd:Double" becomes "double". A
			// valid coordinate pair, or a successfully geocoded address, flows through
			// SetResultValue and Bind and is written back to this binding as a "lat;lng" string.
			set
			{
				parameterBinding = value;
				DataType = value.DataType.OrWhenNullOrEmpty(string.Empty).ToLower().Replace("xsd:", string.Empty);
				UpdateControlFromBinding();
			}
		}

		#endregion
	}
}
