/*
 * Repeats a body while a condition qualifier holds. It loops by re-running the base class's
 * qualifier evaluation, which re-enters OnQualifiersEvaluated. A failed condition hands control to
 * the otherwise branch, or reports the latest non-null body result.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Model;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Operators;
using A;

namespace AndroidSharp.Scripting.Expressions
{
	internal sealed class LoopOperand : QualifiedOperand
	{
		#region Members

		[Obsolete("Kept alive for 'Armada' backwards compatibility")]
		private readonly VJL _legacyBody = null;
		private readonly VJL _body = null;
		private readonly VJL _otherwise = null;

		#endregion

		#region Constructors

		public LoopOperand(XElement element) : base(element)
		{
			_legacyBody = AddChildOperand(element, IPC.D(475109));
			_body = AddChildOperand(element, IPC.D(83629));
			_otherwise = AddChildOperand(element, IPC.D(475118));
		}

		#endregion

		#region Overrides

		public override void OnQualifiersEvaluated(Scope scope, Action<object> callback, Dictionary<string, object> values)
		{
			object result = null;
			object condition = null;
			if (values.TryGetValue(IPC.D(475089), out condition))
			{
				if (ALL.C(condition))
				{
					if (_legacyBody != null)
						_legacyBody.D(scope,
						delegate(object iresult)
						{
							if (iresult != null)
								result = iresult;
						});
					if (_body != null)
						_body.D(scope,
						delegate(object iresult)
						{
							if (iresult != null)
								result = iresult;
						});
					// Calling D re-evaluates the qualifiers and re-enters this method. Without an
					// otherwise branch, each pass wraps the callback so that a null answer falls
					// back to that pass's result. For example, passes yielding 4 and then 9,
					// followed by a failed test that reports null, end with 9.
					D(scope, _otherwise != null ? callback : (Action<object>)delegate(object r) { callback(r ?? result); });
				}
				else
					if (_otherwise != null)
						_otherwise.D(scope, callback);
					else
						callback(result);
			}
		}

		#endregion
	}
}
