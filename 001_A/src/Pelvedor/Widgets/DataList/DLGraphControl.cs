/*
 * Shows the data list's entries as a Highcharts chart inside a web view, with a button that cycles
 * the chart type. OnCreateView loads an HTML page holding jQuery and Highcharts, and every script
 * sent through InjectJavascript is queued until that page finishes loading, then run as a
 * javascript: URL. SetupControl stores a callback that, once the page is ready, sets global chart
 * options and builds an empty chart. HandleDataChanged then turns the active entries into
 * label/value points and pushes them into the chart's first series and x axis. The load flag and
 * the script queue are shared between the web view callbacks and InjectJavascript.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MitaDex;
using Newtonsoft.Json.Linq;
using Environment = Pelvedor.Environment;

namespace Pelvedor.Widgets.DataList
{
	internal class DLGraphControl : DLControl
	{
		#region Lifecycle
		public DLGraphControl() : base()
		{
			this.dataPoints = new List<DLGraphDataPoint>();
		}

		internal DLGraphControl(DLDataContainer dataContainer) : base(artificialId: 0, dataContainer: dataContainer)
		{
			this.dataPoints = new List<DLGraphDataPoint>();
		}

		public DLGraphControl(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner){}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Cleared for every new view, so scripts queue until this freshly created web view has
			// finished loading the template.
			this.templateLoaded = false;

			FrameLayout view = new FrameLayout (Activity) {
				LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent)
			};

			this.webViewContainer = new DWWebView(Activity, this.Style);
			this.webViewContainer.Settings.SetSupportZoom(false);
			this.webViewContainer.OnPageFinished += WebViewLoadFinished;
			this.webViewContainer.OnError += WebViewLoadError;
			// The base URL lets the template's relative script sources (jQuery, highcharts.js)
			// resolve against the app's highcharts asset folder.
			this.webViewContainer.LoadDataWithBaseURL("file:///android_asset/highcharts/", this.pageTemplate, "text/html", "UTF-8", null);
			view.AddView (webViewContainer);

			// Pauses the web view while the fragment is hidden and resumes it when shown, skipping
			// either step once the web view is destroyed.
			this.OnFragmentHide += delegate {
				this.webViewContainer.NotDestroyed (wv => wv.Pause ());
			};

			this.OnFragmentShow += delegate {
				this.webViewContainer.NotDestroyed (wv => wv.Resume ());
			};

			// A 47 by 47 button in iPhone pixels, converted to this device's pixels and pinned to
			// the bottom-right corner with 10-pixel margins.
			this.btnToggleView = new ImageButton (Activity) {
				LayoutParameters = new FrameLayout.LayoutParams (Util.ConvertiPhonePixelsToThisDevicePixels (47), Util.ConvertiPhonePixelsToThisDevicePixels(47), GravityFlags.Bottom | GravityFlags.Right) {
					BottomMargin = 10,
					RightMargin = 10
				}
			};
			// The icon is picked from the current chart type and refreshed after each switch.
			this.btnToggleView.SetImageDrawable(this.ImageForNextChartType(this.currentChartType));
			this.btnToggleView.SetBackgroundDrawable (this.Resources.GetDrawable(Resource.Drawable.widget_roundList_centerItem));

			this.btnToggleView.Click += HandleSwitchGraphButtonClicked;
			view.AddView (btnToggleView);

			return view;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
		}

		public override void OnDestroyView()
		{
			// Detaches the click handler, if the button is not yet disposed, before the base class
			// tears the view down.
			this.btnToggleView.NotDisposed (b => b.Click -= this.HandleSwitchGraphButtonClicked);
			base.OnDestroyView();
		}

		private void HandleSwitchGraphButtonClicked (object sender, EventArgs e)
		{
			this.SwitchGraphType ();
			this.btnToggleView.SetImageDrawable(this.ImageForNextChartType(this.currentChartType));
		}

		/// <summary>
		/// Maps a chart type to its icon, tinted with the theme button color at 80% opacity. Bar
		/// and Column share the column icon, and Pie and Scatter have their own. Any other type
		/// gives null, which leaves the button without an image.
		/// </summary>
		private global::Android.Graphics.Drawables.Drawable ImageForNextChartType (Environment.ChartType type)
		{
			var color = Theme.Colors ["ButtonColor", "ControlBackgroundColor"].FromAlpha(0.8f);
			switch (type) {
			case Environment.ChartType.Bar:
			case Environment.ChartType.Column:
				return ImageHandler.GetColoredResource (this.Style, Resource.Drawable.grafik_column, color);
			case Environment.ChartType.Pie:
				return ImageHandler.GetColoredResource (this.Style, Resource.Drawable.grafik_pie, color);
			case Environment.ChartType.Scatter:
				return ImageHandler.GetColoredResource (this.Style, Resource.Drawable.grafik_scatter, color);
			}
			return null;
		}

		/// <summary>
		/// Runs once per load, because both handlers are removed first and a later page event
		/// cannot repeat the setup. The load flag is set next. If SetupControl has already stored
		/// its callback, that callback gets two asset names as global options and the current data
		/// is pushed. Finally each script queued before the load is run and the queue is emptied.
		/// </summary>
		void WebViewLoadFinished (object sender, DWWebView.BrowserEventArgs e)
		{
			this.webViewContainer.OnPageFinished -= WebViewLoadFinished;
			this.webViewContainer.OnError -= WebViewLoadError;

			this.templateLoaded = true;
			if (this.onWebLoadComplete != null) {
				var graphElements = new JObject ();
				graphElements.Add (new JProperty ("VMLRadialGradientURL", "vml-radial-gradient.png"));
				graphElements.Add (new JProperty ("canvasToolsURL", "canvas-tools.js"));

				this.onWebLoadComplete.Invoke(graphElements);

				this.HandleDataChanged ();
			}

			// Locked on the queue because InjectJavascript checks the load flag and adds to this
			// queue under the same lock.
			lock (this._injectedJavascript)
			{
				this._injectedJavascript.ForEach(js => this.InjectJavascript(js));
				this._injectedJavascript.Clear();
			}
		}

		/// <summary>
		/// An error also removes both handlers, but the load flag stays false, so later scripts
		/// keep queueing. The error is only logged.
		/// </summary>
		void WebViewLoadError (object sender, DWWebView.BrowserErrorEventArgs e)
		{
			this.webViewContainer.OnPageFinished -= WebViewLoadFinished;
			this.webViewContainer.OnError -= WebViewLoadError;

			Log.Error(e.Description);
		}

		internal override void CleanUp()
		{
			this.dataPoints.Clear();
		}

		#endregion

		#region Properties

		internal override Environment.DataListView ViewType
		{
			get { return Environment.DataListView.Graph; }
		}

		/// <summary>
		/// Read from the "ChartType" setting, with a missing or empty value read as "0", and cast
		/// to the enum.
		/// </summary>
		internal Environment.ChartType ChartType
		{
			get { return (Environment.ChartType)Global.DBInt(this["ChartType"].OrWhenNullOrEmpty("0")); }
		}

		/// <summary>
		/// Resolved on first use and cached, falling back to "Name" when the "GraphLabelField"
		/// setting is null or empty.
		/// </summary>
		internal string LabelField
		{
			get 
			{
				if (string.IsNullOrEmpty (this.labelField))
				{
					this.ResolveLabelField();
				}

				return this.labelField;
			}
		}

		/// <summary>
		/// Resolved on first use from the "GraphDataFieldOne" setting, defaulting to "Price".
		/// </summary>
		internal string DataFieldOne
		{
			get 
			{
				if (string.IsNullOrEmpty (this.dataFieldOne))
				{
					this.ResolveDataFieldOne();
				}

				return this.dataFieldOne;
			}
		}

		#endregion

		#region Chart Data

		private void ResolveLabelField()
		{
			var formFieldName = this["GraphLabelField"].OrWhenNullOrEmpty ("Name");
			if (!string.IsNullOrEmpty(formFieldName))
			{
				this.labelField = formFieldName;
				return;
			}

			if (this.DataContainer == null) { return; }

			var cmsList = this.DataContainer.CMSList;
			if (cmsList == null) { return; }

			this.labelField = cmsList.GetPathForFieldWithExpression (dataField => dataField.DataTypeId == Environment.DataTypes.String);
		}

		private void ResolveDataFieldOne()
		{
			this.dataFieldOne = this ["GraphDataFieldOne"].OrWhenNullOrEmpty ("Price");
		}

		/// <summary>
		/// The chart type from the settings becomes the starting type. The callback runs only after
		/// the template loads (see WebViewLoadFinished). It sets the color palette, plus any global
		/// options passed in, as Highcharts defaults before building the chart, so the new chart
		/// picks them up.
		/// </summary>
		protected override void SetupControl()
		{
			this.currentChartType = this.ChartType;

			this.SetupControlInternal (globalOptions => {
				var option = new JObject();
				option.Add(new JProperty("colors", new JArray(this.colorPalette)));

				if (globalOptions != null){
					option.Add (new JProperty("global", globalOptions));
				}

				this.InjectJavascript("Highcharts.setOptions(" + option.ToString() + ");");
				this.BuildInitialChart ();
			});
		}

		/// <summary>
		/// Rebuilds all points from the active data under syncRoot and pushes them to the chart. It
		/// returns without change when there is no active data or no CMS list. The value field is
		/// matched by name, ignoring case.
		/// </summary>
		protected override void HandleDataChanged()
		{
			lock (this.syncRoot)
			{
				if (this.ActiveData == null) { return; }

				var cmsList = this.DataContainer.CMSList;
				if (cmsList == null) { return; }

				var dataPointOneDataField = cmsList.DataFields.FirstOrDefault (dataField => string.Equals(dataField.Name, this.DataFieldOne, StringComparison.OrdinalIgnoreCase));

				var data = this.ActiveData.SelectMany(group => group.ToList());

				// A value field that is not numeric (Int, Float, Decimal, Money) is counted rather
				// than summed. Entries are grouped by that field's text, and each group becomes
				// one point whose value is the group size and whose label is that text.
				// For example, 3 entries with "Red" and 2 with "Blue" give the points Red=3
				// and Blue=2.
				if (dataPointOneDataField != null && 
					dataPointOneDataField.DataTypeId != Environment.DataTypes.Int &&
					dataPointOneDataField.DataTypeId != Environment.DataTypes.Float &&
					dataPointOneDataField.DataTypeId != Environment.DataTypes.Decimal &&
					dataPointOneDataField.DataTypeId != Environment.DataTypes.Money)
				{
					var categories = data.GroupBy (entry => Global.DBString (DataManager.GetValue(entry, dataPointOneDataField)));
					var points = new List<DLGraphDataPoint> ();

					foreach (var group in categories) {
						var firstEntry = group.FirstOrDefault();
						var dataPoint = new DLGraphDataPoint (group.Key)
						.AddValue ("DataPointOne", group.Count ());
						points.Add (dataPoint);
					}

					// Points are built into a new list first and then swapped in, so dataPoints is
					// replaced only once every point exists.
					this.dataPoints.Clear ();
					this.dataPoints.AddRange (points);
				}
				else
				{
					// Numeric or unmatched value field: one point per entry, labeled with the
					// entry's LabelField text and valued as a double. When no field matched, the
					// value is read by the configured name directly. For example, an entry with
					// Name "Tea" and Price 3.5 gives Tea=3.5.
					var points = new List<DLGraphDataPoint> ();

					foreach (var entry in data) {
						var val = (dataPointOneDataField != null) ? DataManager.GetValue (entry, dataPointOneDataField) : entry.GetValue(this.DataFieldOne);
						var dataPoint = new DLGraphDataPoint (Global.DBString (entry.GetValue(this.LabelField)))
							.AddValue ("DataPointOne", Global.DBDouble (val));

						points.Add (dataPoint);
					}

					this.dataPoints.Clear ();
					this.dataPoints.AddRange (points);
				}

				// Still inside the lock, so the script pushes exactly the set of points just
				// built.
				this.HandleDataChangedInternal ();
			}
		}

		/// <summary>
		/// Advances to the next enum value and wraps to zero after the last one: with four enum
		/// names, value 3 becomes (3 + 1) % 4 = 0. The new value indexes chartTypeStrings to name
		/// the Highcharts series type, and only the first series is updated.
		/// </summary>
		private void SwitchGraphType ()
		{
			var numberOfTypes = Enum.GetNames (typeof(Pelvedor.Environment.ChartType)).Length;
			this.currentChartType = (Environment.ChartType)(((int)this.currentChartType + 1) % numberOfTypes);
			this.InjectJavascript("var chart = $('#container').highcharts();chart.series[0].update({type: '" + this.chartTypeStrings[(int)this.currentChartType] + "' });");
		}

		#endregion

		#region Web Handling

		/// <summary>
		/// Builds the chart options as JSON: rendered into the #container div, with no title text,
		/// legend or credits. Columns are colored per point from the palette, pie points are
		/// selectable, and empty axes are hidden. The single series gets the current chart type's
		/// name and no data, and HandleDataChangedInternal fills it later.
		/// </summary>
		private void BuildInitialChart()
		{
			var chartDefinition = new JObject();
			var chartType = this.chartTypeStrings[(int)this.currentChartType];

			var chart = new JObject();
			chart.Add (new JProperty("renderTo", "container"));
			chart.Add (new JProperty("type", "column"));
			chart.Add (new JProperty("spacing", new JArray(20, 20, 40, 20)));
			chart.Add (new JProperty("animation", true));
			chartDefinition.Add (new JProperty("chart", chart));

			var title = new JObject();
			title.Add (new JProperty("text", null));
			chartDefinition.Add (new JProperty("title", title));

			var legend = new JObject();
			legend.Add (new JProperty("enabled", false));
			legend.Add (new JProperty("align", "bottom"));
			legend.Add (new JProperty("x", 0));
			chartDefinition.Add (new JProperty("legend", legend));

			var credits = new JObject();
			credits.Add (new JProperty("enabled", false));
			chartDefinition.Add (new JProperty("credits", credits));

			var plotOptions = new JObject();

			var series = new JObject ();
			series.Add (new JProperty("enabled", false));
			var dataLabels = new JObject ();
			dataLabels.Add (new JProperty("connectorColor", "#000"));
			dataLabels.Add (new JProperty("format", "<b>{point.name}</b>: {y}"));
			series.Add (new JProperty("dataLabels", dataLabels));
			plotOptions.Add (new JProperty("series", series));

			var pie = new JObject();
			pie.Add (new JProperty("allowPointSelect", true));
			pie.Add (new JProperty("showInLegend", true));
			var piedataLabels = new JObject();
			piedataLabels.Add (new JProperty("enabled", false));
			pie.Add (new JProperty("dataLabels", piedataLabels));
			plotOptions.Add (new JProperty("pie", pie));

			var column = new JObject();
			column.Add (new JProperty("colorByPoint", true));
			column.Add (new JProperty("colors", new JArray(this.colorPalette)));
			plotOptions.Add (new JProperty("column", column));
			chartDefinition.Add (new JProperty("plotOptions", plotOptions));

			var yAxis = new JObject();
			var yTitle = new JObject();
			yTitle.Add (new JProperty("enabled", false));
			yAxis.Add (new JProperty("title", yTitle));
			yAxis.Add (new JProperty("showEmpty", false));
			chartDefinition.Add (new JProperty("yAxis", yAxis));

			var xAxis = new JObject();
			var cats = new JArray();
			xAxis.Add (new JProperty("categories", cats));
			xAxis.Add (new JProperty("showEmpty", false));

			var xLabels = new JObject();
			xLabels.Add (new JProperty("formatter", "%%labelFormatter%%"));
			xLabels.Add (new JProperty("rotation", 50));
			xAxis.Add (new JProperty("labels", xLabels));
			chartDefinition.Add (new JProperty("xAxis", xAxis));

			var seriesCollection = new JArray();
			var seriesObj = new JObject ();
			seriesObj.Add (new JProperty ("type", chartType));
			var seriesDataLabel = new JObject ();
			seriesDataLabel.Add (new JProperty ("formatter", "%%labelFormatter%%"));
			seriesObj.Add (new JProperty("dataLabels", seriesDataLabel));
			seriesCollection.Add (seriesObj);
			chartDefinition.Add (new JProperty("series", seriesCollection));

			// JSON cannot hold a function, so each quoted "%%labelFormatter%%" placeholder is
			// replaced in the text with a JavaScript formatter. It cuts labels longer than 10
			// characters, so "Strawberries" shows as "Strawberri...".
			var code = chartDefinition.ToString ().Replace (@"""%%labelFormatter%%""", @"function(){ if (this.value.length > 10)return this.value.slice(0, 10) + '...';return this.value; }");
			this.InjectJavascript ("$('#container').highcharts(" + code + ");");
		}

		/// <summary>
		/// Sends the points as [label, value] pairs to the first series, and their labels, in the
		/// same order, as the categories of the first x axis. For example, points Red=3 and Blue=2
		/// give the pairs Red/3 and Blue/2 and the categories Red and Blue.
		/// </summary>
		private void HandleDataChangedInternal()
		{
			var dataPointsJS = new JArray ();
			var categories = new JArray ();

			foreach (var point in this.dataPoints)
			{
				var data = new JArray ();
				data.Add(point.Label);
				data.Add(point.GetValueAsDouble("DataPointOne"));
				dataPointsJS.Add (data);
				categories.Add (point.Label);
			}

			this.InjectJavascript ("var chart = $('#container').highcharts();chart.series[0].update({data: " + dataPointsJS.ToString () + "});" 
				+ "chart.xAxis[0].update({categories: " + categories.ToString () + "});");
		}

		#endregion

		#region JavaScript Interaction

		/// <summary>
		/// Only stores the callback, and WebViewLoadFinished invokes it once the template has
		/// loaded.
		/// </summary>
		private void SetupControlInternal (Action<JObject> onLoadComplete)
		{
			this.onWebLoadComplete = onLoadComplete;
		}

		/// <summary>
		/// Runs through UIManager.Execute. While the template has not loaded, the script is added
		/// to the pending set instead, and WebViewLoadFinished runs it later. Otherwise it is run
		/// by loading it as a javascript: URL.
		/// </summary>
		private void InjectJavascript (string javascript)
		{
			UIManager.Execute (() => {
				lock (this._injectedJavascript){
					if (!this.templateLoaded)
					{
						this._injectedJavascript.Add(javascript);
						return;
					}
				}

				this.webViewContainer.LoadUrl (string.Format ("javascript:{0}", javascript));
			});
		}

		#endregion

		#region Runtime Storage

		/// <summary>
		/// Serializes HandleDataChanged so two rebuilds of dataPoints do not interleave.
		/// </summary>
		private object syncRoot = new object ();
		private DWWebView webViewContainer;
		private Action<JObject> onWebLoadComplete;
		private bool templateLoaded;
		/// <summary>
		/// Scripts waiting for the template to load, also used as the lock for checking the load
		/// flag. As a set, identical scripts queued before the load run only once.
		/// </summary>
		private HashSet<string> _injectedJavascript = new HashSet<string>();

		private ImageButton btnToggleView;

		private List<DLGraphDataPoint> dataPoints;
		private string labelField;
		private string dataFieldOne;
		private Environment.ChartType currentChartType;

		/// <summary>
		/// HTML page the web view loads. It removes margins, padding and touch selection, uses the
		/// theme background color, and holds the full-height #container div that every chart script
		/// targets.
		/// </summary>
		protected string pageTemplate = "<html>\t<head>\t\t<script type=\"text/javascript\" src=\"jquery-2.0.3.min.js\"></script>"
			+ "\t\t<script type=\"text/javascript\" src=\"highcharts.js\"></script>"
			+ "\t\t<style type=\"text/css\">\t\t\t* {\t\t\t\tmargin: 0px;\t\t\t\tpadding: 0px;"
			+ "\t\t\t\t-webkit-touch-callout: none;\t\t\t\t-webkit-user-select: none;\t\t\t}"
			+ "\t\t\tbody {\t\t\t\tbackground-color: " + ColorUtil.ToHex(Theme.Colors["BackgroundColor"], false, false)
			+ "\t\t\t}\t\t</style>\t</head>\t<body>\t\t<div style=\"height: 100%;\" id=\"container\"></div>\t</body></html>";

		/// <summary>
		/// Used both as the Highcharts global colors and as the per-point column colors.
		/// </summary>
		private string[] colorPalette = new string[] { "#ff2850", "#8e8e93", "#44db5e", "#0076ff", "#54c7fc", "#ff3823", "#ff9500", "#ffcd00" };
		/// <summary>
		/// Indexed by the chart type's integer value.
		/// </summary>
		private readonly string[] chartTypeStrings = new string[] { "pie", "bar", "column", "spline" };

		#endregion
	}
}
