namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;

    using Pelvedor.Core;
    using Pelvedor.DataModel;
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Internals;

    /// <summary>
    /// Class Formatter.
    /// </summary>
    internal sealed partial class Formatter : IDataBindingMachine
    {
        #region Fields

        /// <summary>
        /// The empty curly brace pair
        /// </summary>
        private const string LEFT_CURLY_BRACE_PAIR = "{}";

        /// <summary>
        /// The curly brace pair with a space
        /// </summary>
        private const string LEFT_RIGHT_CURLY_BRACE_PAIR = "{ }";

        /// <summary>
        /// The period
        /// </summary>
        private const string PERIOD = ".";

        /// <summary>
        /// The separators between text parts and tokens
        /// </summary>
        private static readonly string[] TokenSeparators = { LEFT_RIGHT_CURLY_BRACE_PAIR };

        /// <summary>
        /// The builder
        /// </summary>
        private StringBuilder builder;

        /// <summary>
        /// The formatter built
        /// </summary>
        private bool formatterBuilt;

        /// <summary>
        /// The sync lock
        /// </summary>
        private object syncLock = new object();

        /// <summary>
        /// The template
        /// </summary>
        private string template;

        /// <summary>
        /// The data object
        /// </summary>
        private object dataObject;

        /// <summary>
        /// List of Token Actions
        /// </summary>
        private List<IFormatterToken> tokenCollection = new List<IFormatterToken>();

        /// <summary>
        /// Dictionary of Property Actions
        /// </summary>
        private Dictionary<string, Action<string>> customPropertyCollection = new Dictionary<string, Action<string>>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The application item
        /// </summary>
        private ApplicationWidget applicationItem;

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Formatter" /> class.
        /// </summary>
        public Formatter(string template = null)
        {
            this.Template = template ?? string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the application item.
        /// </summary>
        /// <value>The application item.</value>
        internal ApplicationWidget ApplicationItem
        {
            get
            {
                return this.applicationItem;
            }

			set
			{
				this.applicationItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the data object.
		/// </summary>
		/// <value>The data object.</value>
		internal object DataObject
		{
			get
			{
				return this.dataObject;
			}

			set
			{
				this.dataObject = value;
			}
		}

		/// <summary>
		/// Gets or sets the template.
		/// </summary>
		/// <value>The template.</value>
		internal string Template
		{
			get
			{
				return this.template;
			}

			set
			{
				this.template = value;
			}
		}

		#endregion

		internal Formatter WithTokens(params string[] tokens)
		{
			// With no actions registered, there is nothing to remove and the call is a no-op.
			if (this.customPropertyCollection == null || this.customPropertyCollection.Count < 1)
			{
				return this;
			}

			// Called with no tokens, every registered action is removed. Otherwise only the named
			// ones are removed. All is used only to visit each token, because Remove returns true
			// for any key that exists.
			if (tokens == null || tokens.Length < 1)
			{
				this.customPropertyCollection.Clear();
			}
			else
			{
				var optimized = tokens.All(token => !this.customPropertyCollection.ContainsKey(token) || this.customPropertyCollection.Remove(token));
			}
			return this;
		}

		internal Formatter WithToken(string token, Func<string, string> action = null)
		{
			Contract.Requires(token);
			// The key always ends with the separator, so "x" and "x" plus the separator register
			// the same token. Add throws if that key is already present, including when it differs
			// only in case.
			this.customPropertyCollection.Add(
				token.EndsWith(Constants.TOKEN_SEPARATOR)
				? token
				: token + Constants.TOKEN_SEPARATOR,
				t => this.tokenCollection.Add(this.GetModelToken(action == null ? t : action(t), this)));
				return this;
		}

		internal Formatter WithDefaultToken()
		{
			// The empty key throws if it is already registered.
			this.customPropertyCollection.Add(string.Empty, this.ProcessDefaultToken);
			return this;
		}

		#region Methods

		/// <summary>
		/// Gets the reflection value.
		/// </summary>
		/// <param name="propertySource">The object.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>System.Object.</returns>
		object GetReflectionValue(object propertySource, string propertyName)
		{
			// A missing property falls back to a string dictionary lookup. A null dictionary value
			// becomes an empty string. A missing key, or a source that is not such a dictionary,
			// returns null.
			PropertyInfo propertyInfo = propertySource.GetType().GetPropertyInfo(propertyName);
			if (propertyInfo == null)
			{
				var dict = propertySource as IDictionary<string, string>;
				if (dict != null)
				{
					if (dict.ContainsKey(propertyName))
					{
						var value = dict[propertyName] ?? (object)String.Empty;
						return value.ToString();
					}
				}
				return null;
			}
			return Convert.ToString(propertyInfo.GetValue(propertySource, null));
		}

		/// <summary>
		/// Walks the related items depth first, one link per position. Only leaves at the end of
		/// the chain add a value, so a branch with no related items adds nothing. linkTokens and
		/// presentFieldActions must be the same length.
		/// </summary>
		void ExpandCurrentHierarchyValues(List<string> outValues, Pelvedor.CMSListContent item, int position, List<LinkToken> linkTokens, List<PresentFieldAction> presentFieldActions, string lastPropertyName)
		{
			if (position < linkTokens.Count)
			{
				var relatedItems = item.GetRelatedItemsByInitializing(linkTokens[position], presentFieldActions[position]);
				foreach (var relatedItem in relatedItems)
				{
					this.ExpandCurrentHierarchyValues(outValues, relatedItem, position + 1, linkTokens, presentFieldActions, lastPropertyName);
				}
			}
			else
			{
				var lastValue = item.GetValue(lastPropertyName).HtmlEncode();
				outValues.Add(lastValue);
			}
		}

        /// <summary>
        /// Gets the current CMS item of the given formatter.
        /// </summary>
        /// <returns>The current CMS item.</returns>
        private Pelvedor.CMSListContent GetData(Formatter parent)
		{
			var cmsItem = parent.DataObject as Pelvedor.CMSListContent;
			if (cmsItem == null)
			{
				var currentScope = parent.DataObject as Scope;
				if (currentScope != null)
				{
					// GetVariable is assumed to return a variable. Its Value is checked, but the
					// variable itself is not.
					var currentScreenVariable = currentScope.GetVariable(Constants.ZCURRENT_SCREEN);
					var currentProxy = currentScreenVariable.Value as ScreenProxy;
					if (currentProxy != null)
					{
						cmsItem = currentProxy.CurrentItem;
					}
				}
			}

			return cmsItem;
		}

		/// <summary>
		/// Gets the expression token.
		/// </summary>
		/// <param name="token">The token.</param>
		/// <returns>The formatter token.</returns>
		private IFormatterToken GetExpressionToken(string token)
		{
            return new ExpressionToken(token, this.GetDefaultEvaluationOjbect);
		}

		/// <summary>
		/// Builds the formatter.
		/// </summary>
		private void BuildFormatter()
		{
			// Building runs once per instance under the lock. Later changes to Template or to the
			// custom actions have no effect after the first build.
			lock (this.syncLock)
			{
				if (this.formatterBuilt)
				{
					return;
				}

				if (this.customPropertyCollection.Count < 1)
				{

					// With no custom actions, a template whose only left brace is the first
					// character and which starts with "{}" gets just the item action. Every other
					// template gets the full set of built-in actions. These registrations happen
					// once, because formatterBuilt guards them.
					if (this.Template.LastIndexOf('{') == 0 && this.Template.LastIndexOf(LEFT_CURLY_BRACE_PAIR) == 0)
					{
						this.customPropertyCollection.Add(Constants.ITEM_TOKEN, t => this.tokenCollection.Add(this.GetModelToken(t, this)));
					}
					else
					{
						this.customPropertyCollection.Add(string.Empty, this.ProcessDefaultToken);

						this.customPropertyCollection.Add(Constants.APP_SERVER_TOKEN, this.ProcessAppServerTokenAction);

						this.customPropertyCollection.Add(Constants.APPLICATION_TOKEN, this.ProcessApplicationAction);

						this.customPropertyCollection.Add(Constants.PARENT_TOKEN, this.ProcessParentAction);

						this.customPropertyCollection.Add(Constants.ITEM_TOKEN, this.ProcessItemAction);

						this.customPropertyCollection.Add(Constants.RESOURCE_TOKEN, this.ProcessResourceAction);

						this.customPropertyCollection.Add(Constants.TRANSPARENT_RESOURCE_TOKEN, this.ProcessTransparentResourceAction);

						this.customPropertyCollection.Add(Constants.MAP_TOKEN, this.ProcessMapAction);

						this.customPropertyCollection.Add(Constants.RELATED_TOKEN, this.ProcessRelatedAction);

						this.customPropertyCollection.Add(Constants.LOCATION_TOKEN, this.ProcessLocationAction);

						this.customPropertyCollection.Add(Constants.USER_TOKEN, this.ProcessUserAction);

						this.customPropertyCollection.Add(Constants.DEVICE_TOKEN, this.ProcessDeviceAction);
					}
				}

				this.BuildTokenCollection();

				this.formatterBuilt = true;
			}
		}

		/// <summary>
		/// Processes the Token Actions.
		/// </summary>
		private void BuildTokenCollection()
		{
			var nestedTokens = new Queue<string[]>();
			// A literal "{ }" in the template is turned into a single left brace first. Otherwise
			// it would be taken for the separator that stands for a matched token, and the text
			// parts and queued tokens would drift out of step.
			var formattedTemplate = this.Template.Contains(LEFT_RIGHT_CURLY_BRACE_PAIR) ? this.Template.Replace(LEFT_RIGHT_CURLY_BRACE_PAIR, Constants.LEFT_CURLY_BRACE) : this.Template;

			// Matches a brace pair that is not preceded by a backslash, lazily. Given "a{x}b{y}",
			// it matches "{x}" and "{y}" separately, not "{x}b{y}". Group 1 holds the token name
			// up to and including the first separator, and group 2 holds the argument. A token
			// without a separator has an empty name.
			String tokenSplitPattern = @"(?<!\\)\{((?:(?!(?<!\\)\}).)*?" + Regex.Escape(Constants.TOKEN_SEPARATOR.ToString()) + @")?(.*?)(?<!\\)\}";
			// Each token match is swapped for the "{ }" separator and its name and argument are
			// queued in match order. The split below relies on that order, so the n-th separator
			// lines up with the n-th dequeued entry.
			var tokens = Regex.Replace(
				formattedTemplate,
				tokenSplitPattern,
				match =>
				{
					if (match.Groups.Count < 2)
					{
						return match.Value;
					}

					var outerToken = match.Groups[1].Value;
					// A token is kept as literal text unless it is a registered name or ends with
					// a colon. Braces that match nothing stay in the output unchanged.
					if (!this.customPropertyCollection.ContainsKey(outerToken) && !outerToken.EndsWith(Constants.COLON))
					{
						return match.Value;
					}

					nestedTokens.Enqueue(
						new[]
						{
							outerToken, match.Groups[2].Value
						});

					return LEFT_RIGHT_CURLY_BRACE_PAIR;
				});

			// Splitting on the separator gives one more piece than there were matches. Every piece
			// adds its text, if any, and then consumes at most one queued token. For "a{ }b" with
			// one token, the pieces are "a" and "b": "a" is added, the token action runs, then "b"
			// is added. All is used only to walk the pieces, since the lambda always returns true.
			var optimized = tokens.Split(TokenSeparators, StringSplitOptions.None).All(
				token =>
				{
					if (!string.IsNullOrEmpty(token))
					{
						this.tokenCollection.Add(this.GetTextToken(token));
					}

					if (nestedTokens.Count > 0)
					{
						var nestedToken = nestedTokens.Dequeue();
						// A name that ends with a colon but has no registered action becomes a
						// script expression of the name plus its argument. Registered names call
						// their action, which appends its own token.
						if (nestedToken[0].EndsWith(Constants.COLON) && !this.customPropertyCollection.ContainsKey(nestedToken[0]))
						{
							this.tokenCollection.Add(this.GetExpressionToken(string.Concat(nestedToken[0], nestedToken[1])));
						}
						else
						{
							this.customPropertyCollection[nestedToken[0]](nestedToken[1]);
						}
					}

					return true;
				});
		}

		object IDataBindingMachine.GetBindingValue(object bindable)
		{
			// The data object is replaced only when a bindable is given. A null argument keeps the
			// previous data object.
			var data = bindable ?? this.DataObject;
			this.DataObject = data;
			this.BuildFormatter();

			// A single token returns its raw value, which may not be a string and is not
			// HTML-encoded. That lets bindings receive typed values. Any other count goes through
			// Evaluate and yields encoded text.
			if (this.tokenCollection.Count == 1)
			{
				var fT = tokenCollection[0];
				if(fT != null)
					return fT.Value;
			}

			return this.Evaluate(bindable);
		}

		#endregion

		/// <summary>
		/// Evaluates the this.Template string.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		/// <returns>The outputted string.</returns>
		public string Evaluate(object dataObject = null)
		{
			var data = dataObject ?? this.DataObject;
			this.DataObject = data;
			this.BuildFormatter();

			// The builder is reused and cleared on every call, so two evaluations on one instance
			// must not overlap.
			this.builder = this.builder ?? new StringBuilder();
			var builder = this.builder.Clear();

			this.tokenCollection.ForEach(this.Append);

			return this.builder.ToString();
		}

		#region Token actions

		private object GetDefaultEvaluationOjbect() { return this.DataObject; }

		/// <summary>
		/// Processes the default token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessDefaultToken(string currentToken)
		{
			this.tokenCollection.Add(this.GetTextToken(currentToken));
		}

		/// <summary>
		/// Processes the app server token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessAppServerTokenAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetApplicationInfoToken(currentToken, () => Application.Instance.ApplicationInfo));
		}

		/// <summary>
		/// Processes the application token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessApplicationAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetApplicationWidgetToken(currentToken, this.ProcessApplicationTokenAction));
		}

		/// <summary>
		/// Processes the parent token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessParentAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetModelToken(currentToken, this));
		}

		/// <summary>
		/// Processes the item token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessItemAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetModelToken(currentToken, this));
		}

		/// <summary>
		/// Processes the resource token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessResourceAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetResourceToken(currentToken, this, false));
		}

		/// <summary>
		/// Processes the transparent resource token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessTransparentResourceAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetResourceToken(currentToken, this, true));
		}

		/// <summary>
		/// Processes the map token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessMapAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetPropertyToken(currentToken, this.ProcessMapTokenAction));
		}

		/// <summary>
		/// Processes the related token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessRelatedAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetPropertyToken(currentToken, this.ProcessRelatedTokenAction));
		}

		/// <summary>
		/// Processes the location action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessLocationAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetLocationToken(currentToken));
		}

		/// <summary>
		/// Processes the user token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessUserAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetUserToken(currentToken));
		}

		/// <summary>
		/// Processes the device token action.
		/// </summary>
		/// <param name="currentToken">The current token.</param>
		private void ProcessDeviceAction(string currentToken)
		{
			this.tokenCollection.Add(this.GetDeviceToken(currentToken));
		}

		/// <summary>
		/// Gets the application item, loading it on first use.
		/// </summary>
		/// <returns>System.Object.</returns>
		private object ProcessApplicationTokenAction()
		{
			if (this.ApplicationItem == null)
			{
				this.ApplicationItem = Application.Instance.ApplicationWidget;
			}

			return this.ApplicationItem;
		}

		/// <summary>
		/// Gets the object that map tokens are evaluated against.
		/// </summary>
		/// <returns>System.Object.</returns>
		private object ProcessMapTokenAction()
		{
			return this.DataObject;
		}

		/// <summary>
		/// Gets the object that related tokens are evaluated against.
		/// </summary>
		/// <returns>System.Object.</returns>
		private object ProcessRelatedTokenAction()
		{
			return this.DataObject;
		}

		private void Append(IFormatterToken token)
		{
			if (token == null)
			{
				return;
			}

			// An enumerable value contributes only its first element, or null when it is empty.
			// Every value is HTML-encoded before it is appended.
			var optimized = this.builder.Append(((token.Value is IEnumerable<object> ? (token.Value as IEnumerable<object>).FirstOrDefault() : token.Value)).HtmlEncode());
		}

		#endregion

		#region InnerClasses

		/// <summary>
		/// A token that yields a value.
		/// </summary>
		internal interface IFormatterToken
		{
			object Value { get; }
		}

		/// <summary>
		/// Token that evaluates a script expression.
		/// </summary>
		private sealed class ExpressionToken : IFormatterToken
		{
			#region Fields

			private string expressionString;

			/// <summary>
			/// The parsed expression
			/// </summary>
			private Pelvedor.Scripting.Expressions.Expression evaluateObject;

			private Func<object> evalobj;

			#endregion Fields

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="ExpressionToken" /> class.
			/// </summary>
			/// <param name="expression">The expression.</param>
			/// <param name="evaluationObject">Supplies the scope to evaluate in.</param>
			public ExpressionToken(string expression, Func<object> evaluationObject)
			{
				expressionString = expression;
				evalobj = evaluationObject;
				this.evaluateObject = ScriptEngine.ParseExpression(expression);
			}

			#endregion Constructors

			#region Properties

			public object Value
			{
				get
				{
					object returnObj = null;
					// A data object that is not a scope falls back to the global script scope.
					var data = evalobj() as Scope;
					if (data == null)
					{
						data = MitaDex.Instance.ScriptScope;
					}

					// The result arrives through the completion event, so the handler is attached
					// for the duration of this one call only and removed in finally. If no event
					// fires, the value is null.
					EventHandler<ResultEventArgs> completed = (sender, args) => returnObj = args.Result;
					this.evaluateObject.EvaluationCompleted += completed;
					try
					{
						this.evaluateObject.Evaluate(data);
					}
					catch (ScriptExecuteException e)
					{
						Report.Full(Constants.EXPRESSION_EVALUATION_EXCEPTION, new object[] { expressionString, e.Message });
						return string.Format(Constants.EXPRESSION_EVALUATION_ERROR, expressionString, e.Message);
					}
					catch (Exception ex)
					{
						Report.Full(Constants.EXPRESSION_EVALUATION_EXCEPTION, new object[] { expressionString, ex });
						return string.Format(Constants.EXPRESSION_EVALUATION_FAILED, expressionString);
					}
					finally
					{
						this.evaluateObject.EvaluationCompleted -= completed;
					}

					return returnObj;
				}
			}

			#endregion
		}

		/// <summary>
		/// Token that applies a selector to a supplied object.
		/// </summary>
		private sealed class FuncToken<T> : IFormatterToken
		{
			#region Fields
			public Func<T> evalobj;

			public Func<T, object> action;
			#endregion
			private object leftState()
			{
				// A missing supplier passes default(T) to the selector, for example null for
				// reference types.
				return action(evalobj == null ? default(T) : evalobj());
			}
			#region Properties

			/// <summary>
			/// Gets the value.
			/// </summary>
			/// <value>The value.</value>
			public object Value
			{
				get
				{
					return leftState();
				}
			}

			#endregion
		}

		private sealed class TokenAction : IFormatterToken
        {
		    #region Fields

		    /// <summary>
		    /// Supplies the item to read from
		    /// </summary>
		    public Func<Pelvedor.CMSListContent> evalobj;
            public Func<CMSListContent, object> action;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="TokenAction" /> class.
            /// </summary>
            /// <param name="field">The data field.</param>
            /// <param name="getEvalObject">The get eval object.</param>
            /// <param name="valueMachine">The value machine.</param>
            public TokenAction(DataField field, Func<Pelvedor.CMSListContent> getEvalObject, Func<Pelvedor.CMSListContent, object> valueMachine)
            {
                // When the field has a converter, it is applied to the raw value on every read.
                if (field != null && field.HasConverter)
                {
                    this.action = item => field.Converter(valueMachine(item));
                }
                else
                {
                    this.action = valueMachine;
                }
                this.evalobj = getEvalObject;
            }
            #endregion

            #region Properties

            /// <summary>
            /// Gets the value.
            /// </summary>
            /// <value>The value.</value>
            public object Value
            {
                get
                {
                    return action(evalobj());
                }
            }

            #endregion
        }
		
		/// <summary>
		/// Maps a value through an external CMS list.
		/// </summary>
		private sealed class MappedByIdTreeNode
		{
			#region Fields
			private DataField currentDataField;
            private CMSList externalCMSList;
            private DataField externalDataField;
            private DataField externalValueField;
            private MappedByIdTreeNode nextAction;
			#endregion

			#region Properties
			
			/// <summary>
			/// Gets or sets the current data field.
			/// </summary>
			/// <value>The current data field.</value>
			internal DataField CurrentDataField
			{
				get
				{
					return this.currentDataField;
				}

				set
				{
					this.currentDataField = value;
				}
			}

			/// <summary>
			/// Gets or sets the external CMS list.
			/// </summary>
			/// <value>The external CMS list.</value>
			internal CMSList ExternalCMSList
			{
				get
				{
					return this.externalCMSList;
				}
				set
				{
					this.externalCMSList = value;
				}
			}

			/// <summary>
			/// Gets or sets the external data field.
			/// </summary>
			/// <value>The external data field.</value>
			internal DataField ExternalDataField
			{
				get
				{
					return this.externalDataField;
				}

				set
				{
					this.externalDataField = value;
				}
			}

			/// <summary>
			/// Gets or sets the external value field.
			/// </summary>
			/// <value>The external value field.</value>
			internal DataField ExternalValueField
			{
				get
				{
					return this.externalValueField;
				}

				set
				{
					this.externalValueField = value;
				}
			}

			/// <summary>
			/// Gets or sets the next action.
			/// </summary>
			/// <value>The next action.</value>
			internal MappedByIdTreeNode NextAction
			{
				get
				{
					return nextAction;
				}

				set
				{
					nextAction = value;
				}
			}

			#endregion

			#region Methods
			/// <summary>
			/// Retrieve the External Value that matches the currentDataField with that of the currentDataField value.
			/// </summary>
			/// <param name="item">The item.</param>
			/// <returns>The value of the mapped value.</returns>
			internal string MappedById(CMSListContent item)
			{
				Contract.Requires(Constants.ITEM_ARGUMENT, item);

				// Values are compared in encoded form on both sides, so the keys only need to
				// match after encoding.
				var currentValue = item.GetFieldValue(this.CurrentDataField).HtmlEncode();
				if (string.IsNullOrEmpty(currentValue))
				{
					return string.Empty;
				}

				// The external list is loaded lazily on the first lookup.
				if (!this.ExternalCMSList.IsExecuted)
				{
					this.ExternalCMSList.Execute();
				}

				// The first matching row wins, and duplicate keys in the external list are
				// ignored. A chained node resolves against that row.
				var item2 = this.ExternalCMSList.FirstOrDefault(
					t =>
					{
						var externalDataFieldValue = t.GetFieldValue(this.ExternalDataField).HtmlEncode() ?? string.Empty;
						return externalDataFieldValue.Equals(currentValue);
					});

				if (item2 == null)
				{
					Report.Insert("Missed option", new object[0]);
					return string.Empty;
				}

				if (this.NextAction != null)
				{
					return this.NextAction.MappedById(item2);
				}

				return item2.GetFieldValue(this.ExternalValueField).HtmlEncode();
			}
			#endregion
		}

		/// <summary>
		/// Reads a property of the application widget.
		/// </summary>
		private sealed class ApplicationWidgetReader
		{
			#region Fields

			/// <summary>
			/// The owning formatter
			/// </summary>
			internal Formatter formatter;

			/// <summary>
			/// The application token
			/// </summary>
			internal string property;

			/// <summary>
			/// The getDefaultEvaluationObject method
			/// </summary>
			internal Func<object> getDefaultEvaluationObject;

			#endregion

			#region Methods

			internal ApplicationWidget GetApplicationWidget()
			{
				return this.getDefaultEvaluationObject() as ApplicationWidget;
			}

			internal object ApplicationWidget(ApplicationWidget applicationWidget)
			{
				if (applicationWidget == null)
				{
					return null;
				}

				// Custom properties are matched case-insensitively before falling back to
				// reflection.
				if (applicationWidget.CustomProperties.AllKeys.Contains(this.property, StringComparer.OrdinalIgnoreCase))
				{
					return applicationWidget[this.property];
				}

				return this.formatter.GetReflectionValue(applicationWidget, this.property);
			}
			#endregion
		}

		/// <summary>
		/// Reads a property of the application info.
		/// </summary>
		private sealed class ApplicationInfoReader
		{
			#region Fields

			/// <summary>
			/// The owning formatter
			/// </summary>
			internal Formatter formatter;

			/// <summary>
			/// The application token
			/// </summary>
			internal string property;

			/// <summary>
			/// The get evaluation object
			/// </summary>
			internal Func<object> getEvaluationObject;
			#endregion

			#region methods
			internal ApplicationInfo GetApplicationInfo()
			{
				return this.getEvaluationObject() as ApplicationInfo;
			}

			internal object ApplicationItemInfo(ApplicationInfo applicationInfo)
			{
				if (applicationInfo == null)
				{
					return null;
				}

				var bindable = applicationInfo.ApplicationWidget;
				if (bindable != null)
				{
					// The image name is checked before custom properties, so a custom property
					// with that name is never read.
					if (string.Equals(this.property, Constants.APPLICATION_TOKEN_IMAGE, StringComparison.OrdinalIgnoreCase))
					{
						return bindable.Image;
					}

					if (bindable.CustomProperties.AllKeys.Contains(this.property, StringComparer.OrdinalIgnoreCase))
					{
						return bindable[this.property];
					}
				}

				return this.formatter.GetReflectionValue(applicationInfo, this.property);
			}
			#endregion
		}

		/// <summary>
		/// Reads a property of an object by reflection.
		/// </summary>
		private sealed class PropertyReader
		{
			#region Fields

			/// <summary>
			/// The owning formatter
			/// </summary>
			internal Formatter formatter;

			/// <summary>
			/// The property
			/// </summary>
			internal string property;

			#endregion

			#region Methods

			/// <summary>
			/// Returns a value dependant on object passed.
			/// </summary>
			/// <param name="obj">The source object.</param>
			/// <returns>System.Object.</returns>
			internal object value(object obj)
			{
				if (obj == null)
				{
					return null;
				}

				return this.formatter.GetReflectionValue(obj, this.property);
			}
			#endregion
		}

		#region LocationTokens

		/// <summary>
		/// Reads the current location.
		/// </summary>
		private sealed class LocationReader
		{
			#region Fields

			/// <summary>
			/// The location property
			/// </summary>
			internal string locationProperty;

			#endregion

			#region Methods

			internal object GetValue(object source)
			{
				if (string.Equals(this.locationProperty, Constants.LOCATION_TOKEN_COLON_LATITUDE, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(this.locationProperty, Constants.LOCATION_TOKEN_LATITUDE, StringComparison.OrdinalIgnoreCase))
                {
					return Application.Instance.ApplicationInfo.Latitude;
				}

				if (string.Equals(this.locationProperty, Constants.LOCATION_TOKEN_COLON_LONGITUDE, StringComparison.OrdinalIgnoreCase)
		        || string.Equals(this.locationProperty, Constants.LOCATION_TOKEN_LONGITUDE, StringComparison.OrdinalIgnoreCase))
                {
					return Application.Instance.ApplicationInfo.Longitude;
				}

		       return string.Empty;
			}

			#endregion
		}

		#endregion LocationTokens

		#region UserTokens

		/// <summary>
		///	 Reads data of the signed-in user.
		/// </summary>
		private sealed class UserReader
		{
			#region Fields

			/// <summary>
			/// The user property
			/// </summary>
			internal string userProperty;

			#endregion

			#region Methods

			internal object UserInfo(object source)
			{
				var applicationUser = Application.Instance.ApplicationInfo.ApplicationUserInstance;
				if (applicationUser != null)
				{
					if (string.Equals(this.userProperty, Constants.USER_TOKEN_EMAIL, StringComparison.OrdinalIgnoreCase))
					{
						// An empty e-mail address is returned as null rather than as an empty
						// string.
						if (applicationUser.EmailAddress == Constants.STRING_EMPTY)
						{
							return null;
						}

						return applicationUser.EmailAddress;
					}

					if (string.Equals(this.userProperty, Constants.USER_TOKEN_FULLNAME, StringComparison.OrdinalIgnoreCase))
					{
						return applicationUser.FullName;
					}

					if (string.Equals(this.userProperty, Constants.USER_TOKEN_ID, StringComparison.OrdinalIgnoreCase))
					{
						// Numbers.Coalesce picks from the account id and then the application id.
						var selectedId = Numbers.Coalesce(new int[] { SafeConvert.ToInt32(applicationUser.AccountId), SafeConvert.ToInt32(Application.Instance.ApplicationInfo.Id) });
						var identifier = selectedId;
						return identifier.ToString();
					}

					if (string.Equals(this.userProperty, Constants.USER_TOKEN_LEVEL, StringComparison.OrdinalIgnoreCase))
					{
						return applicationUser != null ? applicationUser.Level.ToString() : UserRights.AuthorizationLevel.Unauthorized.ToString();
					}

					if (string.Equals(this.userProperty, Constants.USER_TOKEN_PHONE, StringComparison.OrdinalIgnoreCase))
					{
						return applicationUser != null ? applicationUser.PhoneNumber : UserRights.AuthorizationLevel.Unauthorized.ToString();
					}

					return string.Empty;
				}
				return string.Empty;
			}
			#endregion
		}

		#endregion UserTokens

		#region DeviceTokens

		/// <summary>
		/// Reads data of the device.
		/// </summary>
		private sealed class DeviceReader
		{
			#region Fields

			/// <summary>
			/// The device property
			/// </summary>
			internal string deviceProperty;

			#endregion

			#region Methods

			internal object GetValue(object source)
			{
				if (string.Equals(this.deviceProperty, Constants.DEVICE_TOKEN_OS_VERSION, StringComparison.OrdinalIgnoreCase))
				{
					return Device.PlatformOS;
				}

				if (string.Equals(this.deviceProperty, Constants.DEVICE_TOKEN_PLATFORM, StringComparison.OrdinalIgnoreCase))
				{
					return Device.PlatformName;
				}

				if (string.Equals(this.deviceProperty, Constants.DEVICE_TOKEN_MODEL, StringComparison.OrdinalIgnoreCase))
				{
					return Device.Model;
				}

				// This is compared with the user id token name. With no signed-in user, the value
				// falls through to the later checks and ends as an empty string.
				if (string.Equals(this.deviceProperty, Constants.USER_TOKEN_ID, StringComparison.OrdinalIgnoreCase))
				{
					var applicationUser = Application.Instance.ApplicationInfo.ApplicationUserInstance;
					if (applicationUser != null)
					{
						var selectedId = Numbers.Coalesce(new int[] { SafeConvert.ToInt32(applicationUser.Id), SafeConvert.ToInt32(Application.Instance.ApplicationInfo.Id) });
						var identifier = selectedId;
						return identifier.ToString();
					}
				}

				if (string.Equals(this.deviceProperty, Constants.DEVICE_TOKEN_INSTALL_DATETIME, StringComparison.OrdinalIgnoreCase))
				{
					return DateTime.Now;
				}

				if (string.Equals(this.deviceProperty, Constants.DEVICE_APP_VERSION, StringComparison.OrdinalIgnoreCase))
				{
					var appVersion = Device.AppVersion(Constants.DEVICE_APP_VERSION, string.Empty);
					return appVersion;
				}

				if (string.Equals(this.deviceProperty, Constants.DEVICE_NATIVE_VERSION, StringComparison.OrdinalIgnoreCase))
				{
					return Platform.NativeVersion;
				}

				return string.Empty;
			}

			#endregion
		}

		#endregion DeviceTokens

		#region DynamicResourceExpressionTokens

		/// <summary>
		/// Reads a style or resource value.
		/// </summary>
		private sealed class ResourceReader
		{
			#region Fields

			/// <summary>
			/// The style
			/// </summary>
			internal Pelvedor.Style style;

			/// <summary>
			/// The arguments
			/// </summary>
			internal string[] arguments;

			/// <summary>
			/// if true use tranparent, false use Background.
			/// </summary>
			internal bool useTranparent;

			#endregion

			#region Methods

			internal object ResourceString(object o)
			{
				// arguments[1] must exist and be a key of Colors. Otherwise the indexer fails.
				return NativeColor.Convert(this.style.Colors[this.arguments[1]], true, this.useTranparent);
			}

			internal object Table(object o)
			{
				return ResourceTable.Items[this.arguments[1]];
			}
			#endregion
		}

		#endregion DynamicResourceExpressionTokens

		#region ModelExpressionTokens

		/// <summary>
		/// Reads a property of the current CMS item.
		/// </summary>
		private sealed class ModelPropertyReader
		{
			#region Fields

			/// <summary>
			/// The owning formatter
			/// </summary>
			internal Formatter formatter;

			/// <summary>
			/// The model property
			/// </summary>
			internal string modelProperty;

			/// <summary>
			/// The formatter whose data is used
			/// </summary>
			internal Formatter parent;

			#endregion

			#region Methods

			internal CMSListContent GetParentCMSListContent()
			{
				return this.formatter.GetData(this.parent);
			}

			internal object GetPropertyName(CMSListContent item)
			{
				return this.modelProperty;
			}

			internal bool MatchesName(DataField field)
			{
				return string.Equals(field.Name, this.modelProperty, StringComparison.OrdinalIgnoreCase);
			}

			internal CMSListContent GetCurrentCMSListContent()
			{
				return this.formatter.GetData(this.parent);
			}

			internal object GetValue(CMSListContent item)
			{
				if (item != null)
				{
					return item.GetValue(this.modelProperty);
				}

				return string.Empty;
			}

			#endregion
		}

		/// <summary>
		/// Reads a value through a chain of related lists.
		/// </summary>
		private sealed class VRelatedListTreeNode
		{
			#region Fields
			internal ModelPropertyReader modelReader;
			internal List<LinkToken> linkTokens;
			internal List<PresentFieldAction> presentFieldActions;
			internal string modelProperty;
			#endregion

			#region Methods

			internal bool MatchesName(DataField field)
			{
				return string.Equals(field.Name, this.modelProperty, StringComparison.OrdinalIgnoreCase);
			}

			/// <summary>
			/// Follows the link tokens from the given item and returns the value of the model property.
			/// A trailing plus collects the values of all related items as a sorted, comma separated list.
			/// </summary>
			internal object Value(CMSListContent parentCmsListContent)
			{
				if (parentCmsListContent == null)
				{
					return null;
				}

				// A trailing plus collects every value along the chain, sorted ordinally by the
				// default comparer and joined with the comma separator. For example, values "b"
				// and "a" give "a" followed by the separator and "b".
				if (this.modelProperty.Length > 0 && this.modelProperty.LastIndexOf('+') == this.modelProperty.Length - 1)
				{
					var property = this.modelProperty.Substring(0, this.modelProperty.Length - 1);
					var outValues = new List<string>();
					this.modelReader.formatter.ExpandCurrentHierarchyValues(outValues, parentCmsListContent, 0, this.linkTokens, this.presentFieldActions, property);

					var builder = new StringBuilder();
					foreach (var token in outValues.OrderBy(t => t))
					{
						if (builder.Length != 0)
						{
							builder.Append(Constants.COMMA_EMPTY_SEPERATOR);
						}

						builder.Append(token);
					}

					return builder.ToString();
				}

				// Links are followed one at a time. If a link resolves to null, the value is read
				// from the last item that was reached.
				for (var index = 0; index < this.linkTokens.Count; index++)
				{
					var previous = parentCmsListContent;
					parentCmsListContent = parentCmsListContent.GetRelatedItemByInitializing(this.linkTokens[index], this.presentFieldActions[index]);
					if (parentCmsListContent == null)
					{
						return previous.GetValue(this.modelReader.modelProperty);
					}
				}

				return parentCmsListContent.GetValue(this.modelProperty);
			}
			#endregion
		}

		#endregion ModelExpressionTokens

		#region Text

		/// <summary>
		/// Returns a fixed text.
		/// </summary>
		private sealed class TextReader
		{
			#region Fields

			/// <summary>
			/// The text
			/// </summary>
			internal string tokenValue;

			#endregion

			#region Methods

			internal object GetValue(CMSListContent item)
			{
				return this.tokenValue;
			}

			#endregion
		}

		#endregion Text

		#endregion
	}
}
