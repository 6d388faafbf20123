/*
 * Static helpers that set up an ApplicationItem for video widgets. They choose the controller type
 * and copy custom properties from a data-source item. They hand the chosen video and its list, or
 * a playlist, to the next view through item.Arguments. They also step to the next or previous
 * video and format durations. PreInitializeWidget drives most of this, calling the Q overloads and
 * arp in a fixed order.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal static class NIK {
		/// <summary>
		/// The type check is exact, so a subclass of List&lt;BIK&gt; is not accepted. An Pelvedor.CMSList page
		/// is converted. Anything else, or null, gives null.
		/// </summary>
		internal static List<Pelvedor.IVideo> Q(object value, Pelvedor.ApplicationItem configuration) {
			if ((value == null)) {
				return null;
			}

			Type t;
			if (((t = value.GetType())).Equals(typeof(List<Pelvedor.IVideo>))) {
				return (List<Pelvedor.IVideo>) (value);
			}

			if (t.Equals(typeof(Pelvedor.CMSList))) {
				// configuration supplies the ApplicationItemId used to filter the list entries.
				return ToVideoList(value as Pelvedor.CMSList, configuration);
			}

			return null;
		}

		/// <summary>
		/// Does nothing unless the item has exactly one data source. If Q(item, ds) returns true,
		/// that handles the whole setup.
		/// </summary>
		internal static void PreInitializeWidget(Pelvedor.ApplicationItem item, System.Type controllerType, System.Type detailControllerType, System.Type playlistControllerType) {
			if ((item.DataSources.Count == 1)) {
				Pelvedor.ApplicationItem ds = Enumerable.FirstOrDefault<Pelvedor.ApplicationItem>(item.DataSources);
				if (Q(item, ds)) {
					return;
				}

				arp(item, ds);
				// arp runs first and copying does not overwrite, so the value arp set is kept and
				// any key the item already has is logged, not replaced.
				Q(item, ds, false, ds.CustomProperties.AllKeys.ToArray());
				if ((item[MBZ.I(42756)] == MBZ.I(70939))) {
					Pelvedor.BaseCMSDataSource feed = new Pelvedor.BaseCMSDataSource(item, default(Guid?), true);
					Pelvedor.CMSList page = feed.DataObject as Pelvedor.CMSList;
					// A CMS list with exactly one entry goes straight to the detail controller,
					// with that video and the list stored in Arguments.
					if ((page != null) && (page.Count == 1)) {
						List<Pelvedor.IVideo> cl = ToVideoList(page, item);
						if ((cl != null)) {
							item.ControllerType = detailControllerType;
							Q(item, cl.FirstOrDefault(), cl);
							return;
						}
					}
				}

				int? indexValue = global::MitaDex.Global.DBIntNull(item[MBZ.I(66027)]);
				if (indexValue.HasValue) {
					// FindView is tried only when an index value is present; a null result keeps
					// the passed controllerType.
					controllerType = Pelvedor.Widget.FindView(MBZ.I(79206), indexValue.Value) ?? controllerType;
				}

				item.ControllerType = global::MitaDex.Global.DBBool(item[MBZ.I(188077)]) ? playlistControllerType : controllerType;
			}
		}

		/// <summary>
		/// Matches ds.WidgetId case-insensitively. On a match it replaces the item's widget and
		/// controller and copies every ds key without overwriting. It returns true so the caller
		/// stops.
		/// </summary>
		internal static Boolean Q(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem ds) {
			if (String.Equals(ds.WidgetId, MBZ.I(79233), StringComparison.OrdinalIgnoreCase)) {
				if (item.CustomProperties.AllKeys.Contains(MBZ.I(42756))) {
					item.CustomProperties.Remove(MBZ.I(42756));
				}

				item.Widget = ds.Widget;
				item.WidgetId = ds.WidgetId;
				item.ControllerType = typeof(Pelvedor.Widgets.VideoListController);
				RUI.Q(item, MBZ.I(45176), item[MBZ.I(25043)], false);
				Q(item, ds, false, ds.CustomProperties.AllKeys.ToArray());
				Pelvedor.Widgets.VideoListController.PreInitializeWidget(item);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Maps four ds.Widget values, compared exactly, to a value in item[MBZ.I(42756)]. Any
		/// other widget leaves that property unchanged.
		/// </summary>
		internal static void arp(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem ds) {
			String widget = ds.Widget;
			if ((widget == MBZ.I(188108))) {
				item[MBZ.I(42756)] = MBZ.I(70942);
				return;
			}

			if ((widget == MBZ.I(188153))) {
				item[MBZ.I(42756)] = MBZ.I(70939);
				return;
			}

			if ((widget == MBZ.I(188206))) {
				item[MBZ.I(42756)] = MBZ.I(15792);
				return;
			}

			if ((widget == MBZ.I(188261))) {
				item[MBZ.I(42756)] = MBZ.I(3026);
			}
		}

		/// <summary>
		/// A key missing from target is always copied. A key already present is removed and re-set
		/// only when overwrite is true; otherwise it is logged and skipped.
		/// </summary>
		internal static void Q(Pelvedor.ApplicationItem target, Pelvedor.ApplicationItem source, Boolean overwrite, params String[] keys) {
			foreach (String key in keys) {
				if (Enumerable.Contains(target.CustomProperties.AllKeys, key)) {
					if ((!overwrite)) {
						CZ.QI(MBZ.I(188320), key);
						continue;
					}

					target.CustomProperties.Remove(key);
				}

				target[key] = source[key];
			}
		}

		internal static Pelvedor.ApplicationItem Q(Pelvedor.ApplicationItem ui, System.Type cc) {
			return ui.UE(ui.Caption, cc, true, null, Array.Empty<KeyValuePair<string, string>>());
		}

		/// <summary>
		/// Unlike PreInitializeWidget, these copies overwrite: four keys come from ds, then two
		/// keys and the widget come from csi.
		/// </summary>
		internal static void Q(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem ds, Pelvedor.ApplicationItem csi) {
			arp(item, ds);
			Q(item, ds, true, MBZ.I(29993), MBZ.I(47584), MBZ.I(188405), MBZ.I(187208));
			Q(item, csi, true, MBZ.I(88283), MBZ.I(188077));
			item.Widget = csi.Widget;
		}

		/// <summary>
		/// Store the pair that the out-parameter Q overload reads back, with null when absent.
		/// </summary>
		internal static void Q(Pelvedor.ApplicationItem item, Pelvedor.IVideo video, List<Pelvedor.IVideo> list) {
			item.Arguments[MBZ.I(18707)] = video;
			item.Arguments[MBZ.I(79152)] = list;
		}

		/// <summary>
		/// Rebuilds the item from plfi and playlist. The playlist is stored under the Arguments key
		/// that Q(item) reads back.
		/// </summary>
		internal static void Q(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem plfi, Pelvedor.IPlayList playlist) {
			BHI.Q(MBZ.I(45860), item);
			BHI.Q(MBZ.I(70457), plfi);
			BHI.Q(MBZ.I(188420), playlist);
			item.UpdateFrom(null);
			item[MBZ.I(188077)] = false.ToString();
			item[MBZ.I(66027)] = plfi[MBZ.I(66027)];
			item[MBZ.I(29993)] = playlist.PlayListUrl;
			item[MBZ.I(95476)] = plfi[MBZ.I(95476)];
			item[MBZ.I(188437)] = true.ToString();
			item[MBZ.I(188466)] = playlist.Title;
			item[MBZ.I(188487)] = playlist.Description;
			item[MBZ.I(188514)] = playlist.NumberOfVideos.ToString();
			item.Arguments[MBZ.I(188543)] = playlist;
			item.Widget = plfi.Widget;
		}

		internal static void Q(Pelvedor.ApplicationItem item, out Pelvedor.IVideo video, out List<Pelvedor.IVideo> list) {
			video = RUI.Q<Pelvedor.IVideo>(item, MBZ.I(18707), null);
			list = RUI.Q<List<Pelvedor.IVideo>>(item, MBZ.I(79152), null);
		}

		internal static void Q(Pelvedor.IVideo video, List<Pelvedor.IVideo> list, Action<Pelvedor.IVideo> callback) {
			if (((video != null) && (list != null))) {
				// IndexOf gives -1 when the video is absent, so this passes 0. For a video at
				// index 2 it passes 3. Both video and list must be non-null, or the callback is
				// not run.
				callback(EWI.O<Pelvedor.IVideo>(list, list.IndexOf(video) + 1));
			}
		}

		internal static void I(Pelvedor.IVideo video, List<Pelvedor.IVideo> list, Action<Pelvedor.IVideo> callback) {
			if (((video != null) && (list != null))) {
				// Mirror of the next-video helper: index 2 passes 1, and an absent video passes
				// -2.
				callback(EWI.O<Pelvedor.IVideo>(list, list.IndexOf(video) - 1));
			}
		}

		private static List<Pelvedor.IVideo> ToVideoList(Pelvedor.CMSList l, Pelvedor.ApplicationItem ds) {
			IEnumerable<Pelvedor.CMSListContent> cll = l;
			Guid applicationItemId = global::MitaDex.Global.DBGuid(ds[MBZ.I(79306)]);
			// Guid.Empty means no filter, so every entry is kept. Each kept entry is wrapped in a
			// ZIK.
			if ((!Object.Equals(applicationItemId, Guid.Empty))) {
				cll = Enumerable.Where(cll, cl => Object.Equals(cl.ApplicationItemId, applicationItemId));
			}

			return new List<Pelvedor.IVideo>(Enumerable.Select<Pelvedor.CMSListContent, Pelvedor.IVideo>(cll, cl => new ZIK(cl)));
		}

		internal static Pelvedor.IPlayList Q(Pelvedor.ApplicationItem item) {
			BHI.Q(MBZ.I(107314), item);
			return RUI.Q<Pelvedor.IPlayList>(item, MBZ.I(188543), null);
		}

		internal static String Q(TimeSpan? ts) {
			if ((ts == null)) {
				return String.Empty;
			}

			// A span under one hour, for example 0:03:07, passes Minutes 3 and Seconds 7 to the
			// format. 1:02:03 falls through to ToString, giving "01:02:03".
			if ((ts.Value.Hours <= 0)) {
				return String.Format(MBZ.I(178295), ts.Value.Minutes, ts.Value.Seconds);
			}

			return ts.ToString();
		}
	}
}
