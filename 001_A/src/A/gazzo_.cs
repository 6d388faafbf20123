/*
 * Supplies shared extension helpers (item-tree flattening, string case checks, type matching, JSON
 * path lookup, regex key normalization) and the scripting pieces built on them. PredicateGroup
 * nests predicates and folds them into one filter over list content, joined by And or Or. Script
 * actions hand back results through a callback rather than a return value, so a result may arrive
 * after Run returns. QueryAction finds a named query and attaches handlers for the current run. It
 * can run a start action before executing the query, and it routes completion to a success action
 * and failure to an error action through a per-run QueryRun object.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Antlr.Runtime.Tree;
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Expressions;
    using Pelvedor.Scripting.Internals;
    using Newtonsoft.Json.Linq;

    internal static class CommonExtensions
    {
        /// <summary>
        /// A single shared generator feeds every Shuffle call; RandomKey locks on it because
        /// System.Random is not safe for concurrent use.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Returns a depth-first, pre-order list of the node and its descendants, or null for a
        /// null node. With excludeSelf, only the node itself is left out; its descendants are still
        /// included.
        /// </summary>
        internal static List<Pelvedor.ApplicationItem> Flatten(this Pelvedor.ApplicationItem node, bool excludeSelf = false)
        {
            if (node == null)
            {
                return null;
            }
            var result = new List<Pelvedor.ApplicationItem>();
            if (!excludeSelf)
            {
                result.Add(node);
            }
            if (node.Children != null)
            {
                if (node.Children.Count > 0)
                {
                    node.Children.ForEach(child =>
                    {
                        // A child whose Parent is not this exact instance is skipped together with
                        // its whole subtree. This means a node that is listed under a parent other
                        // than its own is not collected through that parent.
                        if (ReferenceEquals(child.Parent, node))
                        {
                            result.AddRange(Flatten(child, false));
                        }
                    });
                }
            }
            return result;
        }

        internal static int SafeHashCode(this object o)
        {
            if (o == null)
            {
                return 0;
            }
            return o.GetHashCode();
        }

        /// <summary>
        /// Formats with string.Format and appends a line terminator. It returns the same builder so
        /// that calls can be chained.
        /// </summary>
        internal static StringBuilder AppendFormatLine(this StringBuilder builder, string format, params object[] args)
        {
            BHI.N(WEB.U(465482), (object)builder);
            builder.AppendLine(string.Format(format, args));
            return builder;
        }

        /// <summary>
        /// OrderBy calls the key selector once per element and sorts by those random keys, which
        /// gives a random order. The sort is deferred until the result is enumerated, and each
        /// enumeration produces a new order.
        /// </summary>
        internal static IEnumerable<T> Shuffle<T>(this IEnumerable<T> input)
        {
            return input.OrderBy<T, int>(RandomKey<T>);
        }

        /// <summary>
        /// Calls the action only for a non-null, non-empty value; a null action makes this a no-op.
        /// </summary>
        internal static void IfNotEmpty(this string value, Action<string> action)
        {
            if (action == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(value))
            {
                action(value);
            }
        }

        /// <summary>
        /// Uses the TypeDescriptor converter for targetType. Only NotSupportedException is turned
        /// into null; any other conversion exception propagates to the caller.
        /// </summary>
        internal static object ConvertTo(this object o, Type targetType)
        {
            try
            {
                return System.ComponentModel.TypeDescriptor.GetConverter(targetType).ConvertFrom(o);
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when type equals, or is assignable from, at least one candidate. For
        /// example, typeof(object).IsAnyOf(typeof(string)) is true, but
        /// typeof(string).IsAnyOf(typeof(object)) is false. An empty candidate list returns false.
        /// </summary>
        internal static bool IsAnyOf(this Type type, params Type[] compareTypes)
        {
            BHI.N(WEB.U(82667), (object)type);
            BHI.N((object[])compareTypes);
            for (int i = 0; i < compareTypes.Length; i++)
            {
                var kind = compareTypes[i];
                if (!type.Equals(kind))
                {
                    if (!type.IsAssignableFrom(kind))
                    {
                        continue;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true unless some character is lowercase, so an empty string, digits or
        /// punctuation count as uppercase. A null value throws when Length is read.
        /// </summary>
        public static bool IsUpperCase(this string value)
        {
            var len = value.Length;
            for (int i = 0; i < len; i++)
            {
                if (char.IsLower(value[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The mirror of IsUpperCase: true unless some character is uppercase, so an empty string
        /// also counts as lowercase.
        /// </summary>
        public static bool IsLowerCase(this string value)
        {
            var len = value.Length;
            for (int i = 0; i < len; i++)
            {
                if (char.IsUpper(value[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A path that contains a space is first rewritten through a format string before it is
        /// passed to Json.NET's SelectToken. A path without spaces is passed unchanged.
        /// </summary>
        public static JToken SelectTokenSafe(this JToken token, string path)
        {
            if (path.Contains(' '))
            {
                path = string.Format(WEB.U(465487), path);
            }
            var result = token.SelectToken(path);
            return result;
        }

        /// <summary>
        /// The input is ignored; each call draws a fresh random number to serve as the sort key.
        /// </summary>
        private static int RandomKey<T>(T input)
        {
            lock (random)
            {
                return random.Next();
            }
        }
    }


    internal static class KeyNormalization
    {
        internal static readonly Regex KeyPattern = new Regex(WEB.U(466979), RegexOptions.Compiled);
        internal static readonly Regex StripPattern = new Regex(WEB.U(467018), RegexOptions.Compiled);
        internal static readonly Regex SimpleStripPattern = new Regex(WEB.U(467047), RegexOptions.Compiled);
        internal static readonly Regex ReplacePattern = new Regex(WEB.U(467074), RegexOptions.Compiled);

        /// <summary>
        /// Applies ReplacePattern first, then removes StripPattern matches, then lowercases with
        /// invariant culture. The strip therefore sees the text after replacement, so swapping the
        /// two steps can change the result.
        /// </summary>
        internal static string ToKey(this string val)
        {
            return StripPattern.Replace(ReplacePattern.Replace(val, WEB.U(133960)), string.Empty).ToLowerInvariant();
        }

        /// <summary>
        /// A single-step variant: removes SimpleStripPattern matches and lowercases invariantly,
        /// with no replacement pass.
        /// </summary>
        internal static string ToSimpleKey(this string val)
        {
            return SimpleStripPattern.Replace(val, string.Empty).ToLowerInvariant();
        }
    }

    /// <summary>
    /// A composite predicate: a list of BKI members that is itself a BKI. It can therefore nest
    /// inside other groups and is combined using its And/Or operator.
    /// </summary>
    internal sealed class PredicateGroup : List<BKI>, BKI
    {
        private LogicalOperator op;
        private Pelvedor.CMSList listDefinition;

        public PredicateGroup(Pelvedor.CMSList listDefinition, LogicalOperator op)
        {
            this.listDefinition = listDefinition;
            this.op = op;
        }

        public LogicalOperator Operator
        {
            get
            {
                return op;
            }
        }

        public Pelvedor.CMSList ListDefinition
        {
            get
            {
                return listDefinition;
            }
        }

        /// <summary>
        /// A path without a dot becomes a single YKI on this list. A dotted path is resolved
        /// through NAI.arr into a chain of descendants plus a remaining property path. The YKI is
        /// built against the last descendant's foreign list, then wrapped in one LKI per descendant
        /// from last to first. For descendants [a, b] the result is LKI(a, LKI(b, YKI)). When
        /// resolution fails, it calls ZWI.C and returns null.
        /// </summary>
        public static BKI Create(Pelvedor.CMSList listDefinition, string varPath, QueryType queryType, object value)
        {
            if (varPath.Contains('.'))
            {
                List<UNI> descendants;
                List<BKI> parents;
                string propertyPath;
                if (NAI.arr(listDefinition, varPath, out descendants, out propertyPath, out parents))
                {
                    var last = descendants.LastOrDefault();
                    var ld = last.ForeignCMSList;
                    BKI result = new YKI(ld, propertyPath, queryType, value);
                    foreach (var node in descendants.AsEnumerable().Reverse())
                    {
                        result = new LKI(node, result);
                    }
                    return result;
                }
                ZWI.C(WEB.U(467877), new object[] { listDefinition, varPath });
                return null;
            }
            return new YKI(listDefinition, varPath, queryType, value);
        }

        /// <summary>
        /// Null predicates from failed path resolution are returned to the caller but never added
        /// to the group.
        /// </summary>
        public BKI AddPredicate(string varPath, QueryType queryType, object value)
        {
            var predicate = Create(listDefinition, varPath, queryType, value);
            if (predicate != null)
            {
                base.Add(predicate);
            }
            return predicate;
        }

        private bool AnyMatches(IList<Func<Pelvedor.CMSListContent, bool>> predicates, Pelvedor.CMSListContent listContent)
        {
            foreach (var predicate in predicates)
            {
                if (predicate(listContent))
                {
                    return true;
                }
            }
            return false;
        }

        private bool AllMatch(IList<Func<Pelvedor.CMSListContent, bool>> predicates, Pelvedor.CMSListContent listContent)
        {
            foreach (var predicate in predicates)
            {
                if (!predicate(listContent))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The member list is captured when this property is read, so predicates added afterwards
        /// do not affect a delegate already obtained. Members whose IU is true are left out. If
        /// none remain, every item matches.
        /// </summary>
        public Func<Pelvedor.CMSListContent, bool> UU
        {
            get
            {
                var predicates = this.Where(predicate => !predicate.IU).Select(predicate => predicate.UU).ToList();
                if (predicates.Count() == 0)
                {
                    return listContent => true;
                }
                if (op == LogicalOperator.Or)
                {
                    // Or checks members in order and stops at the first match; And (the default
                    // for any other operator) stops at the first non-match.
                    return listContent => AnyMatches(predicates, listContent);
                }
                return listContent => AllMatch(predicates, listContent);
            }
        }

        /// <summary>
        /// True when the group is empty or all of its members report IU. Such a group yields the
        /// always-true filter in UU.
        /// </summary>
        public bool IU
        {
            get
            {
                return this.FirstOrDefault(predicate => !predicate.IU) == null;
            }
        }

        /// <summary>
        /// Hashing and equality are both derived from ToString. Two groups therefore compare equal
        /// when their textual forms hash the same, regardless of instance identity.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as PredicateGroup;
            if (other == null)
            {
                return false;
            }
            var otherHash = other.GetHashCode();
            return otherHash.Equals(GetHashCode());
        }

        /// <summary>
        /// Members excluded by IU are omitted from the text, so groups that differ only in such
        /// members produce the same string and compare equal.
        /// </summary>
        public override string ToString()
        {
            var start = WEB.U(467970);
            var sep = string.Format(WEB.U(467973), op.ToString());
            var content = string.Join(sep, this.Where(predicate => !predicate.IU).Select(predicate => string.Format(WEB.U(184398), predicate != null ? predicate.ToString() : string.Empty)));
            var end = WEB.U(107825);
            return start + content + end;
        }

        internal enum LogicalOperator
        {
            And = 0,
            Or = 1
        }

        internal enum QueryType
        {
            None = 0,
            EqualsString = 1,
            StartWithString = 2,
            WordMatchString = 3,
            RegularExpr = 4,
            StartWithStringIgnoreCase = 5,
            EqualsStringIgnoreCase = 6,
            EqualsObject = 7
        }
    }

    /// <summary>
    /// A debugger display helper: RootHidden makes the debugger show the copied child array
    /// directly in place of the wrapper.
    /// </summary>
    internal sealed class TreeDebugView
    {
        private readonly BaseTree node;

        public TreeDebugView(BaseTree node)
        {
            this.node = node;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public ITree[] Items
        {
            get
            {
                // Returns null, not an empty array, when there is no node or it has no child
                // collection.
                if (node == null || node.Children == null)
                {
                    return null;
                }
                var result = new ITree[node.Children.Count];
                node.Children.CopyTo(result, 0);
                return result;
            }
        }
    }

    internal abstract class ScriptAction
    {
        private string name;

        /// <summary>
        /// Implementations deliver their result by invoking the callback, which may happen after
        /// Run returns.
        /// </summary>
        public abstract void Run(Scope scope, Action<object> callback);

        public ScriptAction()
        {
        }

        /// <summary>
        /// Reads Name from the XML through WDI.Y. The parameterless constructor leaves Name null.
        /// </summary>
        public ScriptAction(XElement xml)
        {
            Name = WDI.Y(xml, WEB.U(85645), "", true);
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }

    internal sealed class ExpressionAction : ScriptAction
    {
        private Expression expression;
        private IEI template;

        /// <summary>
        /// Exactly one of expression or template is set for non-empty text. Empty text calls ZOI.C
        /// and sets neither, so Run then reports null.
        /// </summary>
        public ExpressionAction(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                ZOI.C(WEB.U(479723), new object[0]);
            }
            else if (text.StartsWith(WEB.U(479778)) && text.EndsWith(WEB.U(228661)))
            {
                // Substring(2, Length - 3) drops the first two characters and the last one. For a
                // text of length 10 it parses characters 2 through 8.
                expression = ScriptEngine.ParseExpression(text.Substring(2, text.Length - 3));
            }
            else
            {
                template = SAI.J(text, ARI.DU, (SAI.WAI)null);
            }
        }

        /// <summary>
        /// A template takes priority and is evaluated synchronously. Otherwise the parsed
        /// expression reports through its EvaluationCompleted event.
        /// </summary>
        public override void Run(Scope scope, Action<object> callback)
        {
            if (expression == null)
            {
                if (template == null)
                {
                    callback(null);
                    return;
                }
            }
            if (template != null)
            {
                callback(template.VU(scope));
                return;
            }
            // The handler is declared before assignment so the lambda can refer to itself. It
            // unsubscribes before calling back, so repeated Run calls do not stack handlers and
            // each evaluation triggers the callback once.
            EventHandler<ResultEventArgs> handler = null;
            handler = (sender, args) =>
            {
                expression.EvaluationCompleted -= handler;
                callback(args.Result);
            };
            // The subscription must precede Evaluate because evaluation can complete
            // synchronously, as TemplateExpression does.
            expression.EvaluationCompleted += handler;
            expression.Evaluate(scope);
        }
    }

    internal sealed class TemplateExpression : Expression
    {
        private IEI template;

        public TemplateExpression(IEI template)
        {
            this.template = template;
        }

        /// <summary>
        /// Raises EvaluationCompleted synchronously within Evaluate, so listeners must be attached
        /// before the call.
        /// </summary>
        public override void Evaluate(Scope scope)
        {
            EvaluationCompleted(this, new ResultEventArgs(template.VU(scope)));
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;
    }

    internal sealed class QueryAction : OTI
    {
        private ONI query;
        private ScriptAction startAction;
        private ScriptAction successAction;
        private ScriptAction errorAction;
        /// <summary>
        /// These fields hold only the handlers of the most recent Run. UnwireEvents can therefore
        /// detach exactly those handlers and no others.
        /// </summary>
        private EventHandler<BNI> completedHandler;
        private EventHandler<LNI> failedHandler;
        private EventHandler cancelledHandler;
        private EventHandler abortedHandler;

        /// <summary>
        /// A missing Name or an unknown query calls ZOI.C and stops construction, leaving query
        /// null and no actions loaded. The query lookup ignores case.
        /// </summary>
        public QueryAction(XElement xml) : base(xml)
        {
            if (string.IsNullOrEmpty(Name))
            {
                ZOI.C(WEB.U(479931), new object[0]);
                return;
            }
            query = AJI.MitaDex.BI.BV(Name, StringComparison.OrdinalIgnoreCase);
            if (query == null)
            {
                ZOI.C(WEB.U(480010), new object[] { Name });
                return;
            }
            startAction = II(xml, WEB.U(480061));
            successAction = II(xml, WEB.U(480082));
            errorAction = II(xml, WEB.U(480097));
        }

        private void RunSuccessAction(Scope scope, Action<object> callback)
        {
            if (successAction != null)
            {
                successAction.Run(scope, callback);
            }
            else if (callback != null)
            {
                callback(null);
            }
        }

        private void RunErrorAction(Scope scope, Action<object> callback)
        {
            if (errorAction != null)
            {
                errorAction.Run(scope, callback);
            }
            else if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// When no query was resolved, Run returns without ever invoking the callback.
        /// </summary>
        public override void Run(Scope scope, Action<object> callback)
        {
            var run = new QueryRun();
            run.Scope = scope;
            run.Callback = callback;
            run.Owner = this;
            if (query == null)
            {
                return;
            }
            run.Proxy = null;
            // The proxy is used only when that variable's value is a ScreenProxy; any other value
            // leaves it null, and no activity indicator is shown or hidden.
            var sproxy = run.Scope.GetVariable(WEB.U(102886));
            if (sproxy != null)
            {
                run.Proxy = sproxy.Value as ScreenProxy;
            }
            // The scope is wrapped with the query. This wrapped scope is what the start, success
            // and error actions receive.
            run.Scope = new WOI(run.Scope, query);
            // Handlers from an earlier run are detached first, so only the newest run reacts to
            // this query's events.
            UnwireEvents(query);
            completedHandler = new EventHandler<BNI>(run.OnCompleted);
            failedHandler = new EventHandler<LNI>(run.OnFailed);
            cancelledHandler = new EventHandler(run.OnCancelled);
            abortedHandler = new EventHandler(run.OnAborted);
            query.DI += completedHandler;
            query.ZI += failedHandler;
            query.JI += cancelledHandler;
            query.FI += abortedHandler;
            if (run.Proxy != null)
            {
                // The indicator is shown only with a proxy and a nonzero BV; the same BV check
                // gates the reset after completion.
                if ((int)query.BV != 0)
                {
                    WE.HU(new Action(run.ShowActivityIndicator));
                }
            }
            if (startAction != null)
            {
                // The start action's result is ignored: ExecuteQuery executes the query once the
                // start action calls back.
                startAction.Run(run.Scope, new Action<object>(ExecuteQuery));
                return;
            }
            query.Execute();
        }

        public override void DoUnwireEvents()
        {
            UnwireEvents(query);
        }

        private void UnwireEvents(ONI project)
        {
            if (project != null)
            {
                project.DI -= completedHandler;
                project.ZI -= failedHandler;
                project.JI -= cancelledHandler;
                project.FI -= abortedHandler;
            }
        }

        private void ExecuteQuery(object x)
        {
            query.Execute();
        }

        /// <summary>
        /// Per-run state for one Run call. Its handlers carry the scope, callback and proxy of that
        /// run rather than reading shared fields.
        /// </summary>
        private sealed class QueryRun
        {
            public ScreenProxy Proxy;
            public QueryAction Owner;
            public Scope Scope;
            public Action<object> Callback;

            /// <summary>
            /// Every handler first detaches all four handlers, so a run reacts to at most one
            /// outcome. On completion, the indicator hide is queued before the success action.
            /// </summary>
            public void OnCompleted(object sender, BNI args)
            {
                Owner.UnwireEvents(Owner.query);
                if (Proxy != null)
                {
                    WE.HU(new Action(HideActivityIndicatorAndReset));
                }
                WE.HU(new Action(RunSuccessAction));
            }

            /// <summary>
            /// Failure queues the indicator hide and then the error action, and passes the
            /// exception to ZWI.C.
            /// </summary>
            public void OnFailed(object sender, LNI args)
            {
                Owner.UnwireEvents(Owner.query);
                if (Proxy != null)
                {
                    WE.HU(new Action(HideActivityIndicator));
                }
                WE.HU(new Action(RunErrorAction));
                ZWI.C(WEB.U(595921), new object[] { args.Exception });
            }

            /// <summary>
            /// Cancellation and abort only hide the indicator; the run's callback is not invoked on
            /// these paths.
            /// </summary>
            public void OnCancelled(object sender, EventArgs args)
            {
                Owner.UnwireEvents(Owner.query);
                WE.HU(new Action(HideActivityIndicatorIfShown));
            }

            public void OnAborted(object sender, EventArgs args)
            {
                Owner.UnwireEvents(Owner.query);
                // Resolves HVU from the default service locator on each abort and passes it the
                // query list's name together with a resource text from HGI.R.
                HVU notifier = Pelvedor.IoC.ServiceLocator.Default.Resolve<HVU>();
                notifier.N(AJI.MitaDex.BI.Name, HGI.R[WEB.U(193886)]);
                WE.HU(new Action(HideActivityIndicatorIfShown));
            }

            public void ShowActivityIndicator()
            {
                Proxy.ShowActivityIndicator();
            }

            /// <summary>
            /// The proxy is reset only when the query's BV is nonzero and its RV flag is set;
            /// otherwise only the indicator is hidden.
            /// </summary>
            public void HideActivityIndicatorAndReset()
            {
                Proxy.HideActivityIndicator();
                if ((int)Owner.query.BV != 0)
                {
                    if (Owner.query.RV)
                    {
                        Proxy.Reset();
                    }
                }
            }

            public void RunSuccessAction()
            {
                Owner.RunSuccessAction(Scope, Callback);
            }

            public void HideActivityIndicator()
            {
                Proxy.HideActivityIndicator();
            }

            public void RunErrorAction()
            {
                Owner.RunErrorAction(Scope, Callback);
            }

            /// <summary>
            /// The cancel and abort paths queue this without checking the proxy first, so the null
            /// check is made here.
            /// </summary>
            public void HideActivityIndicatorIfShown()
            {
                if (Proxy != null)
                {
                    Proxy.HideActivityIndicator();
                }
            }
        }
    }
}
