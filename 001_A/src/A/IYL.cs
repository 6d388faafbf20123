/*
 * Builds a string, or one raw value, from a template by turning each placeholder into an
 * IValueSource and reading all sources in order. On the first PL or JL call, EnsureParsed
 * registers the default handlers, but only if none were added through the JL overloads. Parse then
 * runs the template through a regex, queues each recognised placeholder, splits the result at a
 * marker, and adds a literal source for each text part followed by the source built by the
 * matching handler. The sources list is built once; later calls only re-read each source, so
 * values follow the current DataObject, application, user and device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using System.Text.RegularExpressions;

namespace A {
    internal sealed class IYL: DNN {
        /// <summary>
        /// Each Value read evaluates an expression that was parsed once, at template parse time. It
        /// runs against the Scope from getScope, or UBL.MitaDex.QN.ScriptScope when that callback
        /// does not return a Scope, and yields what the EvaluationCompleted event reported.
        /// </summary>
        private sealed class ExpressionSource: IValueSource {
            private String expressionText;
            private Pelvedor.Scripting.Expressions.Expression expression;
            private Func<Object> getScope;
            public ExpressionSource(String expressionText, Func<Object> getScope) {
                this.expressionText = expressionText;
                this.getScope = getScope;
                this.expression = Pelvedor.Scripting.ScriptEngine.ParseExpression(expressionText);
            }
            public Object Value {
                get {
                    // The result arrives through the EvaluationCompleted event rather than as a
                    // return value of Evaluate, so a fresh capture object collects it; if the
                    // event is not raised, the value stays null.
                    ResultCapture capture = new ResultCapture();
                    Scope obj = (this.getScope() as Scope);
                    if(obj == null) {
                        obj = UBL.MitaDex.QN.ScriptScope;
                    }
                    Scope scope = obj;
                    capture.Result = null;
                    EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs> en = new EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs>(capture.OnCompleted);
                    // A new handler is attached for each read and removed after a normal
                    // evaluation, so a later read does not write into this read's capture object.
                    this.expression.EvaluationCompleted += en;
                    try {
                        this.expression.Evaluate(scope);
                    }
                    catch(ScriptExecuteException ee)    {
                        YK.V(OJK.N(565394), this.expressionText, ee.Message);
                        return string.Format(OJK.N(565441), this.expressionText, ee.Message);
                    }
                    catch(Exception ex) {
                        YK.V(OJK.N(565394), this.expressionText, ex);
                        return string.Format(OJK.N(565516), this.expressionText);
                    }
                    this.expression.EvaluationCompleted -= en;
                    return capture.Result;
                }
            }
            private sealed class ResultCapture {
                public Object Result;
                public ResultCapture() {
                }
                internal void OnCompleted(Object sender, Pelvedor.Scripting.Internals.ResultEventArgs args) {
                    this.Result = args.Result;
                }
            }
        }

        /// <summary>
        /// Pairs an optional item getter with a value function; each read calls both, so the value
        /// reflects the item at that moment.
        /// </summary>
        private sealed class DelegateSource<TItem>: IValueSource {
            public Func<TItem> GetItem;
            public Func<TItem, Object> GetValue;
            public DelegateSource() {
            }
            /// <summary>
            /// When GetItem is null, default(TItem) is passed instead. The location, user, device,
            /// style and literal resolvers are built without a getter and ignore their argument.
            /// GetValue has no null check and must be set.
            /// </summary>
            protected Object Resolve() {
                Func<TItem, Object> b = this.GetValue;
                TItem item;
                item = default(TItem);
                if(this.GetItem == null) {
                }
                else {
                    item = this.GetItem();
                }
                return b(item);
            }

            public Object Value {
                get {
                    return this.Resolve();
                }
            }
        }

        /// <summary>
        /// Reads one list field from an item fetched on every read. When the field definition's CT
        /// flag is set, it passes the raw value through that definition's DisplayFunction.
        /// </summary>
        private sealed class FieldSource: IValueSource {
            public Func<Pelvedor.CMSListContent> GetItem;
            public Func<Pelvedor.CMSListContent, Object> GetValue;
            /// <summary>
            /// The field may be null when no definition was found; in that case, or when CT is
            /// false, the raw getter is used unchanged. The choice is made once here, so a source
            /// already built does not switch later.
            /// </summary>
            public FieldSource(Pelvedor.DataModel.AMDataField field, Func<Pelvedor.CMSListContent> getItem, Func<Pelvedor.CMSListContent, Object> getValue) {
                FieldConverter capture = new FieldConverter();
                capture.Field = field;
                capture.GetValue = getValue;
                if(capture.Field != null) {
                    if(capture.Field.CT) {
                        this.GetValue = new Func<Pelvedor.CMSListContent, Object>(capture.ConvertValue);
                    }
                    else {
                        this.GetValue = capture.GetValue;
                    }
                }
                else {
                    this.GetValue = capture.GetValue;
                }
                this.GetItem = getItem;
            }

            public Object Value {
                get {
                    // GetItem runs on every read, so the value follows whatever item the
                    // template's DataObject resolves to now.
                    return this.GetValue(this.GetItem());
                }
            }
            private sealed class FieldConverter {
                public Pelvedor.DataModel.AMDataField Field;
                public Func<Pelvedor.CMSListContent, Object> GetValue;
                public FieldConverter() {
                }
                /// <summary>
                /// Field is non-null here, because the constructor installs this converter only
                /// after checking it.
                /// </summary>
                internal Object ConvertValue(Pelvedor.CMSListContent item) {
                    return this.Field.DisplayFunction(this.GetValue(item));
                }
            }
        }
        /// <summary>
        /// Resolves a value through a chain of lists: a value read from one item is matched against
        /// a field of another list, and the matched entry either supplies ExternalValueField or
        /// hands over to NextAction.
        /// </summary>
        private sealed class ExternalLookup {
            private Pelvedor.DataModel.AMDataField currentDataField;
            private LJL externalCMSList;
            private Pelvedor.DataModel.AMDataField externalDataField;
            private Pelvedor.DataModel.AMDataField externalValueField;
            private ExternalLookup nextAction;
            public ExternalLookup() {
            }
            internal Pelvedor.DataModel.AMDataField CurrentDataField {
                get {
                    return this.currentDataField;
                }
                set {
                    this.currentDataField = value;
                }
            }
            internal LJL ExternalCMSList {
                get {
                    return this.externalCMSList;
                }
                set {
                    this.externalCMSList = value;
                }
            }
            internal Pelvedor.DataModel.AMDataField ExternalDataField {
                get {
                    return this.externalDataField;
                }
                set {
                    this.externalDataField = value;
                }
            }
            internal Pelvedor.DataModel.AMDataField ExternalValueField {
                get {
                    return this.externalValueField;
                }
                set {
                    this.externalValueField = value;
                }
            }
            internal ExternalLookup NextAction {
                get {
                    return this.nextAction;
                }
                set {
                    this.nextAction = value;
                }
            }
            /// <summary>
            /// Example: if CurrentDataField on item yields "7", the first ExternalCMSList entry
            /// whose ExternalDataField yields "7" is taken. Without NextAction, its
            /// ExternalValueField is returned; otherwise NextAction.Resolve starts from that entry.
            /// An empty source value or no match yields string.Empty.
            /// </summary>
            internal String Resolve(Pelvedor.CMSListContent item) {
                LookupMatcher capture = new LookupMatcher();
                capture.Owner = this;
                PEL.Q(OJK.N(565567), item);
                capture.Value = BN.aeo(QWL.Y(item, this.CurrentDataField));
                if(string.IsNullOrEmpty(capture.Value)) {
                    return string.Empty;
                }
                // When the KJL view of the external list reports PL as false, LJL.PL() is called
                // before searching; its return value is not used.
                if(!((KJL<Pelvedor.CMSListContent>)this.ExternalCMSList).PL) {
                    LJL loaded = this.ExternalCMSList.PL();
                }
                Pelvedor.CMSListContent cl = System.Linq.Enumerable.FirstOrDefault(this.ExternalCMSList, new Func<Pelvedor.CMSListContent, Boolean>(capture.Matches));
                if(cl == null) {
                    // A missing match is passed to YK.H and then treated like an empty source
                    // value.
                    YK.H(OJK.N(565594));
                    return string.Empty;
                }
                if(this.NextAction != null) {
                    return this.NextAction.Resolve(cl);
                }
                return BN.aeo(QWL.Y(cl, this.ExternalValueField));
            }

            private sealed class LookupMatcher {
                public ExternalLookup Owner;
                public String Value;
                public LookupMatcher() {
                }
                /// <summary>
                /// String.Equals compares ordinally and case-sensitively. A null field value
                /// becomes empty, and that cannot match, because Resolve returns early when Value
                /// is empty.
                /// </summary>
                internal Boolean Matches(Pelvedor.CMSListContent item) {
                    String obj = BN.aeo(QWL.Y(item, this.Owner.ExternalDataField));
                    if(obj == null) {
                        obj = string.Empty;
                    }
                    return obj.Equals(this.Value);
                }
            }
        }

        /// <summary>
        /// Handler registered by JL(key, transform): the placeholder's text is optionally
        /// transformed and then added as a field source read from the owner's current item.
        /// </summary>
        private sealed class CustomHandler {
            public IYL Owner;
            public Func<String, String> Transform;
            public CustomHandler() {
            }
            /// <summary>
            /// CreateFieldSource returns null for empty text; such a null is still added to sources
            /// and skipped when the output is built.
            /// </summary>
            internal void Add(String value) {
                (this.Owner.sources).Add(this.Owner.CreateFieldSource((this.Transform == null)? value : this.Transform(value), this.Owner));
            }
        }

        /// <summary>
        /// Reads a named value from the GPL widget returned by GetSource. A custom property key
        /// matched case-insensitively wins; otherwise GetPropertyValue looks up a property of that
        /// name.
        /// </summary>
        private sealed class WidgetResolver {
            public Func<Object> GetSource;
            public String Name;
            public IYL Owner;
            public WidgetResolver() {
            }
            internal GPL GetWidget() {
                return (this.GetSource() as GPL);
            }
            /// <summary>
            /// A null widget, for example when the GetSource callback returns something that is not
            /// a GPL, yields null.
            /// </summary>
            internal Object GetValue(GPL widget) {
                if(widget == null)
                    return null;
                if((System.Linq.Enumerable.Contains(widget.CustomProperties.AllKeys, this.Name, StringComparer.OrdinalIgnoreCase)))
                    return widget[this.Name];
                return this.Owner.GetPropertyValue(widget, this.Name);
            }
        }

        /// <summary>
        /// Reads a named value from the ApplicationInfo returned by GetSource, checking its
        /// ApplicationWidget first and falling back to a property on the application itself.
        /// </summary>
        private sealed class ApplicationResolver {
            public Func<Object> GetSource;
            public String Name;
            public IYL Owner;
            public ApplicationResolver() {
            }
            internal Pelvedor.ApplicationInfo GetApplication() {
                return (this.GetSource() as Pelvedor.ApplicationInfo);
            }
            /// <summary>
            /// The checks run in this order: the image name, then a widget custom property, then
            /// the id name, then a property lookup on the application. When ApplicationWidget is
            /// null, none of the first three run, so even the image and id names fall through to
            /// GetPropertyValue.
            /// </summary>
            internal Object GetValue(Pelvedor.ApplicationInfo application) {
                if(application == null)
                    return null;
                GPL fx = application.ApplicationWidget;
                if(fx != null) {
                    if(string.Equals(this.Name, OJK.N(125485), StringComparison.InvariantCultureIgnoreCase)) {
                        return fx.Image;
                    }
                    if((System.Linq.Enumerable.Contains(fx.CustomProperties.AllKeys, this.Name, StringComparer.OrdinalIgnoreCase))) {
                        return fx[this.Name];
                    }
                    // A custom property key equal to the id name is found first and shadows the
                    // application Id.
                    if(string.Equals(this.Name, OJK.N(12341), StringComparison.InvariantCultureIgnoreCase))
                        return application.Id.ToString();
                }
                return this.Owner.GetPropertyValue(application, this.Name);
            }
        }

        /// <summary>
        /// Reads a property of the given name from whatever object the source's getter returns at
        /// read time, with null in giving null out.
        /// </summary>
        private sealed class PropertyResolver {
            public IYL Owner;
            public String Name;
            public PropertyResolver() {
            }
            internal Object GetValue(Object item) {
                if(item == null)
                    return null;
                return this.Owner.GetPropertyValue(item, this.Name);
            }
        }

        /// <summary>
        /// Ignores its item and answers only two pairs of accepted names, one pair for latitude and
        /// one for longitude; any other name yields string.Empty.
        /// </summary>
        private sealed class LocationResolver {
            public String Name;
            public LocationResolver() {
            }
            internal Object GetValue(Object item) {
                if(string.Equals(this.Name, OJK.N(16545), StringComparison.InvariantCultureIgnoreCase) || string.Equals(this.Name, OJK.N(16528), StringComparison.InvariantCultureIgnoreCase)) {
                    return Pelvedor.AppData.Services.IUserLocationService.MyLocation.Latitude;
                }
                if(string.Equals(this.Name, OJK.N(16571), StringComparison.InvariantCultureIgnoreCase) || string.Equals(this.Name, OJK.N(16552), StringComparison.InvariantCultureIgnoreCase)) {
                    return Pelvedor.AppData.Services.IUserLocationService.MyLocation.Longitude;
                }
                return string.Empty;
            }
        }

        private sealed class UserResolver {
            public String Name;
            public UserResolver() {
            }
            /// <summary>
            /// Without a current application user, every name yields string.Empty. Names are
            /// matched case-insensitively, and the first matching branch wins.
            /// </summary>
            internal Object GetValue(Object item) {
                ApplicationUser zk = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
                if(zk != null) {
                    if(string.Equals(this.Name, OJK.N(15841), StringComparison.InvariantCultureIgnoreCase)) {
                        // An email address equal to this constant is reported as null instead of
                        // the address, and AppendValue then receives null.
                        if(zk.EmailAddress == OJK.N(199254)) {
                            return null;
                        }
                        return zk.EmailAddress;
                    }
                    if(string.Equals(this.Name, OJK.N(18023), StringComparison.InvariantCultureIgnoreCase)) {
                        return zk.FullName;
                    }
                    if(string.Equals(this.Name, OJK.N(12341), StringComparison.InvariantCultureIgnoreCase)) {
                        // The id is not a stored field: AccountId and the current application Id
                        // are each passed through WSL.Q, combined by XEL.Q, and then turned into
                        // text.
                        return XEL.Q((WSL.Q(zk.AccountId)), WSL.Q(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Id)).ToString();
                    }
                    if(string.Equals(this.Name, OJK.N(157554), StringComparison.InvariantCultureIgnoreCase)) {
                        return zk.Level.ToString();
                    }
                    if((string.Equals(this.Name, OJK.N(15926), StringComparison.InvariantCultureIgnoreCase)) || (string.Equals(this.Name, OJK.N(15949), StringComparison.InvariantCultureIgnoreCase))) {
                        return zk.PhoneNumber;
                    }
                }
                return string.Empty;
            }
        }

        private sealed class DeviceResolver {
            public String Name;
            public DeviceResolver() {
            }
            /// <summary>
            /// Ignores its item and answers platform, model, id, time and two further names. Names
            /// are compared case-insensitively, and anything unmatched yields string.Empty.
            /// </summary>
            internal Object GetValue(Object item) {
                if(string.Equals(this.Name, OJK.N(97192), StringComparison.InvariantCultureIgnoreCase)) {
                    return MOL.PlatformOS;
                }
                if(string.Equals(this.Name, OJK.N(94699), StringComparison.InvariantCultureIgnoreCase)) {
                    return MOL.PlatformName;
                }
                if(string.Equals(this.Name, OJK.N(157616), StringComparison.InvariantCultureIgnoreCase)) {
                    return MOL.Model;
                }
                if(string.Equals(this.Name, OJK.N(12341), StringComparison.InvariantCultureIgnoreCase)) {
                    // With no current user, the id branch returns nothing and control moves on to
                    // the remaining name checks.
                    ApplicationUser zk = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
                    if(zk != null) {
                        // Unlike UserResolver, this combines the user's Id, not AccountId, with
                        // the application Id.
                        return XEL.Q((WSL.Q(zk.Id)), WSL.Q(Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Id)).ToString();
                    }
                }
                if(string.Equals(this.Name, OJK.N(565655), StringComparison.InvariantCultureIgnoreCase)) {
                    // The value is a DateTime, not text. In the single-source PL path it is
                    // returned as is; only JL's AppendValue turns it into a string.
                    return DateTime.Now;
                }
                if(string.Equals(this.Name, OJK.N(60002), StringComparison.InvariantCultureIgnoreCase)) {
                    return MOL.YL(OJK.N(60002), string.Empty);
                }
                if(string.Equals(this.Name, OJK.N(94889), StringComparison.InvariantCultureIgnoreCase)) {
                    return AK.J;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Holds the style chosen by CreateStyleSource and the '.'-split name; Parts[1] is the key
        /// looked up, and it must exist, which the dot check in CreateStyleSource arranges.
        /// </summary>
        private sealed class StyleResolver {
            public Pelvedor.Style Style;
            public String[] Parts;
            public Boolean Alternate;
            public StyleResolver() {
            }
            internal Object GetColorValue(Object item) {
                // Alternate is passed to UG.N as its third argument; only the alternate-style
                // handler sets it to true.
                return UG.N(this.Style.C[this.Parts[1]], true, this.Alternate);
            }
            internal Object GetFontValue(Object item) {
                return Pelvedor.Theme.Fonts[this.Parts[1]];
            }
        }
        /// <summary>
        /// Carries the field name and the template whose DataObject supplies the item, so plain and
        /// path field sources can fetch the current item lazily.
        /// </summary>
        private sealed class FieldResolver {
            public IYL Owner;
            public IYL Template;
            public String FieldName;
            public FieldResolver() {
            }
            internal Pelvedor.CMSListContent GetItem() {
                return this.Owner.GetCurrentItem(this.Template);
            }
            /// <summary>
            /// Returns the name text itself; this is the value shown when a name containing
            /// OJK.N(2643) could not be split into a relation path.
            /// </summary>
            internal Object GetFieldName(Pelvedor.CMSListContent item) {
                return this.FieldName;
            }
            internal Boolean Matches(Pelvedor.DataModel.AMDataField field) {
                return string.Equals(field.Name, this.FieldName, StringComparison.InvariantCultureIgnoreCase);
            }
            internal Pelvedor.CMSListContent GetCurrentItem() {
                return this.Owner.GetCurrentItem(this.Template);
            }
            /// <summary>
            /// A missing item yields string.Empty rather than null.
            /// </summary>
            internal Object GetFieldValue(Pelvedor.CMSListContent item) {
                if(item != null)
                    return item.GetValue(this.FieldName);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads a field at the end of a relation path. Relations and Filters are parallel lists,
        /// used together at the same index, so they must have equal counts.
        /// </summary>
        private sealed class PathResolver {
            public String FieldName;
            public List<DFN> Relations;
            public List<XDL> Filters;
            public FieldResolver Owner;
            public PathResolver() {
            }
            internal Boolean Matches(Pelvedor.DataModel.AMDataField field) {
                return string.Equals(field.Name, this.FieldName, StringComparison.InvariantCultureIgnoreCase);
            }
            internal Object GetValue(Pelvedor.CMSListContent item) {
                if(item == null)
                    return null;
                if(this.FieldName.Length > 0) {
                    // A name ending in '+' collects every value reachable through all relation
                    // branches. For example, "Tags+" reads "Tags" on each leaf item, sorts the
                    // texts with the default string comparer, and joins them with OJK.N(7348).
                    if(this.FieldName.LastIndexOf('+') == (this.FieldName.Length - 1)) {
                        string text = this.FieldName.Substring(0, (this.FieldName.Length - 1));
                        List<string> list = new List<string>();
                        this.Owner.Owner.CollectValues(list, item, 0, this.Relations, this.Filters, text);
                        StringBuilder sb = new StringBuilder();
                        foreach (var s in list.OrderBy((string txt) => txt)) {
                            if(sb.Length != 0) {
                                sb.Append(OJK.N(7348));
                            }
                            sb.Append(s);
                        }
                        return sb.ToString();
                    }
                }
                // Each step follows one relation with its filter. If a step yields no item, the
                // previous item is asked for Owner.FieldName, the unsplit name given to
                // CreateFieldSource. With two relations and a failing second step, the value comes
                // from the item reached after the first step.
                for(int i = 0; i < this.Relations.Count; i++) {
                    Pelvedor.CMSListContent cl = item;
                    item = QWL.Y(item, this.Relations[i], this.Filters[i]);
                    if(item == null)
                        return cl.GetValue(this.Owner.FieldName);
                }
                return item.GetValue(this.FieldName);
            }
        }
        /// <summary>
        /// Returns its fixed text for any item, including null.
        /// </summary>
        private sealed class LiteralResolver {
            public String Text;
            public LiteralResolver() {
            }
            internal Object GetValue(Pelvedor.CMSListContent item) {
                return this.Text;

            }
        }

        /// <summary>
        /// Replace runs as the regex evaluator and queues recognised placeholders; Add then runs
        /// once per split part and pairs each part with the next queued placeholder.
        /// </summary>
        private sealed class TemplateParser
        {
            public IYL Owner;
            public Queue<String[]> Pending;
            public TemplateParser()
            {
            }
            internal String Replace(Match match)
            {
                // Without a captured key group, the match is left in the text unchanged.
                if (match.Groups.Count < 2)
                {
                    return (match).Value;
                }
                string text = (match.Groups[1]).Value;
                // A key that is neither a registered handler nor ends with OJK.N(2643) keeps its
                // match text verbatim, so it becomes part of the neighbouring literal.
                if (!this.Owner.handlers.ContainsKey(text))
                {
                    if(!text.EndsWith(OJK.N(2643)))
                    {
                        return (match).Value;
                    }
                }
                // Regex.Replace calls the evaluator from left to right, so the queue order matches
                // the order of the markers in the output.
                this.Pending.Enqueue(new String[] { text, (match.Groups[2]).Value });
                return OJK.N(107814);
            }

            /// <summary>
            /// Example: if the replaced text is A, marker, B, marker, the split gives "A", "B" and
            /// "". Add("A") adds a literal and the first placeholder, Add("B") a literal and the
            /// second, and Add("") adds nothing.
            /// </summary>
            internal Boolean Add(String part)
            {
                if (!(string.IsNullOrEmpty(part)))
                {
                    this.Owner.sources.Add(this.Owner.CreateLiteralSource(part));
                }
                if ((this.Pending).Count > 0)
                {
                    String[] text = this.Pending.Dequeue();
                    // A registered handler takes precedence. Only an unregistered key ending in
                    // OJK.N(2643) becomes an expression source, whose text is the key followed by
                    // the rest of the match.
                    if ((text)[0].EndsWith(OJK.N(2643)) && !(this.Owner.handlers.ContainsKey(text[0])))
                    {
                        this.Owner.sources.Add(this.Owner.CreateExpressionSource(text[0] + text[1]));
                    }
                    else
                    {
                        this.Owner.handlers[text[0]](text[1]);
                    }
                }
                // Always true, so the All call in Parse visits every part.
                return true;
            }
        }



        /// <summary>
        /// Reused across JL calls and cleared each time, so the object is not rebuilt for every
        /// render.
        /// </summary>
        private StringBuilder builder;
        /// <summary>
        /// Set only after Parse has finished, under syncRoot, so the handlers and sources are built
        /// only once.
        /// </summary>
        private Boolean initialized;
        private String template;
        private Object dataObject;
        /// <summary>
        /// The order here is the output order; entries may be null when a create method rejected
        /// its input.
        /// </summary>
        private List<IValueSource> sources = new List<IValueSource>();
        /// <summary>
        /// Keys compare case-insensitively. Handlers are read only during the one-time parse, so
        /// changes made after the first PL or JL call have no effect, and Add throws when a key is
        /// already present.
        /// </summary>
        private Dictionary<String, Action<String>> handlers = new Dictionary<String, Action<String>>(StringComparer.InvariantCultureIgnoreCase);
        private GPL applicationItem;
        private Object syncRoot = new Object();
        /// <summary>
        /// The same string is emitted by TemplateParser.Replace and used to split the result; Parse
        /// first rewrites any occurrence already in the template so that it cannot cause a split.
        /// </summary>
        private static readonly string[] PlaceholderSeparator = new String[] {OJK.N(107814)};

        private const String Separator = ".";
        private const String EmptyBraces = "{}";
        private const String SpacedBraces = "{ }";

        /// <summary>
        /// A null template becomes an empty string, so later string calls on Template do not meet
        /// null.
        /// </summary>
        public IYL(String Q = null)
        {
            string str = Q;
            if(Q == null) {
                str = string.Empty;
            }
            this.Template = str;
        }

        internal String Template {
            get {
                return this.template;
            }
            set {
                this.template = value;
            }
        }

        internal Object DataObject {
            get {
                return this.dataObject;
            }
            set {
                this.dataObject = value;
            }
        }
        internal GPL ApplicationItem {
            get {
                return this.applicationItem;
            }
            set {
                this.applicationItem = value;
            }
        }
        /// <summary>
        /// With no keys, every handler is removed; otherwise each given key is removed if present,
        /// and unknown keys are ignored. Removing all handlers before the first parse makes
        /// EnsureParsed install the defaults.
        /// </summary>
        internal IYL JL(params String[] keys) {
            if((this.handlers == null) || (this.handlers.Count < 1)) {
                return this;
            }
            if((keys == null) || (keys.Length < 1)) {
                this.handlers.Clear();
            }
            else {
                // The lambda always returns true, so All visits every key instead of stopping
                // early.
                Boolean flag = keys.All(txt => {
                    if(this.handlers.ContainsKey(txt)) {
                        Boolean flag1 = this.handlers.Remove(txt);
                    }
                    return true;
                });
            }
            return this;
        }
        /// <summary>
        /// The key is stored with the OJK.N(4164) suffix, which is appended only when it is
        /// missing. PEL.Q receives the key before it is used, and a key already present makes
        /// Dictionary.Add throw.
        /// </summary>
        internal IYL JL(String key, Func<String, String> transform = null)
        {
            CustomHandler capture = new CustomHandler();
            capture.Owner = this;
            capture.Transform = transform;
            PEL.Q(key);
            this.handlers.Add(key.EndsWith(OJK.N(4164)) ? key : key + OJK.N(4164), new Action<String>(capture.Add));
            return this;
        }

        /// <summary>
        /// Registers the empty key, so placeholders with an empty key add their text as a literal;
        /// any handler registered this way stops EnsureParsed from adding the defaults.
        /// </summary>
        internal IYL JL() {
            this.handlers.Add(string.Empty, new Action<String>(this.AddLiteral));
            return this;
        }
        /// <summary>
        /// Looks for a property of the given name through QWL.Y. If there is none, an
        /// IDictionary&lt;String,String&gt; is searched for the key, with a null entry giving
        /// string.Empty. Anything else gives null.
        /// </summary>
        private Object GetPropertyValue(Object item, String name) {
            PropertyInfo pi = QWL.Y(item.GetType(), name);
            if(pi == null) {
                IDictionary<String, String> uq = item as IDictionary<String, String>;
                if(uq != null) {
                    if(uq.ContainsKey(name)) {
                        string uq3 = uq[name];
                        if(uq3 == null) {
                            uq3 = string.Empty;
                        }
                        return uq3.ToString();
                    }
                }
                return null;
            }
            // Convert.ToString turns a null property value into string.Empty, so a found property
            // never yields null.
            return (Convert.ToString(pi.GetValue(item, null)));
        }
        private IValueSource CreateWidgetSource(String name, Func<Object> getSource){
            WidgetResolver outerThis = new WidgetResolver();
            outerThis.GetSource = getSource;
            outerThis.Name = name;
            outerThis.Owner = this;
            return new DelegateSource<GPL>{
                GetItem = new Func<GPL>(outerThis.GetWidget),
                GetValue = new Func<GPL, Object>(outerThis.GetValue)
            };
        }
        private IValueSource CreateApplicationSource(String name, Func<Object> getSource){
            ApplicationResolver outerThis = new ApplicationResolver();
            outerThis.GetSource = getSource;
            outerThis.Name = name;
            outerThis.Owner = this;
            return new DelegateSource<Pelvedor.ApplicationInfo>{
                GetItem = new Func<Pelvedor.ApplicationInfo>(outerThis.GetApplication),
                GetValue = new Func<Pelvedor.ApplicationInfo, Object>(outerThis.GetValue)
            };
        }
        private IValueSource CreateObjectSource(String name, Func<Object> getSource){
            PropertyResolver outerThis = new PropertyResolver();
            outerThis.Owner = this;
            outerThis.Name = name;
            return new DelegateSource<Object>{
                GetItem = getSource,
                GetValue = new Func<Object, Object>(outerThis.GetValue)
            };
        }
        private IValueSource CreateLocationSource(String name){
            LocationResolver outerThis = new LocationResolver();
            outerThis.Name = name;
            return new DelegateSource<Object>{
                GetValue = new Func<Object, Object>(outerThis.GetValue)
            };
        }
        private IValueSource CreateUserSource(String name){
            UserResolver outerThis = new UserResolver();
            outerThis.Name = name;
            return new DelegateSource<Object>{
                GetValue = new Func<Object, Object>(outerThis.GetValue)
            };
        }
        private IValueSource CreateDeviceSource(String name){
            DeviceResolver outerThis = new DeviceResolver();
            outerThis.Name = name;
            return new DelegateSource<Object>{
                GetValue = new Func<Object, Object>(outerThis.GetValue)
            };
        }
        /// <summary>
        /// Returns null for an empty name or a null owner, and also when neither DataObject nor the
        /// current application item can supply a Style.
        /// </summary>
        private IValueSource CreateStyleSource(String name, IYL owner, Boolean alternate = false){
            StyleResolver outerThis = new StyleResolver();
            outerThis.Alternate = alternate;
            if((string.IsNullOrEmpty(name)) || (owner == null)) {
                return null;
            }
            // A name without '.' gets the OJK.N(107602) prefix, so that Parts has a key after
            // splitting.
            if(!(name.Contains('.'))) {
                name = OJK.N(107602) + name;
            }
            outerThis.Style = (this.DataObject as Pelvedor.Style);
            if(outerThis.Style == null) {
                if(Pelvedor.AppData.Services.IApplicationService.CurrentApplicationItem == null) {
                    return null;
                }
                outerThis.Style = Pelvedor.AppData.Services.IApplicationService.CurrentApplicationItem.OT;
            }
            outerThis.Parts = name.Split('.');
            // Only the first character of the first part is checked. For example, a name such as
            // "font.Title" splits into "font" and "Title", and its leading 'f' selects
            // Theme.Fonts["Title"]. 'c' and every other character fall through to the color
            // lookup.
            switch(outerThis.Parts[0][0]) {
            case 'c':
                break;
            case 'f':
                return new DelegateSource<Object>{
                    GetValue = new Func<Object, Object>(outerThis.GetFontValue)
                };
            }
            return new DelegateSource<Object>{
                GetValue = new Func<Object, Object>(outerThis.GetColorValue)
            };
        }

        /// <summary>
        /// Walks the relations depth-first and adds one string per leaf item. With two relations,
        /// each item related at depth 0 is expanded at depth 1, and every item found there adds its
        /// fieldName value; a relation that yields no items adds nothing.
        /// </summary>
        private void CollectValues(List<String> values, Pelvedor.CMSListContent item, Int32 depth, List<DFN> relations, List<XDL> filters, String fieldName){
            if(depth < relations.Count) {
                foreach(var cl in QWL.apl(item, relations[depth], filters[depth])) {
                    this.CollectValues(values, cl, depth + 1, relations, filters, fieldName);
                }
            }
            else {
                String sz = BN.aeo(item.GetValue(fieldName));
                values.Add(sz);
            }
        }
        /// <summary>
        /// Uses DataObject directly when it is a list item. When it is a Scope, the item comes from
        /// the CurrentItem of the ScreenProxy stored under OJK.N(43939); otherwise the result is
        /// null.
        /// </summary>
        private Pelvedor.CMSListContent GetCurrentItem(IYL template) {
            Pelvedor.CMSListContent cl = (template.DataObject as Pelvedor.CMSListContent);
            if(cl == null) {
                Scope scope = template.DataObject as Scope;
                if(scope != null) {
                    ScreenProxy ssp = (scope.GetVariable(OJK.N(43939)).Value as ScreenProxy);
                    if(ssp != null)
                        cl = ssp.CurrentItem;
                }
            }
            return cl;
        }
        /// <summary>
        /// Returns null for an empty name or a null template. The current item is looked up here
        /// only to choose between a path source and a plain source and to find the field
        /// definition; values are read later, at each render.
        /// </summary>
        private IValueSource CreateFieldSource(String fieldName, IYL template){
            FieldResolver outerThis = new FieldResolver();
            outerThis.Owner = this;
            outerThis.Template = template;
            outerThis.FieldName = fieldName;
            if(string.IsNullOrEmpty(outerThis.FieldName) || (outerThis.Template == null))
                return null;
            Pelvedor.CMSListContent cl = this.GetCurrentItem(outerThis.Template);
            // If no item exists when the template is parsed, a name containing OJK.N(2643) takes
            // the plain branch for good and is read as one field name.
            if((outerThis.FieldName.Contains(OJK.N(2643))) && (cl != null)) {
                PathResolver outerThisAYL = new PathResolver();
                outerThisAYL.Owner = outerThis;
                LJL list;
                // CmsData is locked around the lookup, as in the plain branch below.
                lock(UBL.MitaDex.QN.CmsData)
                {
                    list = UBL.MitaDex.QN.CmsData.J(cl.CMSListId);
                }
                if(list == null) {
                    YK.U(OJK.N(107615));
                    return null;
                }
                // QWL.apk splits the name into parallel relation and filter lists plus the final
                // field name. The definition is then searched in the PL of the list found through
                // the last relation's W.
                if(QWL.apk(list, outerThisAYL.Owner.FieldName, out outerThisAYL.Relations, out outerThisAYL.FieldName, out outerThisAYL.Filters)) {
                    Pelvedor.DataModel.AMDataField cm = null;
                    LJL nb = (outerThisAYL.Relations).LastOrDefault().W;
                    if(((KJL<Pelvedor.CMSListContent>)nb).PL != null) {
                        cm = ((KJL<Pelvedor.CMSListContent>)nb).PL.FirstOrDefault(new Func<Pelvedor.DataModel.AMDataField, Boolean>(outerThisAYL.Matches));
                    }
                    return new FieldSource(cm, new Func<Pelvedor.CMSListContent>(outerThisAYL.Owner.GetItem), new Func<Pelvedor.CMSListContent, Object>(outerThisAYL.GetValue));
                }
                else {
                    // When the name cannot be split, the source's item getter always returns null
                    // and the value is the name text itself.
                    return new DelegateSource<Pelvedor.CMSListContent>{
                        GetItem = CachedDelegates.NoItemGetter ?? (CachedDelegates.NoItemGetter = new Func<Pelvedor.CMSListContent>(CachedDelegates.Instance.GetNoItem)),
                        GetValue = new Func<Pelvedor.CMSListContent, Object>(outerThisAYL.Owner.GetFieldName)
                    };
                }
            }
            else {
                // The field definition stays null when there is no item, no QN, no list or no
                // matching name; FieldSource then uses raw values.
                Pelvedor.DataModel.AMDataField edf = null;
                if(cl != null) {
                    if(UBL.MitaDex.QN != null) {
                        lock(UBL.MitaDex.QN.CmsData)
                        {
                            LJL nb = UBL.MitaDex.QN.CmsData.J(cl.CMSListId);
                            if(nb != null) {
                                if(((KJL<Pelvedor.CMSListContent>)nb).PL != null) {
                                    edf = ((KJL<Pelvedor.CMSListContent>)nb).PL.FirstOrDefault(new Func<Pelvedor.DataModel.AMDataField, Boolean>(outerThis.Matches));
                                }
                            }
                        }
                    }
                }
                return new FieldSource(edf, new Func<Pelvedor.CMSListContent>(outerThis.GetCurrentItem), new Func<Pelvedor.CMSListContent, Object>(outerThis.GetFieldValue));
            }
        }

        private IValueSource CreateLiteralSource(String text){
            LiteralResolver outerThis = new LiteralResolver();
            outerThis.Text = text;
            return new DelegateSource<Pelvedor.CMSListContent>{
                GetValue = new Func<Pelvedor.CMSListContent, Object>(outerThis.GetValue)
            };
        }
        /// <summary>
        /// The DataObject getter serves as the scope; when DataObject is not a Scope,
        /// ExpressionSource falls back to the shared script scope.
        /// </summary>
        private IValueSource CreateExpressionSource(String expressionText) {
            return new ExpressionSource(expressionText, new Func<object>(this.GetDataObject));
        }

        /// <summary>
        /// Runs at most once per instance, under syncRoot. Later calls return at once, even if the
        /// template or handlers have changed since.
        /// </summary>
        void EnsureParsed()
        {
            lock (this.syncRoot)
            {
                if (this.initialized)
                {
                    return;
                }
                // Defaults are installed only when no handler was registered through JL, so
                // registering any handler replaces the whole default set.
                if (this.handlers.Count < 1)
                {
                    // When the template's only '{' is at position 0 and OJK.N(107678) is likewise
                    // found only at the start, a single root-field handler is installed instead of
                    // the full set.
                    if ((this.Template.LastIndexOf('{') == 0) && (this.Template.LastIndexOf(OJK.N(107678)) == 0))
                    {
                        this.handlers.Add(OJK.N(107689), new Action<String>(this.AddRootField));
                    }
                    else
                    {
                        this.handlers.Add(string.Empty, new Action<String>(this.AddTextPart));
                        this.handlers.Add(OJK.N(107700), new Action<String>(this.AddApplicationValue));
                        this.handlers.Add(OJK.N(107709), new Action<String>(this.AddWidgetValue));

                        this.handlers.Add(OJK.N(107726), new Action<String>(this.AddFieldValue));
                        this.handlers.Add(OJK.N(107689), new Action<String>(this.AddItemValue));
                        this.handlers.Add(OJK.N(107735), new Action<String>(this.AddStyleValue));
                        this.handlers.Add(OJK.N(107748), new Action<String>(this.AddAlternateStyleValue));
                        this.handlers.Add(OJK.N(107757), new Action<String>(this.AddDataValue));
                        this.handlers.Add(OJK.N(107772), new Action<String>(this.AddObjectValue));
                        this.handlers.Add(OJK.N(107779), new Action<String>(this.AddLocationValue));
                        this.handlers.Add(OJK.N(107788), new Action<String>(this.AddUserValue));
                        this.handlers.Add(OJK.N(107799), new Action<String>(this.AddDeviceValue));
                    }
                }
                this.Parse();
                this.initialized = true;
            }
        }

        private void Parse()
        {
            TemplateParser outerThis = new TemplateParser();
            outerThis.Owner = this;
            outerThis.Pending = new Queue<String[]>();
            // The template is rewritten through the regex evaluator and split at the marker, and
            // each part goes to TemplateParser.Add; the Boolean result is always true and unused.
            Boolean flag2 = (Regex.Replace(this.Template.Contains(OJK.N(107814)) ? this.Template.Replace(OJK.N(107814), OJK.N(107819)) : this.Template, OJK.N(107826), new MatchEvaluator(outerThis.Replace)).Split(PlaceholderSeparator, StringSplitOptions.None).All(new Func<String, Boolean>(outerThis.Add)));
        }
        /// <summary>
        /// A non-null argument replaces DataObject; null keeps the previous one. Exactly one
        /// non-null source returns its raw value with its own type; anything else is rendered as
        /// text.
        /// </summary>
        Object DNN.PL(Object Q) {
            this.DataObject = Q ?? this.DataObject;
            this.EnsureParsed();
            if(this.sources.Count == 1) {
                IValueSource t1i;
                if((t1i = this.sources[0]) != null) {
                    return t1i.Value;
                }
            }
            // Q resolves to JL(Object), which sets DataObject again and builds the string from all
            // sources.
            return this.JL(Q);
        }

        /// <summary>
        /// Renders all sources in order into the shared builder. A null argument keeps the previous
        /// DataObject, so the same template can be rendered repeatedly against new data.
        /// </summary>
        public String JL(Object Q = null) {
            this.DataObject = Q ?? this.DataObject;
            this.EnsureParsed();
            this.builder = this.builder ?? new StringBuilder();
            this.builder.Clear();
            this.sources.ForEach(new Action<IValueSource>(this.AppendValue));
            return ((this.builder).ToString());
        }


        private void AddLiteral(String text) {
            this.sources.Add(this.CreateLiteralSource(text));
        }
        private Object GetDataObject()
        {
            return this.DataObject;
        }
        void AddRootField(String name)
        {
            this.sources.Add(this.CreateFieldSource(name, this));
        }

        void AddTextPart(String text)
        {
            this.sources.Add(this.CreateLiteralSource(text));
        }
        void AddApplicationValue(String name)
        {
            this.sources.Add(this.CreateApplicationSource(name, CachedDelegates.ApplicationGetter ?? (CachedDelegates.ApplicationGetter = new Func<Object>(CachedDelegates.Instance.GetApplication))));
        }
        void AddWidgetValue(String name)
        {
            this.sources.Add(this.CreateWidgetSource(name, new Func<Object>(this.GetApplicationItem)));
        }
        /// <summary>
        /// Reads the current application item from the service until one is found, then keeps using
        /// it; a value set through ApplicationItem takes its place.
        /// </summary>
        Object GetApplicationItem()
        {
            if (this.ApplicationItem == null)
            {
                this.ApplicationItem = Pelvedor.AppData.Services.IApplicationService.CurrentApplicationItem;
            }
            return this.ApplicationItem;
        }
        Object ResolveDataObject()
        {
            return this.DataObject;
        }
        void AddFieldValue(String name) {
            this.sources.Add(this.CreateFieldSource(name, this));
        }
        void AddItemValue(String name) {
            this.sources.Add(this.CreateFieldSource(name, this));
        }
        void AddStyleValue(String name) {
            this.sources.Add(this.CreateStyleSource(name, this, false));
        }
        void AddAlternateStyleValue(String name) {
            this.sources.Add(this.CreateStyleSource(name, this, true));
        }
        /// <summary>
        /// Both this handler and AddObjectValue read a property of DataObject at render time.
        /// </summary>
        void AddDataValue(String name) {
            this.sources.Add(this.CreateObjectSource(name, new Func<Object>(ResolveDataObject)));
        }
        void AddObjectValue(String name) {
            this.sources.Add(this.CreateObjectSource(name, new Func<Object>(ResolveDataObject)));
        }
        void AddLocationValue(String name) {
            this.sources.Add(this.CreateLocationSource(name));
        }
        void AddUserValue(String name) {
            this.sources.Add(this.CreateUserSource(name));
        }
        void AddDeviceValue(String name) {
            this.sources.Add(this.CreateDeviceSource(name));
        }

        /// <summary>
        /// Null sources are skipped. A sequence of objects contributes only its first element; a
        /// string is not an IEnumerable&lt;Object&gt;, because char is a value type, so it is
        /// appended whole after BN.aeo.
        /// </summary>
        private void AppendValue(IValueSource source) {
            if(source != null)
                this.builder.Append(BN.aeo(source.Value is IEnumerable<Object> ? ((source.Value as IEnumerable<Object>).FirstOrDefault()) : (source.Value)));
        }

        /// <summary>
        /// Holds static delegates created on first use and reused by every template: one item
        /// getter that always returns null, and one that returns the current application.
        /// </summary>
        sealed class CachedDelegates
        {
            public static readonly CachedDelegates Instance = new CachedDelegates();
            public static Func<Pelvedor.CMSListContent> NoItemGetter;
            public static Func<Object> ApplicationGetter;
            public CachedDelegates()
            {
            }
            internal Pelvedor.CMSListContent GetNoItem()
            {
                return null;
            }
            internal Object GetApplication()
            {
                return Pelvedor.AppData.Services.IApplicationService.CurrentApplication;
            }
        }

        /// <summary>
        /// A lazily read value; each read of Value recomputes it, so the same source can give
        /// different results over time.
        /// </summary>
        internal interface IValueSource
        {
            object Value {
                get;
            }
        }
    }
}
