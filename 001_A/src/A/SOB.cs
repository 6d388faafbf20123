/*
 * Renders a text template into a string (or a single raw value) by splitting it into literal text
 * and placeholder parts that are evaluated each time the template is rendered. On the first
 * render, EnsureParsed registers a default handler set keyed by placeholder prefix, unless
 * handlers were already registered through the GC overloads. Parse then runs a regex over the
 * template, queues each recognised placeholder, and splits on a marker string. This appends
 * literal parts and handler-built parts to the parts list in template order. GC(object) and AMB.MC
 * later evaluate those parts against the current DataObject, application, user, device, style or
 * script scope. Parsing happens once per instance under syncRoot, so later handler changes do not
 * affect an already parsed instance.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Pelvedor.DataModel;
using System.IO;

namespace A
{
    internal sealed class SOB : AMB
    {
        private const string PathSeparator = ".";
        private const string EmptyBraces = "{}";
        private const string SpacedBraces = "{ }";
        /// <summary>
        /// Reused render buffer. It is created on the first GC(object) call and cleared at the
        /// start of every call before the parts are appended.
        /// </summary>
        private System.Text.StringBuilder output;
        /// <summary>
        /// Set only after Parse returns, and never reset. Changing Template or handlers after the
        /// first render therefore does not rebuild the parts list.
        /// </summary>
        private bool parsed;
        private string template;
        private object dataObject;
        private Pelvedor.ApplicationItem applicationItem;
        /// <summary>
        /// Guards only the check-and-parse sequence in EnsureParsed, so two first renders cannot
        /// both build parts.
        /// </summary>
        private object syncRoot = new object();
        /// <summary>
        /// Ordered output parts built by Parse. Entries can be null when CreateStylePart or
        /// CreateFieldPart declines a key; AppendPart skips those entries.
        /// </summary>
        private System.Collections.Generic.List<SOB.IMB> parts = new System.Collections.Generic.List<SOB.IMB>();
        /// <summary>
        /// Maps a placeholder prefix (regex group 1) to the action that turns its argument (group
        /// 2) into parts. Keys compare case-insensitively, and the empty key is the literal-text
        /// handler in the default set.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Action<string>> handlers = new System.Collections.Generic.Dictionary<string, System.Action<string>>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// A null template becomes the empty string, so the Contains, LastIndexOf and Replace calls
        /// in EnsureParsed and Parse always have a string to work on.
        /// </summary>
        public SOB(string template = null){
            Template = template ?? string.Empty;
        }

        internal string Template {
            get {
                return template;
            }
            set {
                template = value;
            }
        }

        internal object DataObject {
            get {
                return dataObject;
            }
            set {
                dataObject = value;
            }
        }

        internal Pelvedor.ApplicationItem ApplicationItem {
            get {
                return applicationItem;
            }
            set {
                applicationItem = value;
            }
        }

        /// <summary>
        /// Removes handlers for chaining. With no keys every handler is cleared; otherwise only the
        /// given keys are removed, and unknown keys are ignored. RemoveHandler always returns true,
        /// so All, which stops at the first false, visits every key.
        /// </summary>
        internal SOB GC(params string[] keys){
            if ((object)handlers == null || handlers.Count < 1){
                return this;
            }
            if (keys == null || keys.Length < 1){
                handlers.Clear();
            }
            else{
                keys.All(new System.Func<string, bool>(RemoveHandler));
            }
            return this;
        }

        /// <summary>
        /// Registers a field handler under key, appending the KOZ.Z(136025) suffix unless key
        /// already ends with it. Dictionary.Add throws on a duplicate key, compared
        /// case-insensitively. The optional transform maps the placeholder argument to the field
        /// name before CreateFieldPart runs.
        /// </summary>
        internal SOB GC(string key, System.Func<string, string> transform = null){
            ILB.C(key);
            handlers.Add(key.EndsWith(KOZ.Z(136025)) ? key : key + KOZ.Z(136025), new System.Action<string>(new FieldHandler(transform, this).Handle));
            return this;
        }

        /// <summary>
        /// Registers the literal handler under the empty key. Once any handler is registered,
        /// EnsureParsed skips the whole default set, so callers must register every prefix they
        /// need.
        /// </summary>
        internal SOB GC(){
            handlers.Add(string.Empty, new System.Action<string>(AddLiteral));
            return this;
        }

        /// <summary>
        /// The same marker string that ReplaceMatch returns for each queued placeholder. Parse
        /// splits the rewritten template on it.
        /// </summary>
        private static readonly string[] PlaceholderMarker = new string[] {
            KOZ.Z(263340)
        };

        /// <summary>
        /// Resolves name on source. First it tries the property lookup from VXB.U and returns that
        /// property's value via Convert.ToString. Otherwise, if source is a string dictionary
        /// containing the key, it returns the entry, with a null entry becoming "". In every other
        /// case it returns null.
        /// </summary>
        private object GetMemberValue(object source, string name){
            System.Reflection.PropertyInfo property = VXB.U(source.GetType(), name);
            if ((System.Reflection.PropertyInfo)null == property){
                System.Collections.Generic.IDictionary<string, string> dictionary = source as System.Collections.Generic.IDictionary<string, string>;
                if ((object)dictionary != null){
                    if (dictionary.ContainsKey(name)){
                        return ((object)dictionary[name] ?? (object)string.Empty).ToString();
                    }
                }
                return null;
            }
            return System.Convert.ToString(property.GetValue(source, (object[])null));
        }

        /// <summary>
        /// Both the source and the selector run on every read of the part's G. The application item
        /// is therefore fetched when rendering, not captured at parse time.
        /// </summary>
        private SOB.IMB CreateApplicationItemPart(string name, System.Func<object> source){
            SOB.ValuePart<Pelvedor.ApplicationItem> part;
            SOB.ApplicationItemLookup lookup = new SOB.ApplicationItemLookup();
            lookup.Name = name;
            lookup.Source = source;
            lookup.Owner = this;
            part = new SOB.ValuePart<Pelvedor.ApplicationItem>();
            part.Source = new System.Func<Pelvedor.ApplicationItem>(lookup.GetItem);
            part.Selector = new System.Func<Pelvedor.ApplicationItem, object>(lookup.Select);
            return part;
        }

        /// <summary>
        /// Same wiring as CreateApplicationItemPart, but the value comes from the ApplicationInfo
        /// returned by source on each read.
        /// </summary>
        private SOB.IMB CreateApplicationPart(string name, System.Func<object> source){
            SOB.ValuePart<Pelvedor.ApplicationInfo> part;
            SOB.ApplicationLookup lookup = new SOB.ApplicationLookup();
            lookup.Name = name;
            lookup.Source = source;
            lookup.Owner = this;
            part = new SOB.ValuePart<Pelvedor.ApplicationInfo>();
            part.Source = new System.Func<Pelvedor.ApplicationInfo>(lookup.GetApplication);
            part.Selector = new System.Func<Pelvedor.ApplicationInfo, object>(lookup.Select);
            return part;
        }

        /// <summary>
        /// The source delegate is used directly as the part's Source, so DataObject is read fresh
        /// on each render.
        /// </summary>
        private SOB.IMB CreateObjectPart(string name, System.Func<object> source){
            SOB.ValuePart<object> part;
            SOB.ObjectLookup lookup = new SOB.ObjectLookup();
            lookup.Name = name;
            lookup.Owner = this;
            part = new SOB.ValuePart<object>();
            part.Source = source;
            part.Selector = new System.Func<object, object>(lookup.Select);
            return part;
        }

        /// <summary>
        /// No Source is set, so ValuePart passes null to the selector. LocationLookup ignores its
        /// argument and reads the current location itself.
        /// </summary>
        private SOB.IMB CreateLocationPart(string key){
			SOB.ValuePart<object> part;
			SOB.LocationLookup lookup = new SOB.LocationLookup();
			lookup.Key = key;
			part = new SOB.ValuePart<object>();
			part.Selector = lookup.Select;
			return part;
        }

        private SOB.IMB CreateUserPart(string key){
			SOB.ValuePart<object> part;
			SOB.UserLookup lookup = new SOB.UserLookup();
			lookup.Key = key;
			part = new SOB.ValuePart<object>();
			part.Selector = lookup.Select;
			return part;
        }

        private SOB.IMB CreateDevicePart(string key){
			SOB.ValuePart<object> part;
			SOB.DeviceLookup lookup = new SOB.DeviceLookup();
			lookup.Key = key;
			part = new SOB.ValuePart<object>();
			part.Selector = lookup.Select;
			return part;
        }

        /// <summary>
        /// Returns null, which AppendPart skips, for an empty key or a null owner.
        /// </summary>
        private SOB.IMB CreateStylePart(string key, SOB owner, bool useAlternate = false){
            SOB.StyleLookup lookup = new SOB.StyleLookup();
            lookup.UseAlternate = useAlternate;
            bool isEmpty = string.IsNullOrEmpty(key);
            if (isEmpty || owner == null){
                return null;
            }
            // A key without a dot gets the KOZ.Z(263128) prefix before it is split, so the
            // prefixed form is what Path holds.
            bool hasSeparator = key.Contains('.');
            if (!hasSeparator){
                string prefix = KOZ.Z(263128);
                string prefixed = string.Concat(prefix, key);
                key = prefixed;
            }
            // Unlike the other parts, the style is fixed at parse time. It is DataObject if that
            // is a Style, otherwise the ZM of ESB.OSB.W.WC, and the part is null when WC is null.
            object data = DataObject;
            lookup.Style = data as Pelvedor.Style;

			if (lookup.Style == null){
				Pelvedor.ApplicationItem current = ESB.OSB.W.WC;
				if (current == null){
					return null;
				}
				lookup.Style = ESB.OSB.W.WC.ZM;
			}
            char[] separators = new char[1];
            separators[0] = '.';
            lookup.Path = key.Split(separators);

			SOB.ValuePart<object> part = new SOB.ValuePart<object>();
			// The first character of the first path segment chooses the lookup. For example, "f…"
			// segments read SM.W[Path[1]], while any other segment reads the style's Q[Path[1]].
			if (lookup.Path[0][0] == 'f') {
				part.Selector = new System.Func<object, object>(lookup.SelectGlobalItem);
			}
			else {
				part.Selector = new System.Func<object, object>(lookup.SelectStyleItem);
			}
            return part;
        }

        /// <summary>
        /// Depth-first walk along the join chain. At each depth, VXB.arr yields the related items
        /// for joins[depth] and links[depth], and only items at depth == joins.Count contribute a
        /// value. With two joins, an item with 2 related items that each have 3 related items adds
        /// 6 values. With no joins, only the item's own value is added.
        /// </summary>
        private void CollectJoinedValues(System.Collections.Generic.List<string> values, Pelvedor.CMSListContent item, int depth, System.Collections.Generic.List<JRC> joins, System.Collections.Generic.List<IDB> links, string fieldName){
            if (depth < joins.Count){
                System.Collections.Generic.IEnumerable<Pelvedor.CMSListContent> related = VXB.arr(item, joins[depth], links[depth]);
                foreach (Pelvedor.CMSListContent relatedItem in related){
                    CollectJoinedValues(values, relatedItem, depth + 1, joins, links, fieldName);
                }
            }
            else{
                string value = PHB.amu(item.GetValue(fieldName));
                values.Add(value);
            }
        }

        /// <summary>
        /// Uses DataObject itself when it is a CMSListContent. If it is a script Scope, the method
        /// reads the ScreenProxy held in the KOZ.Z(102886) variable and takes its CurrentItem. In
        /// all other cases it returns null.
        /// </summary>
        private Pelvedor.CMSListContent GetCurrentItem(SOB owner){
            Pelvedor.CMSListContent item = owner.DataObject as Pelvedor.CMSListContent;
            if (item == null){
                Pelvedor.Scripting.Scope scope = owner.DataObject as Pelvedor.Scripting.Scope;
                if (scope != null){
                    Pelvedor.Scripting.ScreenProxy screen = scope.GetVariable(KOZ.Z(102886)).Value as Pelvedor.Scripting.ScreenProxy;
                    if (screen != null){
                        item = screen.CurrentItem;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// The current item found here is used only to choose the joined path and to find the field
        /// definition for formatting. The rendered value is read again through the lookup on every
        /// render.
        /// </summary>
        private SOB.IMB CreateFieldPart(string fieldName, SOB owner){
            SOB.FieldLookup lookup = new SOB.FieldLookup();
			lookup.FieldName = fieldName;
			lookup.Source = owner;
			lookup.Owner = this;
			
            // An empty field name or a missing owner yields a null part, which renders nothing.
            if (string.IsNullOrEmpty(lookup.FieldName) || lookup.Source == null){
                return null;
            }
            Pelvedor.CMSListContent item = GetCurrentItem(lookup.Source);
            // Names containing KOZ.Z(87252) take the join path, but only when a current item
            // already exists at parse time.
            if (lookup.FieldName.Contains(KOZ.Z(87252)) && item != null){
                SOB.JoinedFieldLookup joined = new SOB.JoinedFieldLookup();
				joined.Lookup = lookup;
                PCB list;
                // The CmsData collection is locked only for the G lookup itself.
                lock (ESB.MitaDex.ZB.CmsData){
                    list = ESB.MitaDex.ZB.CmsData.G(item.CMSListId);
                }
                // A list that cannot be found is logged through PJB.R and leaves no part for this
                // placeholder.
                if ((object)list == null){
                    PJB.R(KOZ.Z(263141), new object[0]);
                    return null;
                }
                // VXB.arq splits the name into the join chain, the final field name and the link
                // list. Those three outputs are stored on joined for GetValue to use when
                // rendering.
                bool resolved = VXB.arq(list, lookup.FieldName, out joined.Joins, out joined.FieldName, out joined.Links);
                if (resolved){
                    SRC field = null;
                    // Field definitions come from the last joined list, because the value is read
                    // from the item reached at the end of the chain.
                    PCB joinedList = joined.Joins.LastOrDefault().U;
                    // This checks and reads the last joined list's fields; the field is only used
                    // for formatting.
                    if ((object)((FCB<Pelvedor.CMSListContent>)joinedList).MC != null){
                        System.Collections.Generic.List<SRC> fields = ((FCB<Pelvedor.CMSListContent>)joinedList).MC;
                        field = fields.FirstOrDefault(new System.Func<SRC, bool>(joined.MatchesField));
                    }
                    System.Func<Pelvedor.CMSListContent> source = new System.Func<Pelvedor.CMSListContent>(lookup.GetItem);
                    System.Func<Pelvedor.CMSListContent, object> selector = new System.Func<Pelvedor.CMSListContent, object>(joined.GetValue);
                    SOB.IMB joinedPart = new SOB.FieldPart(field, source, selector);
                    return joinedPart;
                }
                // When the join cannot be resolved, the part renders the raw field name text.
                // NoItem supplies the null item that ReturnName ignores.
                SOB.ValuePart<Pelvedor.CMSListContent> fallback = new SOB.ValuePart<Pelvedor.CMSListContent>();
                fallback.Source = new System.Func<Pelvedor.CMSListContent>(NoItem);
                fallback.Selector = new System.Func<Pelvedor.CMSListContent, object>(lookup.ReturnName);
                return fallback;
            }
            // Plain field path. dataField stays null when there is no item, no ZB, no list, no
            // field list or no name match, and FieldPart then uses the unformatted value.
            SRC dataField = null;
            if (item != null){
                if (ESB.MitaDex.ZB != null){
                    PCB list;
                    lock (ESB.MitaDex.ZB.CmsData){
                        list = ESB.MitaDex.ZB.CmsData.G(item.CMSListId);
                    }
                    if ((object)list != null){
                        if ((object)((FCB<Pelvedor.CMSListContent>)list).MC != null){
                            System.Collections.Generic.List<SRC> fields = ((FCB<Pelvedor.CMSListContent>)list).MC;
                            dataField = fields.FirstOrDefault(new System.Func<SRC, bool>(lookup.MatchesField));
                        }
                    }
                }
            }
			System.Func<Pelvedor.CMSListContent> itemSource = new System.Func<Pelvedor.CMSListContent>(lookup.GetCurrentItem);
			System.Func<Pelvedor.CMSListContent, object> valueSelector = new System.Func<Pelvedor.CMSListContent, object>(lookup.GetFieldValue);
            SOB.IMB part = new SOB.FieldPart(dataField, itemSource, valueSelector);
            return part;
        }

        private SOB.IMB CreateLiteralPart(string text){
			SOB.ValuePart<Pelvedor.CMSListContent> part;
			SOB.LiteralValue literal = new SOB.LiteralValue();
			literal.Text = text;
			part = new SOB.ValuePart<Pelvedor.CMSListContent>();
			part.Selector = literal.Select;
			return part;
        }

        /// <summary>
        /// The expression is parsed once, in the ExpressionPart constructor. Its scope is read from
        /// DataObject on each evaluation.
        /// </summary>
        private SOB.IMB CreateExpressionPart(string expression){
            return new SOB.ExpressionPart(expression, GetExpressionScope);
        }

        private void EnsureParsed(){
            lock (syncRoot){
                if (parsed){
                    return;
                }
                // Defaults apply only when no handler was registered beforehand.
                if (handlers.Count < 1) {
                    // A template whose only '{' is its first character, and whose last
                    // KOZ.Z(263204) is also at index 0, gets only the single-field handler. Every
                    // other template gets the full prefix set.
                    if (Template.LastIndexOf('{') == 0 && Template.LastIndexOf(KOZ.Z(263204)) == 0) {
    					handlers.Add(KOZ.Z(263215), new System.Action<string>(HandleSingleField));
                    } else {
    					handlers.Add(string.Empty, new System.Action<string>(HandleLiteral));
    					handlers.Add(KOZ.Z(263226), new System.Action<string>(HandleApplication));
    					handlers.Add(KOZ.Z(263235), new System.Action<string>(HandleApplicationItem));
    					handlers.Add(KOZ.Z(263252), new System.Action<string>(HandleDataField));
    					handlers.Add(KOZ.Z(263215), new System.Action<string>(HandleItemField));
    					handlers.Add(KOZ.Z(263261), new System.Action<string>(HandleStyle));
    					handlers.Add(KOZ.Z(263274), new System.Action<string>(HandleStyleAlternate));
    					handlers.Add(KOZ.Z(263283), new System.Action<string>(HandleDataProperty));
    					handlers.Add(KOZ.Z(263298), new System.Action<string>(HandleObjectProperty));
    					handlers.Add(KOZ.Z(263305), new System.Action<string>(HandleLocation));
    					handlers.Add(KOZ.Z(263314), new System.Action<string>(HandleUser));
    					handlers.Add(KOZ.Z(263325), new System.Action<string>(HandleDevice));
                    }
                }
                // Parse runs inside the lock. parsed is set only after it returns, so concurrent
                // first renders wait for the finished parts list.
                Parse();
                parsed = true;
            }
        }

        /// <summary>
        /// Each queued placeholder is paired with the marker left in its place. N markers give N+1
        /// segments, and each segment adds its literal text and then consumes one queued
        /// placeholder.
        /// </summary>
        private void Parse(){
            SOB.TemplateParser parser = new SOB.TemplateParser(this, new System.Collections.Generic.Queue<string[]>());
            string source;
            // Marker text already present in the template is replaced first. Otherwise the split
            // would produce segments that have no queued placeholder.
            if (Template.Contains(KOZ.Z(263340))){
                source = Template.Replace(KOZ.Z(263340), KOZ.Z(263345));
            }
            else{
                source = Template;
            }
            // A template with one recognised placeholder between literals A and B becomes "A",
            // marker, "B". Segment "A" adds a literal and runs the placeholder's handler, and
            // segment "B" adds a literal with the queue already empty. Unrecognised matches are
            // returned unchanged, so they end up inside literal text.
            string replaced = System.Text.RegularExpressions.Regex.Replace(source, KOZ.Z(263352), new System.Text.RegularExpressions.MatchEvaluator(parser.ReplaceMatch));
            // ProcessSegment always returns true, so All processes every segment.
            replaced.Split(SOB.PlaceholderMarker, StringSplitOptions.None).All(new System.Func<string, bool>(parser.ProcessSegment));
        }

        /// <summary>
        /// Object-returning render. A null argument keeps the previous DataObject. With exactly one
        /// non-null part, its raw value is returned, for example a DateTime or an image, instead of
        /// text. Otherwise the parts are concatenated via GC(object).
        /// </summary>
        object AMB.MC(object data){
            DataObject = data ?? DataObject;
            this.EnsureParsed();
            if (parts.Count == 1){
				SOB.IMB single;
				if((single = parts[0]) != null){
					return single.G;
				}
            }
            return GC(data);
        }
		
        /// <summary>
        /// A null argument keeps the previous DataObject, so a template can be re-rendered against
        /// the same data. Each call returns a new string built from every part in order.
        /// </summary>
        public string GC(object data = null){
            DataObject = data ?? DataObject;
            EnsureParsed();
            output = output ?? new System.Text.StringBuilder();
            output.Clear();
            parts.ForEach(new System.Action<SOB.IMB>(this.AppendPart));
            return output.ToString();
        }

        /// <summary>
        /// Always returns true so that the All call in GC(params string[]) visits every key,
        /// including absent ones.
        /// </summary>
        private bool RemoveHandler(string key){
            if (handlers.ContainsKey(key)){
                handlers.Remove(key);
            }
            return true;
        }

        private void AddLiteral(string text){
            parts.Add(CreateLiteralPart(text));
        }

        /// <summary>
        /// Item source for the fallback part in CreateFieldPart, whose selector ignores the item.
        /// </summary>
        private static Pelvedor.CMSListContent NoItem(){
            return null;
        }

        private object GetExpressionScope(){
            return DataObject;
        }

        /// <summary>
        /// Registered under the same key as HandleItemField, but only for templates consisting of
        /// one placeholder.
        /// </summary>
        private void HandleSingleField(string key){
            parts.Add(CreateFieldPart(key, this));
        }

        private void HandleLiteral(string text){
            parts.Add(CreateLiteralPart(text));
        }

        private void HandleApplication(string key){
            parts.Add(CreateApplicationPart(key, GetApplication));
        }

        private void HandleApplicationItem(string key){
            parts.Add(CreateApplicationItemPart(key, this.GetApplicationItem));
        }

        private void HandleDataField(string key){
            parts.Add(CreateFieldPart(key, this));
        }

        private void HandleItemField(string key){
            parts.Add(CreateFieldPart(key, this));
        }

        private void HandleStyle(string key){
            parts.Add(CreateStylePart(key, this, false));
        }

        private void HandleStyleAlternate(string key){
            parts.Add(CreateStylePart(key, this, true));
        }

        private void HandleDataProperty(string key){
            parts.Add(CreateObjectPart(key, this.GetPropertySource));
        }

        private void HandleObjectProperty(string key){
            parts.Add(CreateObjectPart(key, this.GetMemberSource));
        }

        private void HandleLocation(string key){
            parts.Add(CreateLocationPart(key));
        }

        private void HandleUser(string key){
            parts.Add(CreateUserPart(key));
        }

        private void HandleDevice(string key){
            parts.Add(CreateDevicePart(key));
        }

        private static object GetApplication(){
            return ESB.OSB.W.LC;
        }

        /// <summary>
        /// Caches ESB.OSB.W.WC into ApplicationItem on first use when none was set. Later renders
        /// keep that item even if WC changes; the fetch is retried only while it is still null.
        /// </summary>
        private object GetApplicationItem(){
            if (ApplicationItem == null){
                ApplicationItem = ESB.OSB.W.WC;
            }
            return ApplicationItem;
        }

        private object GetPropertySource(){
            return DataObject;
        }

        private object GetMemberSource(){
            return DataObject;
        }

        /// <summary>
        /// Null parts are skipped. If a value is an IEnumerable&lt;object&gt;, only its first
        /// element is appended. Strings are IEnumerable&lt;char&gt;, not IEnumerable&lt;object&gt;,
        /// so they are appended whole.
        /// </summary>
        private void AppendPart(SOB.IMB part){
            if (part != null){
                output.Append(PHB.amu(part.G is System.Collections.Generic.IEnumerable<object> ? (part.G as System.Collections.Generic.IEnumerable<object>).FirstOrDefault() : part.G));
            }
        }
		
		private sealed class ExternalLookup {
			
            internal SRC CurrentDataField
            {
                get;
                set;
            }

            internal PCB ExternalCMSList
            {
                get;
                set;
            }

            internal SRC ExternalDataField
            {
                get;
                set;
            }

            internal SRC ExternalValueField
            {
                get;
                set;
            }

            internal SOB.ExternalLookup NextAction
            {
                get;
                set;
            }

            internal string Resolve(Pelvedor.CMSListContent item)
            {
                ILB.C(KOZ.Z(263588), item);
                string value = PHB.amu(VXB.U<Pelvedor.CMSListContent>(item, CurrentDataField));
                if (string.IsNullOrEmpty(value)){
                    return string.Empty;
                }
                if (!((FCB<Pelvedor.CMSListContent>)ExternalCMSList).MC)
					ExternalCMSList.MC();
                Pelvedor.CMSListContent match = ExternalCMSList.FirstOrDefault(new Func<Pelvedor.CMSListContent,
                bool>(candidate => (PHB.amu(VXB.U<Pelvedor.CMSListContent>(candidate, ExternalDataField)) ?? string.Empty).Equals(value)));
                if (match == null)
                {
                    PJB.FC(KOZ.Z(263615), new object[0]);
                    return string.Empty;
                }
                if (NextAction != null)
                {
                    return NextAction.Resolve(match);
                }
                return PHB.amu(VXB.U<Pelvedor.CMSListContent>(match, ExternalValueField));
			}
        }

        /// <summary>
        /// Handler object behind GC(key, transform). It adds a field part to the owner's parts list
        /// for the placeholder argument, passed through Transform when one was given.
        /// </summary>
        private sealed class FieldHandler {
			public SOB Owner;
			public System.Func<string,string> Transform;

			public FieldHandler(System.Func<string,string> transform, SOB owner){
				this.Transform = transform;
				this.Owner = owner;
			}
			
			public void Handle(string key){
				string name;
				if((object)Transform != null) {
					name = Transform.Invoke(key);
				} else {
					name = key;
				}
				
				this.Owner.parts.Add(this.Owner.CreateFieldPart(name, this.Owner));
			}
        }

        /// <summary>
        /// ReplaceMatch fills Pending during Regex.Replace, and ProcessSegment drains it
        /// afterwards. The queue's first-in, first-out order is what pairs each marker with its
        /// placeholder.
        /// </summary>
        private sealed class TemplateParser {
			public System.Collections.Generic.Queue<string[]> Pending;
			public SOB Owner;

			public TemplateParser(SOB owner, System.Collections.Generic.Queue<string[]> pending){
				this.Pending = pending;
				this.Owner = owner;
			}

            /// <summary>
            /// Groups[1] is the handler key and Groups[2] the argument. A key that has no handler
            /// and does not end with KOZ.Z(87252) leaves the match text in place, so it renders
            /// literally.
            /// </summary>
            public string ReplaceMatch(System.Text.RegularExpressions.Match match){
                if (match.Groups.Count < 2){
                    return match.Value;
                }
                string key = match.Groups[1].Value;
                if (!Owner.handlers.ContainsKey(key)){
                    if (!key.EndsWith(KOZ.Z(87252))){
                        return match.Value;
                    }
                }
                this.Pending.Enqueue(new string[] {
                    key,
                    match.Groups[2].Value
                });
                return KOZ.Z(263340);
            }

            /// <summary>
            /// Adds the segment's text as a literal unless it is empty, then consumes one queued
            /// placeholder if any remain. The final segment finds the queue empty.
            /// </summary>
            public bool ProcessSegment(string segment){
                if (!string.IsNullOrEmpty(segment)){
                    Owner.parts.Add(Owner.CreateLiteralPart(segment));
                }
                if (this.Pending.Count > 0){
                    string[] placeholder = this.Pending.Dequeue();
                    // A key ending with KOZ.Z(87252) that has no handler becomes a script
                    // expression made of the key and its argument joined back together. Registered
                    // keys go to their handler instead.
                    if (placeholder[0].EndsWith(KOZ.Z(87252))){
                        if (!Owner.handlers.ContainsKey(placeholder[0])){
                            Owner.parts.Add(Owner.CreateExpressionPart(placeholder[0] + placeholder[1]));
                            return true;
                        }
                    }
                    Owner.handlers[placeholder[0]](placeholder[1]);
                }
                return true;
            }
        }
		
        /// <summary>
        /// A renderable part. G computes its value at the moment it is read, so each render sees
        /// current data.
        /// </summary>
        internal interface IMB {
            object G{
                get;
            }
        }

        /// <summary>
        /// Parse errors from ScriptEngine.ParseExpression surface during template parsing.
        /// Evaluation errors are caught when rendering and returned as formatted text.
        /// </summary>
        private sealed class ExpressionPart : SOB.IMB {
            private string expressionText;
            private Pelvedor.Scripting.Expressions.Expression expression;
            private System.Func<object> scopeSource;

            public ExpressionPart(string expressionText, System.Func<object> scopeSource){
                this.expressionText = expressionText;
                this.scopeSource = scopeSource;
                this.expression = Pelvedor.Scripting.ScriptEngine.ParseExpression(expressionText);
            }

            public object G{
                get {
                    // A fresh capture per read keeps a previous result from being returned for
                    // this evaluation.
                    SOB.ExpressionPart.ResultCapture capture = new SOB.ExpressionPart.ResultCapture();
                    
                    // Falls back to the global ZB.ScriptScope when DataObject is not a Scope.
                    Pelvedor.Scripting.Scope scope = scopeSource.Invoke() as Pelvedor.Scripting.Scope;
                    if (scope == null){
                        scope = ESB.MitaDex.ZB.ScriptScope;
                    }
                    // The result arrives only through the EvaluationCompleted event, so G returns
                    // null if Evaluate completes without raising it.
                    capture.Result = null;
                    EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs> handler = capture.OnEvaluated;
                    expression.EvaluationCompleted += handler;
                    try{
                        expression.Evaluate(scope);
                    }
                    catch (Pelvedor.Scripting.ScriptExecuteException exc){
                        PJB.CC(KOZ.Z(263415), new object[] {
                            this.expressionText,
                            exc.Message
                        });
                        return string.Format(KOZ.Z(263462), this.expressionText, exc.Message);
                    }
                    catch (Exception exc){
                        PJB.CC(KOZ.Z(263415), new object[] {
                            this.expressionText,
                            exc
                        });
                        return string.Format(KOZ.Z(263537), this.expressionText);
                    }
                    expression.EvaluationCompleted -= handler;
                    return capture.Result;
                }
            }

            private sealed class ResultCapture {
                public object Result;

                public void OnEvaluated(object sender, Pelvedor.Scripting.Internals.ResultEventArgs args){
                    this.Result = args.Result;
                }
            }
        }

        /// <summary>
        /// Source is optional; when it is null, Selector receives default(T), which is null for the
        /// reference types used here. Selector must always be set.
        /// </summary>
        private sealed class ValuePart<T> : SOB.IMB {
            public System.Func<T> Source;
            public System.Func<T, object> Selector;

            private object Evaluate()
			{
				var value = default(T);
				if(Source != null)
					value = Source();
				return Selector(value);
			}
			
			public object G{
                get {
                    return Evaluate();
                }
            }
        }

        /// <summary>
        /// When field is non-null and its RY flag is set, the selector's result is passed through
        /// field.FM before rendering. Otherwise the selector's result is rendered as is. Source
        /// must be set, because G calls it directly.
        /// </summary>
        private sealed class FieldPart : SOB.IMB {
            
            public System.Func<Pelvedor.CMSListContent> Source;
            public System.Func<Pelvedor.CMSListContent, object> Selector;

            public FieldPart(SRC field, System.Func<Pelvedor.CMSListContent> source, System.Func<Pelvedor.CMSListContent, object> selector){
				if ((field != null) && field.RY)
				{
					Selector = delegate(Pelvedor.CMSListContent obj)
					{
						return field.FM(selector(obj));
					};
				}
				else
				{
					Selector = selector;
				}
				
                Source = source;
            }

            public object G{
                get {
                    return Selector(Source());
                }
            }
        }

        private sealed class ApplicationItemLookup {
            public SOB Owner;
            public string Name;
            public System.Func<object> Source;

            public Pelvedor.ApplicationItem GetItem(){
                return Source() as Pelvedor.ApplicationItem;
            }

            /// <summary>
            /// Custom property names are checked first, case-insensitively. Anything else falls
            /// back to the item's property or dictionary entry via GetMemberValue.
            /// </summary>
            public object Select(Pelvedor.ApplicationItem item){
                if (item == null){
                    return null;
                }
                if (item.CustomProperties.AllKeys.Contains(Name, StringComparer.OrdinalIgnoreCase)){
                    return item[Name];
                }
                return this.Owner.GetMemberValue(item, Name);
            }
        }

        private sealed class ApplicationLookup {
            public SOB Owner;
            public string Name;
            public System.Func<object> Source;

            public Pelvedor.ApplicationInfo GetApplication(){
                return Source() as Pelvedor.ApplicationInfo;
            }

            /// <summary>
            /// The KOZ.Z(494821) name returns the widget image, and the widget's custom properties
            /// come next. A null widget or an unmatched name falls through to the ApplicationInfo's
            /// own members.
            /// </summary>
            public object Select(Pelvedor.ApplicationInfo application){
                if (application == null){
                    return null;
                }
                Pelvedor.ApplicationItem widget = application.ApplicationWidget;
                if (widget != null){
                    if (string.Equals(Name, KOZ.Z(494821), StringComparison.OrdinalIgnoreCase)){
                        return widget.Image;
                    }
                    if (widget.CustomProperties.AllKeys.Contains(Name, StringComparer.OrdinalIgnoreCase)){
                        return widget[Name];
                    }
                }
                return this.Owner.GetMemberValue(application, Name);
            }
        }

        private sealed class ObjectLookup {
            public SOB Owner;
            public string Name;

            /// <summary>
            /// Null sources yield null; other sources go through GetMemberValue, which also returns
            /// null for unknown names.
            /// </summary>
            public object Select(object source){
                if (source == null){
                    return null;
                }
                return this.Owner.GetMemberValue(source, Name);
            }
        }

        private sealed class LocationLookup {
			public string Key;
			
            /// <summary>
            /// Two alternative keys each map to latitude and to longitude, compared
            /// case-insensitively. Any other key yields "", and source is never used.
            /// </summary>
            public object Select(object source){
                if (string.Equals(this.Key, KOZ.Z(84149), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(this.Key, KOZ.Z(84132), StringComparison.OrdinalIgnoreCase)){
                    return ESB.OSB.W.MyLocation.Latitude;
                }
                if (string.Equals(this.Key, KOZ.Z(84175), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(this.Key, KOZ.Z(84156), StringComparison.OrdinalIgnoreCase)){
                    return ESB.OSB.W.MyLocation.Longitude;
                }
                return string.Empty;
            }
        }

        private sealed class UserLookup {
            public string Key;

            /// <summary>
            /// With no current user every key yields "". An email equal to KOZ.Z(230658) is
            /// returned as null.
            /// </summary>
            public object Select(object source){
                Pelvedor.DataModel.ApplicationUser user = ESB.OSB.W.LC.ApplicationUserInstance;
                if (user != null){
                    if (string.Equals(this.Key, KOZ.Z(83445), StringComparison.OrdinalIgnoreCase)){
                        if (user.EmailAddress == KOZ.Z(230658)){
                            return null;
                        }
                        return user.EmailAddress;
                    }
                    if (string.Equals(this.Key, KOZ.Z(85645), StringComparison.OrdinalIgnoreCase)){
                        return user.FullName;
                    }
                    if (string.Equals(this.Key, KOZ.Z(106637), StringComparison.OrdinalIgnoreCase)){
                        // The identifier is the FWB.C hash of the user's AccountId and the
                        // application Id, as text, so it depends on both.
                        int hash = FWB.C(new int[] {
                            ZDB.C(user.AccountId),
                            ZDB.C(ESB.OSB.W.LC.Id)
                        });
                        return hash.ToString();
                    }
                    if (string.Equals(this.Key, KOZ.Z(542400), StringComparison.OrdinalIgnoreCase)){
                        return user.Level.ToString();
                    }
                    if (string.Equals(this.Key, KOZ.Z(83530), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(this.Key, KOZ.Z(83553), StringComparison.OrdinalIgnoreCase)){
                        return user.PhoneNumber;
                    }
                    if (string.Equals(this.Key, KOZ.Z(592024), StringComparison.OrdinalIgnoreCase)){
                        return user.AgeGroup;
                    }
                    if (string.Equals(this.Key, KOZ.Z(221198), StringComparison.OrdinalIgnoreCase)){
                        return user.Gender;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Device values are read from JJB, UGB and the clock. The argument is ignored.
        /// </summary>
        private sealed class DeviceLookup {
			public string Key;
			
            public object Select(object source){
                if (string.Equals(this.Key, KOZ.Z(245627), StringComparison.OrdinalIgnoreCase)){
                    return JJB.PlatformOS;
                }
                if (string.Equals(this.Key, KOZ.Z(242487), StringComparison.OrdinalIgnoreCase)){
                    return JJB.PlatformName;
                }
                if (string.Equals(this.Key, KOZ.Z(542462), StringComparison.OrdinalIgnoreCase)){
                    return JJB.Model;
                }
                // This key hashes the user's Id, not AccountId as UserLookup does. With no user it
                // matches none of the later keys and ends at "".
                if (string.Equals(this.Key, KOZ.Z(106637), StringComparison.OrdinalIgnoreCase)){
                    Pelvedor.DataModel.ApplicationUser user = ESB.OSB.W.LC.ApplicationUserInstance;
                    if (user != null){
                        int hash = FWB.C(new int[] {ZDB.C(user.Id),ZDB.C(ESB.OSB.W.LC.Id)});
                        return hash.ToString();
                    }
                }
                if (string.Equals(this.Key, KOZ.Z(594925), StringComparison.OrdinalIgnoreCase)){
                    // Returns a DateTime, not text. Through AMB.MC a single-part template passes
                    // it out unconverted.
                    return DateTime.Now;
                }
                if (string.Equals(this.Key, KOZ.Z(242716), StringComparison.OrdinalIgnoreCase)){
                    string value = JJB.QC(KOZ.Z(242716), string.Empty);
                    return value;
                }
                if (string.Equals(this.Key, KOZ.Z(242661), StringComparison.OrdinalIgnoreCase)){
                    return UGB.Y;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Style and Path are fixed when the part is built. Both selectors read Path[1], so Path
        /// needs at least two segments.
        /// </summary>
        private sealed class StyleLookup {
			public Pelvedor.Style Style;
			public string[] Path;
			public bool UseAlternate;

			public object SelectStyleItem(object source) {
                return YHC.Y(this.Style.Q[Path[1]], true, UseAlternate);
            }

            public object SelectGlobalItem(object source) {
                return SM.W[Path[1]];
            }
        }

        /// <summary>
        /// GetItem and GetCurrentItem both resolve the current item from Source's DataObject on
        /// each call, so field parts follow DataObject changes between renders.
        /// </summary>
        private sealed class FieldLookup {
            public SOB Owner;
            public string FieldName;
            public SOB Source;

            public Pelvedor.CMSListContent GetItem(){
                return this.Owner.GetCurrentItem(Source);
            }

            public object ReturnName(Pelvedor.CMSListContent item){
                return FieldName;
            }

            public bool MatchesField(SRC field){
                return string.Equals(field.Name, FieldName, StringComparison.OrdinalIgnoreCase);
            }

            public Pelvedor.CMSListContent GetCurrentItem(){
                return this.Owner.GetCurrentItem(Source);
            }

            /// <summary>
            /// A missing current item renders as "" instead of null.
            /// </summary>
            public object GetFieldValue(Pelvedor.CMSListContent item){
                if (item != null){
                    return item.GetValue(FieldName);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Holds the outputs of VXB.arq. Joins and Links are parallel lists, and FieldName is the
        /// field read at the end of the chain.
        /// </summary>
        private sealed class JoinedFieldLookup {
			public SOB.FieldLookup Lookup;
			public System.Collections.Generic.List<JRC> Joins;
			public System.Collections.Generic.List<IDB> Links;
			public string FieldName;

            public bool MatchesField(SRC field){
                return string.Equals(field.Name, FieldName, StringComparison.OrdinalIgnoreCase);
            }

            public object GetValue(Pelvedor.CMSListContent item){
                if (item == null){
                    return null;
                }
                // The length check avoids Substring(0, -1). For "", LastIndexOf returns -1, which
                // equals Length - 1.
                if (FieldName.Length > 0){
                    // A trailing '+' collects values from every join branch. For example, "Tags+"
                    // reads "Tags" on all reached items, sorts the values with the default string
                    // comparer, and joins them with KOZ.Z(97582), so ["b","a"] becomes "a",
                    // separator, "b".
                    if (FieldName.LastIndexOf('+') == (FieldName.Length - 1)){
                        string name = FieldName.Substring(0, FieldName.Length - 1);
                        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
                        this.Lookup.Owner.CollectJoinedValues(values, item, 0, Joins, Links, name);
                        System.Text.StringBuilder builder = new System.Text.StringBuilder();
                        foreach (string value in values.OrderBy(new System.Func<string, string>(Identity))){
                            if (builder.Length != 0){
                                builder.Append(KOZ.Z(97582));
                            }
                            builder.Append(value);
                        }
                        return builder.ToString();
                    }
                }
                // Follows a single chain via VXB.U. If a step finds no related item, the item
                // reached so far is read using Lookup.FieldName, the unresolved original name.
                for (int index = 0; index < Joins.Count; index++){
                    Pelvedor.CMSListContent previous = item;
                    item = VXB.U(item, Joins[index], Links[index]);
                    if (item == null){
                        return previous.GetValue(this.Lookup.FieldName);
                    }
                }
                return item.GetValue(FieldName);
            }

            /// <summary>
            /// Key selector for OrderBy, sorting the collected values by their own text.
            /// </summary>
            private static string Identity(string value){
                return value;
            }
        }

        /// <summary>
        /// Literal text for a literal part. The item passed to Select is ignored, so the same Text
        /// is returned on every render.
        /// </summary>
        private sealed class LiteralValue {
            public string Text;

            public object Select(Pelvedor.CMSListContent item){
                return this.Text;
            }
        }
    }
}
