using System;
using System.Xml.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;
using System.Linq;
using DebugLib;

namespace Pelvedor
{
    /// <summary>
    /// An action that sets a view model property to a specified value.
    /// </summary>
    internal sealed class SetPropertyAction : Action
    {
        /// <summary>
        /// The statement used to set the property.
        /// </summary>
        private AssignmentStatement stmt;

        /// <summary>
        /// The value to set the property to.
        /// </summary>
        private string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPropertyAction"/> class.
        /// </summary>
        /// <param name="actionElement">The action element.</param>
        public SetPropertyAction(XElement actionElement) : base(actionElement)
        {
            this.Value = actionElement.GetAttributeValue("Value");
            // An empty Name or Value is traced and ends construction early, so no statement is
            // built.
            if (String.IsNullOrEmpty(Name))
            {
                {
					DebugService.Trace("SetProperty action can't have empty Name property");
					return;
				}

            }

            if (String.IsNullOrEmpty(Value))
            {
                {
					DebugService.Trace("SetProperty action can't have empty Value property");
					return;
				}

            }

            Expression rhs;
            // Only a value both starting with "@{" and ending with "}@" is parsed as script;
            // anything else, including text with just one of the markers, is assigned as unescaped
            // literal text.
            if (Value.StartsWith(@"@{") && Value.EndsWith(@"}@"))
            {
                // Value is code
                rhs = ScriptEngine.ParseExpression(Value.Substring(2, Value.Length - 4));
            }
            else
            {
                rhs = new ConstantExpression(Value.Unescape());
            }

            // A name without a dot assigns a plain variable; "vm.Person.Name" becomes root "vm"
            // with member path ["Person", "Name"].
            string[] exploded = Name.Split('.');
            switch (exploded.Length)
            {
                case 1:
                    stmt = new AssignmentStatement(exploded[0], rhs);
                    break;

                default:
                    FieldExpression fe = new FieldExpression(exploded[0], exploded.Skip(1).ToList());
                    stmt = new AssignmentStatement(fe, rhs);
                    break;

            }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }


        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="scope">The scope in which to execute.</param>
        /// <param name="cb">Callback to be invoked after execution completes - don't define or set to <c>null</c> if no cb needed</param>
        public override void Execute(Scope scope, Action<object> cb)
        {
            // Declared as null first so the lambda can refer to itself and unsubscribe.
            EventHandler<ResultEventArgs> handler = null;
            handler = (sender, e) =>
            {
                try
                {
                    // Unsubscribing first means the handler fires once per Execute and does not
                    // pile up across repeated runs.
                    stmt.ExecutionCompleted -= handler;
                    if (cb != null)
                    {
                        cb(null);
                    }
                }
                catch
                {
                }
            };
            try
            {
                stmt.ExecutionCompleted += handler;
                stmt.Execute(scope);
            }
            catch
            {
                // The callback also runs when execution throws, with null as on success.
                if (cb != null)
                {
                    cb(null);
                }
            }
        }
    }
}
