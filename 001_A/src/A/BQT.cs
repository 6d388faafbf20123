using Pelvedor.Scripting;
using System.Collections.Generic;
using System.Xml.Linq;
using MitaDex;

namespace A
{
    /// <summary>
    /// A query subclass responsible for "when" statements.
    /// </summary>
    internal sealed class BQT : HQT
    {
        /// <summary>
        /// Sub queries executed when the condition is true or false.
        /// </summary>
        JQT ifQuery, elseQuery;
        /// <summary>
        /// Initializes a new instance of the <see cref="BQT"/> class.
        /// </summary>
        /// <param name="element">The xelement.</param>
        public BQT(XElement element)
            : base(element)
        {
            ifQuery = this.TT(element, BWU.J(83096));
            elseQuery = this.TT(element, BWU.J(120527));
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="values">The evaluated values.</param>
        public override void JT(Scope scope, System.Action<object> callback, Dictionary<string, object> values)
        {
            object condition;
            // Without a condition value neither branch runs and callback is never invoked.
            if (values.TryGetValue(BWU.J(480563), out condition))
            {
                // The condition is interpreted by Global.DBBool, so values that are not bool also decide
                // the branch.
                if (Global.DBBool(condition))
                {
                    // A missing branch query leaves the callback uncalled, and callers must not
                    // wait for it.
                    if (ifQuery != null)
                        ifQuery.GT(scope, callback);
                }
                else
                {
                    if (elseQuery != null)
                        elseQuery.GT(scope, callback);
                }
            }
        }
    }
}
