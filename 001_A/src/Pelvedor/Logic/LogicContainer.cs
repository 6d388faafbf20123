/*
 * Builds a tree of logic statements from XML and runs it asynchronously, with each Statement
 * reporting its result through a callback rather than a return value. For a LogicStatement, every
 * non-empty XML attribute becomes a ScriptExpression; by default Execute evaluates them one after
 * another, collects the results by attribute name, then calls ExecuteWithParameters. StatementList
 * runs its child nodes in sequence, starting each one from the previous one's callback, and passes
 * on the last non-null result. A value written as "!{...}" is handed to ScriptEngine, and any
 * other value goes through Expressions.Parser. WebServiceLogic attaches web service event handlers
 * for each run and continues the chain on the UI through UIManager.Execute, while DoUnwireEvents
 * walks child nodes to detach handlers.
 */
using System;
using ScriptablePropertiesScope = A.ScriptablePropertiesScope;
using System.Linq;
using System.Xml.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Expressions;
using System.Collections.Generic;
using MitaDex;
using Pelvedor.Scripting.Statements;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Scripting.Internals;
using Pelvedor.DataModel;

namespace Pelvedor.Logic
{


    /// <summary>
    /// Wraps one attribute value as a statement whose callback receives the evaluated value. Only
    /// one of the two fields is set.
    /// </summary>
    internal class ScriptExpression : Statement
    {
        private Expression evaluation;
        private IExpression evaluation2;

        public ScriptExpression(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // After this error both fields stay null, so Execute calls back with null.
                LogicEngine.ParseError("invalid value in expression");
                return;
            }
            
            if (value.StartsWith("!{") && value.EndsWith("}"))
            {
                // Cuts off the leading "!{" and the closing "}": "!{a + b}" passes "a + b" to the
                // script engine.
                this.evaluation = ScriptEngine.ParseExpression(value.Substring(2, value.Length - 3));
            }
            else
            {
                this.evaluation2 = Pelvedor.Expressions.Parser.Parse(value, LayoutDefinition.CommandHandler);
            }
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            if (evaluation == null && evaluation2 == null)
            {
                callback(null);
                return;
            }

            if (evaluation2 != null)
            {
                // Parser expressions evaluate synchronously, so the callback runs before Execute
                // returns.
                callback(evaluation2.Evaluate(scope));
                return;
            }

            EventHandler<ResultEventArgs> evaluationCompletedHandler = null;
            evaluationCompletedHandler = (sender, e) =>
            {
                // The handler detaches itself before calling back, so a later run of the same
                // expression does not also fire this run's callback.
                evaluation.EvaluationCompleted -= evaluationCompletedHandler;
                callback(e.Result);
            };
            evaluation.EvaluationCompleted += evaluationCompletedHandler;

            evaluation.Evaluate(scope);
        }
    }

    /// <summary>
    /// Adapts a synchronous IExpression to the event-based Expression model. EvaluationCompleted is
    /// raised inside Evaluate itself, so handlers must be attached before Evaluate is called.
    /// </summary>
    internal class AMExpression : Expression
    {
        private IExpression expr;

        public AMExpression(IExpression expr)
        {
            this.expr = expr;
        }

        public override void Evaluate(Scope scope)
        {
            EvaluationCompleted(this, new ResultEventArgs(expr.Evaluate(scope)));
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;
    }

    internal abstract class Statement
    {
        public string Name { get; set; }

        public abstract void Execute(Scope scope, Action<object> callback);

        public Statement()
        {
        }

        public Statement(XElement xml)
        {
            // Name also serves as the key under which the statement's result is stored when it is
            // used as a parameter.
            Name = xml.GetAttributeValue("name");
        }
    }

    internal class AssignmentStatement : Statement
    {
        private Pelvedor.Scripting.Statements.AssignmentStatement script;

        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Name is the assignment target and "value" is the source. If either is empty, script
        /// stays null.
        /// </summary>
        public AssignmentStatement(XElement xml) : base(xml)
        {
            this.Value = xml.GetAttributeValue("value", "");

            if (string.IsNullOrEmpty(Name))
            {
                LogicEngine.ParseError("invalid name in assignment statement");
                return;
            }

            if (string.IsNullOrEmpty(Value))
            {
                LogicEngine.ParseError("invalid value in assignment statement");
                return;
            }

            Expression valueExpression;

            // Same "!{...}" rule as ScriptExpression; plain values are wrapped in AMExpression so
            // both kinds fit the script AssignmentStatement.
            if (this.Value.StartsWith("!{") && this.Value.EndsWith("}"))
            {
                valueExpression = ScriptEngine.ParseExpression(Value.Substring(2, Value.Length - 3));
            }
            else
            {
                valueExpression = new AMExpression(Pelvedor.Expressions.Parser.Parse(Value, LayoutDefinition.CommandHandler));
            }

            // A dotted target such as "user.address.city" becomes a FieldExpression on "user" with
            // the path ["address", "city"]; a name without dots assigns a plain variable.
            string[] terms = Name.Split('.');

            if (terms.Length == 1)
            {
                script = new Pelvedor.Scripting.Statements.AssignmentStatement(terms[0], valueExpression);
                return;
            }

            // combined lvalue expression
            FieldExpression leftValueExpression = new FieldExpression(terms[0], terms.Skip(1).ToList());
            script = new Pelvedor.Scripting.Statements.AssignmentStatement(leftValueExpression, valueExpression);

        }


        /// <summary>
        /// Always calls back with null, so an assignment never replaces the result carried by a
        /// StatementList.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            EventHandler<ResultEventArgs> completedHandler = null;

            completedHandler = (sender, e) =>
            {
                // The rest of the chain runs inside this callback, so any exception thrown there
                // is swallowed here.
                try
                {
                    script.ExecutionCompleted -= completedHandler;

                    if (callback != null)
                    {
                        callback(null);
                    }
                }
                catch
                {
                }
            };

            try
            {
                script.ExecutionCompleted += completedHandler;
                script.Execute(scope);
            }
            catch
            {
                // This also covers a script left null by a failed construction: the access throws,
                // and the chain still continues with null.
                if (callback != null)
                {
                    callback(null);
                }
            }
        }
    }

    internal abstract class LogicStatement : Statement, ICanUnwireEvents
    {
        /// <summary>
        /// One ScriptExpression for each non-empty XML attribute, including "name", in document
        /// order.
        /// </summary>
        protected List<Statement> parameterStatements;

        /// <summary>
        /// Holds the nodes built by ParseNode (and, in StatementList, the parsed children) so
        /// DoUnwireEvents can reach them.
        /// </summary>
        protected List<Statement> childStatments = new List<Statement>();

        public LogicStatement()
        {
        }

        public LogicStatement(XElement xml) : base(xml)
        {
            // Attributes with empty values are skipped, so their keys are missing from the
            // parameter dictionary, not set to null.
            this.parameterStatements = xml.Attributes().Where(att => !string.IsNullOrEmpty(att.Value)).Select(att => (Statement)new ScriptExpression(att.Value) { Name = att.Name.LocalName }).ToList();
        }

        protected Statement ParseNode(XElement subNode)
        {
            // The subnode's child elements become a StatementList. Because StatementList overrides
            // Execute, the subnode's own attributes are parsed but never evaluated.
            Statement node = new StatementList(subNode);
            this.childStatments.Add(node);
            return node;
        }

        protected Statement ParseNode(XElement xml, string nodeName)
        {
            // Only the first element with that name is used; null means the branch is absent.
            var test = xml.Elements(nodeName).FirstOrDefault();

            if (test != null)
            {
                return this.ParseNode(test);
            }

            return null;
        }

        protected static string ReadParamAsString(Dictionary<string, object> param, string key)
        {
            object paramValue;
            if (param.TryGetValue(key, out paramValue))
            {
                return Global.DBString(paramValue);
            }

            // A missing key reads as an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// State shared by the chained callbacks of one parameter run: Teller is the index of the
        /// next parameter, and Values holds the results by name.
        /// </summary>
        class ExecutionContext
        {
            public int Teller;
            public Dictionary<string, object> Values;
            public Action<object> Callback;
        }

        /// <summary>
        /// Each parameter's callback stores its result and then starts the next parameter, so all
        /// parameters are evaluated in order before ExecuteWithParameters runs. For name="x"
        /// test="!{a &gt; 1}", Values ends up with the keys "name" and "test". A parameter that
        /// never calls back stops the statement there.
        /// </summary>
        void ExecutionParameterResolvmentInteral(Pelvedor.Scripting.Scope scope, ExecutionContext context)
        {
            if (context.Teller < this.parameterStatements.Count)
            {
                this.parameterStatements[context.Teller].Execute(scope, result =>
                 {
                     // Teller is read before it is incremented, so the result is stored under the
                     // name of the statement that produced it.
                     context.Values[this.parameterStatements[context.Teller].Name] = result;
                     ++context.Teller;
                     ExecutionParameterResolvmentInteral(scope, context);
                 });
            }
            else
            {
                ExecuteWithParameters(scope, context.Callback, context.Values);
            }
        }

        protected void ExecuteParameterResolvement(Scope scope, Action<object> callback)
        {
            ExecutionParameterResolvmentInteral(scope, 
                new ExecutionContext 
                { 
                    Teller = 0, 
                    Values = new Dictionary<string, object>(), 
                    Callback = callback 
                });
        }
        
        /// <summary>
        /// Subclasses that override Execute, such as StatementList, ScriptLogic, ValidationLogic
        /// and WebServiceLogic, skip parameter resolution entirely.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            ExecuteParameterResolvement(scope, callback);
        }

        /// <summary>
        /// The base version neither acts nor calls back, so an enclosing list stops at a subclass
        /// that does not override it.
        /// </summary>
        public virtual void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object > parameterValues)
        {
        }

        /// <summary>
        /// Detaches handlers in children and parameters that implement ICanUnwireEvents. Afterwards
        /// parameterStatements is null and the child list is empty.
        /// </summary>
        public virtual void DoUnwireEvents()
        {
            foreach (var node in this.childStatments)
            {
                if (node is ICanUnwireEvents)
                {
                    (node as ICanUnwireEvents).DoUnwireEvents();
                }
            }

            if (this.parameterStatements != null)
            {
                foreach (var node in this.parameterStatements)
                {
                    if (node is ICanUnwireEvents)
                    {
                        (node as ICanUnwireEvents).DoUnwireEvents();
                    }
                }
            }

            this.parameterStatements = null;
            this.childStatments.Clear();
        }
    }

    internal class StatementList : LogicStatement
    {
        class ExecutionContext
        {
            public int Teller;
            public object Result;
            public Action<object> Callback;
        }

        public StatementList(XElement xml) : base(xml)
        {
            // Elements for which LogicEngine.ParseNode returns null are left out and do not take
            // part in execution.
            foreach (XElement subNode in xml.Elements())
            {
                Statement node = LogicEngine.ParseNode(subNode);
                
                if (node != null)
                {
                    this.childStatments.Add(node);
                }
            }
        }

        void ExecutionCallBack(Scope scope, ExecutionContext context)
        {
            if (context.Teller < childStatments.Count)
            {
                // The next child starts only from the previous child's callback. A null result
                // keeps the earlier value, so results null, 5, null end with 5.
                childStatments[context.Teller].Execute(scope, result => 
                {
                    if (result != null)
                    {
                        context.Result = result;
                    }
                    ++context.Teller;
                    ExecutionCallBack(scope, context);
                });
            }
            else
            {
                if (context.Callback != null)
                {
                    context.Callback(context.Result);
                    // Cleared after the first call, so the completion callback fires at most once
                    // per run.
                    context.Callback = null;
                }
            }
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            ExecutionCallBack(scope, new ExecutionContext { Teller = 0, Result = null, Callback = callback });
        }
    }

    internal class Event : StatementList
    {
        public string Type
        {
            get;
            private set;
        }

        public Event(XElement xml) : base(xml)
        {
            // Type comes from the "type" attribute; the element's children run like any other
            // StatementList.
            this.Type = xml.GetAttributeValue("type");
        }
    }

    internal class WebServiceLogic : LogicStatement
    {
        private AMWebservice webService;
        private Statement Assignment;
        private Statement Success;
        private Statement Fail;

        /// <summary>
        /// The statement's name selects the web service, matched case-insensitively. The child
        /// elements "assignment", "success" and "error" give the optional branches, and a missing
        /// service leaves webService null.
        /// </summary>
        public WebServiceLogic(XElement xml) : base(xml)
        {
            if (string.IsNullOrEmpty(this.Name))
            {
                LogicEngine.ParseError("webservice name has not been specified!");
                return;
            }

            this.webService = AppData.MitaDex.DreamApp.GetWebserviceByName(this.Name, StringComparison.OrdinalIgnoreCase);

            if (this.webService == null)
            {
                LogicEngine.ParseError("webservice not found: {0}", this.Name);
                return;
            }

            this.Assignment = ParseNode(xml, "assignment");
            this.Success = ParseNode(xml, "success");
            this.Fail = ParseNode(xml, "error");
        }

        private void ExecuteWebServiceSucces(Scope scope, Action<object> callback)
        {
            if (Success != null)
            {
                Success.Execute(scope, callback);
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        }

        private void ExecuteWebServiceFail(Scope scope, Action<object> callback)
        {
            if (Fail != null)
            {
                Fail.Execute(scope, callback);
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        }

        /// <summary>
        /// Kept in fields so the same delegates can be removed later; each Execute replaces them
        /// with new ones that capture that run's scope and callback.
        /// </summary>
        EventHandler<AMWebserviceOnSuccessEventArgs> _onSuccess;
        EventHandler<AMWebserviceOnFailedEventArgs> _onFailure;
        EventHandler _onCancelled;
        EventHandler _onInvalidParameters;

        public override void Execute(Scope scope, Action<object> callback)
        {
            if (this.webService == null)
            {
                // Without a service, the callback is never called and the chain stops here.
                return;
            }

            ScreenProxy screenProxy = null;

            // The screen is read from the outer scope, before it is wrapped around the web
            // service.
            var screenVariable = scope.GetVariable("screen");
            if (screenVariable != null)
            {
                screenProxy = screenVariable.Value as ScreenProxy;
            }

            // The assignment, success and error branches all run in this scope, which is wrapped
            // around the web service.
            scope = new A.ScriptablePropertiesScope(scope, webService);

            // make sure we do not handle old events for previous execution
            UnwireWebservice(webService);

            _onSuccess = (sender, e) =>
            {
                // Unwiring first makes each run react to a single outcome.
                UnwireWebservice(webService);

                if (screenProxy != null)
                {
                    UIManager.Execute(() =>
                    {
                        screenProxy.HideActivityIndicator();

                        // Only non-GET calls that succeed can reset the screen, and only when
                        // ClearInputAfterSuccess is set.
                        if (webService.HttpMethod != Environment.DataProviderMethod.GET)
                        {
                            if (webService.ClearInputAfterSuccess)
                            {
                                screenProxy.Reset();
                            }
                        }
                    });
                }

                UIManager.Execute(() =>
                {
                    ExecuteWebServiceSucces(scope, callback);
                });
            };

            _onFailure = (s, e) =>
            {
                UnwireWebservice(webService);

                if (screenProxy != null)
                {
                    UIManager.Execute(() =>
                    {
                        screenProxy.HideActivityIndicator();
                    });
                }

                UIManager.Execute(() =>
                {
                    ExecuteWebServiceFail(scope, callback);
                });

                Log.Warning("execution of webservice from logic fail\n{0}", e.Exception);
            };
            // Cancelled and invalid-input outcomes only hide the indicator (the latter also shows
            // a message) and never call the callback, so an enclosing list does not continue.
            _onCancelled = (s, e) =>
            {
                UnwireWebservice(webService);

                UIManager.Execute(() =>
                {
                    if (screenProxy != null)
                    {
                        screenProxy.HideActivityIndicator();
                    }
                });
            };
            _onInvalidParameters = (s, e) =>
            {
                UnwireWebservice(webService);

                ServiceLocator.Default.Resolve<IMessageService>().ShowMessage(AppData.MitaDex.DreamApp.Name, L.S["Please fill out all the required fields."]);

                UIManager.Execute(() =>
                {
                    if (screenProxy != null)
                    {
                        screenProxy.HideActivityIndicator();
                    }
                });
            };

            // The handlers are attached before the service runs, so outcomes raised during Execute
            // are still caught.
            webService.OnSuccess += _onSuccess;
            webService.OnFailure += _onFailure;
            webService.OnCancelled += _onCancelled;
            webService.OnInvalidInputParameters += _onInvalidParameters;

            // The indicator is shown only for non-GET calls; every outcome handler hides it
            // regardless.
            if (screenProxy != null && webService.HttpMethod != Environment.DataProviderMethod.GET)
            {
                UIManager.Execute(() => 
                {
                    screenProxy.ShowActivityIndicator();
                });
            }

            if (this.Assignment != null)
            {
                // The assignment branch sets values before the call, and its result is ignored.
                this.Assignment.Execute(scope, result =>
                {
                    webService.Execute();
                });
            }
            else
            {
                webService.Execute();
            }
        }

        public override void DoUnwireEvents()
        {
            UnwireWebservice(webService);
        }

        private void UnwireWebservice(AMWebservice webservice)
        {
            if (webservice != null)
            {
                webservice.OnSuccess -= _onSuccess;
                webservice.OnFailure -= _onFailure;
                webservice.OnCancelled -= _onCancelled;
                webservice.OnInvalidInputParameters -= _onInvalidParameters;

                webservice = null;
            }
        }
    }

    internal class IfLogic : LogicStatement
    {
        private Statement trueTree, falseTree;

        public IfLogic(XElement xml) : base(xml)
        {
            // Runs "true" or "false" depending on Global.DBBool of the "test" parameter. When test
            // is missing or the chosen branch is absent, the callback is not called.
            this.trueTree = ParseNode(xml, "true");
            this.falseTree = ParseNode(xml, "false");
        }
  
        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            object test;
            
            if (parameterValues.TryGetValue("test", out test))
            {            
                if (Global.DBBool(test))
                {
                    if (this.trueTree != null)
                    {
                        trueTree.Execute(scope, callback);
                    }
                }
                else if (this.falseTree != null)
                {
                    falseTree.Execute(scope, callback);
                }
            }
        }
    }

    internal class ScriptLogic : LogicStatement
    {
        private string scriptValue;

        private ScriptEngine Script;

        public ScriptLogic(XElement xml) : base(xml)
        {
            // The script text is the element's full text content.
            this.scriptValue = xml.Value;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The engine is built and parsed on the first run only; later runs reuse the engine
            // made with the first call's scope.
            if (this.Script == null)
            {
                this.Script = new ScriptEngine(scope);
                this.Script.ParseScript(this.scriptValue);
            }

            // The callback follows immediately with null, without waiting for the script's work.
            this.Script.ExecuteEvent("start", "start", null, 0);

            if (callback != null)
            {
                callback(null);
            }
        }
    }

    internal class ValidationLogic : LogicStatement
    {
        private Statement successTree, errorTree;

        public ValidationLogic(XElement xml) : base(xml)
        {
            this.successTree = ParseNode(xml, "success");
            this.errorTree = ParseNode(xml, "error");
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // Requires a "screen" variable that holds a ScreenProxy. If the chosen branch is
            // absent, the callback is not called.
            var validated = (scope.GetVariable("screen").Value as ScreenProxy).Validate();

            if (validated)
            {
                if (this.successTree != null)
                {
                    successTree.Execute(scope, callback);
                }
            }
            else if (this.errorTree != null)
            {
                errorTree.Execute(scope, callback);
            }
        }
    }

    internal class WhileLogic : LogicStatement
    {
        [Obsolete("Kept alive for 'Armada' backwards compatibility")]
        private Statement tree;

        private Statement @true, done;

        public WhileLogic(XElement xml) : base(xml)
        {
            // "tree", when present, runs before "true" in each pass; its non-null result also
            // counts as the loop result.
            this.tree = ParseNode(xml, "tree");
            this.@true = ParseNode(xml, "true");
            this.done = ParseNode(xml, "done");
        }

        /// <summary>
        /// Each true iteration runs the bodies in order and calls Execute again only after they
        /// call back, re-evaluating "test" recursively. A long loop nests deeper and can
        /// overflow the stack. Without "done", the final callback gets the last result that a
        /// pass set.
        /// </summary>
        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            // Each recursive pass has its own callResult. The wrapper r => callback(r ??
            // callResult) passes the newest non-null value outward. For example, if pass 1 sets 7
            // and pass 2 finds test false with no "done", pass 2 calls back null and pass 1's
            // wrapper replaces it with 7.
            object callResult = null;

            object test;
            if (parameterValues.TryGetValue("test", out test)) 
            {
                if (Global.DBBool(test))
                {
                    System.Action runBody = () =>
                    {
                        if (this.@true != null)
                        {
                            this.@true.Execute(scope, r => 
                                { 
                                    if (r != null) 
                                    { 
                                        callResult = r; 
                                    } 
                                    this.Execute(scope, done != null ? callback : r2 => callback(r2 ?? callResult));
                                });
                            return;
                        }
                        // With no "true" branch, the next test runs at once, so a test that stays
                        // true keeps recursing without a body.
                        this.Execute(scope, done != null ? callback : r => callback(r ?? callResult));
                    };
                    if (this.tree != null)
                    {
                        this.tree.Execute(scope, r => 
                            { 
                                if (r != null) 
                                { 
                                    callResult = r; 
                                } 
                                runBody();
                            });
                        return;
                    }
                    runBody();
                }
                else
                {
                    if (done != null)
                    {
                        done.Execute(scope, callback);
                    }
                    else
                    {
                        callback(callResult);
                    }
                }
            }
        }
    }

    internal class MethodeStatement : LogicStatement
    {
        private string[] parameters;

        private Action<object[]> execute;

        private Statement childStatement;

        public MethodeStatement(XElement xml, Action<object[]> execute, params string[] parameters) : base(xml)
        {
            this.execute = execute;
            this.parameters = parameters;
            // The same element's children run after the action. This list is not in
            // childStatments, so DoUnwireEvents does not reach it.
            this.childStatement = new StatementList(xml);
        }

        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            if (execute != null)
            {
                // Values are passed in the order of the parameter names, with null for names that
                // were not resolved: for ("url", "title") and only url set, the array is [url
                // value, null].
                execute(parameters.Select(p => 
                    {
                        object paramValue;
                        
                        if (parameterValues.TryGetValue(p, out paramValue))
                        {
                            return paramValue;
                        }
                        
                        return null;
                    }).ToArray());
            }

            childStatement.Execute(scope, callback);
        }
    }
}
