using System;
using Pelvedor;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Net;
using Android.Gms.Maps;
using Android.Support.V4.View;
using Pelvedor.StaticResources;
using Java.Lang;
using System.Web;
using Android.Webkit;
namespace A
{
	class XED<D> : NR<CarouselItem, LinearLayout, D> where D : Java.Lang.Object, FB<CarouselItem>
	{
		WebView shaweb;

		public XED(int layout) : this(layout, 2130903118)
		{

		}

		public XED(IntPtr ptr, Android.Runtime.JniHandleOwnership handle) : base(ptr, handle)
		{

		}

		protected override void PostInitializeWidget()
		{
			base.PostInitializeWidget();

			InitializeHeader();

			if (ApplicationItem != null)
				if (ApplicationItem.Children != null)
					AddChildren(ApplicationItem.Children);
		}

		private void InitializeHeader()
		{
			string body = this["BodyText"];

			if (string.IsNullOrEmpty(body))
				return;
			
			shaweb = new WebView(HeaderContainer.Context);
			shaweb.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
			shaweb.SetBackgroundColor(Android.Graphics.Color.Transparent);
			string summary = $"<html><body style='color:{ApplicationItem.ApplicationConfigurationData.BodyColor.ToHtmlString()};line-height:135%;'>" +
				$"<style type='text/css'>body {{ }} " +
				$"a {{ color: {ApplicationItem.ApplicationConfigurationData.LinkColor.ToHtmlString()};}}" +
				$"a:hover {{ text-decoration: none;color: {ApplicationItem.ApplicationConfigurationData.LinkColor.ToHtmlString()}; }}" +
				$"iframe {{ margin: 0 auto !important; width: 100% !important; display:block; }}" +
				$"img {{ max-width: 100% !important; max-height: 500px; margin: 0 auto; display:block; }} " +
				$"p {{ max-width: 100% !important; color: {(ApplicationItem.ApplicationConfigurationData["ItemLinkColor"].ToArgb() == 0 ? Android.Graphics.Color.Black.ToHtmlString() : ApplicationItem.ApplicationConfigurationData["ItemLinkColor"].ToHtmlString())} !important; padding: 10px 10px 0px 10px; }} " +
				$"</style>" +
				$"{HttpUtility.HtmlDecode(body).Replace("<img ", "<img class='responsive-img' ")}</body></html>";
			shaweb.LoadDataWithBaseURL(null, summary, "text/html", "utf-8", null);

			HeaderContainer.AddHeaderView(shaweb);
		}

		protected override void InitializeWidget(D item)
		{
			base.InitializeWidget(item);
			BindDataObject(item.DataObject);
		}

		new public static void PreInitializeWidget(CarouselItem item)
		{
			NR<CarouselItem, LinearLayout, D>.PreInitializeWidget(item);
		}

		private static string GetCaption(CarouselItem carouselItem)
		{
			return TYM.I(carouselItem.Caption ?? string.Empty);
		}

		private static string GetImage(CarouselItem carouselItem)
		{
			return carouselItem.Image;
		}

		static bool FilterWidget(CarouselItem carouselItem)
		{
			return carouselItem.Widget != "1";
		}

		static object OrderByCaption(CarouselItem carouselItem)
		{
			return carouselItem.Caption;
		}

		static object OrderByOrder(CarouselItem carouselItem)
		{
			return carouselItem.Order;
		}
	}
}
