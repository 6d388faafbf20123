/*
 * Builds a scrolling detail page for one content item. It adds a title bar, then walks the field
 * list in order, turning each field into a text block, HTML description, image, map or action
 * button, and ends with a row of buttons. The field list decides both which fields show and their
 * order. Buttons are only collected while fields are processed and are attached once at the end,
 * after share and add-to-cart buttons are added. Views, the image and the embedded map are created
 * in OnCreateView and released in OnDestroyView.
 */
using System;
using Android.Content;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Globalization;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Android.Graphics;
using Android.Util;
using Android.Text.Util;
using MitaDex;
using Log = System.Log;
using AndroidNet = Android.Net;
using Android.Support.V4.App;
using Pelvedor.Controls;
using Pelvedor.IoC;
using Pelvedor.Helpers;
using Pelvedor.Widgets;
using Android.Gms.Common;
using Android.Gms.Location;
using Android.Gms.Maps.Model;
using Android.Content.PM;
using Android.Graphics.Drawables;

namespace Pelvedor
{
	internal class CMSFragment : BaseFragment
	{		
		/// <summary>
		/// Invoked when the share button is tapped; the fragment does not share anything itself.
		/// </summary>
		internal Action OnShare;
		
		CMSListContent cmsListContent;
		/// <summary>
		/// Field definitions to render, in display order.
		/// </summary>
		private List<DataModel.AMDataField> list;
		private ScrollView scrlView;
		private LinearLayout linParent;
		LinearLayout linButtonBox;
		/// <summary>
		/// Set so an item with both image fields shows only one image.
		/// </summary>
		bool IsImageAdded = false;
		/// <summary>
		/// Set so a single map is shown, whether "lat" or "long" comes first.
		/// </summary>
		bool IsLocationAdded = false;
		/// <summary>
		/// Buttons collected during layout; they are added to linButtonBox only at the end of
		/// SetupLayout.
		/// </summary>
		List<DWButton> buttons;
		DWImageView imageView;
		LatLng centerLocation = null;
		ApplicationItem childDetailMapview;
		ApplicationItem parentAppItem;

		/// <summary>
		/// Picks the style from the parent item, then from the hosting activity's item, then from
		/// the global current item.
		/// </summary>
		internal Style Style
		{
			get
			{
				if (parentAppItem != null)
					return parentAppItem.Style;

				// Not every activity supports ISupportsApplicationItem, so prevent crashes
				if (Activity is ISupportsApplicationItem)
					return ((ISupportsApplicationItem)Activity).ApplicationItem.Style;

				return AppData.CurrentItem.Style;
			}
		}

		public CMSFragment()
		{
		}

		public CMSFragment(CMSListContent cMSListContent, List<DataModel.AMDataField> list, ApplicationItem parentAppItem, Action onShare)
		{
			this.cmsListContent = cMSListContent;
			this.list = list;
			this.parentAppItem = parentAppItem;
			this.OnShare = onShare;
		}

		public CMSFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// The flags and centerLocation are reset because a recreated view must build its image and
		/// map again.
		/// </summary>
		public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			buttons = new List<DWButton>();
            
			IsImageAdded = false;
			IsLocationAdded = false;
			centerLocation = null;


			// Create your fragment here
			scrlView = new DWScrollView(Activity);
			scrlView.LayoutParameters = new LinearLayout.LayoutParams(-1, -1) { Weight = 1 };
			scrlView.FillViewport = true;

			linParent = new LinearLayout(Activity);
			linParent.LayoutParameters = new LinearLayout.LayoutParams(-1, -1);
			linParent.Orientation = Orientation.Vertical;
			linParent.SetBackgroundColor(Style.Colors["CellAlternatingBackgroundColor"]);

			scrlView.AddView(linParent);
			
			linButtonBox = new LinearLayout (Activity);
			var buttonBoxParams = new LinearLayout.LayoutParams (-1, -2);
			buttonBoxParams.SetMargins(10, 15, 10, 15);
			linButtonBox.LayoutParameters = buttonBoxParams;
			linButtonBox.Orientation = Orientation.Horizontal;
			linButtonBox.WeightSum = 1;
			linButtonBox.SetGravity (GravityFlags.Right);

			//TopBar
			AddTopBar(cmsListContent.Name, cmsListContent.Category);

			SetupLayout(inflater);


			return scrlView;
		}
        
		public override void OnDestroyView()
		{
			this.buttons.Clear();
			this.imageView.NotDestroyed(i =>
			{
				i.UnwireEvents();
				i.Destroy();
				this.imageView = null;
			});

			if (this._mapFragment != null)
			{
				this._mapFragment.Destroy(this);
				this._mapFragment.Dispose();
				this._mapFragment = null;
			}

			// Releases the root view. Every field is nulled before base.OnDestroyView, as the
			// existing comment requires.
			this.View.Destroy();

			scrlView = null;
			linParent = null;
			linButtonBox = null;

			// Always last
			base.OnDestroyView();
		}

		/// <summary>
		/// Each field definition whose name is not a public property of the content type is treated
		/// as an extra field. "imageurl" is the one exception and always goes to the switch. Fields
		/// that match a property name are handled by name in the switch.
		/// </summary>
		private void SetupLayout(LayoutInflater inflater)
		{
			var cMSListContentProperties = cmsListContent.GetType().GetProperties();

			foreach (var layoutitem in list)
			{													
				if (cMSListContentProperties.FirstOrDefault(x => x.Name == layoutitem.Name) == null && !layoutitem.Name.Equals("imageurl", StringComparison.OrdinalIgnoreCase))
				{
					// An event start date produces a "Save event" button rather than text, and
					// only when the item has a name and a parseable start date.
					if (layoutitem.Name == "__datebegin")
					{
						//This is an Pelvedor event field converted to a content element
						if (!String.IsNullOrEmpty(cmsListContent.Name))
						{
							if (cmsListContent.GetValue("__datebegin").DBDateTimeNull().HasValue)
							{							
								AddButton(L.S["Save event"], (s, e) =>
								{
									var calendarService = ServiceLocator.Default.Resolve<ICalendarService>();
									if (calendarService != null)
									{
										try
										{
											var item = cmsListContent;
											var p = new PropertyBag();
											p.Add("event.title", item.Name);
											// Dates are formatted with the invariant culture in
											// M/d/yyyy HH:mm:ss form. If either date value is not
											// a DateTime, the cast throws and the catch below logs
											// it, so no calendar entry is added.
											p.Add("event.startdate", ((DateTime)item.GetValue("__datebegin")).ToString("M/d/yyyy HH':'mm':'ss", CultureInfo.InvariantCulture));
											p.Add("event.enddate", ((DateTime)item.GetValue("__dateend")).ToString("M/d/yyyy HH':'mm':'ss", CultureInfo.InvariantCulture));
											p.Add("event.location", item.GetValue("Adres"));
											p.Add("event.url", item.Url);

											calendarService.Add(p);

										}
										catch (System.Exception ex)
										{
											Log.Warning("Error adding item to calendar: {0}", ex.ToString());
										}
									}
								});
							}
						}
					}
					else if(layoutitem.DataTypeId == Environment.DataTypes.Uri) 
					{
						var value = cmsListContent[layoutitem.Name].DBString();
							
						if (!string.IsNullOrEmpty(value))
						{	
							value = value.RemoveHtmlTags();
							try
							{
								var valueUri = AndroidNet.Uri.Parse(value);
								if (!parentAppItem.GetArgument("__DisableVisualUrl", false))
								{									
									AddStringBlock(String.Format("{0} {1}", L.S["Website"], value));
								} else {
									
									AddButton(layoutitem.DisplayName, (s,e) => {													
										StartActivity (new Intent(Intent.ActionView, valueUri));
									});
								}								
							} catch {								
							}
						}
					} else if (cmsListContent.ExtraFields.ContainsKey(layoutitem.Name) &&
					    (!string.IsNullOrEmpty(cmsListContent.ExtraFields[layoutitem.Name] as string)
						 || cmsListContent.ExtraFields[layoutitem.Name] != null))
					{

						var value = string.Empty;

						// Reads the value through the content indexer and converts it to text by
						// its runtime type. A null value leaves the text empty, which still adds
						// an empty block below.
						var v = cmsListContent[layoutitem.Name];

						if (v != null)
						{
							value = BaseCMSDetailHelper.ObjectConvertToString(v.GetType(), v);
						}
						
						if (!string.IsNullOrEmpty(value))							
						{
							// Phone and email values get a localized label in front. Their text
							// blocks keep auto-linking, so the number or address stays tappable.
							if (layoutitem.DataTypeId == Environment.DataTypes.Phone)
							{
								value = $"{L.S["Phone"]} {value}";
							}
							if (layoutitem.DataTypeId == Environment.DataTypes.Email)
							{
								value = $"{L.S["Email"]} {value}";
							}
						}

						// A "price" field that parses as a number, for example "12.5", becomes
						// 12.5. It is then formatted as currency, right-aligned and not
						// auto-linked. A price that does not parse is shown unchanged.
						if (!string.IsNullOrEmpty(value) && layoutitem.Name.Equals("price", StringComparison.OrdinalIgnoreCase))
						{
							// CMS maybe is a shopping article
							var valueDouble = value.DBDoubleNull();
							if (valueDouble.HasValue)
							{
								value = CurrencyExtensions.FormatCurrency(valueDouble.Value.DBString());
								var textView = AddStringBlock(value, 14, true);
								textView.Gravity = GravityFlags.Right;
							}
							else
							{
								AddStringBlock(value);								
							}
						}
						else
						{
							AddStringBlock(value);
						} 
					}
				}
				else
				{
					switch (layoutitem.Name.ToLowerInvariant())
					{
						case "description":
							AddDescription(cmsListContent.Description);
							break;
						case "imageid":
						case "imageurl":
							if (!this.IsImageAdded)
							{
								// Prefers ImageId and falls back to the "ImageUrl" value.
								// IsImageAdded is set even when AddImage returns early for an
								// empty id, so a later image field is not tried.
								var imageId = string.IsNullOrEmpty(cmsListContent.ImageId)
									? cmsListContent["ImageUrl"] as string ?? String.Empty
									: cmsListContent.ImageId;
								this.AddImage(imageId, inflater);
							}
							IsImageAdded = true;
							break;
						case "publishdatetime":
							if (cmsListContent.PublishDateTime != null)
							{
								AddStringBlock(BaseCMSDetailHelper.GetDateString(cmsListContent), 14, true);
							}
							break;
						case "url":
							var uri = Validation.CreateValidUrl(cmsListContent.Url);
							if (!string.IsNullOrEmpty(uri))
							{
                                AddStringBlock(string.Format("{0} {1}", L.S["Website"], uri));

							}
							break;
						case "lat":
						case "long":
							if (!IsLocationAdded)
							{
								if (cmsListContent.Lat.HasValue && cmsListContent.Long.HasValue)
								{
                                    // Coordinates of exactly 0,0 are treated as no location, and
                                    // no map is added.
                                    if (cmsListContent.Long.Value == 0 && cmsListContent.Lat.Value == 0)
                                        break;
								
									AddMaps(cmsListContent.Lat.Value, cmsListContent.Long.Value);
									IsLocationAdded = true;

								}
							}
							break;
						default:
							break;
					}
				}

			}

            //Button share
			if (parentAppItem["Share"].DBBool() && parentAppItem.ControllerType.Extends(typeof(CMSDetail)))
			{
				var share = new DWButton(Activity, Style);
                share.Text = L.S["Share"];
                share.TextSize = 14;												

                share.SetFont(Style);

				share.OnClick += (s, a) =>
				{
					OnShare.Dispatch();
				};
				var layoutParams = new LinearLayout.LayoutParams(-2, -2)
				{
					Width = 0,
					Height = 44.Dip(),
					Weight = 0.33f,
					Gravity = GravityFlags.Right
				};

				layoutParams.SetMargins(5, 0, 5, 0);
				share.LayoutParameters = layoutParams;

				buttons.Add(share);
			}
            

			var appService = ServiceLocator.Default.Resolve<IApplicationService>();
			ApplicationItem checkoutApplicationItem = null;
			if (CHOController.CurrentApplicationSupportsCheckout(out checkoutApplicationItem))
			{
				// Shopping only here
				if ((this.parentAppItem.Parent != null && !string.IsNullOrEmpty(this.parentAppItem.Parent.WidgetId) && this.parentAppItem.Parent.WidgetId.Equals("9C2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase)) ||
				    (!string.IsNullOrEmpty(parentAppItem.WidgetId) && parentAppItem.WidgetId.Equals("9C2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase)))
				{
					// Add to cart is an AppItem variable, so it can be disabled by master.
					if (parentAppItem["IsCheckoutEnabled"].OrWhenNullOrEmpty("true").DBBool()
						&& cmsListContent != null && !String.IsNullOrEmpty(cmsListContent["price"].DBString()))
					{
						AddButton(L.S["Add to cart"], (sender, args) =>
                                                      {
                                                          // The cart is a list kept in the session under
                                                          // "ShoppingCart". It is created on first use, then
                                                          // this item is appended and the checkout screen is
                                                          // opened.
                                                          var shoppingCart = Session.Current.Get<List<CMSListContent>>("ShoppingCart");
                                                          if (shoppingCart == null)
                                                          {
                                                              shoppingCart = new List<CMSListContent>();
                                                              Session.Current["ShoppingCart"] = shoppingCart;
                                                          }
                                                          shoppingCart.Add(this.cmsListContent);
                                                          this.StartActivity(UIManager.CreateIntent(this.Activity, checkoutApplicationItem));
                                                      });
					}
				}
			}

			//Reverse the buttons, to show them in the right order - a hack :)
			buttons.Reverse();
			buttons.ForEach(x =>
			{
				linButtonBox.AddView(x);
			});

			// The button box is added last, so it sits under all field content.
			linParent.AddView(linButtonBox);
		}

		/// <summary>
		/// The divider under the title is tinted with the title color, while the subtitle uses the
		/// body color.
		/// </summary>
		void AddTopBar(string input, string subtitle)
		{
			var topBarLayout = new LinearLayout(Activity);
			topBarLayout.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);
			topBarLayout.Orientation = Orientation.Vertical;
			topBarLayout.SetPadding(0, 15, 0, 15);

			//Title
			var title = new TextView(Activity);
            title.SetNormalText((input ?? string.Empty).HtmlDecode().RemoveHtmlTags());
			title.SetPadding(15, 0, 15, 0);
			title.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);
			title.Gravity = GravityFlags.CenterHorizontal;
			title.SetTextColor(Style.TitleColor);
			title.SetTextSize(ComplexUnitType.Dip, 16);
			title.SetFont(Style, TypefaceStyle.Bold);
			topBarLayout.AddView(title);


			//Subtitle
			if (!string.IsNullOrEmpty(subtitle))
			{
				var subtitleText = new TextView(Activity);
				subtitleText.SetNormalText((subtitle ?? string.Empty).HtmlDecode().RemoveHtmlTags());
				subtitleText.SetPadding(15, 0, 15, 0);
				subtitleText.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);
				subtitleText.Gravity = GravityFlags.CenterHorizontal;
				subtitleText.SetTextColor(parentAppItem.Style.BodyColor);
				subtitleText.SetTextSize(ComplexUnitType.Dip, 15);
				subtitleText.SetFont(Style, TypefaceStyle.Bold);
				topBarLayout.AddView(subtitleText);
			}
			
			var image = new DWImageView(Activity);
            image.SetScaleType(ImageView.ScaleType.FitXy);
			image.SetImageDrawable(ImageHandler.GetColoredResource(Style, Resource.Drawable.CMSLineStyle1, (int)parentAppItem.Style.TitleColor));
 			image.LayoutParameters = new LinearLayout.LayoutParams(-1, (int)Util.ConvertValueToDimension(2f, ComplexUnitType.Px)) { TopMargin = 15 };
			topBarLayout.AddView(image);

			linParent.AddView(topBarLayout);
		}

		/// <summary>
		/// Returns the TextView so callers can adjust it, as the price block does with its gravity.
		/// Auto-linking of all link kinds is on unless disabled.
		/// </summary>
		TextView AddStringBlock(string text, float size = 14, bool disableAutoLink = false)
		{
			var tv = new TextView(Activity);
			tv.SetFont(Style);
			if (!disableAutoLink)
			{
				tv.AutoLinkMask = MatchOptions.All;
			}

			tv.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);
			tv.SetPadding(15, 15, 15, 15);
			tv.SetTextColor(parentAppItem.Style.BodyColor);
			tv.SetTextSize(ComplexUnitType.Dip, size);
			tv.SetLinkTextColor(parentAppItem.Style.LinkColor);
			tv.SetNormalText(text ?? string.Empty);
			linParent.AddView(tv);
			return tv;
		}

		void AddDescription(string text)
		{
			if (string.IsNullOrEmpty(text))
				return;

			var wv = new DWWebView(Activity, Style) { UrlHandling = DWWebView.UrlScope.App };
			// The template has two slots, {0} and {1}. The CSS braces are doubled, so they stay
			// literal once the slots are filled.
			wv.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			wv.Style = this.parentAppItem.NotNull(a=>a.Style);
			var wvParams = new LinearLayout.LayoutParams(-1, -2);
			wvParams.SetMargins(15, 15, 15, 15);
			wv.LayoutParameters = wvParams;
			
			wv.LoadHtml(text, false);

			linParent.AddView(wv);

			// The web view is paused when the fragment is hidden and resumed when it is shown
			// again.
			this.OnFragmentHide += (s, a) => wv.NotDestroyed(v => v.Pause());
			this.OnFragmentShow += (s, a) => wv.NotDestroyed(v => v.Resume());
		}

		/// <summary>
		/// Nothing is shown for a null action or empty text. The button is only queued in buttons
		/// until SetupLayout attaches the box.
		/// </summary>
		void AddButton(string text, EventHandler action)
		{
			if (action == null)
				return;
			if (string.IsNullOrEmpty(text))
				return;
            
			var button = new DWButton(Activity, Style);
			button.SetNormalText(text);
			button.SetTextSize(ComplexUnitType.Dip, 14);
			button.OnClick += action;

			var layoutParams = new LinearLayout.LayoutParams(-2, -2)
			{
				Width = 0,
				Height = 44.Dip(),
				Weight = 0.33f,
				Gravity = GravityFlags.Right
			};

			layoutParams.SetMargins(5, 0, 5, 0);
			button.LayoutParameters = layoutParams;

			buttons.Add(button);
		}

		void AddImage(string imageid, LayoutInflater inflater)
		{
            // Empty ids and the all-zero Guid string are treated as no image.
            if (string.IsNullOrEmpty(imageid) || imageid == System.Guid.Empty.ToString())
                return;

			var rootview = inflater.Inflate(Resource.Layout.CmsDetail_CircleImage, null);
			this.imageView = rootview.FindViewById<DWImageView>(Resource.Id.cms_circle_image);

			this.imageView.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
			this.imageView.SetScaleType(ImageView.ScaleType.CenterInside);
			this.imageView.SetAdjustViewBounds(true);
			// Each time the image changes, a border is redrawn at the view's current size, using
			// the body color at 20% alpha, a 2-pixel stroke and 7 padding.
			this.imageView.OnImageChanged += delegate(object sender, bool isNotDefaultImage, Drawable image)
			{
				AddImageBorder(parentAppItem.Style.BodyColor.FromAlpha(0.2f), 2, 7);
			};
			this.imageView.ImageUrl = imageid;
            
			this.imageView.Click += (s, e) =>
			{
                // Reuses an existing SinglePhotoView child of the current item, or creates one,
                // and passes the image id as "imageUrl".
                ApplicationItem applicationItem = null;
                if (AppData.CurrentItem.Children != null)
                    applicationItem = AppData.CurrentItem.Children.FirstOrDefault(x => x.ControllerType == typeof(SinglePhotoView));

                if (applicationItem == null)
                    applicationItem = AppData.CurrentItem.CreateChild(string.Empty, typeof(SinglePhotoView));

				applicationItem["imageUrl"] = imageid;
                this.Activity.StartActivity(UIManager.CreateIntent(this.Activity, applicationItem));
			};

			var imageParams = new LinearLayout.LayoutParams(Util.ConvertiPhonePixelsToThisDevicePixels(204), -2);
			imageParams.SetMargins(15, 15, 15, 15);
			imageParams.Gravity = GravityFlags.CenterHorizontal;
			rootview.LayoutParameters = imageParams;

			linParent.AddView(rootview);
		}

		/// <summary>
		/// Draws a white background with a colored stroke behind the image. The padding keeps the
		/// image from covering the stroke.
		/// </summary>
		void AddImageBorder(Color color, int width = 1, int padding = 0)
		{
			var rect = new Rect();
			imageView.GetDrawingRect(rect);
			var border = new GradientDrawable();
			border.SetColor((int)Color.White);
			border.SetSize(rect.Width(), rect.Height());
			border.SetStroke(width, color);

			if (padding > 0)
				imageView.SetPadding(padding, padding, padding, padding);
			imageView.SetBackgroundDrawable(border);
			imageView.Invalidate();
		}

		/// <summary>
		/// Held so OnDestroyView can destroy and dispose the map.
		/// </summary>
		MapFragment _mapFragment;
		void AddMaps(double latitude, double longitude)
		{
			this.centerLocation = new LatLng(latitude, longitude);

			var mapParams = new LinearLayout.LayoutParams(-1, (int)Util.ConvertValueToDimension(150f, ComplexUnitType.Dip));
			mapParams.SetMargins(15, 15, 15, 15);

			FrameLayout mapFrame = new FrameLayout(Activity);
			mapFrame.LayoutParameters = mapParams;
			linParent.AddView(mapFrame);

			this._mapFragment = new MapFragment();
			// The map is built for the parent item, or the current item when there is no parent.
			// It is given the address, name and category for its centered marker.
			this._mapFragment.InitDetail(parentAppItem ?? AppData.CurrentItem, centerLocation, (this.cmsListContent["adres"] as string), this.cmsListContent.Name, this.cmsListContent.Category);
			this._mapFragment.AddMarkerToCenter = true;
			this._mapFragment.OnMapView = v =>
			{
				// Once the map view exists, it is set to zoom level 2 and centered on the item.
				this._mapFragment.Zoom = 2;
				this._mapFragment.Center = centerLocation;
			};
			this._mapFragment.DisplayAt(this, mapFrame, tag: "map");
			this.OnFragmentHide += (s, a) => this._mapFragment.PauseMap();
			this.OnFragmentShow += (s, a) => this._mapFragment.ResumeMap();

			// Coordinates are formatted with the invariant culture so the decimal separator is
			// always a dot. The route button is added only when an intent could be built.
			var location = IntentHelper.CreateRouteLocationIntent(latitude.ToString(CultureInfo.InvariantCulture), longitude.ToString(CultureInfo.InvariantCulture));
			if (location != null)
			{
				AddButton(L.S["Show route"], (s, o) =>
				{
					this.StartActivity(location);
				});
			}
		}
	}
}
