/*
 * Statements run for their effect on a context and return nothing. CommandStatement parses its
 * text once, in the constructor, into a command expression and evaluates that command on each
 * Execute.
 */
using System;
using MitaDex;

namespace Pelvedor.Expressions
{
	abstract class Statement
	{
		public abstract void Execute(object context);
	}

	abstract class Assignment : Statement
	{
		protected IExpression value;

		public Assignment(IExpression value)
		{
			this.value = value;
		}
		public abstract void ExecuteForMeasureMode(object context);
	}

	class CommandStatement : Statement
	{
		CommandHandler.Command command;

		public CommandStatement(string command, CommandHandler commandHandler, Parser.ControlResolver controlResolver)
		{
			// The prefix check ignores case, so "am:Open" is left as it is while "Open" becomes
			// "AM:Open". When Parser returns anything that is not a command, a warning is logged
			// and command stays null, so Execute does nothing.
			if (!command.StartsWith("AM:", StringComparison.OrdinalIgnoreCase))
				command = "AM:" + command;
			var cmd = Parser.Parse(command, commandHandler, controlResolver);
			if (!(cmd is CommandHandler.Command))
				Log.Warning("Expression is no command");
			this.command = cmd as CommandHandler.Command;
		}

		public override void Execute(object context)
		{
			if(this.command != null)
				this.command.Evaluate(context);
		}
	}
}
