/*
 * Merges the item lists of several WRE feeds, one per source string, into a single list sorted
 * newest first by Y, optionally keeping only items whose text contains a keyword. The constructor
 * builds each feed through FeedFactory and subscribes OnFeedUpdated and OnFeedFailed, which both
 * route into Update. Update returns early while any feed reports WSL, so the list is rebuilt once
 * all feeds have settled, then raises FXE, or QXE when a failure left nothing to show. RN and ZIL
 * forward to every feed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelvedor;

namespace A
{
  [XHE(AllMembers = true)]
  internal sealed class KRE : PRE
  {
    /// <summary>
    /// Must not be null, since Update reads its Length; an empty array turns keyword filtering off.
    /// </summary>
    private string[] keywords;
    /// <summary>
    /// Null until Update first gets past the loading check; WSL treats null as never built.
    /// </summary>
    private List<ORE> tweets;
    private List<WRE> feeds;
    private MRE updatedHandler;
    private DRE failedHandler;
    /// <summary>
    /// Created lazily on first use and shared by all instances, so Update allocates these delegates
    /// only once.
    /// </summary>
    private static Func<WRE, bool> isLoadingPredicate;
    private static Func<ORE, DateTime> dateSelector;

    public KRE(string[] sources, string[] keywords, int count = 25)
    {
      // Count is read by Create for every source; ToList runs the Select immediately, so count is
      // already set when the feeds are built.
      KRE.FeedFactory factory = new KRE.FeedFactory();
      factory.Count = count;
      this.keywords = keywords;
      List<WRE> wreList = Enumerable.ToList<WRE>(Enumerable.Select<string, WRE>((IEnumerable<string>) sources, new Func<string, WRE>(factory.Create)));
      this.feeds = wreList;
      foreach (WRE wre in this.feeds)
      {
        wre.FXE += new MRE(this.OnFeedUpdated);
        wre.QXE += new DRE(this.OnFeedFailed);
      }
    }

    public List<ORE> WSL
    {
      get
      {
        // A never-built list makes the first read ask every feed to refresh.
        if (this.tweets == null)
          this.RN(false);
        return this.tweets;
      }
    }

    public List<ORE> FWL()
    {
      return this.WSL;
    }

    public void OnFeedUpdated(PRE source)
    {
      this.Update(false, (object) null, (XJE) null);
    }

    public void OnFeedFailed(PRE source, object error, XJE args)
    {
      this.Update(true, error, args);
    }

    public void Update(bool failed, object error, XJE args)
    {
      if (failed)
      {
        // A failing feed must pass an Exception as the error, because it is cast before its
        // message is read.
        string message = ((Exception) error).Message;
        if (message == GPO.O(113548))
        {
          QXL.LE(GPO.O(214202), new object[0]);
        }
        else
        {
          QXL.G(string.Format(GPO.O(214269), (object) message), new object[0]);
        }
      }
      List<WRE> wreList = this.feeds;
      if (KRE.isLoadingPredicate == null)
        KRE.isLoadingPredicate = new Func<WRE, bool>(KRE.IsLoading);
      // Returns while any feed still reports WSL, so only the last feed to finish triggers the
      // rebuild.
      if (Enumerable.FirstOrDefault<WRE>((IEnumerable<WRE>) wreList, KRE.isLoadingPredicate) != null)
        return;
      // Rebuilt from scratch on each pass; Union drops items equal to ones already gathered, so an
      // item from two feeds appears once.
      this.tweets = new List<ORE>();
      Func<Pelvedor.Tweet, bool> keywordFilter = null;
      foreach (WRE feed in this.feeds) {
        if (feed.SSL != null) {
          IEnumerable<Pelvedor.Tweet> enumerable;
          // With keywords {x}, only items whose text contains x followed by a fixed suffix,
          // ignoring case, are merged.
          if (this.keywords.Length > 0) {
            List<Pelvedor.Tweet> feedTweets = feed.SSL;
            if (keywordFilter == null)
              keywordFilter = new Func<Pelvedor.Tweet, bool>(this.MatchesKeyword);
            enumerable = Enumerable.Where<Pelvedor.Tweet>((IEnumerable<Pelvedor.Tweet>) feedTweets, keywordFilter);
          } else
            enumerable = (IEnumerable<Pelvedor.Tweet>) feed.SSL;
          IEnumerable<Pelvedor.Tweet> source = enumerable;
          if (source != null)
            this.tweets = Enumerable.ToList<ORE>(Enumerable.Union<ORE>((IEnumerable<ORE>) this.tweets, Enumerable.Cast<ORE>((IEnumerable) source)));
        }
      }
      // Failure reaches QXE only when no feed contributed anything, leaving tweets an empty list;
      // otherwise partial results are sorted and announced as a normal update.
      if (failed && this.tweets.Count == 0) {
        if (this.failedHandler != null)
          this.failedHandler((PRE) this, error, args);
        return;
      }
      List<ORE> oreList = this.tweets;
      if (KRE.dateSelector == null)
        KRE.dateSelector = new Func<ORE, DateTime>(KRE.GetDate);
      // OrderByDescending is stable, so items with equal Y keep their merge order.
      this.tweets = Enumerable.ToList<ORE>((IEnumerable<ORE>) Enumerable.OrderByDescending<ORE, DateTime>((IEnumerable<ORE>) oreList, KRE.dateSelector));
      if (this.updatedHandler == null)
        return;
      this.updatedHandler((PRE) this);
    }

    public event MRE FXE
    {
      // The compare-exchange retries until no other thread changed the delegate between read and
      // write, so concurrent subscriptions are not lost.
      add
      {
        MRE mre = this.updatedHandler;
        MRE comparand;
        do
        {
          comparand = mre;
          mre = Interlocked.CompareExchange<MRE>(ref this.updatedHandler, (MRE) Delegate.Combine((Delegate) comparand, (Delegate) value), comparand);
        }
        while (mre != comparand);
      }
      remove
      {
        MRE mre = this.updatedHandler;
        MRE comparand;
        do
        {
          comparand = mre;
          mre = Interlocked.CompareExchange<MRE>(ref this.updatedHandler, (MRE) Delegate.Remove((Delegate) comparand, (Delegate) value), comparand);
        }
        while (mre != comparand);
      }
    }

    public event DRE QXE
    {
      // Same retry loop as FXE, applied to the failure handler.
      add
      {
        DRE dre = this.failedHandler;
        DRE comparand;
        do
        {
          comparand = dre;
          dre = Interlocked.CompareExchange<DRE>(ref this.failedHandler, (DRE) Delegate.Combine((Delegate) comparand, (Delegate) value), comparand);
        }
        while (dre != comparand);
      }
      remove
      {
        DRE dre = this.failedHandler;
        DRE comparand;
        do
        {
          comparand = dre;
          dre = Interlocked.CompareExchange<DRE>(ref this.failedHandler, (DRE) Delegate.Remove((Delegate) comparand, (Delegate) value), comparand);
        }
        while (dre != comparand);
      }
    }

    public void ZIL()
    {
      foreach (WRE feed in this.feeds)
        feed.ZIL();
    }

    /// <summary>
    /// The force flag is passed unchanged to each feed.
    /// </summary>
    public void RN(bool force = false)
    {
      foreach (WRE feed in this.feeds)
        feed.RN(force);
    }

    private static bool IsLoading(WRE feed)
    {
      return feed.WSL;
    }

    private bool MatchesKeyword(Pelvedor.Tweet tweet)
    {
      KRE.KeywordMatcher matcher = new KRE.KeywordMatcher();
      matcher.Tweet = tweet;
      // Items with null or empty text never match, so Matches never calls IndexOf on null text.
      if (string.IsNullOrEmpty(matcher.Tweet.Text))
        return false;
      return Enumerable.FirstOrDefault<string>((IEnumerable<string>) this.keywords, new Func<string, bool>(matcher.Matches)) != null;
    }

    private static DateTime GetDate(ORE item)
    {
      return item.Y;
    }

    private sealed class FeedFactory
    {
      public int Count;

      public WRE Create(string source)
      {
        return new WRE(source, this.Count);
      }
    }

    private sealed class KeywordMatcher
    {
      public Pelvedor.Tweet Tweet;

      public bool Matches(string keyword)
      {
        return this.Tweet.Text.IndexOf(keyword + GPO.O(140639), StringComparison.InvariantCultureIgnoreCase) >= 0;
      }
    }
  }
}
