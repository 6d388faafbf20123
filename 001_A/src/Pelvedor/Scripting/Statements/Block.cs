using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// Runs statements one after another, each when the one before has completed (a statement may
	/// complete later, after a call that waits for an event). A return ends the list early.
	/// </summary>
	internal static class Block
	{
		internal static void Run(IList<Statement> statements, Scope scope, Action<ResultEventArgs> done)
		{
			int index = 0;
			Action next = null;
			next = () =>
			{
				if (statements == null || index >= statements.Count)
				{
					done(new ResultEventArgs(null));
					return;
				}
				var statement = statements[index++];
				Execute(statement, scope, e =>
				{
					if (e is ReturnEventArgs)
						done(e);
					else
						next();
				});
			};
			next();
		}

		internal static void Execute(Statement statement, Scope scope, Action<ResultEventArgs> done)
		{
			EventHandler<ResultEventArgs> handler = null;
			handler = (sender, e) =>
			{
				statement.ExecutionCompleted -= handler;
				done(e);
			};
			statement.ExecutionCompleted += handler;
			statement.Execute(scope);
		}
	}
}
