/*
 * Two list fragments are defined here. GraphListFragment turns the active data records into chart
 * points and drives a web view by sending it script strings. HPN reads the configured chart type
 * and registers ChartData, which sends the colour set and then the full chart definition from
 * BuildJSON. VPN rebuilds the point list under a lock and sends it. Every script goes through
 * LoadUrl, which holds scripts back while the page is not loaded. JavaScriptListFragment creates a
 * child page item, hosts its fragment in a plain frame, and removes both again when its view is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using A;

using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	internal sealed class GraphListFragment : PUN
	{
		private DWWebView _webView;
		private Action<JObject> _dataCallback;
		private bool _isLoaded;
		private ImageButton _changeButton;
		/// <summary>
		/// Scripts requested before the page counts as loaded are parked here. Because it is a set,
		/// an identical script requested twice is stored once.
		/// </summary>
		private HashSet<string> _pendingScripts = new HashSet<string>();
		/// <summary>
		/// Guards the rebuild of _series and the script sent from it in VPN, so one rebuild cannot
		/// interleave with another.
		/// </summary>
		private object _dataLock = new object();
		private List<AVN> _series;
		private string _key;
		private string _label;
		private Pelvedor.Environment.ChartType _chartType;
		protected string PageHtml = string.Concat(OJK.N(279189), UG.N(global::Pelvedor.Theme.Colors[OJK.N(25110)], false, false), OJK.N(279799));
		/// <summary>
		/// Eight colour entries, passed as one array both to the colour script in ChartData and to
		/// the definition in BuildJSON.
		/// </summary>
		private string[] _colors = new string[] { OJK.N(279989), OJK.N(280004), OJK.N(280019), OJK.N(280034), OJK.N(280049), OJK.N(280064), OJK.N(280079), OJK.N(280094) };
		/// <summary>
		/// Four names indexed by the integer value of the chart type. Any type value used as an
		/// index must stay within these four positions.
		/// </summary>
		private string[] _chartTypeNames = new string[] { OJK.N(278388), OJK.N(280109), OJK.N(278123), OJK.N(280116) };

		public GraphListFragment()
		{
			_series = new List<AVN>();
		}

		internal GraphListFragment(XVN item) : base(0, item)
		{
			_series = new List<AVN>();
		}

		public GraphListFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
		{
		}

		internal override Pelvedor.Environment.DataListView ZPN
		{
			get
			{
				return Pelvedor.Environment.DataListView.Graph;
			}
		}

		internal Pelvedor.Environment.ChartType ChartType
		{
			get
			{
				return (Pelvedor.Environment.ChartType)BN.aen(GSL.Q(this[OJK.N(277839)], OJK.N(13822)));
			}
		}

		#region Chart logickey

		/// <summary>
		/// Resolved lazily on first read. If resolution yields null or empty, it is retried on
		/// every later read.
		/// </summary>
		internal string Key
		{
			get
			{
				if (string.IsNullOrEmpty(_key))
				{
					SetKey();
				}
				return _key;
			}
		}

		internal string Label
		{
			get
			{
				if (string.IsNullOrEmpty(_label))
				{
					SetLabel();
				}
				return _label;
			}
		}

		/// <summary>
		/// An explicit value from this item's settings wins. Otherwise the key falls back to a
		/// lookup in the container's mapping list, and stays unset when the container or list is
		/// null.
		/// </summary>
		private void SetKey()
		{
			string key = GSL.Q(this[OJK.N(277858)], OJK.N(88753));
			if (!string.IsNullOrEmpty(key))
			{
				_key = key;
				return;
			}
			if (DataContainer == null)
			{
				return;
			}
			var mappings = DataContainer.CMSList;
			if (mappings == null)
			{
				return;
			}
			_key = CMSListExtensions.N(mappings, m => m.DataTypeId == MJ.MT.Q, 3);
		}

		private void SetLabel()
		{
			_label = GSL.Q(this[OJK.N(277889)], OJK.N(236009));
		}

		#endregion
		/// <summary>
		/// Rebuilds the whole series from every record in ActiveData and sends it to the page. It
		/// returns early, sending nothing, when there is no active data or no mapping list.
		/// </summary>
		protected override void VPN()
		{
			lock (_dataLock)
			{
				if (ActiveData == null)
				{
					return;
				}
				var mappings = DataContainer.CMSList;
				if (mappings == null)
				{
					return;
				}

				// The mapping whose name equals Label, ignoring case, decides the branch below.
				// The four excluded data types, or no match at all, produce one point per record
				// instead of grouped counts.
				var mapping = mappings.PL.FirstOrDefault(MatchesLabel);
				var allItems = ActiveData.SelectMany(d => d.ToList());
				if (mapping != null && mapping.DataTypeId != MJ.MT.N && mapping.DataTypeId != MJ.MT.R && mapping.DataTypeId != MJ.MT.G && mapping.DataTypeId != MJ.MT.QL)
				{
					// Records are grouped by the label field's mapped value, and each point is
					// labelled with that group value.
					var groups = allItems.GroupBy(d => BN.aeo(QWL.Y(d, mapping)));
					// Example: mapped values A, A, B give two points, A with 2 and B with 1.
					var aggrItems = new List<AVN>();
					foreach (var group in groups)
					{
						var dataPoint = new AVN(group.Key)
							.OT(OJK.N(277924), group.Count());
						aggrItems.Add(dataPoint);
					}
					_series.Clear();
					_series.AddRange(aggrItems);
				}
				else
				{
					var dataItems = new List<AVN>();
					foreach (var group in allItems)
					{
						// Without a mapping, the value is read straight from the record by the
						// Label field name. Each point is named by the record's Key field.
						object labelValue = mapping != null ? QWL.Y(group, mapping) : group.GetValue(Label);
						var dataPoint = new AVN(BN.aeo(group.GetValue(Key))).OT(OJK.N(277924), BN.aev(labelValue));
						dataItems.Add(dataPoint);
					}
					_series.Clear();
					_series.AddRange(dataItems);
				}
				SendDataToWeb();
			}
		}
		#region //元件
		public override void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
		}

		public override void OnDestroyView()
		{
			AndroidExtensions.NotDisposed(_changeButton, UnsubscribeChangeButton);
			base.OnDestroyView();
		}
		/// <summary>
		/// The type advances first so that the icon reflects the new type, not the old one.
		/// </summary>
		private void OnChangeChartTypeClicked(object sender, EventArgs e)
		{
			ChangeChartType();
			_changeButton.SetImageDrawable(SetDrawableByType(_chartType));
		}

		/// <summary>
		/// Bar and Column share one icon. A type outside the four cases gets a null drawable.
		/// </summary>
		private Drawable SetDrawableByType(Pelvedor.Environment.ChartType type)
		{
			global::Android.Graphics.Color color = UG.Q(global::Pelvedor.Theme.Colors[OJK.N(98191), OJK.N(25337)], 0.8f);
			switch (type)
			{
				case Pelvedor.Environment.ChartType.Bar:
				case Pelvedor.Environment.ChartType.Column:
					return QE.I(AQN, 2130837633, (int)color);
				case Pelvedor.Environment.ChartType.Pie:
					return QE.I(AQN, 2130837631, (int)color);
				case Pelvedor.Environment.ChartType.Scatter:
					return QE.I(AQN, 2130837634, (int)color);
			}
			return null;
		}
		#endregion

		internal override void QJN()
		{
			_series.Clear();
		}

		/// <summary>
		/// The chart type is captured from configuration here. After this, the click handler
		/// changes only the local copy.
		/// </summary>
		protected override void HPN()
		{
			_chartType = ChartType;
			SetDataCallback(new Action<JObject>(ChartData));
		}

		/// <summary>
		/// Cycles through the enum by position. Example: with four names, type 3 becomes (3 + 1) %
		/// 4 = 0, which wraps back to the first entry.
		/// </summary>
		private void ChangeChartType()
		{
			int len = Enum.GetNames(typeof(Pelvedor.Environment.ChartType)).Length;
			_chartType = (Pelvedor.Environment.ChartType)(((int)_chartType + 1) % len);
			LoadUrl(OJK.N(277949) + _chartTypeNames[(int)_chartType] + OJK.N(278095));
		}

		/// <summary>
		/// Builds one nested JSON definition. The active type name from _chartTypeNames goes into
		/// the single series entry, and the colour array is embedded as well. The serialised text
		/// has one substring replaced before it is wrapped into a script and sent.
		/// </summary>
		private void BuildJSON()
		{
			JObject data = new JObject();
			string JSON;
			string typeName = _chartTypeNames[(int)_chartType];

			JObject layoutOut = new JObject();
			layoutOut.Add(new JProperty(OJK.N(278106), OJK.N(18372)));
			layoutOut.Add(new JProperty(OJK.N(15063), OJK.N(278123)));
			layoutOut.Add(new JProperty(OJK.N(278136), new JArray(20, 20, 40, 20)));
			layoutOut.Add(new JProperty(OJK.N(278151), true));
			data.Add(new JProperty(OJK.N(278170), layoutOut));

			JObject layoutIn = new JObject();
			layoutIn.Add(new JProperty(OJK.N(15973), null));
			data.Add(new JProperty(OJK.N(16336), layoutIn));

			JObject layout3Out = new JObject();
			layout3Out.Add(new JProperty(OJK.N(208699), false));
			layout3Out.Add(new JProperty(OJK.N(97825), OJK.N(56035)));
			layout3Out.Add(new JProperty(OJK.N(97186), 0));
			data.Add(new JProperty(OJK.N(278181), layout3Out));

			JObject layout4Out = new JObject();
			layout4Out.Add(new JProperty(OJK.N(208699), false));
			data.Add(new JProperty(OJK.N(278194), layout4Out));

			JObject layout5Out = new JObject();

			JObject layout12In = new JObject();
			layout12In.Add(new JProperty(OJK.N(208699), false));
			JObject layout16Out = new JObject();
			layout16Out.Add(new JProperty(OJK.N(278209), OJK.N(278238)));
			layout16Out.Add(new JProperty(OJK.N(16943), OJK.N(278247)));
			layout12In.Add(new JProperty(OJK.N(278296), layout16Out));
			layout5Out.Add(new JProperty(OJK.N(278317), layout12In));

			JObject layout101Out = new JObject();
			layout101Out.Add(new JProperty(OJK.N(278330), true));
			layout101Out.Add(new JProperty(OJK.N(278363), true));
			JObject layout102Out = new JObject();
			layout102Out.Add(new JProperty(OJK.N(208699), false));
			layout101Out.Add(new JProperty(OJK.N(278296), layout102Out));
			layout5Out.Add(new JProperty(OJK.N(278388), layout101Out));

			JObject layout21Out = new JObject();
			layout21Out.Add(new JProperty(OJK.N(278395), true));
			layout21Out.Add(new JProperty(OJK.N(278420), new JArray(_colors)));
			layout5Out.Add(new JProperty(OJK.N(278123), layout21Out));
			data.Add(new JProperty(OJK.N(278433), layout5Out));

			JObject layout6Out = new JObject();
			JObject layout6In = new JObject();
			layout6In.Add(new JProperty(OJK.N(208699), false));
			layout6Out.Add(new JProperty(OJK.N(16336), layout6In));
			layout6Out.Add(new JProperty(OJK.N(278456), false));
			data.Add(new JProperty(OJK.N(278475), layout6Out));

			// The list added here starts empty. The labels and values arrive separately through
			// SendDataToWeb.
			JObject layout12Out = new JObject();
			JArray dd = new JArray();
			layout12Out.Add(new JProperty(OJK.N(278486), dd));
			layout12Out.Add(new JProperty(OJK.N(278456), false));
			JObject layout10Out = new JObject();
			layout10Out.Add(new JProperty(OJK.N(278507), OJK.N(278526)));
			layout10Out.Add(new JProperty(OJK.N(278563), 50));
			layout12Out.Add(new JProperty(OJK.N(278580), layout10Out));
			data.Add(new JProperty(OJK.N(278593), layout12Out));

			JArray tType = new JArray();
			JObject layout212Out = new JObject();
			layout212Out.Add(new JProperty(OJK.N(15063), typeName));
			JObject layout213Out = new JObject();
			layout213Out.Add(new JProperty(OJK.N(278507), OJK.N(278526)));
			layout212Out.Add(new JProperty(OJK.N(278296), layout213Out));
			tType.Add(layout212Out);
			data.Add(new JProperty(OJK.N(278317), tType));

			JSON = data.ToString().Replace(OJK.N(278604), OJK.N(278645));
			LoadUrl(OJK.N(278843) + JSON + OJK.N(278898));
		}

		/// <summary>
		/// Each point becomes a [label, value] pair. The labels are also collected alone, in the
		/// same order, so both arrays line up index by index.
		/// </summary>
		private void SendDataToWeb()
		{
			JArray dataList = new JArray();
			JArray dataLabel = new JArray();
			foreach (var item in _series)
			{
				JArray chartsItem = new JArray();
				chartsItem.Add(item.Label);
				chartsItem.Add(item.avy(OJK.N(277924)));
				dataList.Add(chartsItem);
				dataLabel.Add(item.Label);
			}
			LoadUrl(OJK.N(278903) + dataList.ToString() + OJK.N(279047) + dataLabel.ToString() + OJK.N(279124));
		}

		private void SetDataCallback(Action<JObject> callback)
		{
			_dataCallback = callback;
		}

		/// <summary>
		/// The loaded check and the queuing both happen under the _pendingScripts lock. While not
		/// loaded, the script is stored and nothing reaches the web view.
		/// </summary>
		private void LoadUrl(string url)
		{
			BX.IL(() =>
			{
				lock (_pendingScripts)
				{
					if (!_isLoaded)
					{
						_pendingScripts.Add(url);
						return;
					}
				}
				_webView.LoadUrl(string.Format(OJK.N(579080), url));
			});
		}

		private void JSLoadCompleted(object sender, EventArgs e)
		{
			AndroidExtensions.NotDestroyed(_webView, webView => webView.SIN());
		}

		private void JSLoadCompleted2(object sender, EventArgs e)
		{
			AndroidExtensions.NotDestroyed(_webView, webView => webView.DIN());
		}

		private void UnsubscribeChangeButton(ImageButton button)
		{
			button.Click -= OnChangeChartTypeClicked;
		}

		private void ExecuteScript(string script)
		{
			LoadUrl(script);
		}

		/// <summary>
		/// The colour script is queued before the chart definition, so the page receives them in
		/// that order. The version is added only when one is supplied.
		/// </summary>
		private void ChartData(JObject version)
		{
			JObject data = new JObject();
			data.Add(new JProperty(OJK.N(278420), new JArray(_colors)));
			if (version != null)
			{
				data.Add(new JProperty(OJK.N(279131), version));
			}
			LoadUrl(OJK.N(279144) + data.ToString() + OJK.N(278898));

			BuildJSON();
		}

		/// <summary>
		/// Used as the predicate in VPN to find the mapping for the configured label field.
		/// </summary>
		private bool MatchesLabel(Pelvedor.DataModel.AMDataField mapping)
		{
			return string.Equals(mapping.Name, Label, StringComparison.OrdinalIgnoreCase);
		}
	}
	
	internal sealed class JavaScriptListFragment : PUN
    {
        private OO _contentFragment;
        private GPL _pageItem;

        public JavaScriptListFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership jni) : base(ptr, jni)
        {
        }

        public JavaScriptListFragment() { }

        internal JavaScriptListFragment(XVN item) : base(0, item) { }

        internal override Pelvedor.Environment.DataListView ZPN
        {
            get
            {
                return Pelvedor.Environment.DataListView.JavaScript;
            }
        }

        /// <summary>
        /// The cast goes through object, so a fragment that is not an OV yields null rather than
        /// throwing.
        /// </summary>
        private OV GetView(OO fragment)
        {
            return (object)fragment as OV;
        }

        #region//================================================以下是Android加的=======================================

        /// <summary>
        /// The bare frame becomes View, which AddView later passes along with the content fragment.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new FrameLayout(Activity);
        }

        /// <summary>
        /// The page item and the content fragment are set up only when UPN returns true. The
        /// selection callback is stored in the item's Arguments so the child page can report back
        /// through OnItemSelected.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (UPN())
            {
                _pageItem = DataContainer.ApplicationItem.BT(DataContainer.ApplicationItem.Caption, typeof(OV), Array.Empty<KeyValuePair<string, string>>());
                _pageItem[OJK.N(130498)] = DataContainer.ApplicationItem[OJK.N(280129)];
                _pageItem.Arguments[OJK.N(155178)] = new Action<CMSListContent>(OnItemSelected);
                BX.IL(AddView);
            }
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Does nothing until AddView has produced a content fragment of type OV.
        /// </summary>
        protected override void VPN()
        {
            var contentView = GetView(_contentFragment);
            if (contentView == null)
            {
                return;
            }

            BX.IL(() => contentView.WIN());
        }

        internal override void QJN()
        {
           
        }

        /// <summary>
        /// Forwards the child page's selection straight to this fragment's ItemSelected.
        /// </summary>
        private void OnItemSelected(CMSListContent item)
        {
            ItemSelected.Invoke(item);
        }

        /// <summary>
        /// _contentFragment stays null when the created object is not an OO, and in that case no
        /// view is attached.
        /// </summary>
        private void AddView()
        {
            _contentFragment = BX.agy(_pageItem) as OO;
            if (_contentFragment != null)
            {
                VZ.Q(_contentFragment, View, -1, -1, false, null);
            }
        }

        /// <summary>
        /// Undoes OnViewCreated. The content fragment is destroyed, and the page item is removed
        /// from both its parent's children and the current application's items, so repeated view
        /// creation does not pile up items.
        /// </summary>
        public override void OnDestroyView()
        {
            AndroidExtensions.Destroy(_contentFragment, -1, -1, null);
            if (_pageItem != null)
            {
                var d_parent = _pageItem.Parent;
                if (d_parent != null)
                {
                    d_parent.Children.Remove(_pageItem);
                }
                var item = AppData.Services.IApplicationService.CurrentApplication;
                if (item != null)
                {
                    item.Items.Remove(_pageItem);
                }
            }
            base.OnDestroyView();
        }
        #endregion

        protected override void HPN()
        {
        }
    }
}
