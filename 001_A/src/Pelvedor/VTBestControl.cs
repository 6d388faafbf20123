/*
 * Answer control for the "Best" question type, where one option is picked: a ListView is added to
 * the base container, each row's cover button carries its option, and tapping it records that
 * option and calls Next. Option images are shown only when VTHelper reports that the options
 * contain any.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;

namespace Pelvedor
{
	[PelvedorID("E5177D8A-5140-E211-B5B0-00155D130A1E", "Best")]
	class VTBestControl : VTBaseControl
	{
		bool showImages;

		/// <summary>
		/// Set when a cover button is tapped and wrapped by GetAnswers; it stays null until a tap.
		/// </summary>
		protected VTAnswerOption selectedItem;
		protected global::Android.Widget.ListView listview;
		protected ObjectAdapter<VTAnswerOption> adapter;

		#region LifeCycle

		public VTBestControl() { }
		public VTBestControl(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		protected override void Initialize()
		{
			base.Initialize();
			SetupControls();
		}

		public override void OnStart()
		{
			base.OnStart();
			BindData();
		}

		#endregion
		#region Bindings

		private void SetupControls()
		{
			// Worked out once, before any rows are created, and then used by both CreateCell and
			// DrawCell.
			showImages = VTHelper.AwnserOptionsContainImages(this.Question);

			listview = new global::Android.Widget.ListView(Context);
			listview.CacheColorHint = ColorUtil.FromHex("#00000000");
			listview.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

			Container.AddView(listview);
		}

		private void BindData()
		{
			// A new adapter over the current AnswerOptions is built on every start.
			adapter = new ObjectAdapter<VTAnswerOption>(Context, Resource.Layout.VTBestListItemLayout, AnswerOptions, DrawCell, CreateCell);
			listview.Adapter = adapter;
		}

		#endregion

		#region Display

		void CreateCell(ref View view)
		{
			DWButton button = view.FindViewById<DWButton>(Resource.Id.CoverButton);
			// Removing the handler before adding it keeps one subscription per button.
			button.OnClick -= VoteButtonClicked;
			button.OnClick += VoteButtonClicked;

			if (!showImages)
			{
				view.FindViewById<DWImageView>(Resource.Id.imgLogo_7f080012).Visibility = ViewStates.Gone;
			}
		}

		void VoteButtonClicked(object sender, System.EventArgs e)
		{
			// Clicks from senders that are not a DWButton, or whose tag is not an option, are
			// ignored.
			DWButton button = sender as DWButton;

			if (button != null)
			{
				VTAnswerOption answerOption = button.DWTag as VTAnswerOption;

				if (answerOption != null)
				{
					selectedItem = answerOption;
					Next();
				}
			}
		}

		void DrawCell(int position, View view, VTAnswerOption item)
		{
			// The tag is rewritten on every draw so a reused row's button points at the option now
			// shown.
			view.FindViewById<DWButton>(Resource.Id.CoverButton).DWTag = item;
			// The using blocks dispose the managed TextView wrappers once their text and style are
			// set.
			using (var desc = view.FindViewById<TextView>(Resource.Id.TextViewDescription))
			{
				desc.SetNormalText(item.Description, false);
				desc.SetFont(this.ApplicationItem.Style);
				desc.SetTextColor(this.ApplicationItem.Style.TitleColor);
			}

			using (var longDesc = view.FindViewById<TextView>(Resource.Id.TextViewLongDescription))
			{
				longDesc.SetNormalText(item.LongDescription, false);
				longDesc.SetFont(this.ApplicationItem.Style);
				longDesc.SetTextColor(this.ApplicationItem.Style.BodyColor);
			}


			if (showImages)
			{
				DWImageView image = view.FindViewById<DWImageView>(Resource.Id.imgLogo_7f080012);
				image.RequestedDimensions = new Size(80, 80);
				image.ImageUrl = item.ImageUrl;
			}
		}

		#endregion

		#region Question Type Control

		public override IEnumerable<VTAnswer> GetAnswers()
		{
			// Always one answer: the selected option with the value 1.
			return new List<VTAnswer>()
			{
				new VTAnswer(this.Question, this.selectedItem, 1)
			};
		}

		#endregion

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			listview.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
		}
	}
}
