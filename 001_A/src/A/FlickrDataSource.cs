/*
 * Turns the Flickr settings entry into an FBY request. AZY classifies the entry as a user list, a
 * tag search or a URL, stores that choice in FlickrSearchOption, and returns the value to search
 * for. TZY passes both the value and the choice to FBY. The static constructor builds the one-hour
 * cache PI of size 5 once for the type.
 */
using Pelvedor;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
namespace A
{
  [A.EPO(AllMembers = true)]
  [A.EFO("Foto", 1, "Flickr")]
  internal sealed class FlickrDataSource : SYO<FBY>
  {
    internal static DFO<string, string> PI;

    private FlickrSearchOption searchOption;

    private static DFO<string, string>.OFO readStreamHandler;

    static FlickrDataSource()
    {
      var size = 5;
      var format = SWQ.Y(498810);
      var argument = string.Empty;
      DFO<string, string>.OFO handler;
      if ((handler = FlickrDataSource.readStreamHandler) == null)
        handler = FlickrDataSource.readStreamHandler = new DFO<string, string>.OFO(FlickrDataSource.ReadStream);
      FlickrDataSource.PI = new DFO<string, string>(size, format, argument, handler, new TimeSpan(1, 0, 0), 8, null);
    }

    public FlickrDataSource()
    {
    }

    private FlickrSearchOption FlickrSearchOption
    {
      get
      {
        return this.searchOption;
      }
      set
      {
        this.searchOption = value;
      }
    }

    protected override string AZY(HPY settings)
    {
      string value = settings[SWQ.Y(498640)];
      string[] parts = settings[SWQ.Y(498640)].Split(new char[1] { ',' });
      GroupCollection groups = Regex.Match(value, SWQ.Y(498653), RegexOptions.IgnoreCase | RegexOptions.Compiled).Groups;
      // Comma lists always take this branch, as does a non-URL value for which the pattern yields
      // at most one group. Example: "a,b" splits into two parts, so it becomes User and is
      // returned unchanged; a single-part value here becomes Tags and is URL-encoded.
      if (parts.Count() >= 2 || (!this.IsUrl(settings[SWQ.Y(498640)]) && groups.Count <= 1))
      {
        FlickrSearchOption = ((parts.Length != 1) ? FlickrSearchOption.User : FlickrSearchOption.Tags);
        if (FlickrSearchOption != FlickrSearchOption.User)
          return HttpUtility.UrlEncode(settings[SWQ.Y(498640)]);
        return settings[SWQ.Y(498640)];
      }
      FlickrSearchOption = FlickrSearchOption.Url;
      // URL values return the whole match when the pattern yields at most one group, else the
      // second capture group.
      if (groups.Count <= 1)
        return groups[0].Value;
      return groups[2].Value;
    }

    private bool IsUrl(string value)
    {
      // A value counts as a URL when the pattern matches at least once; failing that, when it
      // contains a '/', since "a/b" splits into two segments.
      if (new Regex(SWQ.Y(498706), RegexOptions.IgnoreCase | RegexOptions.Compiled).Matches(value).Count <= 0)
      {
        string[] segments = value.Split(new char[1] { '/' });
        return segments.Count() > 1;
      }
      return true;
    }

    protected override FBY TZY(HPY settings)
    {
      FlickrSearchOption = FlickrSearchOption.Url;
      // Arguments are evaluated left to right, so FlickrSearchOption is read after AZY has set it.
      return new FBY(SWQ.Y(498745), this.AZY(settings), FlickrSearchOption);
    }

    private static string ReadStream(MemoryStream stream)
    {
      using (StreamReader reader = new StreamReader(stream))
      {
        return reader.ReadToEnd();
      }
    }
  }
}
