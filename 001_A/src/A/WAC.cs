/*
 * Shows one CMSListContent item at a time in a view pager, starting at the item whose Id matches
 * an argument of ApplicationItem, and can share that item. LoadContent assumes BFD has already
 * bound headerPager and pageIndicator. Swipes, through OnPageSelected, and the previous and next
 * buttons all change currentIndex first and then call ShowCurrentPage. ShowCurrentPage then moves
 * the pager, updates the buttons and sets ApplicationItem.KeyValue. The fields of the list decide
 * which fields each page shows and how share text is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Pelvedor;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Controls;

namespace A
{
	internal sealed class WAC : ET
	{
		private FCD contents;

		private CMSListContent currentContent;

		private CustomViewPager headerPager;

		private CirclePageIndicator pageIndicator;

		/// <summary>
		/// Position of the shown item in contents. UpdateNavigationButtons disables the buttons at
		/// either end of the list.
		/// </summary>
		private int currentIndex = 0;

		private List<NUC> visibleFields;

		private XMD shareFormatter;

		public WAC () : base (2130903144, 2131427447)
		{
		}

		public WAC (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		/// <summary>
		/// Read anew on each access. The None effect turns off swiping and animated page changes.
		/// </summary>
		private TransitionEffect PageTransitionEffect {
			get {
				return NQ.W (ApplicationItem, RMB.C (120563));
			}
		}

		/// <summary>
		/// Share text comes from the formatter and is HTML-decoded. The image URL comes from the
		/// first image-typed field. The method returns without sharing when both are empty, and
		/// chooses the plain or the image intent depending on whether a URL was found.
		/// </summary>
		internal override void EFD ()
		{
			var content = currentContent;
			if (content == null) {
				return;
			}
			var text = "";
			if (ShareFormatter != null) {
				text = shareFormatter.HC (content);
				text = System.Web.HttpUtility.HtmlDecode (text);
			}
			var imageUrl = "";
			var imageField = ((UID<CMSListContent>)KVD).QC.FirstOrDefault (IsImageField);
			if (imageField != null) {
				var url = FFD.anb (RJD.J<CMSListContent> (content, imageField));
				QKD.CC (RMB.C (173329), new object[] { url });
				imageUrl = url;
			}
			if (string.IsNullOrEmpty (text)) {
				if (string.IsNullOrEmpty (imageUrl)) {
					return;
				}
			}
			string rawImage = (OBC.D (imageUrl)) ? null : VQ.YB.ImageCache.PC (imageUrl, ImageRequestSize.Raw);
			string mobileImage = (OBC.D (imageUrl)) ? null : VQ.YB.ImageCache.PC (imageUrl, ImageRequestSize.Mobile);
			Intent intent;
			if (string.IsNullOrEmpty (imageUrl)) {
				intent = FGC.C (text, string.Concat (PHD.G [RMB.C (104693)], RMB.C (92154)));
			} else {
				intent = FGC.G (text, (string.Concat (PHD.G [RMB.C (104693)], RMB.C (92154))), rawImage, mobileImage);
			}
			StartActivity (intent);
		}

		/// <summary>
		/// The pattern is stored under a key in this object's indexer. With a title field, it takes
		/// a one-placeholder pattern (title only) or a two-placeholder pattern (title and
		/// subtitle). Without a title field, it uses a default. The formatter is created once, so a
		/// pattern changed after that first call is ignored.
		/// </summary>
		protected XMD ShareFormatter {
			get {
				lock (XF) {
					if (string.IsNullOrEmpty (this [RMB.C(159848)])) {
						var titleField = GetTitleField ();
						if (titleField != null) {
							var subtitleField = ((UID<CMSListContent>)KVD).QC.FirstOrDefault (IsSubtitleField);
							if (subtitleField == null) {
								this [RMB.C(159848)] = string.Format (RMB.C(84679), titleField.Name);
							} else {
								this [RMB.C(159848)] = string.Format (RMB.C(173350), titleField.Name, subtitleField.Name);
							}
						} else {
							this [RMB.C(159848)] = PHD.G [RMB.C(173415)];
						}
					}
					if (shareFormatter == null) {
						shareFormatter = new XMD (this [RMB.C(159848)]);
					}
					return shareFormatter;
				}
			}
		}

		/// <summary>
		/// Matches each field's Name or DisplayName against four candidate names without regard to
		/// case, taking the first hit. If none matches, it takes the first field of the fallback
		/// data type. It can still return null.
		/// </summary>
		protected NUC GetTitleField ()
		{
			var titleNames = new string [] { RMB.C (173482), RMB.C (86083), RMB.C (173491), RMB.C (84378) };
			var fields = ((UID<CMSListContent>)KVD).QC;
			var field = fields.FirstOrDefault (B => titleNames.Contains (B.Name.ToLower (), StringComparer.OrdinalIgnoreCase) || titleNames.Contains (B.DisplayName.ToLower (), StringComparer.OrdinalIgnoreCase));
			if (field == null) {
				field = ((UID<CMSListContent>)KVD).QC.FirstOrDefault (IsFallbackTitleField);
			}
			return field;
		}

		protected override void BFD ()
		{
			base.BFD ();
			headerPager = RVD<CustomViewPager> (2131427607);
			if (!AndroidExtensions.abd (headerPager)) {
				// Swiping is allowed only when a transition effect is set.
				headerPager.EnableSwipe = PageTransitionEffect != TransitionEffect.None;
				headerPager.PageMargin = OBC.I (PageTransitionEffect, new TransitionEffect [1]) ? AndroidExtensions.Dip (20, null) : 0;
			}
			pageIndicator = RVD<CirclePageIndicator> (2131427608);
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			LoadContent ();
		}

		/// <summary>
		/// If the arguments carry a non-empty list Guid, that list is loaded. Otherwise the default
		/// list is loaded. Each failed step is logged and then returns early. Any exception is
		/// logged and not rethrown, which leaves the view empty.
		/// </summary>
		private void LoadContent ()
		{
			try {
				var application = LEC.N (ApplicationItem);
				if (application == null) {
					QKD.U (RMB.C (173502), new object[0]);
					return;
				}
				var listId = string.Empty;
				var listGuid = (Guid)LAD.N<string, object> (ApplicationItem.Arguments, RMB.C (173591), Guid.Empty);
				if (listGuid != Guid.Empty) {
					listId = listGuid.ToString ();
				}
				FCD loaded = null;
				if (!string.IsNullOrEmpty (listId)) {
					loaded = RJD.Y (application, listGuid, true);
				} else {
					loaded = RJD.J (application, true);
				}
				// A DataObject that is not an FCD becomes null here, so loading stops at the next
				// check.
				contents = ApplicationItem.DataObject == null ? loaded : ApplicationItem.DataObject as FCD;
				if (loaded == null || contents == null) {
					QKD.U (RMB.C (173616), new object[0]);
					return;
				}
				currentContent = contents.FirstOrDefault (IsSelectedContent);
				if (currentContent == null) {
					QKD.U (RMB.C (173892), new object[0]);
					return;
				}
				currentIndex = contents.IndexOf (currentContent);
				LoadVisibleFields ();
				// Pages are built lazily by CreatePage from the same contents list.
				headerPager.Adapter = new YZ<CMSListContent> (ChildFragmentManager, contents, CreatePage, null);
				AndroidExtensions.N (pageIndicator, false, true);
				new FA (headerPager, NQ.W (ApplicationItem, RMB.C (120563)), 1000);
				headerPager.PageSelected += OnPageSelected;
				// Navigation buttons exist only when there are at least two items.
				// UpdateNavigationButtons uses the same condition.
				if (contents.Count > 1) {
					AMActionBar.AddPreviousButton (ShowPrevious);
					AMActionBar.AddNextButton (ShowNext);
				}
				SetCurrentIndex (currentIndex);
				ShowCurrentPage ();
			} catch (Exception ex) {
				QKD.W (RMB.C (173975), new object[] { ex.ToString () });
			}
		}

		/// <summary>
		/// Keeps currentIndex in step with swipes. ShowCurrentPage then sets the pager to the
		/// position it already shows.
		/// </summary>
		private void OnPageSelected (object sender, ViewPager.PageSelectedEventArgs e)
		{
			SetCurrentIndex (e.Position);
			ShowCurrentPage ();
		}

		private void LoadVisibleFields ()
		{
			var excludedNames = new string [] {
				RMB.C (86083),
				RMB.C (174038),
				RMB.C (174055),
				RMB.C (174072),
				RMB.C (174091)
			};
			// Keeps visible fields whose lowercased name gets -1 from the lookup against five
			// excluded names. They are sorted by Order, and equal Orders are sorted by Name.
			visibleFields = ((UID<CMSListContent>)contents).QC.ToList ().Where (I => I.IsVisible && NAD.I (excludedNames, I.Name.ToLowerInvariant (), StringComparison.OrdinalIgnoreCase) == -1).OrderBy (I => I.Order).ThenBy (I => I.Name).ToList ();
		}

		private Android.Support.V4.App.Fragment CreatePage (int position, IList<CMSListContent> items)
		{
			// Every page gets the shared visibleFields list and EFD, so a page can start the share
			// of its item.
			return new EZ (items [position], visibleFields, ApplicationItem, EFD);
		}

		private void SetCurrentIndex (int index)
		{
			currentIndex = index;
		}

		private void ShowPrevious ()
		{
			SetCurrentIndex (currentIndex - 1);
			ShowCurrentPage ();
		}

		private void UpdateNavigationButtons ()
		{
			if (contents.Count > 1) {
				// With 3 items, index 0 disables SegmentPageUp and index 2 disables
				// SegmentPageDown. Index 1 enables both.
				AMActionBar.SetEnabledNavigationButton (DWButtonType.SegmentPageUp, currentIndex > 0);
				AMActionBar.SetEnabledNavigationButton (DWButtonType.SegmentPageDown, currentIndex < contents.Count - 1);
			}
		}

		private void ShowNext ()
		{
			SetCurrentIndex (currentIndex + 1);
			ShowCurrentPage ();
		}

		private void ShowCurrentPage ()
		{
			UpdateNavigationButtons ();
			headerPager.SetCurrentItem (currentIndex, PageTransitionEffect != TransitionEffect.None);
			// KeyValue is cleared first, so it stays null when the current item is null.
			ApplicationItem.KeyValue = null;
			// When the item changes, the old item gets the ZND.Q call and the new item the ZND.G
			// call, the same pairing as OnPause and OnResume.
			if (currentContent != contents [currentIndex]) {
				if (currentContent != null) {
					HXD.GC (HXD.RND.I, HXD.ZND.Q, LXD.MC.BQ, currentContent.Name);
				}
				if (contents [currentIndex] != null) {
					HXD.GC (HXD.RND.I, HXD.ZND.G, LXD.MC.BQ, contents [currentIndex].Name);
				}
				currentContent = contents [currentIndex];
			}
			if (currentContent != null) {
				ApplicationItem.KeyValue = currentContent.Name;
			}
		}

		public override void OnResume ()
		{
			base.OnResume ();
			if (currentContent != null) {
				HXD.GC (HXD.RND.I, HXD.ZND.G, LXD.MC.BQ, currentContent.Name);
			}
		}

		public override void OnPause ()
		{
			base.OnPause ();
			FS.H (ZV.D);
			if (currentContent != null) {
				HXD.GC (HXD.RND.I, HXD.ZND.Q, LXD.MC.BQ, currentContent.Name);
			}
		}

		public override void OnDestroyView ()
		{
			// DestroyPager removes the PageSelected handler before the pager is destroyed.
			AndroidExtensions.NotDestroyed<CustomViewPager> (headerPager, DestroyPager);
			base.OnDestroyView ();
		}

		private static bool IsImageField (NUC field)
		{
			return field.DataTypeId == DG.BD.BC || field.DataTypeId == DG.BD.FC;
		}

		private static bool IsSubtitleField (NUC field)
		{
			return string.Equals (field.Name, RMB.C (102289), StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsFallbackTitleField (NUC field)
		{
			return field.DataTypeId == DG.BD.I;
		}

		private bool IsSelectedContent (CMSListContent content)
		{
			// Compares the Id as a string. A missing argument becomes an empty string, which
			// matches only an Id whose string form is empty.
			return content.Id.ToString () == (ApplicationItem [RMB.C (174114)] ?? string.Empty);
		}

		private void DestroyPager (CustomViewPager pager)
		{
			pager.PageSelected -= OnPageSelected;
			AndroidExtensions.Destroy (pager);
		}
	}
}
