/*
 * Shows the items of a CMS list one page at a time in a swipeable pager, starting at the item
 * whose id is in the "ActiveItem" setting. Setup, run from OnViewCreated, finds the list, builds
 * the visible layout fields and installs an adapter that makes one CMSFragment per item. Swipes
 * through PageSelected and the previous and next action bar buttons all go through
 * SavePagePosition and Update. Those two keep currentPagePosition, the pager, the button states,
 * analytics start and stop marks and the item KeyValue in step. Share builds a text from a
 * template, adds the list's first image field if present, and starts a share intent.
 */
using Android.Content;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Controls;
using Pelvedor.Helpers;
using MitaDex;
using SupportViewPager = Android.Support.V4.View.ViewPager;
using Color = Android.Graphics.Color;

namespace Pelvedor
{
	class CMSDetail : WidgetBase
	{
		CMSList datasource;
		CMSListContent activeItem;


		CustomViewPager mPager;
		CirclePageIndicator mIndicator;
		int currentPagePosition;
		List<Pelvedor.DataModel.AMDataField> LayoutFields;

		// the _shareTemplate
		TextTemplate shareTemplate;

		/// <summary>
		/// Read from the theme on every access, so swipe and animation settings follow the current
		/// item's "DetailPageNavigation" value.
		/// </summary>
		TransitionEffect TransitionEffect
		{
			get
			{
				return Theme.DetailTransition(this.ApplicationItem, "DetailPageNavigation");
			}
		}

		public CMSDetail() : base(Resource.Layout.framelayout, Resource.Id.content_frame)
		{
			currentPagePosition = 0;
		}

		public CMSDetail(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		internal override void Share()
		{
			CMSListContent li = this.activeItem;
			if(li == null)
			{
				return;
			}
			string text = "";
			// Reading the ShareTemplate property builds and caches the shareTemplate field, which
			// the next line uses; reading the field directly first could find it null.
			if (this.ShareTemplate != null)
			{
				text = this.shareTemplate.BuildText(li);
				text = HttpUtility.HtmlDecode(text);
			}

			//-----------------------
			// Check velden
			//-----------------------
			string image = "";
			// The image is taken from the first data field typed as an image id or image URL, if
			// the list has one.
			Pelvedor.DataModel.AMDataField shareimage = this.ActiveCMSList.DataFields.FirstOrDefault((Pelvedor.DataModel.AMDataField datafield) => datafield.DataTypeId == Environment.DataTypes.ImageId || datafield.DataTypeId == Environment.DataTypes.ImageUrl);
			if (shareimage != null)
			{
				string data = DataManager.GetValue<CMSListContent>(li, shareimage).DBString();
				Log.Trace("Image: {0}",data);
				image = data;
			}
			// if no data, don't share
			if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(image))
			{
				return;
			}
			//-----------------------
			// Cached image loading
			//-----------------------
			string fileimagepath = image.IsNullOrEmpty() ? null : Runtime.ApplicationInstance.ImageCache.LocalFile(image, ImageRequestSize.Raw);
			string bounded = image.IsNullOrEmpty() ? null : Runtime.ApplicationInstance.ImageCache.LocalFile(image, ImageRequestSize.Mobile);

			//-----------------------
			// Share intent
			//-----------------------
			global::Android.Content.Intent intent;
			if (string.IsNullOrEmpty(image))
			{
				intent = IntentHelper.CreateShareIntent(text, L.S["Share"] + "...");
			}
			else
			{
				intent = IntentHelper.CreateShareImageIntent(text, L.S["Share"] + "...", fileimagepath, bounded);
			}
			this.StartActivity(intent);
		}

		protected virtual TextTemplate ShareTemplate
		{
			get
			{
				lock (this.cleanupLock)
				{
					// An empty "ShareTemplate" setting is filled with a derived default and
					// written back, so later reads find it set.
					bool flag = string.IsNullOrEmpty(base["ShareTemplate"]);
					if (flag)
					{
						Pelvedor.DataModel.AMDataField defaultTemplateField = this.GetBestDefaultField();
						bool flag2 = defaultTemplateField != null;
						if (flag2)
						{

							Pelvedor.DataModel.AMDataField urlDataField = this.ActiveCMSList.DataFields.FirstOrDefault((Pelvedor.DataModel.AMDataField x) => string.Equals(x.Name, "url", StringComparison.OrdinalIgnoreCase));
							bool flag3 = urlDataField == null;
							if (flag3)
							{
								this["ShareTemplate"] = string.Format("{{data:{0}}}", defaultTemplateField.Name);
							}
							else
							{
								// With a default field "title" and a field named "URL" this yields
								// "{data:title} Visit: {data:URL}"; the doubled braces in the
								// format string produce single braces.
								this["ShareTemplate"] = string.Format("{{data:{0}}} Visit: {{data:{1}}}", defaultTemplateField.Name, urlDataField.Name);
							}
						}
						else
						{
							this["ShareTemplate"] = L.S["You should really check this out!"];
						}
					}
					// The template is parsed once and then cached, so a later change to the
					// "ShareTemplate" setting is not picked up by this instance.
					bool flag4 = this.shareTemplate == null;
					if (flag4)
					{
						this.shareTemplate = new TextTemplate(this["ShareTemplate"]);
					}
					return this.shareTemplate;
				}
			}
		}

		protected Pelvedor.DataModel.AMDataField GetBestDefaultField()
		{
			CMSList actitveList = this.ActiveCMSList;
			string[] suitableFieldNames = new string[]
			{
				"naam",
				"name",
				"titel",
				"title"
			};
			// Picks the first field whose name or display name is one of the four names below,
			// compared without regard to case.
			Pelvedor.DataModel.AMDataField defaultTemplateField = this.ActiveCMSList.DataFields.FirstOrDefault((Pelvedor.DataModel.AMDataField dataField) => {
				string name = dataField.Name.ToLower();
				string displayName = dataField.DisplayName.ToLower();
				return (suitableFieldNames.Contains(name, StringComparer.OrdinalIgnoreCase) || suitableFieldNames.Contains(displayName, StringComparer.OrdinalIgnoreCase));
			});
			bool flag = defaultTemplateField == null;
			if (flag)
			{
				// Falls back to the first plain string field, and returns null when there is none.
				defaultTemplateField = this.ActiveCMSList.DataFields.FirstOrDefault((Pelvedor.DataModel.AMDataField dataField) => dataField.DataTypeId == Environment.DataTypes.String);
			}
			return defaultTemplateField;
		}

		protected override void Initialize()
		{
			base.Initialize();
			mPager = this.FindView<CustomViewPager>(Resource.Id.container);

			if (!mPager.IsDestroyed())
			{
				mPager.EnableSwipe = TransitionEffect != TransitionEffect.None;
				// The plain slide (Slide in an older version) is Default in this one.
				mPager.PageMargin = TransitionEffect.In(TransitionEffect.Default) ? 20.Dip() : 0;
			}

			mIndicator = this.FindView<CirclePageIndicator>(Resource.Id.indicator);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			Setup();
		}

		private void Setup()
		{
			try
			{
				var masterApp = Util.FindValidParent(this.ApplicationItem);
				if (masterApp == null)
				{
					Log.Warning("Could not find valid parent application item");
					return;
				}
				string listTypeGuid = string.Empty;
				// The argument is cast straight to Guid; it defaults to Guid.Empty when
				// "listtypeguid" is absent, which selects the untyped list lookup below.
				Guid typeGuid = (Guid)this.ApplicationItem.Arguments.TryGetWithDefault<string, object>("listtypeguid", Guid.Empty);
				if (typeGuid != Guid.Empty)
				{
					listTypeGuid = typeGuid.ToString();
				}
				CMSList actuallist = null;
				//if typeguid not empty
				if (!string.IsNullOrEmpty(listTypeGuid))
				{
					var list = DataManager.GetCMSList(masterApp, typeGuid, true);
					actuallist = list;
				}
				// if typeguid empty
				else
				{
					var list = DataManager.GetCMSList(masterApp, true);
					actuallist = list;
				}

				// if dataObject is cmslist
				datasource = this.ApplicationItem.DataObject == null ? actuallist : this.ApplicationItem.DataObject as CMSList;
				if (datasource == null)
				{
					Log.Warning("Unable to find the specified datasource. Check of er een cmslijst aan de parent hangt, of dat het dataobject wel van het type CMSList is.");
					return;
				}

				// Items are matched by comparing the Id's string form with the "ActiveItem"
				// setting; a missing setting compares against an empty string.
				activeItem = datasource.FirstOrDefault((CMSListContent x) => x.Id.ToString() == (ApplicationItem["ActiveItem"] ?? string.Empty));
				if (activeItem == null)
				{
					Log.Warning("Unable to find the specified cmslist Item");
					return;
				}

				// Setup starts with activeItem already equal to the item at this position, so the
				// Update call below records no analytics change.
				this.currentPagePosition = datasource.IndexOf(activeItem);

				SetupDataFields();

				mPager.Adapter = new FragmentAdapter<CMSListContent>(base.ChildFragmentManager, datasource, GetItem);
				mIndicator.SetVisible(false, true);

				//create transitionhandler after setting pageradapter
				new ViewPagerTransitionHandler(mPager, Theme.DetailTransition(this.ApplicationItem, "DetailPageNavigation"), 1000);

				mPager.PageSelected += PageSelectedhandler;

				// Previous and next buttons are only added for lists with more than one item, and
				// UpdateNextPreviousButtons applies the same condition.
				if (datasource.Count > 1)
				{
					AMActionBar.AddPreviousButton(Previous);
					AMActionBar.AddNextButton(Next);
				}
				this.SavePagePosition(this.currentPagePosition);
				this.Update();
			}
			catch (Exception ex)
			{
				Log.Error("Error setting up ActionBar: {0}", ex.ToString());
				return;
			}
		}

		void PageSelectedhandler(object sender, SupportViewPager.PageSelectedEventArgs args)
		{
			SavePagePosition(args.Position);
			Update();
		}

		private void SetupDataFields()
		{
			var datafields = this.datasource.DataFields.ToList();
			string[] filtervalues = new[] { "name", "tijdstip", "eindtijd", "einddatum", "viewportlat" };
			// Keeps visible fields whose lower-cased name is not in the filter list, sorted by
			// Order and then by Name for fields with equal Order.
			this.LayoutFields = datafields.Where(x => x.IsVisible && filtervalues.IndexOf(x.Name.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase) == -1).OrderBy(x => x.Order).ThenBy(x => x.Name).ToList();
		}

		private global::Android.Support.V4.App.Fragment GetItem(int position, IList<CMSListContent> elements)
		{
			// Each page shares the same LayoutFields, and Share is passed in as the page's share
			// action.
			return new CMSFragment(elements[position], this.LayoutFields, this.ApplicationItem, Share);
		}

		void SavePagePosition(int position)
		{
			this.currentPagePosition = position;
		}

		private void Previous()
		{
			// No range check happens here; UpdateNextPreviousButtons disables this button at
			// position 0.
			SavePagePosition(currentPagePosition - 1);
			Update();
		}

		private void UpdateNextPreviousButtons()
		{
			if(datasource.Count > 1)
			{
				// With 3 items at position 2, page up stays enabled (2 > 0) and page down is
				// disabled (2 < 2 is false).
				AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, currentPagePosition > 0);
				AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, currentPagePosition < datasource.Count - 1);
			}	
		}

		private void Next()
		{
			// UpdateNextPreviousButtons disables this button on the last page.
			SavePagePosition(currentPagePosition + 1);
			Update();
		}

		void Update()
		{
			this.UpdateNextPreviousButtons();

			// Moving the pager animates unless the transition is None; the page set here is the
			// one the pager reports back through PageSelected.
			mPager.SetCurrentItem(currentPagePosition, TransitionEffect != TransitionEffect.None);

			// KeyValue is cleared first and set again below only when there is an active item.
			ApplicationItem.KeyValue = null;

			// Analytics marks are pairs: the outgoing item gets a stop mark and the incoming item
			// a start mark, only when the page really changes.
			bool currentItemChanged = activeItem != datasource[currentPagePosition];
			if (currentItemChanged)
			{
				if (this.activeItem != null)
				{
					Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ViewContentStop, AppData.CurrentItem.ServerId, activeItem.Name);
				}

				var newCurrentItem = datasource[currentPagePosition];
				if (newCurrentItem != null)
				{
					Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ViewContentStart, AppData.CurrentItem.ServerId, newCurrentItem.Name);
				}

				this.activeItem = datasource[currentPagePosition];
			}

			if (activeItem != null)
			{
				ApplicationItem.KeyValue = activeItem.Name;
			}
		}
				
		public override void OnResume()
		{
			base.OnResume();
			// Pairs with the stop mark in OnPause, so an item's viewing time is split around
			// pauses.
			if (activeItem != null)
			{
				Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ViewContentStart, AppData.CurrentItem.ServerId, activeItem.Name);
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			ActionsController.LeaveScope(ActionScope.Navigation);
			if (activeItem != null)
			{
				Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ViewContentStop, AppData.CurrentItem.ServerId, activeItem.Name);
			}
		}

		public override void OnDestroyView()
		{
			// The PageSelected handler is detached before the pager is destroyed.
			mPager.NotDestroyed((CustomViewPager p) =>
			{
				p.PageSelected -= PageSelectedhandler;
				p.Destroy();
			});
			base.OnDestroyView();
		}
	}
}
