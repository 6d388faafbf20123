/*
 * Builds a request for events of the configured object through the shared Facebook instance's URL
 * builder, cache and session; no paging handlers are set.
 */
using System;
namespace A
{
  [EPO(AllMembers = true)]
  [EFO("Events", 4, "Facebook")]
  internal sealed class FacebookEventsDataSource : SYO<YKY>
  {
    public FacebookEventsDataSource()
    {
    }

    protected override string AZY(HPY settings)
    {
      string s_;
      s_ = settings[SWQ.Y(192043)];
      if (s_ == null)
        s_ = string.Empty;
      return s_;
    }

    protected override YKY TZY(HPY settings)
    {
      if (string.IsNullOrEmpty(settings[SWQ.Y(192043)]))
        return null;
      // The window runs from six months before now to six months after, and each bound is
      // converted by SAY.T and cast to int; the later bound is formatted first.
      var url = FacebookDataSource.Instance.BuildGraphUrl(SWQ.Y(497548) + settings[SWQ.Y(192043)] + string.Format(SWQ.Y(497559), (int) SAY.T(DateTime.Now.AddMonths(6)), (int) SAY.T(DateTime.Now.AddMonths(-6))), false);
      return new FacebookRequest<FacebookModel.RootObject<FacebookModel.Event>>(new UIO(url, url.GetHashCode().ToString(), SWQ.Y(497763), null, null), FacebookDataSource.Instance.DataCache, FacebookDataSource.Session);
    }
  }
}
