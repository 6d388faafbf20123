/*
 * Shows the comments under one wall message. On setup it hides the parent of the page's text
 * field, puts the message itself at the top of the list, and starts loading the comments. The
 * message header uses the same holder and picture rules as the wall rows. The AccountID value,
 * which the wall sets to the tapped message's id, is what IsRecordVisible matches against.
 */
namespace A
{
	using Android.Views;
	using Android.Widget;

	[Records("FacebookComments", 0, "FacebookComments")]
	sealed partial class FacebookComments : BaseList<FacebookModel.Comment, LinearLayout, EHolder<FacebookModel.Comment>>
	{
		public FacebookComments()
			: base(2130903096, 2131493001, 2130903097, 2130903069, 2131492999)
		{
			// Each comment row takes its title from the comment text and its image from the
			// author's picture URL.
			GetTitle = fb => fb.message;
			GetImage = fb => fb.from.PictureUrl;
		}
		protected override void AddStandartAdapter()
		{
			base.AddStandartAdapter();
			// The null check lets layouts without this field pass; when it exists, its whole
			// container is hidden, so no input form shows.
			var Form = FindView<EditText>(2131493117);
			if (Form != null)
				((View)Form.Parent as ViewGroup).Visibility = ViewStates.Gone;

			// The message header is attached before loading starts, so it sits above the comments.
			AddFooter();
			// Loading is not awaited, so setup returns at once.
			LoadData<object>(null, true).ConfigureAwait(false);
		}
		void AddFooter()
		{
			var item = FindMessage();
			// With no message found, no header is added and the list shows only comments.
			if (item == null)
				return;

			var view = LayoutInflater.From(Context).Inflate(2130903098, null);
			var holder = new Holder(ViewCache.GetView(view));
			list.AddHeaderView(view);

			holder.DataObject = item;
			holder.ApplyTheme();
			holder.Message(item.message);

			holder.DateTime.Text = ProgramCommon.ToRelativeDate(item.Date);
			holder.ImageCaptionView.Text = item.PictureName ?? string.Empty;
			// Only a message with a picture gets a URL; the Big or Small layout follows
			// item.BigPicture.
			if (!item.HasPicture)
				holder.PictureType = Holder.PictureTypes.NotPicture;
			else if (item.BigPicture)
			{
				holder.PictureType = Holder.PictureTypes.Big;
				holder.AddUrl(item.picture);
			}
			else
			{
				holder.PictureType = Holder.PictureTypes.Small;
				holder.AddUrl(item.picture);
			}
			holder.LikeCount.Text = item.LikeCount.ToString();
			holder.CommentCount.Text = item.CommentCount.ToString();
			holder.OnLinkClick = OnLink;
		}

		protected override void SetData(int position, EHolder<FacebookModel.Comment> holder, FacebookModel.Comment node)
		{
			base.SetData(position, holder, node);

			holder.DateView.Text = ProgramCommon.ToRelativeDate(node.Date);
			holder.UserView.Text = node.from.name;
		}

		bool IsRecordVisible(FacebookModel.WallMessage item)
		{
			// A message matches when its id equals the AccountID stored on the application item.
			return string.Equals(item.id, ApplicationItem[R.AccountID]);
		}
		void OnLink(string obj)
		{
			LoadItem(obj);
		}
	}
}
