using Xunit;

namespace Tests.Photos
{
	public class PhotoListTests
	{
		// Job 45: the photo gallery as a list ("weergave" 4, no album overview) shows a row per album of its CMS list
		// (title, description without HTML, photo count), and a tap opens the album's photos in the slider.
		[Fact]
		public void ThePhotoListShowsTheAlbumsAndOpensOne()
		{
			var app = new AppDefinition();
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2", "weergave=4", "showalbums=false");
			app.AddList(photos, "Name=Summer;Description=<b>At the beach</b>;ImageId=a1;aantalFotos=12", "Name=Winter;Description=Snow;ImageId=a2;aantalFotos=3");
			using var device = new Device(app);

			var output = device.Run("click Photos", "tree", "click Winter", "tree");

			var list = output.Substring(0, output.LastIndexOf("tapped"));
			Assert.Contains("TextView #photoListTitle \"Summer\"", list);
			Assert.Contains("TextView #photoListDescription \"At the beach\"", list);
			Assert.Contains("TextView #photoListInfoLabel \"12\"", list);
			Assert.Contains("TextView #photoListTitle \"Winter\"", list);
			Assert.Contains("CustomViewPager #photo_slider_prm", output.Substring(list.Length));
		}

		// Job 47: with album browsing on, the gallery lists its CMS albums (its upload data sources) with the number of
		// their photos in its list, and a tap opens the album's photos.
		[Fact]
		public void TheCmsAlbumsAreListedWithTheirPhotoCounts()
		{
			var app = new AppDefinition();
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2", "showalbums=true");
			var summer = app.Add(photos, "Summer", "FotoUploadDataSource");
			app.MakeDataSource(summer);
			var winter = app.Add(photos, "Winter", "FotoUploadDataSource");
			app.MakeDataSource(winter);
			app.AddList(photos, "Name=Beach;ImageId=a1;ApplicationItemId=" + summer, "Name=Sea;ImageId=a2;ApplicationItemId=" + summer, "Name=Snow;ImageId=a3;ApplicationItemId=" + winter);
			using var device = new Device(app);

			var output = device.Run("click Photos", "tree", "click Summer", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("tapped")), "TextView #txtViewTitle \"Summer\"", "TextView #txtViewBody \"2\"", "TextView #txtViewTitle \"Winter\"", "TextView #txtViewBody \"1\"");
			Tree.Shows(output, "GridView #photoGrid", "DWImageView #imgViewPhoto", "DWImageView #imgViewPhoto");
		}

		// Job 47: a gallery whose albums are "Foto" 3 (CMS) sources lists them as its CMS albums, with the number of their photos.
		[Fact]
		public void TheCmsSourcesAreListedAsItsAlbums()
		{
			var app = new AppDefinition();
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2", "showalbums=true");
			var summer = app.Add(photos, "Summer", "Foto", "datasource=3");
			app.MakeDataSource(summer);
			var winter = app.Add(photos, "Winter", "Foto", "datasource=3");
			app.MakeDataSource(winter);
			app.AddList(photos, "Name=Beach;ImageId=a1;ApplicationItemId=" + summer, "Name=Sea;ImageId=a2;ApplicationItemId=" + summer, "Name=Snow;ImageId=a3;ApplicationItemId=" + winter);
			using var device = new Device(app);

			var output = device.Run("click Photos", "show Winter");

			Tree.Shows(output, "TextView #txtViewTitle \"Summer\"", "TextView #txtViewBody \"2\"", "TextView #txtViewTitle \"Winter\"", "TextView #txtViewBody \"1\"");
		}

		// Job 46: a gallery whose one data source is an upload source (FotoUploadDataSource) shows the rows of its list
		// that belong to that source, not those of other items.
		[Fact]
		public void AnUploadSourceShowsItsOwnRows()
		{
			var app = new AppDefinition();
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2", "weergave=4");
			app.Data.Tables["ApplicationItems"].Columns.Add("IsDataSource", typeof(bool));
			var upload = app.Add(photos, "Upload", "FotoUploadDataSource");
			app.Item(upload)["IsDataSource"] = true;
			app.AddList(photos, "Name=Mine;ImageId=a1;ApplicationItemId=" + upload, "Name=Other;ImageId=a2;ApplicationItemId=" + AppDefinition.Menu);
			using var device = new Device(app);

			var output = device.Run("click Photos", "tree");

			Assert.Contains("TextView #photoListTitle \"Mine\"", output);
			Assert.DoesNotContain("\"Other\"", output);
		}

		// Job 42: a gallery whose data source is an Instagram source with a hashtag (SearchPhrase) shows a row for each photo of
		// the tag's recent media (https: the listener answers inside the tunnel), with its author and caption.
		[Fact]
		public void AnInstagramSourceShowsTheTagsPhotos()
		{
			var app = new AppDefinition();
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2", "weergave=4");
			app.MakeDataSource(app.Add(photos, "Insta", "FotoInstagramDataSource", "datasource=4", "SearchPhrase=#sunset"));
			using var listener = new Listener(head => head.StartsWith("GET https://api.instagram.com/v1/tags/sunset/media/recent?") ?
				"{\"data\":[{\"id\":\"m1\",\"user\":{\"full_name\":\"Sun Fan\"},\"caption\":{\"text\":\"Red sky tonight\"}}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Photos", "show Sun Fan", "tree");

			Tree.Shows(output, "ListView #listview", "TextView #photoListDescription \"Red sky tonight\"", "TextView #photoListTitle \"Sun Fan\"");
		}

		// Job 46: a gallery whose one data source is a Facebook album source lists the page's albums with their photo counts,
		// a tap opens the album's photos (Graph API over https, answered inside the tunnel), and a tap on its second photo opens
		// the slider at that photo.
		[Fact]
		public void AFacebookAlbumShowsItsCountAndOpensItsPhotos()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "FacebookAppId", "123");
			app.Set(AppDefinition.ApplicationItem, "FacebookAppSecret", "456");
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2");
			app.MakeDataSource(app.Add(photos, "Albums", "FotoFacebookAlbumDataSource", "SearchPhrase=somepage"));
			var graph = "GET https://graph.facebook.com/v2.9/";
			using var listener = new Listener(head =>
				head.StartsWith(graph + "oauth/access_token?") ? "{\"access_token\":\"tok\"}" :
				head.StartsWith(graph + "somepage/albums?") ? "{\"data\":[{\"id\":\"al1\",\"name\":\"Summer\",\"count\":7}]}" :
				head.StartsWith(graph + "al1/photos?") ? "{\"data\":[{\"id\":\"p1\",\"name\":\"Beach\",\"images\":[{\"source\":\"https://example.org/p1.jpg\",\"width\":10,\"height\":10}]}," +
					"{\"id\":\"p2\",\"name\":\"Dunes\",\"images\":[{\"source\":\"https://example.org/p2.jpg\",\"width\":10,\"height\":10}]}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Photos", "show Summer", "click Summer", "show imgViewPhoto", "click DWImageView[1]", "show #photo_slider_prm (page");

			Assert.Contains("TextView #photoListInfoLabel \"7\"", output);
			Tree.Shows(output.Substring(0, output.LastIndexOf("tapped")), "TextView #tvTitle \"Summer\"", "GridView #photoGrid", "DWImageView #imgViewPhoto", "DWImageView #imgViewPhoto");
			Tree.Shows(output, "CustomViewPager #photo_slider_prm (page 2 of 2)");
		}

		// Jobs 42, 46: a tapped photo of the Instagram source's list opens the slider on the tag's photos (the source's
		// datasource and SearchPhrase, not the CMS photos), at the tapped photo.
		[Fact]
		public void ATappedInstagramPhotoOpensInTheSlider()
		{
			var app = new AppDefinition();
			var photos = app.Add(AppDefinition.Menu, "Photos", "foto2", "weergave=4");
			app.MakeDataSource(app.Add(photos, "Insta", "FotoInstagramDataSource", "datasource=4", "SearchPhrase=#sunset"));
			using var listener = new Listener(head => head.StartsWith("GET https://api.instagram.com/v1/tags/sunset/media/recent?") ?
				"{\"data\":[{\"id\":\"m1\",\"user\":{\"full_name\":\"Sun Fan\"},\"caption\":{\"text\":\"Red sky tonight\"}},{\"id\":\"m2\",\"user\":{\"full_name\":\"Sky Fan\"},\"caption\":{\"text\":\"Blue hour\"}}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Photos", "show Blue hour", "click Blue hour", "show #photo_slider_prm (page");

			Tree.Shows(output, "CustomViewPager #photo_slider_prm (page 2 of 2)", "TextView #pinfo_txt \"Blue hour\"");
			Tree.Shows(output, "CustomViewPager #photo_slider_prm (page 2 of 2)", "TextView #pinfo_txt \"Red sky tonight\"");
		}

		// Job 42: a paged source of the A copies (SCL, as their Instagram source YVL) asked for more on its last page, whose page then
		// comes again from the cache (a reload, or fresh data after a stale copy), lists that page's items once.
		[Fact]
		public void APagedSourceAskedForMoreOnItsLastPageListsAReloadedPageOnce()
		{
			var cache = new A.NPL<string, string>(10, "Paging", null, stream => new System.IO.StreamReader(stream).ReadToEnd(), System.TimeSpan.FromHours(1));
			// No request: the pages come from the cache alone, as the cache hands them on once loaded.
			var source = new A.SCL<string, string>(null, cache, (page, request) => false, (page, request) => null);
			source.ParseHandler = (raw, onError) => raw;
			source.ParseDataAsListHandler = (type, page) => new System.Collections.Generic.List<string>(page.Split(','));
			cache.AddToCache("page1", "a,b");
			source.WFN("page1");
			source.ZFN<string>(out _);

			source.NTN();
			cache.AddToCache("page1", "a,b,c");
			source.WFN("page1");

			Assert.True(source.ZFN<string>(out var items));
			Assert.Equal(new[] { "a", "b", "c" }, items);
		}

		// Job 42: the Instagram source, whose current page is parsed again (fresh data after a stale copy) while the list,
		// at its last cell, asks for more before that page is merged, lists that page's photos once.
		[Fact]
		public void AnInstagramPageParsedAgainBeforeMoreIsAskedIsListedOnce()
		{
			var cache = new Pelvedor.UrlCache<string, string>(10, "Paging", null, stream => new System.IO.StreamReader(stream).ReadToEnd());
			// No request: the pages come from the cache alone, as the cache hands them on once loaded.
			var source = new Pelvedor.InstagramDataSource<string>(null, cache, null) { HasNextPage = (page, request) => true, GetNextPage = (page, request) => null };
			source.ParseHandler = (raw, onError) => raw;
			source.ParseDataAsListHandler = (type, page) => new System.Collections.Generic.List<string>(page.Split(','));
			cache.AddToCache("page1", "a,b");
			source.UrlDataUpdated("page1");
			source.TryParseDataAsList<string>(out _);

			cache.AddToCache("page1", "a,b,c");
			source.UrlDataUpdated("page1");
			source.LoadMoreData();

			Assert.True(source.TryParseDataAsList<string>(out var items));
			Assert.Equal(new[] { "a", "b", "c" }, items);
		}

		// Job 46: a photo of a feed entry (Media RSS) takes its thumbnail from media:group and its image from the link.
		[Fact]
		public void AFeedPhotoTakesItsThumbnailAndImageFromTheEntry()
		{
			var photo = new Pelvedor.FeedPhoto(System.Xml.Linq.XElement.Parse("<entry title=\"Beach\" xmlns:media=\"http://search.yahoo.com/mrss/\">" +
				"<media:group><media:thumbnail url=\"http://example.org/t.jpg\" /></media:group><link href=\"http://example.org/p.jpg\" /></entry>"));

			Assert.Equal("http://example.org/t.jpg", photo.ThumbUrl);
			Assert.Equal("http://example.org/p.jpg", photo.ImageUrl);
		}
	}
}
