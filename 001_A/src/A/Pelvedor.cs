/*
 * Builds a tree of asynchronous action nodes from XML and runs it in continuation-passing style:
 * each node's Execute receives a completion callback and invokes it when its own work ends, so the
 * next node starts only then. Parameterized nodes turn each non-empty XML attribute into a
 * parameter node, evaluate those one at a time into a name-to-value dictionary, and then hand the
 * dictionary to OnParametersEvaluated. Sequence nodes chain their children the same way, and
 * control nodes pick which child sequence to run. DoUnwireEvents walks the tree to detach event
 * handlers and empty the child lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace A
{
	/// <summary>
	/// Expression that evaluates a DNN value against the current scope and reports the result
	/// synchronously, through EvaluationCompleted, during the Evaluate call.
	/// </summary>
	internal sealed class ValueExpression : Expression
	{
		private DNN value;

		public override event EventHandler<ResultEventArgs> EvaluationCompleted;

		public ValueExpression(DNN value)
		{
			this.value = value;
		}

		public override void Evaluate(Scope scope)
		{
			this.EvaluationCompleted(this, new ResultEventArgs(this.value.PL(scope)));
		}
	}

	/// <summary>
	/// Base of every node in the tree; subclasses implement Execute and signal the end of their
	/// work through the completed callback, passing a result or null.
	/// </summary>
	internal abstract class ActionNode
	{
		private string name;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public abstract void Execute(Scope scope, Action<object> completed);

		public ActionNode()
		{
		}

		public ActionNode(XElement element)
		{
			// The name comes from an attribute of the element; it is empty when the attribute is
			// absent.
			this.Name = NDL.I(element, OJK.N(18023), "", true);
		}
	}

	/// <summary>
	/// Assigns an expression or literal to a variable or field path given by the element's name and
	/// value attributes.
	/// </summary>
	internal sealed class AssignActionNode : ActionNode
	{
		private string value;

		private AssignmentStatement statement;

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public AssignActionNode(XElement element)
			: base(element)
		{
			// When either the name or the value is empty, the constructor logs through FFN.I and
			// returns early, so the statement field stays null.
			this.Value = NDL.I(element, OJK.N(48580), "", true);
			if (string.IsNullOrEmpty(this.Name))
			{
				FFN.I(OJK.N(193457), new object[0]);
				return;
			}
			if (string.IsNullOrEmpty(this.Value))
			{
				FFN.I(OJK.N(193530), new object[0]);
				return;
			}
			// A value wrapped in the recognised prefix and suffix is parsed as a script expression
			// after dropping its first two and last one characters, so a 10-character value leaves
			// its middle 7. Any other value, including one with the prefix but without the suffix,
			// becomes a literal ValueExpression.
			Expression expression = this.Value.StartsWith(OJK.N(193452)) ? (this.Value.EndsWith(OJK.N(7559)) ? ScriptEngine.ParseExpression(this.Value.Substring(2, this.Value.Length - 3)) : new ValueExpression(UNN.I(this.Value, QML.XL, null))) : new ValueExpression(UNN.I(this.Value, QML.XL, null));
			// A dotted name such as "a.b.c" assigns to field path ["b","c"] of variable "a". A
			// name without dots assigns the variable directly.
			string[] array = this.Name.Split('.');
			if (array.Length == 1)
			{
				this.statement = new AssignmentStatement(array[0], expression);
			}
			else
			{
				FieldExpression target = new FieldExpression(array[0], array.Skip(1).ToList());
				this.statement = new AssignmentStatement(target, expression);
			}
		}

		/// <summary>
		/// Completes through the statement's ExecutionCompleted event. If subscribing or executing
		/// throws, which includes the case where the constructor left no statement, completed is
		/// still called so the enclosing chain continues.
		/// </summary>
		public override void Execute(Scope scope, Action<object> completed)
		{
			EventHandler<ResultEventArgs> handler = null;
			handler = (sender, e) =>
			{
				try
				{
					// The handler removes itself first, so a later Execute of the same node does
					// not also trigger this run's continuation.
					this.statement.ExecutionCompleted -= handler;
					if (completed != null)
					{
						completed(null);
					}
				}
				catch
				{
				}
			};
			try
			{
				this.statement.ExecutionCompleted += handler;
				this.statement.Execute(scope);
			}
			catch
			{
				if (completed != null)
				{
					completed(null);
				}
			}
		}
	}

	/// <summary>
	/// Base for nodes whose XML attributes are evaluated as parameters before their own logic runs
	/// in OnParametersEvaluated.
	/// </summary>
	internal abstract class ParameterizedActionNode : ActionNode, ZEL
	{
		private sealed class ParameterState
		{
			public int Index;

			public Dictionary<string, object> Values;

			public Action<object> Completed;
		}

		protected List<ActionNode> parameters;

		protected List<ActionNode> children = new List<ActionNode>();

		public ParameterizedActionNode()
		{
		}

		public ParameterizedActionNode(XElement element)
			: base(element)
		{
			// Each attribute with a non-empty value becomes a QKN node named by the attribute's
			// local name, so the name attribute itself also becomes a parameter when present.
			// Evaluation follows attribute order.
			this.parameters = element.Attributes()
				.Where(attribute => !string.IsNullOrEmpty(attribute.Value))
				.Select<XAttribute, ActionNode>(attribute => new QKN(attribute.Value)
				{
					Name = attribute.Name.LocalName
				})
				.ToList();
		}

		/// <summary>
		/// Children added here are always wrapped in a SequenceActionNode, so a child element's own
		/// nested elements run as a sequence.
		/// </summary>
		protected ActionNode AddChild(XElement element)
		{
			ActionNode node = new SequenceActionNode(element);
			this.children.Add(node);
			return node;
		}

		/// <summary>
		/// Only the first child element with the given name is used. Null is returned when there is
		/// none, and callers treat a null branch as absent.
		/// </summary>
		protected ActionNode AddChild(XElement element, string name)
		{
			XElement childElement = element.Elements(name).FirstOrDefault();
			if (childElement != null)
			{
				return this.AddChild(childElement);
			}
			return null;
		}

		/// <summary>
		/// A missing key yields an empty string instead of null.
		/// </summary>
		protected static string GetString(Dictionary<string, object> values, string key)
		{
			object obj;
			if (values.TryGetValue(key, out obj))
			{
				return BN.aeo(obj);
			}
			return string.Empty;
		}

		/// <summary>
		/// Evaluates one parameter per step and recurses from its callback. The shared state object
		/// carries the index and the collected values across the asynchronous steps, and the final
		/// step passes them on.
		/// </summary>
		private void EvaluateParameters(Scope scope, ParameterState state)
		{
			if (state.Index < this.parameters.Count)
			{
				this.parameters[state.Index].Execute(scope, value =>
				{
					// The key is read from state.Index before the increment on the next line, so
					// each value is stored under its own parameter's name.
					state.Values[this.parameters[state.Index].Name] = value;
					state.Index++;
					this.EvaluateParameters(scope, state);
				});
			}
			else
			{
				this.OnParametersEvaluated(scope, state.Completed, state.Values);
			}
		}

		protected void EvaluateParameters(Scope scope, Action<object> completed)
		{
			this.EvaluateParameters(scope, new ParameterState
			{
				Index = 0,
				Values = new Dictionary<string, object>(),
				Completed = completed
			});
		}

		public override void Execute(Scope scope, Action<object> completed)
		{
			this.EvaluateParameters(scope, completed);
		}

		public virtual void OnParametersEvaluated(Scope scope, Action<object> completed, Dictionary<string, object> values)
		{
		}

		/// <summary>
		/// Recursively detaches handlers in every child and parameter that implements ZEL, then
		/// drops them. Afterwards the node has no parameters or children.
		/// </summary>
		public virtual void DoUnwireEvents()
		{
			foreach (ActionNode item in this.children)
			{
				if (item is ZEL)
				{
					(item as ZEL).DoUnwireEvents();
				}
			}
			if (this.parameters != null)
			{
				foreach (ActionNode item2 in this.parameters)
				{
					if (item2 is ZEL)
					{
						(item2 as ZEL).DoUnwireEvents();
					}
				}
			}
			this.parameters = null;
			this.children.Clear();
		}
	}

	/// <summary>
	/// Runs its child elements one after another and reports the last non-null child result. Its
	/// Execute replaces parameter evaluation, so the attribute parameters built by the base
	/// constructor are never run here.
	/// </summary>
	internal class SequenceActionNode : ParameterizedActionNode
	{
		private sealed class SequenceState
		{
			public int Index;

			public object Result;

			public Action<object> Completed;
		}

		public SequenceActionNode(XElement element)
			: base(element)
		{
			using (IEnumerator<XElement> enumerator = element.Elements().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Each child element is converted by FFN.I, and elements for which it returns
					// null are skipped.
					ActionNode node = FFN.I(enumerator.Current);
					if (node != null)
					{
						this.children.Add(node);
					}
				}
			}
		}

		private void RunNext(Scope scope, SequenceState state)
		{
			if (state.Index < this.children.Count)
			{
				this.children[state.Index].Execute(scope, result =>
				{
					if (result != null)
					{
						// A null result does not overwrite an earlier one. If the children return
						// "x", null, null, the sequence completes with "x".
						state.Result = result;
					}
					state.Index++;
					this.RunNext(scope, state);
				});
			}
			else if (state.Completed != null)
			{
				// Completed is cleared after the call so it fires only once per run. With no
				// children, it fires immediately with null.
				state.Completed(state.Result);
				state.Completed = null;
			}
		}

		public override void Execute(Scope scope, Action<object> completed)
		{
			this.RunNext(scope, new SequenceState
			{
				Index = 0,
				Result = null,
				Completed = completed
			});
		}
	}

	internal sealed class TypedSequenceActionNode : SequenceActionNode
	{
		private string type;

		public string Type
		{
			get
			{
				return this.type;
			}
			private set
			{
				this.type = value;
			}
		}

		public TypedSequenceActionNode(XElement element)
			: base(element)
		{
			// The type is read after the base constructor has already built the children.
			this.Type = NDL.I(element, OJK.N(15063), "", true);
		}
	}

	/// <summary>
	/// Runs a named operation with optional before, success and failure branches, and shows the
	/// screen's activity indicator while the operation is in progress.
	/// </summary>
	internal sealed class OperationActionNode : ParameterizedActionNode
	{
		private NTN operation;

		private ActionNode beforeNode;

		private ActionNode successNode;

		private ActionNode failureNode;

		private EventHandler<CFN> completedHandler;

		private EventHandler<WFN> failedHandler;

		private EventHandler cancelledHandler;

		private EventHandler unavailableHandler;

		public OperationActionNode(XElement element)
			: base(element)
		{
			if (string.IsNullOrEmpty(this.Name))
			{
				FFN.I(OJK.N(193605), new object[0]);
				return;
			}
			// The operation is looked up by name, ignoring case. If it is not found, the lookup is
			// logged and the node keeps a null operation, so Execute returns immediately.
			this.operation = UBL.MitaDex.QN.OT(this.Name, StringComparison.OrdinalIgnoreCase);
			if (this.operation == null)
			{
				FFN.I(OJK.N(193684), new object[] { this.Name });
				return;
			}
			this.beforeNode = this.AddChild(element, OJK.N(193735));
			this.successNode = this.AddChild(element, OJK.N(155440));
			this.failureNode = this.AddChild(element, OJK.N(193756));
		}

		private void RunSuccess(Scope scope, Action<object> completed)
		{
			if (this.successNode != null)
			{
				this.successNode.Execute(scope, completed);
				return;
			}
			if (completed != null)
			{
				completed(null);
			}
		}

		private void RunFailure(Scope scope, Action<object> completed)
		{
			if (this.failureNode != null)
			{
				this.failureNode.Execute(scope, completed);
				return;
			}
			if (completed != null)
			{
				completed(null);
			}
		}

		/// <summary>
		/// The operation's events call back into the branches. Handlers live in fields so
		/// UnwireOperation can remove exactly the delegates that were added.
		/// </summary>
		public override void Execute(Scope scope, Action<object> completed)
		{
			if (this.operation == null)
			{
				return;
			}
			ScreenProxy screen = null;
			VariableSymbol screenVariable = scope.GetVariable(OJK.N(43939));
			if (screenVariable != null)
			{
				screen = screenVariable.Value as ScreenProxy;
			}
			// Both the branches and the before node run in this scope built from the caller's
			// scope and the operation, not in the caller's scope.
			Scope operationScope = new BSN(scope, this.operation);
			// Handlers from an earlier run are removed before new ones replace them, so one
			// completion cannot fire two sets of handlers.
			this.UnwireOperation(this.operation);
			this.completedHandler = (sender, e) =>
			{
				this.UnwireOperation(this.operation);
				if (screen != null)
				{
					BX.IL(() =>
					{
						screen.HideActivityIndicator();
						// The screen is reset only when the operation's OT is non-zero and ZT is
						// true. The activity indicator is shown only for a non-zero OT.
						if (this.operation.OT != 0 && this.operation.ZT)
						{
							screen.Reset();
						}
					});
				}
				BX.IL(() => this.RunSuccess(operationScope, completed));
			};
			this.failedHandler = (sender, e) =>
			{
				this.UnwireOperation(this.operation);
				if (screen != null)
				{
					BX.IL(() => screen.HideActivityIndicator());
				}
				BX.IL(() => this.RunFailure(operationScope, completed));
				// The failure branch is scheduled before the exception is logged.
				YK.U(OJK.N(569146), new object[] { e.Exception });
			};
			this.cancelledHandler = (sender, e) =>
			{
				this.UnwireOperation(this.operation);
				BX.IL(() =>
				{
					if (screen != null)
					{
						screen.HideActivityIndicator();
					}
				});
			};
			this.unavailableHandler = (sender, e) =>
			{
				this.UnwireOperation(this.operation);
				// The unavailable path notifies through the EMN service, and the cancelled path
				// above does the same cleanup. Neither of them runs a success or failure branch.
				Pelvedor.IoC.ServiceLocator.Default.Resolve<EMN>().Q(UBL.MitaDex.QN.Name, AK.J[OJK.N(276209)]);
				BX.IL(() =>
				{
					if (screen != null)
					{
						screen.HideActivityIndicator();
					}
				});
			};
			this.operation.GF += this.completedHandler;
			this.operation.UF += this.failedHandler;
			this.operation.NT += this.cancelledHandler;
			this.operation.KT += this.unavailableHandler;
			if (screen != null && this.operation.OT != 0)
			{
				BX.IL(() => screen.ShowActivityIndicator());
			}
			// The before node's result is ignored; its completion only triggers the operation.
			if (this.beforeNode != null)
			{
				this.beforeNode.Execute(operationScope, result => this.operation.Execute());
				return;
			}
			this.operation.Execute();
		}

		public override void DoUnwireEvents()
		{
			this.UnwireOperation(this.operation);
		}

		private void UnwireOperation(NTN operation)
		{
			if (operation != null)
			{
				operation.GF -= this.completedHandler;
				operation.UF -= this.failedHandler;
				operation.NT -= this.cancelledHandler;
				operation.KT -= this.unavailableHandler;
			}
		}
	}

	/// <summary>
	/// Runs the then branch when the condition parameter passes BN.W and the else branch otherwise.
	/// </summary>
	internal sealed class IfActionNode : ParameterizedActionNode
	{
		private ActionNode thenNode;

		private ActionNode elseNode;

		public IfActionNode(XElement element)
			: base(element)
		{
			this.thenNode = this.AddChild(element, OJK.N(15054));
			this.elseNode = this.AddChild(element, OJK.N(33118));
		}

		public override void OnParametersEvaluated(Scope scope, Action<object> completed, Dictionary<string, object> values)
		{
			object condition;
			// Nothing runs when the condition parameter is absent, for example when its attribute
			// was empty and so never became a parameter.
			if (values.TryGetValue(OJK.N(193767), out condition))
			{
				if (BN.W(condition))
				{
					if (this.thenNode != null)
					{
						this.thenNode.Execute(scope, completed);
					}
				}
				else if (this.elseNode != null)
				{
					this.elseNode.Execute(scope, completed);
				}
			}
		}
	}

	/// <summary>
	/// Runs inline script text from the element's concatenated text content.
	/// </summary>
	internal sealed class ScriptActionNode : ParameterizedActionNode
	{
		private string script;

		private ScriptEngine engine;

		public ScriptActionNode(XElement element)
			: base(element)
		{
			this.script = element.Value;
		}

		public override void Execute(Scope scope, Action<object> completed)
		{
			// The engine is created and parsed only on the first run, bound to that run's scope.
			// Later runs reuse it.
			if (this.engine == null)
			{
				this.engine = new ScriptEngine(scope);
				this.engine.ParseScript(this.script);
			}
			this.engine.ExecuteEvent(OJK.N(136754), OJK.N(136754), null, 0);
			if (completed != null)
			{
				completed(null);
			}
		}
	}

	/// <summary>
	/// Picks a branch by validating the screen held in the scope. Execute is overridden, so
	/// attribute parameters are not evaluated.
	/// </summary>
	internal sealed class ValidateActionNode : ParameterizedActionNode
	{
		private ActionNode validNode;

		private ActionNode invalidNode;

		public ValidateActionNode(XElement element)
			: base(element)
		{
			this.validNode = this.AddChild(element, OJK.N(155440));
			this.invalidNode = this.AddChild(element, OJK.N(193756));
		}

		public override void Execute(Scope scope, Action<object> completed)
		{
			if ((scope.GetVariable(OJK.N(43939)).Value as ScreenProxy).Validate())
			{
				if (this.validNode != null)
				{
					this.validNode.Execute(scope, completed);
				}
			}
			else if (this.invalidNode != null)
			{
				this.invalidNode.Execute(scope, completed);
			}
		}
	}

	/// <summary>
	/// Loop node whose condition parameter is re-evaluated before every iteration, because each
	/// pass calls Execute again.
	/// </summary>
	internal sealed class WhileActionNode : ParameterizedActionNode
	{
		[Obsolete("Kept alive for 'Harbor' backwards compatibility")]
		private ActionNode legacyBodyNode;

		private ActionNode bodyNode;

		private ActionNode exitNode;

		public WhileActionNode(XElement element)
			: base(element)
		{
			this.legacyBodyNode = this.AddChild(element, OJK.N(193776));
			this.bodyNode = this.AddChild(element, OJK.N(15054));
			this.exitNode = this.AddChild(element, OJK.N(193785));
		}

		/// <summary>
		/// The body nodes run in order, and the loop re-evaluates its parameters only after they
		/// call back. The loop recurses once per iteration.
		/// </summary>
		public override void OnParametersEvaluated(Scope scope, Action<object> completed, Dictionary<string, object> values)
		{
			object result = null;
			object condition;
			// A missing condition ends the call without running any branch.
			if (values.TryGetValue(OJK.N(193767), out condition))
			{
				if (BN.W(condition))
				{
					Action runBody = () =>
					{
						if (this.bodyNode != null)
						{
							this.bodyNode.Execute(scope, value =>
							{
								if (value != null)
								{
									result = value;
								}
								this.Execute(scope, completed);
							});
							return;
						}
						this.Execute(scope, completed);
					};
					// In each iteration the legacy body runs first and the body runs after its
					// callback. A value returned by either body, when not null, is kept in result.
					if (this.legacyBodyNode != null)
					{
						this.legacyBodyNode.Execute(scope, value =>
						{
							if (value != null)
							{
								result = value;
							}
							runBody();
						});
						return;
					}
					runBody();
					return;
				}
				if (this.exitNode != null)
				{
					this.exitNode.Execute(scope, completed);
					return;
				}
				completed(result);
			}
		}
	}

	/// <summary>
	/// Passes selected parameter values to a host callback, then runs the element's children as a
	/// sequence.
	/// </summary>
	internal sealed class CallbackActionNode : ParameterizedActionNode
	{
		private string[] parameterNames;

		private Action<object[]> callback;

		private ActionNode sequence;

		public CallbackActionNode(XElement element, Action<object[]> callback, params string[] parameterNames)
			: base(element)
		{
			this.callback = callback;
			this.parameterNames = parameterNames;
			this.sequence = new SequenceActionNode(element);
		}

		public override void OnParametersEvaluated(Scope scope, Action<object> completed, Dictionary<string, object> values)
		{
			if (this.callback != null)
			{
				// Values are passed in parameterNames order, with null for a name that has no
				// evaluated value. The callback returns before the sequence starts.
				this.callback(this.parameterNames.Select(name =>
				{
					object value;
					if (values.TryGetValue(name, out value))
					{
						return value;
					}
					return null;
				}).ToArray());
			}
			// This sequence is built from the same element, but its Execute does not evaluate
			// attributes, so they are evaluated only once, by this node.
			this.sequence.Execute(scope, completed);
		}
	}

	/// <summary>
	/// Like CallbackActionNode, but two special names resolve to the screen's data list and
	/// selected item instead of to parameter values.
	/// </summary>
	internal sealed class ScreenCallbackActionNode : ParameterizedActionNode
	{
		private string[] parameterNames;

		private Action<object[]> callback;

		private ActionNode sequence;

		public ScreenCallbackActionNode(XElement element, Action<object[]> callback, params string[] parameterNames)
			: base(element)
		{
			this.callback = callback;
			this.parameterNames = parameterNames;
			this.sequence = new SequenceActionNode(element);
		}

		public override void OnParametersEvaluated(Scope scope, Action<object> completed, Dictionary<string, object> values)
		{
			if (this.callback != null)
			{
				this.callback(this.parameterNames.Select(name => ResolveValue(scope, values, name)).ToArray());
			}
			this.sequence.Execute(scope, completed);
		}

		/// <summary>
		/// The special names are compared case-insensitively. When the scope's screen variable
		/// holds no ScreenProxy, the lookup falls back to the parameter values.
		/// </summary>
		private static object ResolveValue(Scope scope, Dictionary<string, object> values, string name)
		{
			if (string.Equals(name, OJK.N(569233), StringComparison.OrdinalIgnoreCase))
			{
				ScreenProxy screen = scope.GetVariable(OJK.N(43939)).Value as ScreenProxy;
				if (screen != null)
				{
					return screen.DataList;
				}
			}
			if (string.Equals(name, OJK.N(569264), StringComparison.OrdinalIgnoreCase))
			{
				ScreenProxy screen = scope.GetVariable(OJK.N(43939)).Value as ScreenProxy;
				if (screen != null)
				{
					return screen.SelectedItem;
				}
			}
			// The first key whose lowercased form matches is used. When nothing matches, the
			// default pair has a null key, so null is returned.
			KeyValuePair<string, object> pair = values.FirstOrDefault(item => item.Key.ToLower() == (name ?? "").ToLowerInvariant());
			if (!pair.Equals(default(KeyValuePair<string, object>)))
			{
				return pair.Value;
			}
			return null;
		}
	}

	/// <summary>
	/// Shows a choice dialog and runs the child sequence of whichever option the user picks.
	/// </summary>
	internal sealed class ChoiceActionNode : ParameterizedActionNode
	{
		private EMN dialogService;

		private Dictionary<string, ActionNode> options;

		public ChoiceActionNode(XElement element)
			: base(element)
		{
			this.dialogService = Pelvedor.IoC.ServiceLocator.Default.Resolve<EMN>();
			// With no child elements there is a single option whose node is null, so choosing it
			// runs nothing.
			if (element.Elements().Count() == 0)
			{
				this.options = new Dictionary<string, ActionNode>
				{
					{ OJK.N(25629), null }
				};
				return;
			}
			try
			{
				// Each option is keyed by the child's attribute or, when that is missing, by its
				// element name. Duplicate keys make ToDictionary throw; the exception is logged
				// and options stays null, so the dialog is never shown.
				this.options = element.Elements().ToDictionary(
					child => NDL.I(child, OJK.N(15973), null, false) ?? child.Name.LocalName,
					child => this.AddChild(child));
			}
			catch (Exception exception)
			{
				YK.U(exception);
			}
		}

		/// <summary>
		/// The index is mapped back through the same key enumeration that built the dialog labels,
		/// so index 1 runs the option shown second.
		/// </summary>
		private void RunOption(int index, Scope scope, Action<object> completed)
		{
			ActionNode node = this.options[this.options.Keys.ElementAt(index)];
			if (node != null)
			{
				node.Execute(scope, completed);
			}
		}

		public override void DoUnwireEvents()
		{
			base.DoUnwireEvents();
			if (this.options != null)
			{
				this.options.Clear();
			}
		}

		public override void OnParametersEvaluated(Scope scope, Action<object> completed, Dictionary<string, object> values)
		{
			if (this.options != null)
			{
				// The two texts come from parameter values and are empty when their attributes are
				// missing. Each option label is looked up in AK.J by its key.
				this.dialogService.Q(GetString(values, OJK.N(16336)), GetString(values, OJK.N(54468)), index => this.RunOption(index, scope, completed), this.options.Keys.Select(key => AK.J[key]).ToArray());
			}
		}
	}
}
