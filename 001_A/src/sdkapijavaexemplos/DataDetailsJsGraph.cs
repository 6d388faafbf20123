using AndroidExtensions = Pelvedor.AndroidExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;

using Newtonsoft.Json.Linq;
using JValue = Newtonsoft.Json.Linq.JValue;
using A;

namespace sdkapijavaexemplos
{
	/// <summary>
	/// Graph detail view fragment.
	/// </summary>
	sealed class DataDetailsJsGraph : ModuleFragment
	{
		private DWWebView WebView;
		private Action<JObject> WebViewDataInitializer;
		private bool WebViewIsLoaded;
		private ImageButton ButtonChangeChartType;
		/// <summary>
		/// Holds scripts requested before the page has loaded, so they are not lost. Being a set, a
		/// script queued twice is kept only once, and the order they were queued in is not kept.
		/// </summary>
		private readonly HashSet<string> JavaScriptCache = new HashSet<string>();
		/// <summary>
		/// Serialises refreshes, so the rebuild of Data and the script that follows it are not
		/// interleaved with another refresh.
		/// </summary>
		private readonly object JavaScriptLock = new object();
		private readonly List<ZPJ> Data = new List<ZPJ>();
		private string AttributeName;
		private string AttributeValueName;
		private Pelvedor.Environment.ChartType ChartType;

		/// <summary>
		/// Built once, when the fragment is constructed. The colour looked up from YZ.T is the one
		/// current at that moment, so a later theme change does not reach it.
		/// </summary>
		protected string htmlbase = KNU.D(280620) + EE.D(YZ.T[KNU.D(25116)], false, false) + KNU.D(281230);
		/// <summary>
		/// Eight entries, passed as a palette both in the config and in the settings object. The
		/// chart reuses them when there are more series or slices than entries.
		/// </summary>
		private string[] colors = new string[] { KNU.D(281420), KNU.D(281435), KNU.D(281450), KNU.D(281465), KNU.D(281480), KNU.D(281495), KNU.D(281510), KNU.D(281525) };
		/// <summary>
		/// Indexed by the integer value of ChartType. It must hold one entry per enum member, in
		/// enum order, or the lookups below go out of range.
		/// </summary>
		private string[] chartName = new string[] { KNU.D(279819), KNU.D(281540), KNU.D(279554), KNU.D(281547) };

		/// <summary>
		/// Initializes a new instance of the <see cref="T:sdkapijavaexemplos.DataDetailsJsGraph"/> class.
		/// </summary>
		public DataDetailsJsGraph()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:sdkapijavaexemplos.DataDetailsJsGraph"/> class.
		/// </summary>
		/// <param name="application">Application.</param>
		internal DataDetailsJsGraph(LPJ application)
			: base(0, application)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:sdkapijavaexemplos.DataDetailsJsGraph"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		/// <param name="transfer">Transfer.</param>
		public DataDetailsJsGraph(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// Gets the chart type.
		/// </summary>
		/// <value>The type of the chart.</value>
		internal Pelvedor.Environment.ChartType Chart_Type
		{
			get
			{
				// Reads the configured chart type each time the property is read. GNJ copies it
				// into ChartType once, and after that the button cycles the copy.
				return (Pelvedor.Environment.ChartType)LJ.aen((object)UTD.V(this[KNU.D(279270)], KNU.D(13828)));
			}
		}

		/// <summary>
		/// The name of the data record attribute.
		/// By default empty, but initialized with the list record attribute.
		/// </summary>
		internal string AttrName
		{
			get
			{
				// An empty name counts as not set, so a lookup that finds nothing is retried on
				// every read.
				if (string.IsNullOrEmpty(AttributeName))
				{
					InitializeAttributeName();
				}
				return AttributeName;
			}
		}

		/// <summary>
		/// The name of the data record value attribute.
		/// By default empty, but initialized with the configured value attribute.
		/// </summary>
		internal string ValueAttrName
		{
			get
			{
				if (string.IsNullOrEmpty(AttributeValueName))
				{
					InitializeAttributeValueName();
				}
				return AttributeValueName;
			}
		}

		/// <summary>
		/// Gets the type of the data.
		/// </summary>
		/// <value>The type of the data.</value>
		internal override Pelvedor.Environment.DataListView VNJ
		{
			get
			{
				return Pelvedor.Environment.DataListView.Graph;
			}
		}

		/// <summary>
		/// Initializes the attribute name.
		/// </summary>
		private void InitializeAttributeName()
		{
			// A configured attribute name wins. The list is searched only when no attribute name
			// is configured.
			string value = UTD.V(this[KNU.D(279289)], KNU.D(89571));
			if (!string.IsNullOrEmpty(value))
			{
				AttributeName = value;
				return;
			}
			if (DataContainer == null)
			{
				return;
			}
			XND items = DataContainer.FQJ;
			if (items == null)
			{
				return;
			}
			// Falls back to a list attribute whose data type is XN.NR.V.
			AttributeName = CMSListExtensions.D(items, (OGJ item) => item.DataTypeId == XN.NR.V, 3);
		}

		/// <summary>
		/// Initializes the attribute value name.
		/// </summary>
		private void InitializeAttributeValueName()
		{
			AttributeValueName = UTD.V(this[KNU.D(279320)], KNU.D(237427));
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void GNJ()
		{
			// Captures the configured type, so chart switches made by the user are not overwritten
			// on the next read.
			ChartType = Chart_Type;
			SetWebViewDataInitializer(new Action<JObject>(SetGraphData));
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		internal override void XNJ()
		{
			Data.Clear();
		}

		/// <summary>
		/// Called when the data should be refreshed.
		/// </summary>
		protected override void RNJ()
		{
			// Takes the same lock as other refreshes, so Data is never read by RefreshGraph
			// halfway through a rebuild.
			lock (JavaScriptLock)
			{
				if (ActiveData == null)
				{
					return;
				}
				XND list = DataContainer.FQJ;
				if (list == null)
				{
					return;
				}
				// The value attribute is matched by name, ignoring case. If nothing matches, each
				// record's own value under ValueAttrName is used instead.
				OGJ attribute = list.XD.FirstOrDefault(CheckApplicationListContentValue);
				IEnumerable<CMSListContent> items = ActiveData.SelectMany((IGrouping<string, CMSListContent> group) => group.ToList());

				// For a matched attribute whose type is not one of the four listed, records are
				// counted per distinct value rather than plotted by value. With five records whose
				// value is A, A, B, A, C, this gives three points: A=3, B=1, C=1.
				if (attribute != null
					&& attribute.DataTypeId != XN.NR.D
					&& attribute.DataTypeId != XN.NR.Q
					&& attribute.DataTypeId != XN.NR.C
					&& attribute.DataTypeId != XN.NR.VD)
				{
					List<ZPJ> groups = new List<ZPJ>();
					foreach (IGrouping<string, CMSListContent> group in items.GroupBy((CMSListContent item) => LJ.aeo(XFD.X<CMSListContent>(item, attribute))))
					{
						CMSListContent first = group.FirstOrDefault();
						// Labels a group with the distinct value it counts.
						ZPJ point = new ZPJ(group.Key).OR(KNU.D(279355), group.Count());
						groups.Add(point);
					}
					// Data is replaced only after the new list is complete, so a failure while
					// building leaves the previous points in place.
					Data.Clear();
					Data.AddRange(groups);
				}
				else
				{
					List<ZPJ> points = new List<ZPJ>();
					foreach (CMSListContent item in items)
					{
						// One point per record. Duplicate labels are kept as separate points and
						// are not summed.
						object value = attribute != null ? XFD.X<CMSListContent>(item, attribute) : item.GetValue(ValueAttrName);
						ZPJ point = new ZPJ(LJ.aeo(item.GetValue(AttrName))).OR(KNU.D(279355), LJ.aev(value));
						points.Add(point);
					}
					Data.Clear();
					Data.AddRange(points);
				}
				// Called inside the lock. The script is queued or posted to the UI thread, not run
				// here.
				RefreshGraph();
			}
		}

		/// <summary>
		/// Changes the type of the chart and picks the next available one.
		/// </summary>
		private void ChangeChartType()
		{
			int chartTypeCount = Enum.GetNames(typeof(Pelvedor.Environment.ChartType)).Length;
			// Wraps back to the first member after the last one. With four members, 3 goes to 0.
			// This assumes the enum values run 0 to n-1 with no gaps.
			ChartType = (Pelvedor.Environment.ChartType)(((int)ChartType + 1) % chartTypeCount);
			// Only switches the series type on the existing chart. The rest of the configuration
			// is left unchanged.
			LoadHtml(KNU.D(279380) + chartName[(int)ChartType] + KNU.D(279526));
		}

		/// <summary>
		/// Sets the graph data configuration.
		/// </summary>
		private void setGraphDataConfig()
		{
			var json = new JObject();
			string chartName = this.chartName[(int)ChartType];

			json.Add(KNU.D(279601), new JObject(new JProperty(KNU.D(279537), KNU.D(18378)),
			                                    new JProperty(KNU.D(15069), KNU.D(279554)),
			                                    new JProperty(KNU.D(279567), new JArray(20, 20, 40, 20)),
			                                    new JProperty(KNU.D(279582), true)));
			json.Add(KNU.D(16342), new JObject(new JProperty(KNU.D(15979), JValue.CreateNull())));
			json.Add(KNU.D(279612), new JObject(new JProperty(KNU.D(210117), false),
			                                    new JProperty(KNU.D(98644), KNU.D(56152)),
			                                    new JProperty(KNU.D(98005), 0)));
			json.Add(KNU.D(279625), new JObject(new JProperty(KNU.D(210117), false)));
			json.Add(KNU.D(279864), new JObject(
				new JProperty(KNU.D(279748), new JObject(new JProperty(KNU.D(210117), false),
				                                         new JProperty(KNU.D(279727), new JObject(new JProperty(KNU.D(279640), KNU.D(279669)),
				                                                                                  new JProperty(KNU.D(16949), KNU.D(279678)))))),
				new JProperty(KNU.D(279819), new JObject(new JProperty(KNU.D(279761), true),
				                                         new JProperty(KNU.D(279794), true),
				                                         new JProperty(KNU.D(279727), new JObject(new JProperty(KNU.D(210117), false))))),
				new JProperty(KNU.D(279554), new JObject(new JProperty(KNU.D(279826), true),
				                                         new JProperty(KNU.D(279851), new JArray(colors))))));
			json.Add(KNU.D(279906), new JObject(new JProperty(KNU.D(16342), new JObject(new JProperty(KNU.D(210117), false))),
			                                    new JProperty(KNU.D(279887), false)));
			json.Add(KNU.D(280024), new JObject(new JProperty(KNU.D(279917), new JArray()),
			                                    new JProperty(KNU.D(279887), false),
			                                    new JProperty(KNU.D(280011), new JObject(new JProperty(KNU.D(279938), KNU.D(279957)),
			                                                                             new JProperty(KNU.D(279994), 50)))));
			json.Add(KNU.D(279748), new JArray(new JObject(new JProperty(KNU.D(15069), chartName),
			                                               new JProperty(KNU.D(279727), new JObject(new JProperty(KNU.D(279938), KNU.D(279957)))))));
			// A text substitution on the serialised JSON, done before it is embedded in the
			// script.
			var js = json.ToString().Replace(KNU.D(280035), KNU.D(280076));
			LoadHtml(KNU.D(280274) + js + KNU.D(280329));
		}

		/// <summary>
		/// Sends the current data points to the web view.
		/// </summary>
		private void RefreshGraph()
		{
			JArray values = new JArray();
			JArray labels = new JArray();
			foreach (ZPJ current in Data)
			{
				JArray entry = new JArray();
				entry.Add(current.Label);
				// Each entry is a [label, value] pair. Labels are also sent as a separate array in
				// the same order.
				entry.Add(current.avy(KNU.D(279355)));
				values.Add(entry);
				labels.Add(current.Label);
			}
			LoadHtml(KNU.D(280334) + values.ToString() + KNU.D(280478) + labels.ToString() + KNU.D(280555));
		}

		/// <summary>
		/// Loads the HTML.
		/// </summary>
		/// <param name="javaScript">The java script.</param>
		private void LoadHtml(string javaScript)
		{
			// WebView calls have to run on the UI thread, so every script goes through MM.ND.
			MM.ND(new Action(delegate
			{
				lock (this.JavaScriptCache)
				{
					// Until the page reports that it has loaded, scripts are only cached. Sending
					// them earlier would lose them.
					if (!this.WebViewIsLoaded)
					{
						this.JavaScriptCache.Add(javaScript);
						return;
					}
				}
				// Runs outside the cache lock, so a slow LoadUrl does not hold up callers that
				// queue scripts.
				this.WebView.LoadUrl(string.Format(KNU.D(580486), javaScript));
			}));
		}

		/// <summary>
		/// Executes the given script in the web view.
		/// </summary>
		/// <param name="javaScript">The java script.</param>
		private void EvaluateJavaScript(string javaScript)
		{
			LoadHtml(javaScript);
		}

		/// <summary>
		/// Resumes the web view.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void ResumeWebView(object sender, EventArgs e)
		{
			AndroidExtensions.NotDestroyed(WebView, (DWWebView webView) => webView.SQJ());
		}

		/// <summary>
		/// Pauses the web view.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void PauseWebView(object sender, EventArgs e)
		{
			AndroidExtensions.NotDestroyed(WebView, (DWWebView webView) => webView.BQJ());
		}

		/// <summary>
		/// Raises the view created event.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="savedInstanceState">Bundle.</param>
		public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
		}

		/// <summary>
		/// Raises the destroy view event.
		/// </summary>
		public override void OnDestroyView()
		{
			// NotDisposed avoids touching a button whose Java peer has already been released.
			AndroidExtensions.NotDisposed(ButtonChangeChartType, new Action<ImageButton>(UnsubscribeChangeChartType));
			base.OnDestroyView();
		}

		/// <summary>
		/// Detaches the click handler from the "ChangeChartType" button.
		/// </summary>
		/// <param name="button">Button.</param>
		private void UnsubscribeChangeChartType(ImageButton button)
		{
			button.Click -= ButtonChangeChartType_Click;
		}

		/// <summary>
		/// Handles the "ChangeChartType" button click.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void ButtonChangeChartType_Click(object sender, EventArgs e)
		{
			ChangeChartType();
			// The icon is refreshed only after ChartType has advanced, so it shows the new type.
			// Bar and Column share the same icon.
			ButtonChangeChartType.SetImageDrawable(GetdrawableChart(ChartType));
		}

		/// <summary>
		/// Gets the drawable.
		/// </summary>
		/// <returns>The drawable.</returns>
		/// <param name="chartType">Chart type.</param>
		private Android.Graphics.Drawables.Drawable GetdrawableChart(sdkapijavaexemplos.XN.ChartType chartType)
		{
			// The icon tint is 0.8 applied through EE.V to the themed colour. That value is then
			// cast to int for WE.G.
			var orange = EE.V(YZ.T[KNU.D(99010), KNU.D(25343)], 0.8f);

			switch (chartType)
			{
				case sdkapijavaexemplos.XN.ChartType.Bar:
					return WE.G(AVJ, 2130837633, (int)orange);
				case sdkapijavaexemplos.XN.ChartType.Column:
					return WE.G(AVJ, 2130837633, (int)orange);
				case sdkapijavaexemplos.XN.ChartType.Pie:
					return WE.G(AVJ, 2130837631, (int)orange);
				case sdkapijavaexemplos.XN.ChartType.Scatter:
					return WE.G(AVJ, 2130837634, (int)orange);
				// A chart type with no case here returns null, which would clear the button's
				// image.
				default:
					return null;
			}
		}

		/// <summary>
		/// Sets the web view data initializer.
		/// </summary>
		/// <param name="value">Value.</param>
		private void SetWebViewDataInitializer(Action<JObject> value)
		{
			WebViewDataInitializer = value;
		}

		/// <summary>
		/// Sets the graph data.
		/// </summary>
		/// <param name="data">Data.</param>
		private void SetGraphData(JObject data)
		{
			JObject settings = new JObject();
			settings.Add(new JProperty(KNU.D(279851), new JArray(colors)));
			if (data != null)
			{
				// The data key is left out entirely when data is null, rather than being sent as
				// null.
				settings.Add(new JProperty(KNU.D(280562), data));
			}
			LoadHtml(KNU.D(280575) + settings.ToString() + KNU.D(280329));
			// The palette and data have to be sent before the chart configuration that uses them.
			// LoadHtml queues or posts both scripts in this same order.
			setGraphDataConfig();
		}

		private bool CheckApplicationListContentValue(OGJ attribute)
		{
			return string.Equals(attribute.Name, ValueAttrName, StringComparison.OrdinalIgnoreCase);
		}
	}

}
