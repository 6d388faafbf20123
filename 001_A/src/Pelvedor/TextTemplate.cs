/*
 * Turns a template string with tags such as {user:name} or {screen.title} into text by binding
 * each tag to a data source. On first use, Setup installs scheme handlers unless callers added
 * their own, and Prepare splits the template into an ordered list of parts: literal pieces,
 * bindings made by the matching handler, and script expressions for dotted tags. Each part reads
 * its value lazily, so BuildText re-reads current application, user, device, CMS or object data on
 * every call while the part list itself is built only once. Evaluate returns a lone part's raw
 * value and joins several parts into a string.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System;

using Pelvedor.DataModel;
using Pelvedor.Expressions;

namespace Pelvedor
{
    internal class TextTemplate : IExpression
    {
        /// <summary>
        /// Read only during the first Setup; changing it afterwards does not rebuild the parts.
        /// </summary>
        internal string Template { get; set; }
        /// <summary>
        /// Context for object:, sp:, script and CMS bindings; Evaluate and BuildText replace it
        /// only when given a non-null value, so the last one set stays in use.
        /// </summary>
        internal object DataObject { get; set; }

        /// <summary>
        /// The appitem: binding fills this on first read when unset, taking the current application
        /// item, and keeps that value from then on.
        /// </summary>
        internal ApplicationItem ApplicationItem { get; set; }

        /// <summary>
        /// Filled once by Prepare in template order; entries can be null when a binding factory
        /// returns null, and BuildText skips those.
        /// </summary>
        private List<IPart> parts = new List<IPart>();
        /// <summary>
        /// Keys include the trailing colon, e.g. "user:", and compare case-insensitively, so
        /// {USER:name} finds the same handler.
        /// </summary>
        private Dictionary<string, Action<string>> handlers = new Dictionary<string, Action<string>>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Reused across BuildText calls and cleared at the start of each.
        /// </summary>
        private StringBuilder builder;

        /// <summary>
        /// Checked and set under setupLock so concurrent first calls build the parts only once.
        /// </summary>
        private bool initialized = false;
        private object setupLock = new object();
        /// <summary>
        /// A tag key ending in this dot that no handler claims is evaluated as a script expression.
        /// </summary>
        private const string SCRIPTSCHEME = ".";
        /// <summary>
        /// Split marker: Prepare replaces each recognized tag with this and then splits the text on
        /// it.
        /// </summary>
        private const string EMPTYTAG = "{}";
        /// <summary>
        /// A literal {} already in the template is rewritten to this first so it is not taken for a
        /// split marker.
        /// </summary>
        private const string EMPTYTAG_PLACEHOLDER = "{ }";

        public TextTemplate(string template = null)
		{
            Template = template ?? string.Empty;
        }

        /// <summary>
        /// With exactly one non-null part the raw value is returned, so {device:currentdate} yields
        /// a DateTime rather than text; a null lone part, or two or more parts, goes through
        /// BuildText and yields a string.
        /// </summary>
        object IExpression.Evaluate(object context)
        {
            DataObject = context ?? DataObject;
            Setup();
            if (parts.Count == 1)
            { 
                var first = parts[0]; 
                if (first != null)
                    return first.Value;
            }
            return BuildText(context);
        }

        /// <summary>
        /// With no schemas every handler is cleared; otherwise each listed key is removed and must
        /// already include its trailing colon, since none is added here. This affects only a
        /// template not yet set up, and clearing everything before first use lets Setup install the
        /// full default set again.
        /// </summary>
        internal TextTemplate RemoveHandlers(params string[] schemas)
        {
            if (handlers == null || handlers.Count < 1)
            { return this; }

            if (schemas == null || schemas.Length < 1)
            { handlers.Clear(); }
            else
            { schemas.All(schema =>
                {
                    if (handlers.ContainsKey(schema))
                    { handlers.Remove(schema); }
                    // Returning true keeps All visiting every schema.
                    return true;
                });
            }
            return this;
        }

        /// <summary>
        /// Appends ':' when missing, so "info" and "info:" register the same key; InputFilter, when
        /// given, rewrites the tag text before the CMS binding is made. Dictionary.Add throws on a
        /// key already present, and any handler registered before first use stops Setup from adding
        /// the defaults.
        /// </summary>
        internal TextTemplate AddCmsHandler(string schema, Func<string, string> InputFilter = null)
        {
            Arg.NotNullOrEmpty(schema);

            handlers.Add(schema.EndsWith(":") ? schema : schema + ":",
                input => parts.Add(CreateCmsBinding(InputFilter is null ? input : InputFilter(input), this)));
            return this;
        }

        /// <summary>
        /// Maps the empty key to a literal binding; like any registered handler, it also keeps
        /// Setup from adding the default schemes.
        /// </summary>
        internal TextTemplate AddDefaultHandler()
        {
            handlers.Add(string.Empty, input => parts.Add(CreateLiteralBinding(input)));
            return this;
        }

		/// <summary>
		/// First looks up a property by name through DataManager and converts its value with
		/// Convert.ToString, which turns null into an empty string; with no such property it falls
		/// back to an IDictionary&lt;string,string&gt; entry, and returns null when neither exists.
		/// </summary>
		private object ReadProperty(object obj, string naam)
        {
            var property = DataManager.GetProperty(obj.GetType(), naam);
            if (property is null)
            {
                var dictionary = (obj as IDictionary<string, string>);
                if (dictionary != null && dictionary.ContainsKey(naam))
                { return (dictionary[naam] ?? string.Empty).ToString(); }
                return null;
            }
            return Convert.ToString(property.GetValue(obj, null));
        }

        /// <summary>
        /// When source is left unset, getter receives default(TData); the GPS, user, device, theme
        /// and literal bindings rely on this and ignore the argument.
        /// </summary>
        private class DelegatePartBinding<TData> : IPart
        { 
            public Func<TData> source;
            public Func<TData, object> getter;

            protected virtual object GetValue()
            { return getter(source == null ? default(TData) : source()); }
            public object Value
            { get { return GetValue(); } }
        }

        /// <summary>
        /// Unlike DelegatePartBinding, source is always invoked, so it must be set. When the field
        /// has UseDisplayFunctionInTextTemplate, the raw value is passed through the field's
        /// DisplayFunction before it is returned.
        /// </summary>
        private class CmsDataFieldPartBinding : IPart
		{
            public Func<CMSListContent> source;
            public Func<CMSListContent, object> getter;

            public CmsDataFieldPartBinding(Pelvedor.DataModel.AMDataField field, Func<CMSListContent> source, Func<CMSListContent, object> getter)
			{
                if (field != null && field.UseDisplayFunctionInTextTemplate)
                    this.getter = item => field.DisplayFunction(getter(item));
				else
                    this.getter = getter;
				this.source = source;
			}

            public object Value
			{ get { return getter(source()); } }

		}

        /// <summary>
        /// Resolves the item on every read; a custom property wins over a regular property of the
        /// same name, and a null item gives null.
        /// </summary>
        private IPart CreateAppItemBinding(string naam, Func<object> sourceRetriever)
        {
			return new DelegatePartBinding<ApplicationItem>
			{
				source = () => sourceRetriever() as ApplicationItem,
				getter = data =>
				{
					return
						data == null ? null :
                        (data.CustomProperties.AllKeys.Contains(naam, StringComparer.OrdinalIgnoreCase)) ? data[naam] :
						ReadProperty(data, naam);
				}
			};
        }

		/// <summary>
		/// Resolution order: "icon" returns the widget image, then widget custom properties, then
		/// "id" as the application Id; with no widget, or no match, the name goes to ReadProperty.
		/// A null application gives null.
		/// </summary>
		private IPart CreateAppBinding(string name, Func<object> sourceRetriever)
        {
			return new DelegatePartBinding<ApplicationInfo>
			{
				source = () => sourceRetriever() as ApplicationInfo,
				getter =
                    application =>
                    {
                        if (application is null)
                            return null;
                        var app = application.ApplicationWidget;
                        if (app != null)
                        {
                            if (string.Equals(name, "icon", StringComparison.OrdinalIgnoreCase))
                                return app.Image;
                            if (app.CustomProperties.AllKeys.Contains(name, StringComparer.OrdinalIgnoreCase))
                                return app[name];
                            if (string.Equals(name, "id", StringComparison.OrdinalIgnoreCase))
                                return application.Id.ToString();
                        }
                        return ReadProperty(application, name);
                    }
            };
        }

        /// <summary>
        /// Reads from whatever sourceRetriever returns at read time, so a later change of
        /// DataObject is seen.
        /// </summary>
        private IPart CreateObjectBinding(string naam, Func<object> sourceRetriever)
        {
			return new DelegatePartBinding<object>
			{
				source = sourceRetriever,
				getter =
					data => data == null ? null :
					ReadProperty(data, naam)
			};
        }

        /// <summary>
        /// lat/latitude and long/longitude read the user's location on each read; any other name
        /// yields an empty string.
        /// </summary>
        private IPart CreateGPSBinding(string naam)
        {
			return new DelegatePartBinding<object>
			{
				getter = data =>
					string.Equals(naam, "lat", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(naam, "latitude", StringComparison.OrdinalIgnoreCase) ?
					AppData.Services.IUserLocationService.MyLocation.Latitude :
					string.Equals(naam, "long", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(naam, "longitude", StringComparison.OrdinalIgnoreCase) ?
					AppData.Services.IUserLocationService.MyLocation.Longitude : string.Empty
			};
        }

        /// <summary>
        /// Looks up the current user on every read; with no user, or an unrecognized path, the
        /// result is an empty string.
        /// </summary>
        private IPart CreateUserBinding(string path)
		{
			return new DelegatePartBinding<object>
			{
				getter = data =>
				{
					var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
					if (user != null)
					{
						// An email equal to the sentinel "Onbekend" is reported as null.
						if (string.Equals(path, "email", StringComparison.OrdinalIgnoreCase))
							return user.EmailAddress == "Onbekend" ? null : user.EmailAddress;
						else if (string.Equals(path, "name", StringComparison.OrdinalIgnoreCase))
							return user.FullName;
						// id is not the account id itself but a combined hash of it and the
						// application Id, returned as a string.
						if (string.Equals(path, "id", StringComparison.OrdinalIgnoreCase))
							return HashHelper.CombineHash(user.AccountId.GetHashCodeSafe(),
									AppData.Services.IApplicationService.CurrentApplication.Id.GetHashCodeSafe()).ToString();
						if (string.Equals(path, "role", StringComparison.OrdinalIgnoreCase))
							return user.Level.ToString();
						if (string.Equals(path, "phonenumber", StringComparison.OrdinalIgnoreCase) ||
							 string.Equals(path, "phone", StringComparison.OrdinalIgnoreCase))
							return user.PhoneNumber;
					}
					return string.Empty;
				}
			};
        }

        private IPart CreateDeviceBinding(string name)
        {
			return new DelegatePartBinding<object>
			{
				getter = data =>
				{
					if (string.Equals(name, "version", StringComparison.OrdinalIgnoreCase))
						return SystemInfo.PlatformOS;
					if (string.Equals(name, "platform", StringComparison.OrdinalIgnoreCase))
						return SystemInfo.PlatformName;
					if (string.Equals(name, "model", StringComparison.OrdinalIgnoreCase))
						return SystemInfo.Model;
					// With no current user, "id" falls through the remaining checks and yields an
					// empty string.
					if (string.Equals(name, "id", StringComparison.OrdinalIgnoreCase))
					{
						var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
						if (user != null)
						{
							return HashHelper.CombineHash(user.Id.GetHashCodeSafe(), AppData.Services.IApplicationService.CurrentApplication.Id.GetHashCodeSafe()).ToString();
						}
					}
					// Evaluated on each read, so every BuildText gets the current time.
					if (string.Equals(name, "currentdate", StringComparison.OrdinalIgnoreCase))
						return DateTime.Now;
					if (string.Equals(name, "devicetoken", StringComparison.OrdinalIgnoreCase))
						return SystemInfo.LoadSetting("devicetoken", string.Empty);
					if (string.Equals(name, "language", StringComparison.OrdinalIgnoreCase))
						return L.Language;

					return string.Empty;
				}
			};
        }

        /// <summary>
        /// Bare names get a "color." prefix, so "theme:primary" reads Colors["primary"]. The style
        /// is taken once, when the binding is made: DataObject if it is a Style, otherwise the
        /// current application item's style; with neither, null is returned and the tag renders
        /// nothing. The css: handler passes forCss through to the hex formatting.
        /// </summary>
        private IPart CreateThemeBinding(string name, TextTemplate template, bool forCss = false)
        {
            if (string.IsNullOrEmpty(name) || template is null)
                return null;
            if (!name.Contains('.'))
                name = $"color.{name}";

            var styling = DataObject as Style;
            if (styling is null)
            {
                if (AppData.Services.IApplicationService.CurrentApplicationItem is null)
                { return null; }
                styling = AppData.Services.IApplicationService.CurrentApplicationItem.Style;
            }

			var sections = name.Split('.');
			// Only the first letter of the first section picks the kind: "font.title" splits to
			// ["font","title"] and reads Theme.Fonts["title"], while any other letter reads a
			// color.
			switch (sections[0][0])
            {
                case 'c':
                default:
					return new DelegatePartBinding<object>
					{
						getter = data => ColorUtil.ToHex(styling.Colors[sections[1]], true, forCss)
					};
                case 'f':
					return new DelegatePartBinding<object>
					{
						getter = data => Theme.Fonts[sections[1]]
					};
            }
        } 

        /// <summary>
        /// Walks relations depth-first from index onward, fanning out over every item each relation
        /// and its filter return; past the last relation it adds the DBString of lastField. With
        /// two relations, each item of the first leads to all of its items for the second, and
        /// every leaf's value is collected.
        /// </summary>
        private void ConcatFields(List<string> items, CMSListContent current, int index, List<AMForeignKey> relations, List<IAMFilter> filters, string lastField)
        {
            if (index < relations.Count)
            {
                foreach (var contentItem in DataManager.EvaluateRelations(current, relations[index], filters[index]))
                {
                    ConcatFields(items, contentItem, index + 1, relations, filters, lastField);
                }
            }
            else
            {
                var name = MitaDex.Global.DBString(current.GetValue(lastField));
                items.Add(name);
            }
        }

		/// <summary>
		/// Uses DataObject when it is a CMS item; otherwise, when it is a script scope, takes the
		/// current item of the ScreenProxy in its "screen" variable; else null.
		/// </summary>
		private CMSListContent GetCmsItem(TextTemplate template)
		{
            var result = template.DataObject as CMSListContent;
            if (result is null)
            {
                var scope = template.DataObject as Pelvedor.Scripting.Scope;
                if (scope != null)
                {
                    var screenProxy = scope.GetVariable("screen").Value as Pelvedor.Scripting.ScreenProxy;
                    if (screenProxy != null)
                    {
                        result = screenProxy.CurrentItem;
                    }
                }
            }
			return result;
		}

		/// <summary>
		/// Runs at setup time: the item found now only selects the list and field definition, while
		/// the returned part fetches the item again through GetCmsItem on every read.
		/// </summary>
		private IPart CreateCmsBinding(string naam, TextTemplate template)
        {
			if (string.IsNullOrEmpty(naam) || template is null)
				return null;
			var item = GetCmsItem(template);
            // A dotted name such as "author.name" follows relations and needs an item to know
            // which list to start from; otherwise the name is treated as a plain field.
            if (naam.Contains(".") && item != null)
			{
                CMSList CMSList;
                // The shared CmsData collection is searched under a lock on itself.
                lock (AppData.MitaDex.DreamApp.CmsData)
                    CMSList = AppData.MitaDex.DreamApp.CmsData.Find(item.CMSListId);
				if (CMSList is null)
				{
                    Log.Warning("No cmslist provided for binding");
					return null;
				}
				else if (!DataManager.ResolveRelations(CMSList, naam, out var relations, out var lastField, out var filters))
				{
					// When the path does not resolve, the tag renders its own name as text.
					return new DelegatePartBinding<CMSListContent>
					{
						source = () => null,
						getter = data => naam
					};
				}
				else
				{
					AMDataField targetField = null;
					// The last relation's foreign list holds the target field, which is used only
					// for its display function.
					var finalCMSList = relations.LastOrDefault().ForeignCMSList;
					if (finalCMSList.DataFields != null)
						targetField = finalCMSList.DataFields.FirstOrDefault(i => string.Equals(i.Name, lastField, StringComparison.OrdinalIgnoreCase));

                    return new CmsDataFieldPartBinding(targetField, () => GetCmsItem(template),
						data =>
						{
							if (data is null)
								return null;
							// A trailing '+' asks for all related values: "tags.name+" collects
							// the name of every related tag, sorts them and joins them as "a, b,
							// c".
							if (lastField.Length > 0 && lastField.LastIndexOf('+') == lastField.Length - 1)
							{
								var newLastField = lastField.Substring(0, lastField.Length - 1);
								var items = new List<string>();
								ConcatFields(items, data, 0, relations, filters, newLastField);
								var result = new StringBuilder();
								foreach (string name in items.OrderBy(i => i))
								{
									if (result.Length != 0)
										result.Append(", ");
									result.Append(name);
								}
								return result.ToString();
							}
							// Otherwise one related item is followed per relation; if a hop
							// returns null, the value is read from the last item reached using the
							// whole dotted name.
							for (var i = 0; i < relations.Count; i++)
							{
								var parent = data;
								data = DataManager.EvaluateRelation(data, relations[i], filters[i]);
								if (data is null)
								{
									return parent.GetValue(naam);
								}
							}
							return data.GetValue(lastField);
						});
				}
			}
			else
			{
				// Plain name, or no item yet: the field definition is looked up only for its
				// display function, the value comes from the item's own field, and with no item at
				// read time the result is an empty string.
				AMDataField field = null;

                if (item != null)
                {
                    CMSList cmsList = null;
                    if (AppData.MitaDex.DreamApp != null)
                        lock (AppData.MitaDex.DreamApp.CmsData)
                            cmsList = AppData.MitaDex.DreamApp.CmsData.Find(item.CMSListId);

                    if (cmsList != null && cmsList.DataFields != null)
                    {
                        field = cmsList.DataFields.FirstOrDefault(i => string.Equals(i.Name, naam, StringComparison.OrdinalIgnoreCase));
                    }
                }
				return new CmsDataFieldPartBinding(field, () => GetCmsItem(template),
					data =>
					{
						if (data != null)
							return data.GetValue(naam);
						return string.Empty;
					});
			}
        }

        /// <summary>
        /// Constant text; source is unset, so getter receives null and ignores it.
        /// </summary>
        private IPart CreateLiteralBinding(string naam)
        {
			return new DelegatePartBinding<CMSListContent>
			{
				getter = data =>
					naam
			};
        }

        /// <summary>
        /// The script sees DataObject as it is at evaluation time, not at setup.
        /// </summary>
        private IPart CreateScriptBinding(string script)
        {
			return new ScriptBinding(script, () => DataObject);
        }

        /// <summary>
        /// Parses the script once in the constructor and evaluates it on every read, collecting the
        /// result from the EvaluationCompleted event.
        /// </summary>
        class ScriptBinding : IPart
        {
            string script;
            Pelvedor.Scripting.Expressions.Expression expression;
            Func<object> getScope;

            public ScriptBinding(string script, Func<object> getScope)
            {
                this.script = script;
                this.getScope = getScope;
                expression = Pelvedor.Scripting.ScriptEngine.ParseExpression(script);
            }

            public object Value
            {
                get
                {
                    // Falls back to the application's global script scope when DataObject is not a
                    // scope.
                    var scope = getScope() as Pelvedor.Scripting.Scope ?? AppData.MitaDex.DreamApp.ScriptScope;
                    object result = null;
                    EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs> eventHandler = (r, e) => result = e.Result;
                    expression.EvaluationCompleted += eventHandler;
                    try
                    {
                        expression.Evaluate(scope);
                    }
                    catch (Pelvedor.Scripting.ScriptExecuteException ex)
                    {
                        // Script errors become the rendered text instead of propagating: execution
                        // errors include the reason, any other exception only the script.
                        Log.Trace("error in script\n{0}\n{1}", script, ex.Message);
                        return $"Invalid expression: [{script}]\nreason: {ex.Message}";
                    }
                    catch (Exception e)
                    {
                        Log.Trace("error in script\n{0}\n{1}", script, e);
                        return $"Invalid expression: [{script}]";
                    }
                    
                    expression.EvaluationCompleted -= eventHandler;
                    return result;
                }
            } 

        }

        /// <summary>
        /// One link in a lookup chain: takes the record's CurrentDataField value as a string, finds
        /// the first item in ExternalCMSList whose ExternalDataField string equals it exactly, then
        /// either hands that item to NextAction or returns its ExternalValueField. An empty
        /// starting value or no match yields an empty string.
        /// </summary>
        class ResolveAction
        {
            internal AMDataField CurrentDataField { get; set; }
            internal CMSList ExternalCMSList { get; set; }
            internal AMDataField ExternalDataField { get; set; }
            internal AMDataField ExternalValueField { get; set; }
            internal ResolveAction NextAction { get; set; }

            internal string Resolve(CMSListContent currentRecord)
            {
                Arg.NotNull("currentRecord", currentRecord);

                var currentValue = MitaDex.Global.DBString(DataManager.GetValue<CMSListContent>(currentRecord, CurrentDataField));
                if (string.IsNullOrEmpty(currentValue))
                    return string.Empty;

                // The external list is prepared on demand before it is searched.
                if (!ExternalCMSList.IsLoaded) ExternalCMSList.Prepare();
                var externalContentItem =
                    ExternalCMSList.FirstOrDefault(contentItem =>
                  (MitaDex.Global.DBString(DataManager.GetValue<CMSListContent>(contentItem, ExternalDataField)) ?? string.Empty)
                  .Equals(currentValue));
                if (externalContentItem is null)
                {
                    Log.Debug("Failed to find related content");
                    return string.Empty;
                }
                else if (NextAction != null)
                    return NextAction.Resolve(externalContentItem);
                else
                    return MitaDex.Global.DBString(DataManager.GetValue<CMSListContent>(externalContentItem, ExternalValueField));
            }
        }

        /// <summary>
        /// Separator array for String.Split on EMPTYTAG.
        /// </summary>
        private static readonly string[] REPLACED = new string[] { EMPTYTAG };

        /// <summary>
        /// Each template piece exposes a value computed when read.
        /// </summary>
        interface IPart
        {
            object Value { get; }
        }

        /// <summary>
        /// When no handler was registered, a template whose only '{' is its first character and
        /// which starts with "{data", e.g. "{data:title}", gets just the data: handler; any other
        /// template gets the full default scheme set, in which cms: and data: behave alike.
        /// </summary>
        private void Setup()
        {
			lock (setupLock)
			{
				if (initialized)
					return;

				if (handlers.Count < 1)
				{
                    if (Template.LastIndexOf('{') == 0 && Template.LastIndexOf("{data") == 0)
                    {
                        handlers.Add("data:", input => parts.Add(CreateCmsBinding(input, this)));
                    }
                    else
                    {
                        handlers.Add(string.Empty, input => parts.Add(CreateLiteralBinding(input)));
                        handlers.Add("app:", input => parts.Add(CreateAppBinding(input, () => AppData.Services.IApplicationService.CurrentApplication)));
                        handlers.Add("appitem:", input => parts.Add(CreateAppItemBinding(input,
                                                                                         () =>
                                                                                         {
                                                                                             if (ApplicationItem is null)
                                                                                                 ApplicationItem = AppData.Services.IApplicationService.CurrentApplicationItem;
                                                                                             return ApplicationItem;
                                                                                         })));
						handlers.Add ("cms:", input => parts.Add(CreateCmsBinding(input, this)));
						handlers.Add("data:", input => parts.Add (CreateCmsBinding (input, this)));
						handlers.Add("theme:", input => parts.Add (CreateThemeBinding (input, this)));
						handlers.Add("css:", input => parts.Add (CreateThemeBinding (input, this, true)));
						handlers.Add("object:", input => parts.Add (CreateObjectBinding (input, () => DataObject)));
						handlers.Add("sp:", input => parts.Add (CreateObjectBinding (input, () => DataObject)));
						handlers.Add("gps:", input => parts.Add (CreateGPSBinding (input)));
						handlers.Add("user:", input => parts.Add (CreateUserBinding (input)));
						handlers.Add("device:", input => parts.Add (CreateDeviceBinding (input)));
                    }
                }

				// Must run after the handlers are in place, since Prepare calls them to create
				// parts.
				Prepare();

				initialized = true;
			}
        }

		/// <summary>
		/// Example: "Hi {user:name}, {x.y}!" becomes "Hi {}, {}!" with queue
		/// [("user:","name"),("x.","y")], splits into ["Hi ", ", ", "!"], and yields a literal, a
		/// user binding, a literal, the script "x.y" and a literal. The split has one more piece
		/// than there are queued tags, so each tag lands right after the text before it.
		/// </summary>
		private void Prepare()
		{
			var found = new Queue<string[]>();
			// completed text with EMPTYTAGs and {data...} exctract
            var processedText = Template;
            if (processedText.Contains(EMPTYTAG))
                processedText = processedText.Replace(EMPTYTAG, EMPTYTAG_PLACEHOLDER);
            // Group 1 is the key with its ':' or '.', group 2 the rest up to the next '}'; a tag
            // whose key has no handler and does not end in '.' is left in place as literal text.
            var allparts = Regex.Replace(processedText, @"\{([a-zA-Z0-9]+[\:\.])([^}]*)\}", tag =>
			{
				if (tag.Groups.Count < 2)
					return tag.Value;

				string key = tag.Groups[1].Value;
				if (!handlers.ContainsKey(key) && !key.EndsWith(SCRIPTSCHEME))
				{ return tag.Value; }
				found.Enqueue(new[]{
						key,
                        tag.Groups[2].Value
                    });
                return EMPTYTAG;
            }).Split(REPLACED, StringSplitOptions.None);
			allparts.All(part =>
			{
				// Empty pieces, as between adjacent tags, add no part.
				if (!string.IsNullOrEmpty(part))
					parts.Add(CreateLiteralBinding(part));
                if (found.Count > 0)
                {
                    var next = found.Dequeue();
                    // A dotted key becomes a script only when no handler claims it.
                    if (next[0].EndsWith(SCRIPTSCHEME)
                        && !handlers.ContainsKey(next[0]))
                    {
                        parts.Add(CreateScriptBinding(next[0] + next[1]));
                    }
                    else
                    {
                        handlers[next[0]](next[1]);
                    }
                }
                return true;
            });
		}

        /// <summary>
        /// Sets DataObject when given, builds the parts if needed, and concatenates each non-null
        /// part's value after DBString conversion.
        /// </summary>
        public string BuildText(object instance = null)
        {
            DataObject = instance ?? DataObject;
            Setup();
            
            builder = builder ?? new StringBuilder();
            builder.Clear();
            parts.ForEach(part =>
           {
               // A value that is a sequence of objects contributes only its first element; a
               // string is a sequence of char, not of object, so it passes through whole.
               if (part != null)
                   builder.Append(MitaDex.Global.DBString(part.Value is IEnumerable<object> ? (part.Value as IEnumerable<object>)?.FirstOrDefault() : part.Value));
			});
			return builder.ToString();
        }
	}
}
