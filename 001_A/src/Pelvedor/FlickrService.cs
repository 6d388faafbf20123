/*
 * Turns a node's Flickr setting into a VHD query. HUJ classifies the text as a URL, tags or a
 * user, returns the search term, and stores that choice in the flickrSearchOption field that KUJ
 * passes on. Responses share a static one-hour string cache.
 */
using A;

namespace Pelvedor
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Web;

  [TU(AllMembers=true), SJ("Foto", 1, "Flickr", null, false, null)]
  internal sealed class FlickrService : OYD<VHD>
  {
    internal static YYD<string, string> ResponseCache = new YYD<string, string>(5, KNU.D(0x1F98C), string.Empty, delegate (MemoryStream data) {
      using (StreamReader reader = new StreamReader(data))
      {
        return reader.ReadToEnd();
      }
    }, new TimeSpan(1, 0, 0), 8, null);
    private Pelvedor.FlickrSearchOption flickrSearchOption;

    protected override string HUJ(ApplicationItem node)
    {
      string str = node[KNU.D(0x1F8E2)];
      string[] source = node[KNU.D(0x1F8E2)].Split(new char[] { ',' });
      GroupCollection groups = Regex.Match(str, KNU.D(0x1F8EF), RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups;
      // Text without a comma is tested for a URL first. When groups.Count exceeds 1, group 2 is
      // returned, and otherwise group 0, the whole match.
      if (source.Count<string>() < 2)
      {
        if (this.IsUrl(node[KNU.D(0x1F8E2)]) || (groups.Count > 1))
        {
          this.FlickrSearchOption = Pelvedor.FlickrSearchOption.Url;
          return ((groups.Count > 1) ? groups[2].Value : groups[0].Value);
        }
      }
      // One part after Split means tags and more means a user, so "a,b" is a user. User text is
      // returned as is, and tag text is URL-encoded.
      this.FlickrSearchOption = (source.Length == 1) ? Pelvedor.FlickrSearchOption.Tags : Pelvedor.FlickrSearchOption.User;
      if (this.FlickrSearchOption == Pelvedor.FlickrSearchOption.User)
      {
        return node[KNU.D(0x1F8E2)];
      }
      return HttpUtility.UrlEncode(node[KNU.D(0x1F8E2)]);
    }

    private bool IsUrl(string value)
    {
      // Also true for any text containing a slash, such as "a/b".
      return ((new Regex(KNU.D(0x1F924), RegexOptions.Multiline | RegexOptions.IgnoreCase).Matches(value).Count > 0) || (value.Split(new char[] { '/' }).Count<string>() > 1));
    }

    protected override VHD KUJ(ApplicationItem node)
    {
      FlickrSearchOption = Pelvedor.FlickrSearchOption.Url;
      // Arguments are evaluated left to right, so HUJ runs first and replaces the Url value set
      // above with its own choice.
      return new VHD(KNU.D(0x1F94B), this.HUJ(node), FlickrSearchOption);
    }

    private Pelvedor.FlickrSearchOption FlickrSearchOption
    {
      get
      {
        return this.flickrSearchOption;
      }
      set
      {
        this.flickrSearchOption = value;
      }
    }
  }
}
