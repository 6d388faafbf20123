/*
 * Runs steps built from an XML element's children in order, each starting from the previous step's
 * callback; a shared RunState holds position, last non-null result and the final callback.
 */
using System;
using System.Xml.Linq;


using Pelvedor.Scripting;

namespace A
{
	class JBD : VBD
	{
		public JBD(XElement element) :
			base (element)
		{
			foreach (XElement childElement in element.Elements())
			{
				DBD step = CCD.G(childElement);
				
				// Children that CCD.G maps to null are skipped.
				if (step != null)
				{
					R.Add(step);
				}	
			}
		}

		private void RunStep(Scope scope, RunState state)
		{
			if (state.Index < R.Count)
			{
				R[state.Index].TX(scope, delegate(Object result)
				{
					if (result != null)
					{
						state.Result = result;
					}

					state.Index++;

					RunStep(scope, state);
				});
			}
			else
			{
				var callback = state.Callback;

				if (callback != null)
				{
					callback(state.Result);

					// Cleared so the final callback fires only once.
					state.Callback = null;
				}
			}
		}

		public override void TX(Scope X, Action<Object> D)
		{
			RunStep(X, new RunState() { Index = 0, Result = null, Callback = D });
		}

		private sealed class RunState
		{
			public int Index;
			public Object Result;
			public Action<Object> Callback;
		}
	}
}
