/*
 * Combines several BYJ sources into one list of ZYJ items, with one source per query and each
 * given the same count. Every source's loaded and failed events lead into Merge. Merge waits until
 * no source still reports YKT, then unions the sources' VKT lists, can keep only items whose text
 * matches a filter, and sorts the result newest first. It then raises this object's loaded event,
 * or raises the failed event when a failure left nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    sealed class EYJ: MYJ
    {
        /// <summary>
        /// Each entry must appear in an item's text, followed by a fixed suffix; an empty array
        /// turns filtering off.
        /// </summary>
        string[] filters;
        /// <summary>
        /// Merged result, which stays null until the first full merge and is replaced as a whole by
        /// each later merge.
        /// </summary>
        List<ZYJ> items;
        List<BYJ> sources;
        NYJ loaded;
        KYJ failed;
        /// <summary>
        /// Handlers are attached here, before any loading is requested, so no source can finish
        /// unnoticed; with the default, each source gets a count of 25.
        /// </summary>
        public EYJ(string[] queries, string[] filters, int count = 25)
        {
            this.filters = filters;
            sources = queries.Select(query => new BYJ(query, count)).ToList();
            foreach (var source in sources)
            {
                source.VFJ += OnSourceLoaded;
                source.SFJ += OnSourceFailed;
            }
        }
        public List<ZYJ> YKT
        {
            get
            {
                // Lazy start: the first read asks every source to EM and returns whatever items
                // hold afterwards, which is still null unless a merge ran during those calls.
                if (items == null) EM();
                return items;
            }
        }
        public List<ZYJ> ONT()
        {
            return YKT;
        }
        /// <summary>
        /// Both handlers pass through Merge; only the failed path carries an error and an info
        /// object.
        /// </summary>
        public void OnSourceLoaded(MYJ sender) { Merge(false, null, null); }
        public void OnSourceFailed(MYJ sender, object error, SSJ info) { Merge(true, error, info); }

        public void Merge(bool hasFailed, object error, SSJ info)
        {
            // The failure is logged before the wait check below, so every failing source is
            // reported even while others are still loading.
            if (hasFailed)
            {
                var message = ((Exception)error).Message;
                if(message== BWU.J(113385))
                    PET.TJ(BWU.J(214663));
                else
                    PET.V(string.Format(BWU.J(214730), message));
            }
            // A merge runs only when no source is still loading; until then the previous items
            // stay as they were.
            if (sources.FirstOrDefault(IsLoading) != null) return;
            items = new List<ZYJ>();
            foreach (var source in sources)
            {
                if (source.VKT != null)
                {
                    // When the cast with as fails, the result is null and that source is skipped
                    // rather than throwing.
                    var tweets = (filters.Length != 0 ? source.VKT.Where(MatchesFilter) : source.VKT) as IEnumerable<ZYJ>;
                    // Union drops duplicates by default equality, so the same item from two
                    // queries appears once.
                    if (tweets != null) items = items.Union(tweets.Cast<ZYJ>()).ToList();
                }
            }
            // If the failure came last but another source had 10 matching items, those 10 are
            // still sorted and reported as loaded.
            if (hasFailed)
            {
                if (items.Count == 0)
                {
                    failed?.Invoke(this, error, info);
                    return;
                }
            }
            items = items.OrderByDescending(GetDate).ToList();
            loaded?.Invoke(this);
        }
        /// <summary>
        /// Lock-free add and remove: the handler is rebuilt from a snapshot and stored only if no
        /// other thread changed the field meanwhile, otherwise the loop retries.
        /// </summary>
        public event NYJ VFJ
        {
            add
            {
                NYJ initialHandler;
                NYJ computedHandler;
                do
                {
                    initialHandler = this.loaded;
                    computedHandler = (NYJ)System.Delegate.Combine(initialHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this.loaded,
                computedHandler, initialHandler) != initialHandler);
            }
            remove
            {
                NYJ initialHandler;
                NYJ computedHandler;
                do
                {
                    initialHandler = this.loaded;
                    computedHandler = (NYJ)System.Delegate.Remove(initialHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this.loaded,
                computedHandler, initialHandler) != initialHandler);
            }
        }


        /// <summary>
        /// The same compare-and-swap loop as VFJ, applied to the failure handlers.
        /// </summary>
        public event KYJ SFJ
        {
            add
            {
                KYJ initialHandler;
                KYJ computedHandler;
                do
                {
                    initialHandler = this.failed;
                    computedHandler = (KYJ)System.Delegate.Combine(initialHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this.failed,
                computedHandler, initialHandler) != initialHandler);
            }
            remove
            {
                KYJ initialHandler;
                KYJ computedHandler;
                do
                {
                    initialHandler = this.failed;
                    computedHandler = (KYJ)System.Delegate.Remove(initialHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref this.failed,
                computedHandler, initialHandler) != initialHandler);
            }
        }

        public void PDT()
        {
            foreach (var source in sources) source.PDT();
        }
        public void EM(bool force = false)
        {
            foreach (var source in sources) source.EM(force);
        }
        static bool IsLoading(BYJ source)
        {
            return source.YKT;
        }
        bool MatchesFilter(Tweet tweet)
        {
            if (string.IsNullOrEmpty(tweet.Text)) return false;
            // An item is kept when its text contains, ignoring case, any filter followed by the
            // fixed suffix; empty text never matches.
            return filters.FirstOrDefault(filter => tweet.Text.IndexOf(filter + BWU.J(140838), StringComparison.InvariantCultureIgnoreCase) >= 0) != null;
        }
        static DateTime GetDate(ZYJ item)
        {
            return item.N;
        }
    }
}
