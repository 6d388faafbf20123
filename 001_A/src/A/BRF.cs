/*
 * Shows the items of a list one page each in a swipeable pager, starting at the item whose id
 * matches a selection key on ApplicationItem. LoadItems resolves the list, picks that item, builds
 * the visible field set and wires the pager, indicator and previous/next buttons. Swipes and
 * button presses both go through SelectIndex and then ShowCurrentPage, which moves the pager,
 * updates the buttons and reports the old and new item through YVL.C. EL shares the current item
 * as text and an optional image, using a formatter that ShareFormatter builds lazily under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Controls;

namespace A
{
	sealed class BRF : PS
	{
		CMSList items;
		List<JWF> fields;
		/// <summary>
		/// The item whose page is on screen; ShowCurrentPage compares it with items[currentIndex]
		/// to detect a page change.
		/// </summary>
		CMSListContent currentItem;
		CustomViewPager viewPager;
		CirclePageIndicator pageIndicator;
		/// <summary>
		/// Position in items; changed only through SelectIndex.
		/// </summary>
		int currentIndex;
		/// <summary>
		/// Created once by ShareFormatter and reused by EL afterwards.
		/// </summary>
		PBL formatter;

		/// <summary>
		/// Index starts at 0 and is replaced by the selected item's position in LoadItems.
		/// </summary>
		public BRF() : base(2130903142, 2131427434)
		{
			this.currentIndex = 0;
		}

		public BRF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// When this is None, swiping is disabled and pager moves in ShowCurrentPage are not
		/// animated.
		/// </summary>
		TransitionEffect TransitionType
		{
			get
			{
				return A.MB.D(ApplicationItem, IPC.D(121835));
			}
		}

		/// <summary>
		/// Each page gets this method as a callback in CreatePage. Nothing is shared when there is
		/// no current item, or when both the formatted text and the image URL are empty.
		/// </summary>
		internal override void EL()
		{
			CMSListContent item = this.currentItem;
			if (item == null)
			{
				return;
			}
			string text = string.Empty;
			// Reading ShareFormatter creates this.formatter when it is missing, so the field used
			// on the next line is set.
			if (this.ShareFormatter != null)
			{
				text = this.formatter.BuildText(item);
				text = System.Web.HttpUtility.HtmlDecode(text);
			}
			string imageUrl = string.Empty;
			List<JWF> itemFields = ((TAF<CMSListContent>)((PS)this).RS).Z;
			// The first field whose data type is CF or ZF supplies the image.
			JWF imageField = itemFields.FirstOrDefault(IsImageField);
			if (imageField != null)
			{
				string url = ALL.jvq(Pelvedor.DataManager.GetValue<CMSListContent>(item, imageField));
				IIL.G(IPC.D(170317), new object[] { url });
				imageUrl = url;
			}
			// Returns only when both parts are empty; text alone or an image alone is still
			// shared.
			if (string.IsNullOrEmpty(text))
			{
				if (string.IsNullOrEmpty(imageUrl))
					return;
			}
			// Both cache URLs stay null when ICF.Z returns true for the image URL.
			string rawUrl = ICF.Z(imageUrl) ? null : UB.Q.ImageCache.Y(imageUrl, ImageRequestSize.Raw);
			string mobileUrl = ICF.Z(imageUrl) ? null : UB.Q.ImageCache.Y(imageUrl, ImageRequestSize.Mobile);
			Intent intent;
			// With no image URL a text-only intent is built; otherwise the raw and mobile URLs are
			// attached.
			if (string.IsNullOrEmpty(imageUrl))
			{
				intent = AZF.C(text, BEL.D[IPC.D(105814)] + IPC.D(93158));
			}
			else
			{
				intent = AZF.G(text, BEL.D[IPC.D(105814)] + IPC.D(93158), rawUrl, mobileUrl);
			}
			this.StartActivity(intent);
		}

		/// <summary>
		/// The lock on yv lets concurrent readers build the template and formatter only once. An
		/// empty template is filled with a format that uses the title field and the named field,
		/// the title field alone, or a fallback from BEL.D when no title field exists. The
		/// formatter is built from the template only once, so later template changes do not rebuild
		/// it.
		/// </summary>
		protected PBL ShareFormatter
		{
			get
			{
				object syncRoot = this.yv;
				bool lockTaken = false;
				PBL result;
				try
				{
					System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
					if (string.IsNullOrEmpty(this[IPC.D(156836)]))
					{
						JWF titleField = this.FindTitleField();
						if (titleField != null)
						{
							JWF namedField = ((TAF<CMSListContent>)((PS)this).RS).Z.FirstOrDefault(IsNamedField);
							if (namedField == null)
							{
								this[IPC.D(156836)] = string.Format(IPC.D(85203), titleField.Name);
							}
							else
							{
								this[IPC.D(156836)] = string.Format(IPC.D(170338), titleField.Name, namedField.Name);
							}
						}
						else
						{
							this[IPC.D(156836)] = BEL.D[IPC.D(170403)];
						}
					}
					if (this.formatter == null)
					{
						this.formatter = new PBL(this[IPC.D(156836)]);
					}
					result = this.formatter;
				}
				finally
				{
					if (lockTaken)
					{
						System.Threading.Monitor.Exit(syncRoot);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the first field whose Name or DisplayName matches one of four names, ignoring
		/// case. It falls back to the first field of the photo data type, and returns null when
		/// neither is found.
		/// </summary>
		protected JWF FindTitleField()
		{
			var names = new string[] { IPC.D(170470), IPC.D(86569), IPC.D(170479), IPC.D(84902) };
			JWF field = ((TAF<CMSListContent>)((PS)this).RS).Z.FirstOrDefault(f => names.Contains(f.Name.ToLower(), StringComparer.OrdinalIgnoreCase) || names.Contains(f.DisplayName.ToLower(), StringComparer.OrdinalIgnoreCase));
			if (field == null)
			{
				field = ((TAF<CMSListContent>)((PS)this).RS).Z.FirstOrDefault(IsPhotoField);
			}
			return field;
		}

		/// <summary>
		/// Swiping is enabled only when TransitionType is not None. PageMargin is 20 dip when ICF.D
		/// returns true for TransitionType against a one-element array holding the enum's default
		/// value, and 0 otherwise. The pager is configured only when AndroidExtensions.jkm returns
		/// false for it.
		/// </summary>
		protected override void GL()
		{
			base.GL();
			this.viewPager = this.SS<CustomViewPager>(2131427592);
			if (!Pelvedor.AndroidExtensions.jkm(this.viewPager))
			{
				this.viewPager.EnableSwipe = !(this.TransitionType == TransitionEffect.None);
				this.viewPager.PageMargin = ICF.D<TransitionEffect>(this.TransitionType, new TransitionEffect[1]) ? Pelvedor.AndroidExtensions.Dip(20, null) : 0;
			}
			this.pageIndicator = this.SS<CirclePageIndicator>(2131427593);
		}

		public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			this.LoadItems();
		}

		/// <summary>
		/// Any failure, such as a missing menu, list or selected item, logs and returns, leaving
		/// the pager without an adapter. Exceptions are logged, not rethrown.
		/// </summary>
		void LoadItems()
		{
			try
			{
				JAF menu = DPF.G(ApplicationItem);
				if (menu == null)
				{
					IIL.C(IPC.D(170490), new object[0]);
					return;
				}
				var idText = string.Empty;
				// An empty Guid falls back to the list lookup that takes no id.
				Guid id = (Guid)CKL.D<string, object>(ApplicationItem.Arguments, IPC.D(170579), Guid.Empty);
				if (id != Guid.Empty)
				{
					idText = id.ToString();
				}
				CMSList list = null;
				if (!string.IsNullOrEmpty(idText))
				{
					list = Pelvedor.DataManager.GetCMSList(menu, id, true);
				}
				else
				{
					list = Pelvedor.DataManager.GetCMSList(menu, true, default(Guid?));
				}
				// A non-null DataObject takes precedence over the looked-up list. If it is not a
				// CMSList, the as cast yields null and the check below stops loading.
				this.items = ApplicationItem.DataObject == null ? list : ApplicationItem.DataObject as CMSList;
				if (list == null || this.items == null)
				{
					IIL.C(IPC.D(170604), new object[0]);
					return;
				}
				this.currentItem = this.items.FirstOrDefault(this.IsSelectedItem);
				if (this.currentItem == null)
				{
					IIL.C(IPC.D(170880), new object[0]);
					return;
				}
				this.currentIndex = this.items.IndexOf(this.currentItem);
				// The fields must be loaded before the adapter exists, because CreatePage passes
				// this.fields to every page.
				this.LoadVisibleFields();
				this.viewPager.Adapter = new HT<CMSListContent>(this.ChildFragmentManager, this.items, this.CreatePage, null);
				Pelvedor.AndroidExtensions.D(this.pageIndicator, false, true);
				new GR(this.viewPager, A.MB.D(ApplicationItem, IPC.D(121835)), 1000);
				// This handler is detached in ReleasePager when the view is destroyed.
				this.viewPager.PageSelected += this.OnPageSelected;
				// With a single item there is nothing to step to, so no navigation buttons are
				// added.
				if (this.items.Count > 1)
				{
					this.AMActionBar.AddPreviousButton(this.ShowPrevious);
					this.AMActionBar.AddNextButton(this.ShowNext);
				}
				this.SelectIndex(this.currentIndex);
				this.ShowCurrentPage();
			}
			catch (Exception ex)
			{
				IIL.D(IPC.D(170963), new object[] { ex.ToString() });
			}
		}

		void OnPageSelected(object sender, Android.Support.V4.View.ViewPager.PageSelectedEventArgs e)
		{
			this.SelectIndex(e.Position);
			this.ShowCurrentPage();
		}

		/// <summary>
		/// Keeps fields that are visible and for which ZKL.D returns -1 against five excluded
		/// names, compared case-insensitively. The result is sorted by Order, and ties are sorted
		/// by Name.
		/// </summary>
		void LoadVisibleFields()
		{
			List<JWF> allFields = this.items.DataFields.ToList();
			string[] hiddenNames = new string[] { IPC.D(86569), IPC.D(171026), IPC.D(171043), IPC.D(171060), IPC.D(171079) };
			var visibleFields = allFields.Where(f => f.IsVisible && ZKL.D(hiddenNames, f.Name.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase) == -1);
			this.fields = visibleFields.OrderBy(f => f.Order).ThenBy(f => f.Name).ToList();
		}

		Android.Support.V4.App.Fragment CreatePage(int position, IList<CMSListContent> pageItems)
		{
			return new FT(pageItems[position], this.fields, ApplicationItem, this.EL);
		}

		void SelectIndex(int index)
		{
			this.currentIndex = index;
		}

		/// <summary>
		/// No bounds check is done here; UpdateNavigationButtons disables this button at index 0.
		/// </summary>
		void ShowPrevious()
		{
			this.SelectIndex(this.currentIndex - 1);
			this.ShowCurrentPage();
		}

		/// <summary>
		/// For 3 items, index 0 disables SegmentPageUp and enables SegmentPageDown, while index 2
		/// does the reverse.
		/// </summary>
		void UpdateNavigationButtons()
		{
			if (this.items.Count > 1)
			{
				this.AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, this.currentIndex > 0);
				this.AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, this.currentIndex < this.items.Count - 1);
			}
		}

		void ShowNext()
		{
			this.SelectIndex(this.currentIndex + 1);
			this.ShowCurrentPage();
		}

		/// <summary>
		/// KeyValue is cleared first and then set to the current item's name. When the page
		/// changed, YVL.C is called with R for the previous item and then with G for the new one.
		/// currentItem is reassigned only after both calls.
		/// </summary>
		void ShowCurrentPage()
		{
			this.UpdateNavigationButtons();
			this.viewPager.SetCurrentItem(this.currentIndex, !(this.TransitionType == TransitionEffect.None));
			ApplicationItem.KeyValue = null;
			if (this.currentItem != this.items[this.currentIndex])
			{
				if (this.currentItem != null)
				{
					YVL.C(YVL.PVL.D, YVL.BVL.R, AVL.D.R, this.currentItem.Name, null, null, null);
				}
				if (this.items[this.currentIndex] != null)
				{
					YVL.C(YVL.PVL.D, YVL.BVL.G, AVL.D.R, this.items[this.currentIndex].Name, null, null, null);
				}
				this.currentItem = this.items[this.currentIndex];
			}
			if (this.currentItem != null)
			{
				ApplicationItem.KeyValue = this.currentItem.Name;
			}
		}

		/// <summary>
		/// On resume the current item is reported with G, and OnPause reports it with R, mirroring
		/// a page change.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			if (this.currentItem != null)
			{
				YVL.C(YVL.PVL.D, YVL.BVL.G, AVL.D.R, this.currentItem.Name, null, null, null);
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			GU.D(QJ.Z);
			if (this.currentItem != null)
			{
				YVL.C(YVL.PVL.D, YVL.BVL.R, AVL.D.R, this.currentItem.Name, null, null, null);
			}
		}

		public override void OnDestroyView()
		{
			// The pager is released through NotDestroyed, before the base view is torn down.
			Pelvedor.AndroidExtensions.NotDestroyed<CustomViewPager>(this.viewPager, this.ReleasePager);
			base.OnDestroyView();
		}

		static bool IsImageField(JWF field)
		{
			if (!(field.DataTypeId == CG.LL.CF))
			{
				return field.DataTypeId == CG.LL.ZF;
			}
			return true;
		}

		static bool IsNamedField(JWF field)
		{
			return string.Equals(field.Name, IPC.D(103410), StringComparison.OrdinalIgnoreCase);
		}

		static bool IsPhotoField(JWF field)
		{
			return field.DataTypeId == CG.LL.D;
		}

		/// <summary>
		/// The item's Id is compared as a string with the value stored on ApplicationItem. A
		/// missing value becomes the empty string.
		/// </summary>
		bool IsSelectedItem(CMSListContent item)
		{
			string itemId = item.Id.ToString();
			string selectedId = ApplicationItem[IPC.D(171102)] ?? string.Empty;
			return itemId == selectedId;
		}

		void ReleasePager(CustomViewPager pager)
		{
			pager.PageSelected -= this.OnPageSelected;
			Pelvedor.AndroidExtensions.Destroy(pager);
		}
	}
}
