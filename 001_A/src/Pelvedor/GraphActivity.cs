/*
 * Turns the records of the current data list into chart points and drives a chart drawn inside a
 * web view by sending it JavaScript. Initialise reads the configured chart type and registers
 * _pageFinished, which sends the colour settings and then the chart configuration built by
 * BuildChart. Each data update goes through HandleDataReceived, which rebuilds HTMLData under
 * _dataLock and calls DisplayChart to push the points and labels. The chart button cycles the
 * chart type, swaps its icon and asks the page to redraw. Every script goes through LoadURL, which
 * runs on the main thread and holds scripts back in _urlHash while _pageFinishedRendering is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    internal sealed class GraphActivity : BaseDataActivity {
        private DWWebView _webView;
        /// <summary>
        /// Holds the callback given to SetPageFinished; Initialise sets it to _pageFinished.
        /// </summary>
        private Action<JObject> _action;
        /// <summary>
        /// While false, LoadURL stores scripts in _urlHash instead of running them.
        /// </summary>
        private bool _pageFinishedRendering;
        private ImageButton _chartButton;
        /// <summary>
        /// Scripts held back by LoadURL; as a set, an identical script stored twice is kept once.
        /// LoadURL locks on this set.
        /// </summary>
        private HashSet<string> _urlHash = new HashSet<string>();
        /// <summary>
        /// Serialises HandleDataReceived so two updates cannot interleave their rebuilds of
        /// HTMLData.
        /// </summary>
        private object _dataLock = new object();
        /// <summary>
        /// Points of the current chart, each a label plus one value stored under a single key;
        /// replaced as a whole on each update.
        /// </summary>
        private List<HighChartData> HTMLData = new List<HighChartData>();
        /// <summary>
        /// Filled on first read by PrimaryDataName and ValueDataName; null or empty means not yet
        /// resolved.
        /// </summary>
        private string mPrimaryDataName;
        private string mValueDataName;

        /// <summary>
        /// CSS text built around the theme colour as converted by ColourHelper.ToCss.
        /// </summary>
        protected string cssString = StringTable.Get(187402) + ColourHelper.ToCss(ThemeSettings.Values[StringTable.Get(110500)], false, false) + StringTable.Get(188012);

        /// <summary>
        /// Eight colours sent to the page by _pageFinished and used as the pie colours in
        /// BuildChart.
        /// </summary>
        string[] chartColours = {
            StringTable.Get(188202), StringTable.Get(188217), StringTable.Get(188232), StringTable.Get(188247),
            StringTable.Get(188262), StringTable.Get(188277), StringTable.Get(188292), StringTable.Get(188307)
        };
        /// <summary>
        /// Indexed by (int)_chartType to name the series type, so ChartType value 0 selects "bar"
        /// and value 3 selects "scatter".
        /// </summary>
        string[] oxyPlotArray2 = { "bar", "column", "pie", "scatter" };
        JK.ChartType _chartType;

        public GraphActivity() : base() {
        }

        internal GraphActivity(ViewConfiguration configuration) : base(0, configuration) {
        }

        public GraphActivity(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) {}

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnDestroyView() {
            // Removes the click handler through NotDisposed so the button no longer calls into
            // this object after its view is destroyed.
            _chartButton.NotDisposed(button => button.Click -= OnChartButtonClick);
            base.OnDestroyView();
        }

        /// <summary>
        /// The type is advanced before the icon is fetched, so the icon shows the new type.
        /// </summary>
        void OnChartButtonClick(object sender, EventArgs e) {
            NextChartType();
            _chartButton.SetImageDrawable(GetDrawableForChartType(_chartType));
        }

        Drawable GetDrawableForChartType(JK.ChartType type)
        {
            // Every icon uses the same tint: the theme colour at 80 percent alpha.
            Color color = ColourHelper.WithAlpha(ThemeSettings.Values[StringTable.Get(185855), StringTable.Get(102017)], 0.8f);

            switch(type) {
            // Bar and Column share one icon; a type with no case here returns null.
            case JK.ChartType.Bar:
            case JK.ChartType.Column:
                return DrawableHelper.GetTinted(HostActivity, 2130837636, color.ToArgb());
            case JK.ChartType.Pie:
                return DrawableHelper.GetTinted(HostActivity, 2130837634, color.ToArgb());
            case JK.ChartType.Scatter:
                return DrawableHelper.GetTinted(HostActivity, 2130837637, color.ToArgb());
            default:
                return null;
            }
        }

        void SetPageFinished(Action<JObject> action) {
            _action = action;
        }

        void LoadURL(string url) {
            // The flag is read under the _urlHash lock so storing a script and reading the flag
            // happen together.
            MainThread.Run(() => {
                lock (_urlHash) {
                    if (!_pageFinishedRendering) {
                        _urlHash.Add(url);
                        return;
                    }
                }

                // The "javascript:" prefix makes the web view evaluate the text in the loaded page
                // rather than navigate.
                _webView.LoadUrl("javascript:" + url);
            });
        }

        internal override void ClearData() {
            HTMLData.Clear();
        }

        internal override JK.DataListView Type => JK.DataListView.Graph;

        /// <summary>
        /// Reads the "chartType" setting, falling back to a table default when empty, and casts the
        /// integer straight to ChartType without a range check.
        /// </summary>
        internal JK.ChartType MyChartType => (JK.ChartType)ValueConverter.ToInt32(TextHelper.OrDefault(this["chartType"], StringTable.Get(331)));

        internal string PrimaryDataName {
            get {
                // An empty result also triggers the lookup, so if nothing resolves it is tried
                // again on every read.
                if (string.IsNullOrEmpty(mPrimaryDataName)) {
                    _setPrimaryDataName();
                }

                return mPrimaryDataName;
            }
        }

        internal string ValueDataName {
            get {
                if (string.IsNullOrEmpty(mValueDataName)) {
                    _setValueDataName();
                }

                return mValueDataName;
            }
        }

        /// <summary>
        /// Resolution order: the configured "primaryDataName" first, then a key from the current
        /// list; with no container or list the field is left unchanged.
        /// </summary>
        void _setPrimaryDataName() {
            string setDataName = TextHelper.OrDefault(this["primaryDataName"], StringTable.Get(158882));

            if (!string.IsNullOrEmpty(setDataName)) {
                mPrimaryDataName = setDataName;
                return;
            }

            if (DataContainer == null) {
                return;
            }

            CMSList list = DataContainer.CurrentList;
            if (list == null) {
                return;
            }

            // Falls back to what the current list's GetKey returns for requests whose data type is
            // Item.
            mPrimaryDataName = list.GetKey(requestViewModel => requestViewModel.DataTypeId == JK.DataTypeID.Item, 3);
        }

        void _setValueDataName() {
            mValueDataName = TextHelper.OrDefault(this[StringTable.Get(186076)], StringTable.Get(167163));
        }

        protected override void Initialise() {
            // The type is taken from settings only here; afterwards only the chart button changes
            // it.
            _chartType = MyChartType;
            SetPageFinished(_pageFinished);
        }

        protected override void HandleDataReceived() {
            lock (_dataLock)
            {
                // With no active data or no current list, the previous points and chart stay as
                // they are.
                if (ActiveData == null)
                    return;

                CMSList list = DataContainer.CurrentList;
                if (list == null)
                    return;

                // The request is matched by name ignoring case; when none matches, the else branch
                // reads each value directly by ValueDataName.
                RequestViewModel valueRequest = list.RequestViewModels.FirstOrDefault(requestViewModel => string.Equals(requestViewModel.Name, ValueDataName, StringComparison.OrdinalIgnoreCase));
                IEnumerable<CMSListContent> items = ActiveData.SelectMany(group => group.ToList());

                // A matched request with a non-numeric type is charted as counts per distinct
                // text; a numeric or unmatched request is charted value by value.
                if (valueRequest != null
                    && valueRequest.DataTypeId != JK.DataTypeID.Number
                    && valueRequest.DataTypeId != JK.DataTypeID.Integer
                    && valueRequest.DataTypeId != JK.DataTypeID.Decimal
                    && valueRequest.DataTypeId != JK.DataTypeID.Currency)
                {
                    // Example: value texts "A", "B", "A" give two points, A = 2 and B = 1. Each
                    // point is labelled with the value text it counts.
                    var groups = items.GroupBy(item => ValueConverter.ToText(RequestValueReader.Read(item, valueRequest)));
                    List<HighChartData> graphDataList = new List<HighChartData>();

                    foreach (var group in groups)
                    {
                        HighChartData graphData = new HighChartData(group.Key)
                            .With(StringTable.Get(186111), group.Count());
                        graphDataList.Add(graphData);
                    }

                    // HTMLData is replaced only after the new list is complete.
                    HTMLData.Clear();
                    HTMLData.AddRange(graphDataList);
                }
                else
                {
                    List<HighChartData> graphDataList = new List<HighChartData>();

                    foreach (var item in items)
                    {
                        // Example: a row with primary value "Jan" and value "12.5" becomes the
                        // point Jan = 12.5. Labels are not merged, so repeated primary values give
                        // separate points.
                        object value = valueRequest != null ? RequestValueReader.Read(item, valueRequest) : item.GetValue(ValueDataName);
                        HighChartData graphData = new HighChartData(ValueConverter.ToText(item.GetValue(PrimaryDataName)))
                            .With(StringTable.Get(186111), ValueConverter.ToDouble(value));
                        graphDataList.Add(graphData);
                    }

                    HTMLData.Clear();
                    HTMLData.AddRange(graphDataList);
                }

                // Called inside the lock, so the points sent come from a single rebuild.
                DisplayChart();
            }
        }

        void NextChartType() {
            // Example: with four enum names, type 3 becomes (3 + 1) % 4 = 0, wrapping to the first
            // type.
            var newNum = Enum.GetNames(typeof(JK.ChartType)).Length;
            _chartType = (JK.ChartType)(((int)_chartType + 1) % newNum);
            // The page is asked to redraw with the new type's series name instead of rebuilding
            // the whole configuration.
            LoadURL($"displayChart(type=\'{oxyPlotArray2[(int)_chartType]}\',false)");
        }

        void BuildChart() {
            // The current chart type decides the series type in the configuration.
            string chartTypeName = oxyPlotArray2[(int)_chartType];

            JObject chart = new JObject(
                new JProperty(StringTable.Get(186293), StringTable.Get(86037)),
                new JProperty(StringTable.Get(82667), StringTable.Get(186310)),
                new JProperty(StringTable.Get(186323), new JArray(20, 20, 40, 20)),
                new JProperty(StringTable.Get(186338), true)
            );

            JObject title = new JObject(
                new JProperty(StringTable.Get(83577), null)
            );

            JObject tooltip = new JObject(
                new JProperty(StringTable.Get(186368), false),
                new JProperty(StringTable.Get(186383), StringTable.Get(131734)),
                new JProperty(StringTable.Get(110158), 0)
            );

            JObject exporting = new JObject(
                new JProperty(StringTable.Get(186368), false)
            );

            JObject seriesOptions = new JObject(
                new JProperty(StringTable.Get(186368), false),
                new JProperty(StringTable.Get(186509), new JObject(
                    new JProperty(StringTable.Get(186422), StringTable.Get(186451)),
                    new JProperty(StringTable.Get(84565), StringTable.Get(186460))
                ))
            );

            JObject barOptions = new JObject(
                new JProperty(StringTable.Get(186543), true),
                new JProperty(StringTable.Get(186576), true),
                new JProperty(StringTable.Get(186509), new JObject(
                    new JProperty(StringTable.Get(186368), false)
                ))
            );

            JObject pieOptions = new JObject(
                new JProperty(StringTable.Get(186608), true),
                new JProperty(StringTable.Get(186633), new JArray(chartColours))
            );

            JObject plotOptions = new JObject(
                new JProperty(StringTable.Get(186530), seriesOptions),
                new JProperty(StringTable.Get(186601), barOptions),
                new JProperty(StringTable.Get(186310), pieOptions)
            );

            JObject yAxisInfo = new JObject(
                new JProperty(StringTable.Get(83940), new JObject(
                    new JProperty(StringTable.Get(186368), false)
                )),
                new JProperty(StringTable.Get(186669), false)
            );

            JObject xAxisInfo = new JObject(
                new JProperty(StringTable.Get(186699), new JArray()),
                new JProperty(StringTable.Get(186669), false),
                new JProperty(StringTable.Get(186793), new JObject(
                    new JProperty(StringTable.Get(186720), StringTable.Get(186739)),
                    new JProperty(StringTable.Get(186776), 50)
                ))
            );

            JArray justSeries = new JArray {
                new JObject(
                    new JProperty(StringTable.Get(82667), chartTypeName),
                    new JProperty(StringTable.Get(186509), new JObject(
                        new JProperty(StringTable.Get(186720), StringTable.Get(186739))
                    ))
                )
            };

            JObject jsonBlob = new JObject(
                new JProperty(StringTable.Get(186357), chart),
                new JProperty(StringTable.Get(83940), title),
                new JProperty(StringTable.Get(186394), tooltip),
                new JProperty(StringTable.Get(186407), exporting),
                new JProperty(StringTable.Get(186646), plotOptions),
                new JProperty(StringTable.Get(186688), yAxisInfo),
                new JProperty(StringTable.Get(186806), xAxisInfo),
                new JProperty(StringTable.Get(186530), justSeries)
            );

            // The configuration is serialised and one text is replaced by another before it is
            // wrapped in the script's prefix and suffix.
            string json = jsonBlob.ToString().Replace(StringTable.Get(186817), StringTable.Get(186858));
            LoadURL(StringTable.Get(187056) + json + StringTable.Get(187111));
        }

        void DisplayChart() {
            // data holds one [label, value] pair per point and categories holds the labels in the
            // same order. Example: A = 2 and B = 1 give [["A",2.0],["B",1.0]] and ["A","B"].
            JArray data = new JArray();
            JArray categories = new JArray();

            foreach (var graphData in HTMLData) {
                JArray point = new JArray();
                point.Add(graphData.Label);
                point.Add((double)graphData.Get(StringTable.Get(186111)));
                data.Add(point);
                categories.Add(graphData.Label);
            }

            string script = StringTable.Get(187116) + data.ToString() + StringTable.Get(187260) + categories.ToString() + StringTable.Get(187337);
            LoadURL(script);
        }

        void ClickHomeIcon(object sender, EventArgs e) {
            // NotDestroyed guards the call so it runs only while the web view still exists.
            _webView.NotDestroyed(wb => wb.ClickHomeButton());
        }

        void OnRetryClicked(object sender, EventArgs e) {
            _webView.NotDestroyed(wb => wb.ClickRetryButton());
        }

        /// <summary>
        /// Goes through LoadURL, so the same main-thread and hold-back rules apply.
        /// </summary>
        void EvaluateJavascript(string script) {
            LoadURL(script);
        }

        /// <summary>
        /// When jsonObject is null only the colours are sent; the settings script is passed to
        /// LoadURL before BuildChart's configuration, so it is issued first.
        /// </summary>
        void _pageFinished(JObject jsonObject)
        {
            JObject userInputElement = new JObject();
            userInputElement.Add(new JProperty(StringTable.Get(186633), new JArray(chartColours)));
            if (jsonObject != null)
            {
                userInputElement.Add(new JProperty(StringTable.Get(187344), jsonObject));
            }
            LoadURL(StringTable.Get(187357) + userInputElement.ToString() + StringTable.Get(187111));
            BuildChart();
        }
    }
}
