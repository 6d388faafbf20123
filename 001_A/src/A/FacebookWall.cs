/*
 * Shows a Facebook wall as a list of messages under a profile header. On setup it reads the
 * configured account and asks the Facebook service for that user. The callback runs on the UI
 * thread: it stores the user and its id, starts loading messages, builds the header once, adds it
 * to the list, and fills it. The header view fields are shared by MakeHeader, FillHeader and
 * OnDestroyView, which disposes and clears them. Tapping a message's comments opens a
 * FacebookComments child, and the return to this screen then triggers one refresh.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Android.Graphics.Drawables;
	using Android.Widget;
	using Android.Views;
	using Android.Graphics;

	using NineOldAndroids.Animation;
	using NineOldAndroids.Views;

	using Pelvedor;

	[Records("Facebook", 0)]
	sealed class FacebookWall : BaseList<FacebookModel.WallMessage, LinearLayout, Holder>
	{
		public FacebookWall()
			: base(2130903118, 2131493001, 2130903098, 2130903069, 2131492999)
		{
			GetTitle = fb => fb.Message;
		}
		protected override void AddStandartAdapter()
		{
			base.AddStandartAdapter();
			// Later steps write to ApplicationItem and the list, so setup stops if either is
			// missing or destroyed.
			if (AndroidExtensions.IsDestroyed(list) || ApplicationItem == null)
				return;

			// Rows react only through the holder's comment and link callbacks, not as whole-row
			// clicks.
			list.Clickable = false;
			var myFbAccaunt = StringHelper.Clean(this[R.FacebookAccount]);
			// KeyValue is set even when the account is empty, but the user lookup runs only for a
			// non-empty account.
			ApplicationItem.KeyValue = myFbAccaunt;
			if (!string.IsNullOrEmpty(myFbAccaunt))
				ProgramExtension.Facebook.GetFacebookUser(myFbAccaunt, OnGetFacebokUser);
		}

		public override void OnResume()
		{
			base.OnResume();
			Title = AppMobi.mContext[R.Wall];
			// OnProfile sets this flag before opening comments, so returning to this screen
			// refreshes exactly once.
			if (IsLoadingData)
			{
				IsLoadingData = false;
				Refresh();
			}
		}

		public override void OnDestroyView()
		{
			// Each header view is disposed and nulled; the null header lets the next user callback
			// build a fresh one.
			if (header != null)
			{
				AndroidExtensions.Dispose(header);
				header = null;
			}
			if (userName != null)
			{
				AndroidExtensions.Dispose(userName);
				userName = null;
			}
			if (date != null)
			{
				AndroidExtensions.Dispose(date);
				date = null;
			}
			if (info != null)
			{
				AndroidExtensions.Dispose(info);
				info = null;
			}
			if (image != null)
			{
				AndroidExtensions.Dispose(image);
				image = null;
			}
			if (cover != null)
			{
				AndroidExtensions.Dispose(cover);
				cover = null;
			}
			// Clearing User lets the next callback be accepted again, because of the User == null
			// test.
			User = null;
			base.OnDestroyView();
		}

		protected View MakeHeader(FacebookModel.User Item)
		{
			// Without a cover image a plain layout is inflated. It uses the list for layout params
			// but is not attached, and cover stays null, so FillHeader skips the cover.
			if (Item.cover == null || string.IsNullOrEmpty(Item.cover.source))
			{
				var view = LayoutInflater.From(Context).Inflate(2130903100, list, false);
				userName = view.FindViewById<TextView>(2131493114);
				date = view.FindViewById<TextView>(2131493115);
				info = view.FindViewById<TextView>(2131493131);
				image = view.FindViewById<DWImageView>(2131493113);

				return view;
			}

			// With a cover, a frame holds a bottom-aligned column: a 118-unit cover strip, then
			// the name, fans and talking-about lines.
			var g = new FrameLayout(Context);
			var lin = new LinearLayout(Context);
			lin.Orientation = Orientation.Vertical;
			g.AddView(lin, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Bottom });
			var img = new FrameLayout(Context);
			lin.AddView(img, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, IntExtensions.GetPixelSize(118)));
			cover = new DWImageView(Context) { ImageScaleType = DWImageView.ScaleType.FitWidth };
			cover.SetAdjustViewBounds(true);
			var coverParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Top };
			img.AddView(cover, coverParams);

			cover.List += (sender, isLoaded, drawable) =>
			{
				if (isLoaded)
				{
					// The image is scaled to a 320-wide reference, and offset_y is a percentage of
					// the overflow. Example: a 640x480 image gives h=2 and overflow 480-236=244.
					// With offset_y 50 the shift is 122, so the margin is GetPixelSize(-61) and
					// the image moves up.
					var h = (float)drawable.IntrinsicWidth / 320;
					var offsetY = ((float)drawable.IntrinsicHeight - 118 * h) * Item.cover.offset_y * 0.01f;
					coverParams.TopMargin = IntExtensions.GetPixelSize((int)(-offsetY / h));
				}
			};
			// A white 99-unit square at (16,68) sits behind the 95-unit profile image at (18,70),
			// leaving a 2-unit border on every side.
			var v = new FrameLayout(Context);
			g.AddView(v, new FrameLayout.LayoutParams(
				IntExtensions.GetPixelSize(99), IntExtensions.GetPixelSize(99)) { Gravity = GravityFlags.Left | GravityFlags.Top, TopMargin = IntExtensions.GetPixelSize(68), LeftMargin = IntExtensions.GetPixelSize(16) });
			v.SetBackgroundColor(Color.White);
			image = new DWImageView(Context);
			image.SetBackgroundColor(Color.Transparent);
			g.AddView(image, new FrameLayout.LayoutParams(
				IntExtensions.GetPixelSize(95), IntExtensions.GetPixelSize(95)) { Gravity = GravityFlags.Left | GravityFlags.Top, TopMargin = IntExtensions.GetPixelSize(70), LeftMargin = IntExtensions.GetPixelSize(18) });

			// The shadow starts at 167 = 68+99, directly under the white square.
			var shadow = new FrameLayout.LayoutParams(
				IntExtensions.GetPixelSize(99), IntExtensions.GetPixelSize(16)) { Gravity = GravityFlags.Left | GravityFlags.Top, TopMargin = IntExtensions.GetPixelSize(167), LeftMargin = IntExtensions.GetPixelSize(16) };

			var shadowView = new DWImageView(Context);
			shadowView.SetImageResource(2130837655);
			shadowView.SetScaleType(ImageView.ScaleType.FitXy);
			g.AddView(shadowView, shadow);
			// The text column starts at 128, to the right of the avatar, which ends at 16+99=115.
			var marginLeft = IntExtensions.GetPixelSize(128);

			userName = new TextView(Context);
			lin.AddView(userName, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { LeftMargin = marginLeft });
			userName.TextSize = 16;

			date = new TextView(Context);
			lin.AddView(date, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { LeftMargin = marginLeft });
			date.TextSize = 12;

			info = new TextView(Context);
			lin.AddView(info, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { LeftMargin = marginLeft, BottomMargin = 5 });
			info.TextSize = 12;

			return g;
		}
		void OnGetFacebokUser(FacebookModel.User s, string title)
		{
			UiThread.Run(() =>
			{
				// The service callback can arrive after the screen or list is gone, so it does
				// nothing then.
				if (AndroidExtensions.IsDestroyed(this) || AndroidExtensions.IsDestroyed(list))
					return;
				// A null result is handled only while no user is loaded, so a later failure does
				// not undo a loaded profile.
				if (User == null || s != null)
				{
					try
					{
						HideLoadingMessage();
						if (s == null)
						{
							// On failure the callback's title text is shown and the list reloads.
							Title = title;
							ReloadData();
						}
						else
						{
							ShowLoading();
							User = s;
							if (ApplicationItem != null)
								ApplicationItem[R.AccountID] = s.id;
							LoadData<object>(null, false).ConfigureAwait(false);
							// The header is built only once; the MakeHeader(ListView) overload
							// adds it to the list as a header row.
							if (header == null)
							{
								header = MakeHeader(s);
								AndroidExtensions.NotDestroyed(list, MakeHeader);
							}

							// The header is refilled on every accepted user, including one that
							// reuses an existing header.
							FillHeader(header, s);
						}
					}
					catch (Exception k)
					{
						// Errors are only logged, so the callback never throws on the UI thread.
						Logger.Info("{0}", k);
					}
				}
			});
		}

		void MakeHeader(ListView list)
		{
			list.AddHeaderView(header);
		}
		View header;
		FacebookModel.User User;
		bool IsLoadingData;

		TextView userName, info, date;
		DWImageView image, cover;

		void FillHeader(View header, FacebookModel.User user)
		{
			if (user == null || header == null)
			{
				Logger.Info(@"Кривая работа FacebookWall.FillHeader({0}, {1}) Fb:{2}", header == null, user == null, this[R.FacebookAccount]);
				return;
			}
			header.SetBackgroundColor(ApplicationItem.Theme.Colors[R.Background]);

			userName.SetTextColor(ApplicationItem.Theme.TitleColor);
			userName.Text = user.name;
			userName.Theme(ApplicationItem.Theme, "");

			// Fans show only when above 0 and talking-about only when above 1; otherwise these
			// views keep their earlier text.
			if (user.fan_count > 0)
			{
				date.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				date.Theme(ApplicationItem.Theme, "");
				date.Text = string.Format(AppMobi.mContext[R.FacebookFans], user.fan_count);
			}
			if (user.talking_about_count > 1)
			{
				info.SetTextColor(ApplicationItem.Theme.SubscriptColor);
				info.Theme(ApplicationItem.Theme, "");
				info.Text = string.Format(AppMobi.mContext[R.FacebookTalkingAbout], user.talking_about_count);
			}

			image.SetScaleType(ImageView.ScaleType.CenterCrop);
			image.ImageUrl = ProgramExtension.Facebook.GetFacebookImage(user.id);

			if (user.cover != null)
			{
				// The cover view exists only in the cover layout, so it is checked along with the
				// source.
				if (!string.IsNullOrEmpty(user.cover.source) && cover != null)
					cover.ImageUrl = user.cover.source;
			}
		}

		void OnProfile(FacebookModel.WallMessage obj)
		{
			// The child screen gets AccountID set to the message id, which FacebookComments
			// compares in IsRecordVisible.
			var profile = ApplicationItem.CreateChild(AppMobi.mContext[R.FacebookComments], typeof(FacebookComments), true, null, new KeyValuePair<string, string>(R.AccountID, obj.id)).Attach(null);
			profile.Widget = @"FacebookComments";
			IsLoadingData = true;
			LoadItem(profile);
		}

		void OnLink(string value)
		{
			LoadItem(value);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			// The divider is set after the base theme, so zero is the last value set here.
			list.DividerHeight = 0;
		}

		protected override void SetData(int Index, Holder Holder, FacebookModel.WallMessage node)
		{
			// A missing row or holder is logged with the account and skipped.
			if (node == null || Holder == null)
			{
				Logger.Info(@"Кривая работа FacebookWall.GetValue({0}, {1}, {2})", Holder == null, node == null, this[R.FacebookAccount]);
				return;
			}
			base.SetData(Index, Holder, node);
			Holder.DateTime.Text = ProgramCommon.ToRelativeDate(node.Date);
			Holder.ImageCaptionView.Text = node.PictureName ?? string.Empty;
			// Same picture rules as the comments header: no picture, or Big or Small with its URL
			// added.
			if (!node.HasPicture)
				Holder.PictureType = Holder.PictureTypes.NotPicture;
			else if (node.BigPicture)
			{
				Holder.PictureType = Holder.PictureTypes.Big;
				Holder.AddUrl(node.picture);
			}
			else
			{
				Holder.PictureType = Holder.PictureTypes.Small;
				Holder.AddUrl(node.picture);
			}
			Holder.LikeCount.Text = node.LikeCount.ToString();
			Holder.CommentCount.Text = node.CommentCount.ToString();
			Holder.OnCommentClick = OnProfile;
			Holder.OnLinkClick = OnLink;
		}
	}
}
