/*
 * Shows a chart page in a web view and drives it with JavaScript calls built from the list data.
 * EYM sets the starting chart type from configuration and installs ApplyChartOptions as the
 * options handler, which sends the colours and then the option object built by DrawGraph. GYM,
 * under dataLock, turns the active rows into ZDJ items that each carry an "Amount", then
 * RenderGraph passes them to the page. Every script goes through RunScript, which posts its work
 * via OV.CD and, while isPageReady is false, stores the script in pendingScripts instead of
 * loading it. The chart type button steps through the chart types and updates its own icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Widget;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Pelvedor;

using ImageButton = Android.Widget.ImageButton;

namespace A
{
	sealed class UID : XZD
	{
		DWWebView webView;
		Action<JObject> chartOptionsHandler;
		bool isPageReady;
		ImageButton chartTypeButton;

		/// <summary>
		/// Holds scripts that arrive before the page is ready; it is also the monitor that guards
		/// reads of isPageReady. Because it is a set, identical script text is stored only once.
		/// </summary>
		HashSet<string> pendingScripts = new HashSet<string>();
		/// <summary>
		/// Guards the rebuild of chartItems in GYM and the RenderGraph call that reads them.
		/// </summary>
		object dataLock = new object();

		List<ZDJ> chartItems = new List<ZDJ>();

		string valueField;
		string labelField;

		/// <summary>
		/// Used as an index into chartTypeNames, so the enum values must stay within that array's
		/// bounds.
		/// </summary>
		JP.ChartType currentChartType;

		protected string chartPageUrl;
		string[] chartColors;
		/// <summary>
		/// The order must match the numeric values of JP.ChartType, because both
		/// SelectNextChartType and DrawGraph index this array with the cast enum value.
		/// </summary>
		string[] chartTypeNames;
		public UID()
		{
			chartPageUrl = "file:///" + KJD.U(EU.W["unreadable_path_key"], false, false) + "Chart.html";

			chartColors = new string[] { "#FF9395", "#67D0F0", "#F8C462", "#8CC055", "#FF40FF", "#AB90BC", "#015559", "#ECFFA0" };
			chartTypeNames = new string[] { "pie", "bar", "column", "scatter" };

			chartItems = new List<ZDJ>();
		}

		internal UID(QLM owner) : base(0, owner)
		{
			chartPageUrl = "file:///" + KJD.U(EU.W["unreadable_path_key"], false, false) + "Chart.html";

			chartColors = new string[] { "#FF9395", "#67D0F0", "#F8C462", "#8CC055", "#FF40FF", "#AB90BC", "#015559", "#ECFFA0" };
			chartTypeNames = new string[] { "pie", "bar", "column", "scatter" };

			chartItems = new List<ZDJ>();
		}

		/// <summary>
		/// This constructor does not reassign chartItems; the field initializer has already created
		/// the list.
		/// </summary>
		public UID(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			chartPageUrl = "file:///" + KJD.U(EU.W["unreadable_path_key"], false, false) + "Chart.html";

			chartColors = new string[] { "#FF9395", "#67D0F0", "#F8C462", "#8CC055", "#FF40FF", "#AB90BC", "#015559", "#ECFFA0" };
			chartTypeNames = new string[] { "pie", "bar", "column", "scatter" };
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
		}

		public override void OnDestroyView()
		{
			chartTypeButton.NotDisposed(DetachChartTypeButton);
			base.OnDestroyView();
		}


		void OnChartTypeButtonClick(object sender, EventArgs e)
		{
			// The new type must be selected first so that the icon matches it.
			SelectNextChartType();
			chartTypeButton.SetImageDrawable(GetChartTypeIcon(currentChartType));
		}

		Drawable GetChartTypeIcon(JP.ChartType chartType)
		{
			// Bar and Column share one icon, and every icon is tinted with the looked-up colour at
			// 0.8.
			Color iconColor = KJD.H(EU.W["unreadable_color_key_1", "unreadable_color_key_2"], 0.8f);
			switch (chartType)
			{
				case JP.ChartType.Bar:
				case JP.ChartType.Column:
					return MFD.V(HHM, 2130837636, iconColor.ToArgb());

				case JP.ChartType.Pie:
					return MFD.V(HHM, 2130837634, iconColor.ToArgb());

				case JP.ChartType.Scatter:
					return MFD.V(HHM, 2130837637, iconColor.ToArgb());
			}
			// Types with no icon case give no drawable, which clears the button image.
			return null;
		}

		void SetChartOptionsHandler(Action<JObject> handler)
		{
			chartOptionsHandler = handler;
		}

		void RunScript(string script)
		{
			// The lambda runs through OV.CD, so the ready check and the LoadUrl call happen there
			// and not in the caller.
			OV.CD(() =>
			{
				bool lockTaken = false;
				try
				{
					// lockTaken makes the finally block release the monitor only if it was
					// actually acquired; the return inside the try skips the LoadUrl below.
					Monitor.Enter(pendingScripts, ref lockTaken);
					if (!isPageReady)
					{
						pendingScripts.Add(script);
						return;
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(pendingScripts);
					}
				}
				// Runs outside the lock, so a slow load does not block other callers from queuing
				// scripts.
				webView.LoadUrl(string.Format("unreadable{0}", script));
			});
		}

		internal override void SYM()
		{
			chartItems.Clear();
		}

		internal override JP.DataListView ZYM { get { return JP.DataListView.Graph; } }
		/// <summary>
		/// Reads the "charttype" setting, converts it through HJM.alg and casts the result to the
		/// enum.
		/// </summary>
		internal JP.ChartType ConfiguredChartType { get { return (JP.ChartType)HJM.alg(JYM.D(this["charttype"], "unreadable")); } }

		internal string ValueField
		{
			get
			{
				// Loaded lazily; because the check is IsNullOrEmpty, a lookup that finds nothing
				// is retried on every access.
				if (string.IsNullOrEmpty(valueField))
				{ LoadValueField(); }
				return valueField;
			}
		}
		internal string LabelField
		{
			get
			{
				if (string.IsNullOrEmpty(labelField))
				{ LoadLabelField(); }
				return labelField;
			}
		}

		void LoadValueField()
		{
			// An explicit "graphnumericfield" setting takes priority over picking a column from
			// the list.
			var configuredField = JYM.D(this["graphnumericfield"], "field");
			if (!string.IsNullOrEmpty(configuredField))
			{
				valueField = configuredField;
				return;
			}
			// A missing container or list leaves valueField unset, so the next ValueField access
			// tries again.
			if (DataContainer == null)
			{ return; }
			VAM list = DataContainer.NZM;
			if (list == null)
			{ return; }
			valueField = CMSListExtensions.J(list, column => column.DataTypeId == JP.JM.D, 3);
		}

		void LoadLabelField()
		{
			labelField = JYM.D(this["graphlabelfield"], "field");
		}

		protected override void EYM()
		{
			currentChartType = ConfiguredChartType;
			// The chart type is set before the handler is installed, so DrawGraph reads the
			// configured type.
			SetChartOptionsHandler(ApplyChartOptions);
		}

		protected override void GYM()
		{
			IEnumerable<IGrouping<string, CMSListContent>> activeData;
			lock (dataLock)
			{
				if ((activeData = ActiveData) == null)
				{ return; }
				VAM list = DataContainer.NZM;
				if (list == null)
				{ return; }
				// The label column is matched by name, ignoring case.
				XBD labelColumn = list.UD.FirstOrDefault(column => string.Equals(column.Name, LabelField, StringComparison.OrdinalIgnoreCase));

				IEnumerable<CMSListContent> contents = ActiveData.SelectMany(group => group.ToList());
				// When a usable label column exists and its type is not one of the four excluded
				// types, rows are counted per distinct label. For example, labels A, A, B give the
				// items A with Amount 2 and B with Amount 1.
				if (labelColumn != null && labelColumn.DataTypeId != JP.JM.J
					&& labelColumn.DataTypeId != JP.JM.I
					&& labelColumn.DataTypeId != JP.JM.O
					&& labelColumn.DataTypeId != JP.JM.AD)
				{//series will be the amount of each unique label
					IEnumerable<IGrouping<string, CMSListContent>> groups = contents.GroupBy(content => HJM.alh(QGM.N(content, labelColumn)));
					List<ZDJ> groupItems = new List<ZDJ>();
					foreach (IGrouping<string, CMSListContent> group in groups)
					{
						ZDJ item = new ZDJ(group.Key).MU("Amount", group.Count());
						groupItems.Add(item);
					}
					// chartItems is cleared only after the new list is complete, and the swap
					// happens inside dataLock.
					chartItems.Clear();
					chartItems.AddRange(groupItems);
				}
				else
				{
					List<ZDJ> items = new List<ZDJ>();

					foreach (CMSListContent content in contents)
					{
						// Otherwise there is one item per row: the item label comes from the
						// ValueField value via HJM.alh, and Amount comes from the label column
						// value, or from the LabelField value when no column matched, via HJM.alp.
						object amount = (labelColumn != null) ? QGM.N(content, labelColumn) : content.GetValue(LabelField);
						ZDJ item = new ZDJ(HJM.alh(content.GetValue(ValueField))).MU("Amount", HJM.alp(amount));
						items.Add(item);
					}
					chartItems.Clear();
					chartItems.AddRange(items);
				}
				RenderGraph();
			}
		}

		void SelectNextChartType()
		{
			int typeCount = Enum
					.GetNames(typeof(JP.ChartType))
					.Length;

			// Wraps around at the enum member count. For example, with four members, 3 + 1 = 4 and
			// 4 % 4 = 0, which returns to the first type.
			currentChartType = (JP.ChartType)(((int)currentChartType + 1) % typeCount);
			RunScript($"mySelectChart('{chartTypeNames[(int)currentChartType]}');");
		}

		void DrawGraph()
		{
			JObject options = new JObject();
			var chartTypeName = chartTypeNames[(int)currentChartType];

			// The chart section fixes the type to "column"; the selected type name goes only into
			// the series entry below.
			options.Add(new JProperty("chart", new JObject
			{
				new JProperty("backgroundColor", "transparent"),
				new JProperty("type", "column"),
				new JProperty("margin", new JArray (20, 20, 40, 20)),
				new JProperty("animation", true),
			}));

			options.Add(new JProperty("title", new JObject
			{
				new JProperty("text", null)
			}));

			options.Add(new JProperty("legend", new JObject
			{
				new JProperty("enabled", false),
				new JProperty("borderWidth", "0"),
				new JProperty("x", 0),
			}));

			options.Add(new JProperty("tooltip", new JObject
			{
				new JProperty("enabled", false)
			}));

			JObject plotOptions = new JObject();
			plotOptions.Add(new JProperty("series", new JObject
			{
				new JProperty("enabled", false),
				new JProperty("style", new JObject(new JProperty("font-size", "11px"), new JProperty("color", "#4E5552")))
			}));
			plotOptions.Add(new JProperty("bar", new JObject
			{
				new JProperty("unreadable1", true),
				new JProperty("unreadable2", true),
				new JProperty("style", new JObject(new JProperty("enabled", false)))
			}));
			plotOptions.Add(new JProperty("column", new JObject
			{
				new JProperty("unreadable3", true),
				new JProperty("colors", new JArray (chartColors))
			}));
			options.Add(new JProperty("plotOptions", plotOptions));

			JObject yAxis = new JObject();
			yAxis.Add(new JProperty("title", new JObject
			{
				new JProperty("enabled", false)
			}));
			yAxis.Add(new JProperty("linewidth", false));
			options.Add(new JProperty("yAxis", yAxis));

			JObject xAxis = new JObject();
			xAxis.Add(new JProperty("categories", new JArray()));
			xAxis.Add(new JProperty("linewidth", false));
			xAxis.Add(new JProperty("labels", new JObject
			{
				new JProperty("unreadable4", "unreadable5"),
				new JProperty("unreadable6", 50)
			}));
			options.Add(new JProperty("xAxis", xAxis));

			JArray series = new JArray();
			JObject seriesItem = new JObject();
			seriesItem.Add(new JProperty("type", chartTypeName));
			seriesItem.Add(new JProperty("style", new JObject(new JProperty("unreadable4", "unreadable5"))));
			series.Add(seriesItem);
			options.Add(new JProperty("series", series));

			// Renames any "plotBackgroundColor" key in the serialized text to "plotShadow". The
			// resulting JSON is placed inside the single quotes of the drawMyGraph call.
			string optionsJson = options.ToString().Replace("plotBackgroundColor", "plotShadow");
			RunScript("drawMyGraph('" + optionsJson + "');");
		}

		void RenderGraph()
		{
			JArray data = new JArray();
			JArray labels = new JArray();
			foreach (ZDJ item in chartItems)
			{
				JArray point = new JArray();
				point.Add(item.Label);
				// Each point is a pair of label and Amount, with Amount cast to double.
				point.Add((double)item.atz ("Amount"));
				data.Add(point);
				labels.Add(item.Label);
			}

			// Backslashes are doubled and single quotes are escaped so that the data survives
			// inside the single-quoted JavaScript string. For example, O'Neil becomes O\'Neil. The
			// labels array is passed unquoted as a literal.
			string script = @"rendergraph('[" + data.ToString().Replace("\\", "\\\\").Replace("'", "\\'") + @"]',
			'null',
			'#626262',
			'#626262',
			'#626262',
			'#626262',
			'10px',
			" + labels.ToString() + @"
			);";
			RunScript(script);
		}
		void OnWebViewStop(object sender, EventArgs e)
		{
			webView.NotDestroyed(view => view.LZM());
		}

		void OnWebViewStart(object sender, EventArgs e)
		{
			webView.NotDestroyed(view => view.EZM());
		}

		void DetachChartTypeButton(ImageButton button)
		{
			button.Click -= OnChartTypeButtonClick;
		}

		void ExecuteScript(string script)
		{
			RunScript(script);
		}

		void ApplyChartOptions(JObject chartOptions)
		{
			JObject settings = new JObject();
			settings.Add(new JProperty("colors", new JArray (chartColors)));
			// The options object is nested only when one is supplied; the colours are always sent.
			if (chartOptions != null)
			{
				settings.Add(new JProperty("unreadable", chartOptions));
			}
			RunScript("unreadable" + settings.ToString() + "');");
			// The settings script is issued before DrawGraph's script, so both reach RunScript in
			// that order.
			DrawGraph();
		}
	}
}
