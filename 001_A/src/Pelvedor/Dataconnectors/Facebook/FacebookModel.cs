/*
 * Data-transfer shapes for Facebook Graph API responses, with property names matching the JSON
 * fields that the album and photo connectors request. RootObject<T> wraps a page of results in
 * data and the paging links in paging. The connectors' data sources are typed with
 * RootObject<Album> and RootObject<Photo>. Photo, Comments and Likes inherit id, created_time,
 * name and images from Info.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Dataconnectors.Facebook
{
	public partial class FacebookModel
	{
        internal partial class Info
		{
			public string id { get; set; }
			public string created_time { get; set; }
			public string name { get; set; }
			public List<Image> images { get; set; }
		}
		internal partial class RootObject<T>
		{
			/// <summary>
			/// Starts as an empty list rather than null, so a root object built without a data
			/// field still enumerates as empty.
			/// </summary>
			public List<T> data { get; set; } = new List<T>();
			public Paging paging { get; set; }
		}

		internal partial class Paging
		{
			/// <summary>
			/// The photo connector's HasNextPage treats a null or empty next as the last page;
			/// otherwise GetNextPage passes this value to MakeNextRequest.
			/// </summary>
			public string next { get; set; }
			public string cursors { get; set; }
		}

		internal partial class Cursors
		{
			public string before { get; set; }
			public string after { get; set; }
		}

		internal partial class From
		{
			public string id { get; set; }
			public string name { get; set; }
		}

		internal partial class CoverPhoto
		{
			public string id { get; set; }
		}

		internal partial class Album
		{
			public string id { get; set; }
			public string name { get; set; }
			public string description { get; set; }
			public string created_time { get; set; }
			/// <summary>
			/// The album connector drops every album whose count is 0 before turning the rest into
			/// items.
			/// </summary>
			public int count { get; set; }
			public From from { get; set; }
			public CoverPhoto cover_photo { get; set; }
		}

		internal partial class Image
		{
			public int height { get; set; }
			public int width { get; set; }
			public string source { get; set; }
		}

		internal partial class Photo : Info
		{
			public Info from { get; set; }
			public List<Image> images { get; set; }
			public Comments comments { get; set; }
			public Likes likes { get; set; }
		}

		internal partial class Comments : Info
		{
			/// <summary>
			/// Starts as an empty RootObject&lt;Info&gt;, so its data list is also empty rather
			/// than null.
			/// </summary>
			public RootObject<Info> data { get; set; } = new RootObject<Info>();
		}

		internal partial class Likes : Info
		{
		}
	}
}
