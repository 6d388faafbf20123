/*
 * Shows a page's wall posts as a list, with a profile header above it. UpdateListHeader(user,
 * error) runs its work through OE.C: with a user it stores FBUser, records the id, calls VC and
 * builds the header once per view; with no user it shows the error as the prompt. SetListItemView
 * fills each post row and routes comment taps to OnComment, which opens the comments fragment and
 * sets doRefresh so that OnResume refreshes the menu items on return. OnDestroyView releases the
 * header views and clears FBUser, so a recreated view starts over.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Android.Content.Res;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Widget;

    [MQF("Facebook", 0)]
    sealed partial class FacebookWallFragment : IN<FacebookModel.WallMessage, LinearLayout, ZHF> {
        static Func<FacebookModel.WallMessage, string> GetFBTitle;

        /// <summary>
        /// These fields belong to one view lifetime; OnDestroyView frees and nulls each of them.
        /// </summary>
        View headerView;
        FacebookModel.User FBUser;
        /// <summary>
        /// OnComment sets this before navigating away, and OnResume consumes it once.
        /// </summary>
        bool doRefresh;
        TextView FBNameView;
        TextView FBLikeCountView;
        TextView FBTalkingAboutView;
        Pelvedor.DWImageView FBProfileImage;
        Pelvedor.DWImageView FBProfileBackgroundImage;

        public FacebookWallFragment()
            : base(2130903116, 2131427434, 2130903096, 2130903067, 2131427432) {
            if (GetFBTitle == null)
                GetFBTitle = (x) => x.Message;
            GetTitle = GetFBTitle;
        }

        public override void OnResume() {
            base.OnResume();
            // The prompt is reset from PromptHint on every resume, replacing any error text that
            // UpdateListHeader put there earlier.
            this.Prompt = ApplicationItem[@"PromptHint"];
            if (doRefresh) {
                doRefresh = false;
                RefreshMenuItems();
            }
        }

        public override void OnDestroyView() {
            // Each view is freed only when present and is then nulled, so a second call skips
            // anything already released.
            if (headerView != null) {
                headerView.FreeMemory();
                headerView = null;
            }
            if (FBNameView != null) {
                FBNameView.FreeMemory();
                FBNameView = null;
            }
            if (FBTalkingAboutView != null) {
                FBTalkingAboutView.FreeMemory();
                FBTalkingAboutView = null;
            }
            if (FBLikeCountView != null) {
                FBLikeCountView.FreeMemory();
                FBLikeCountView = null;
            }
            if (FBProfileBackgroundImage != null) {
                FBProfileBackgroundImage.FreeMemory();
                FBProfileBackgroundImage = null;
            }
            if (FBProfileImage != null) {
                FBProfileImage.FreeMemory();
                FBProfileImage = null;
            }
            // Clearing FBUser lets the next UpdateListHeader call act again, even with a null
            // user.
            FBUser = null;
            base.OnDestroyView();
        }

        public override void ApplyTheme() {
            base.ApplyTheme();
            // Runs after the base theme, so the zero divider height overrides whatever divider the
            // base set.
            listView.DividerHeight = 0;
        }

        protected override void SetListItemView(int position, ZHF view, FacebookModel.WallMessage item) {
            // A missing view or item is logged with flags showing which was null and with the
            // fragment type, and the row is left unchanged.
            if (item == null || view == null) {
                Log.R(IPC.D(187574), new object[] { view == null, item == null, this[@"__type"] });
                return;
            }
            base.SetListItemView(position, view, item);
            view.DateTime.Text = item.Date.ToDaysAgoDescription();
            view.ImageCaptionView.Text = item.PictureName ?? string.Empty;
            // Same mapping as the comments header: no picture gives G, a big picture B, otherwise
            // I, and both picture cases hand the picture to XZ.
            if (!item.HasPicture)
                view.ContentType = ZHF.FilterType.G;
            else if (item.BigPicture) {
                view.ContentType = ZHF.FilterType.B;
                view.XZ(item.picture);
            } else {
                view.ContentType = ZHF.FilterType.I;
                view.XZ(item.picture);
            }
            view.LikeCount.Text = item.LikeCount.ToString();
            view.CommentCount.Text = item.CommentCount.ToString();
            // Handlers are assigned on every bind, so each row points at the current fragment's
            // methods.
            view.OnCommentClick = OnComment;
            view.OnLinkClick = ResolveLink;
        }

        void OnComment(FacebookModel.WallMessage activity) {
            // Looks up a nested item for CommentsFragment with the post id passed as PostId, the
            // key that CommentsFragment.IsPostItem compares against.
            var tempItem = ApplicationItem.FindNestedApplicationItem(BEL.D[@"FacebookComments"], typeof(CommentsFragment), true, null, new System.Collections.Generic.KeyValuePair<string, string>("PostId", activity.id));
            var item = tempItem.Coalesce(null);
            item.Widget = @"FacebookPostView";
            // Set before RS so that when this fragment resumes, OnResume refreshes the menu items
            // once.
            doRefresh = true;
            RS(item);
        }

        void ResolveLink(string url) {
            RS(url);
        }

        void UpdateListHeader(FacebookModel.User user, string error) {
            OE.C(() => {
                if (Pelvedor.AndroidExtensions.D(this) || Pelvedor.AndroidExtensions.jkm(((VR<OFF>)this).RS))
                    return;
                // Acts only when no user is loaded yet or a new user arrived. For example, with
                // FBUser set and user null nothing happens, so a later error does not replace a
                // shown header; with both null, the error becomes the prompt and FZ runs.
                if (FBUser == null || user != null) {
                    try {
                        GetAdapter();
                        if (user == null) {
                            Prompt = error;
                            FZ();
                        } else {
                            WC();
                            FBUser = user;
                            if (ApplicationItem != null)
                                ApplicationItem[@"FacebookId"] = user.id;
                            VC<object>(null, false).ConfigureAwait(false);
                            // The header is created once per view; later calls only refresh its
                            // content through the other overload.
                            if (headerView == null) {
                                headerView = CreateListHeader(user);
                                Pelvedor.AndroidExtensions.NotDestroyed(listView, (ListView lv) => lv.AddHeaderView(headerView));
                            }
                            UpdateListHeader(headerView, user);
                        }
                    } catch (Exception e) {
                        // Any failure inside is logged and swallowed, leaving whatever state was
                        // already set.
                        Log.R(@"Failed to handle FB album", new object[] { e });
                    }
                }
            });
        }

        /// <summary>
        /// Adds header title to list view.
        /// </summary>
        /// <param name="user">User.</param>
        void UpdateListHeader(View view, FacebookModel.User user) {
            // A null view or user is logged with flags showing which was missing, and nothing is
            // updated.
            if (user == null || view == null) {
                Log.R("FB", new object[] { view == null, user == null, this[@"__type"] });
                return;
            }

            view.SetBackgroundColor(ApplicationItem.Style.D[KnownColor.Info]);
            FBNameView.SetTextColor(ApplicationItem.Style.TitleColor);
            FBNameView.Text = user.name;
            FBNameView.SetFonts(ApplicationItem.Style);
            // The like count is shown only when positive and the talking-about count only when
            // above one; otherwise the view keeps its earlier text. For example, fan_count 0
            // leaves FBLikeCountView untouched.
            if (user.fan_count > 0) {
                var fbx = FBLikeCountView;
                fbx.SetTextColor(ApplicationItem.Style.SubscriptColor);
                fbx.SetFonts(ApplicationItem.Style);
                fbx.Text = String.Format(BEL.D[@"LikeCountFmt"], user.fan_count);
            }
            if (user.talking_about_count > 1) {
                var fbx = FBTalkingAboutView;
                fbx.SetTextColor(ApplicationItem.Style.SubscriptColor);
                fbx.SetFonts(ApplicationItem.Style);
                fbx.Text = String.Format(BEL.D[@"TalkingAbout"], user.talking_about_count);
            }
            FBProfileImage.SetScaleType(ImageView.ScaleType.CenterCrop);
            FBProfileImage.ImageUrl = PNL.RS.RS(user.id);
            // The cover is applied only when a cover with a non-empty source exists and the
            // background view is present; otherwise the earlier image stays.
            if (user.cover != null)
                if (String.IsNullOrEmpty(user.cover.source) == false)
                    if (FBProfileBackgroundImage != null) {
                        FBProfileBackgroundImage.ImageUrl = user.cover.source;
                    }

        }

    }
}
