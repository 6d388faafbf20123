/*
 * Defines the abstract statement type and static factories for each concrete statement. Execute
 * returns nothing and reports completion through the ExecutionCompleted event. Statements take
 * Expression operands, and FunctionStatement also receives the Scope it is declared in.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.Scripting.Statements
{
    using Expressions;

    public abstract class Statement
    {
        /// <summary>
        /// No value comes back from this call; completion and any result arrive through
        /// ExecutionCompleted.
        /// </summary>
        public abstract void Execute(Scope scope);
        public abstract event EventHandler<Internals.ResultEventArgs> ExecutionCompleted;

        #region Factory methods

        public static AssignmentStatement Assignment(string name, Expression expression)
        {
            return new AssignmentStatement(name, expression);
        }

        /// <summary>
        /// Assigns to a target given as an expression, such as a field path, rather than a plain
        /// name; internal and typed as the base Statement.
        /// </summary>
        internal static Statement Assignment(Expression field, Expression expression)
        {
            return new AssignmentStatement(field, expression);
        }

        public static DeclarationStatement Declaration(string name, Type type, Expression expression)
        {
            return new DeclarationStatement(name, type, expression);
        }

        public static FunctionStatement Function(Scope scope, string name, List<Internals.VariableSymbol> symbols, List<Statement> statements)
        {
            return new FunctionStatement(scope, name, symbols, statements);
        }

        /// <summary>
        /// Same as the overload above, but also passes a Type to the FunctionStatement constructor.
        /// </summary>
        public static FunctionStatement Function(Scope scope, string name, Type type, List<Internals.VariableSymbol> symbols, List<Statement> statements)
        {
            return new FunctionStatement(scope, name, type, symbols, statements);
        }

        public static FunctionCallStatement FunctionCall(string name, List<string> fields, List<Expression> arguments)
        {
            return new FunctionCallStatement(name, fields, arguments);
        }

        public static ReturnStatement Return(Expression expression)
        {
            return new ReturnStatement(expression);
        }

        /// <summary>
        /// Text goes to the supplied action instead of a fixed output, so the caller chooses where
        /// lines are written.
        /// </summary>
        public static WriteLineStatement WriteLine(Action<string> action, Expression expression)
        {
            return new WriteLineStatement(action, expression);
        }

        /// <summary>
        /// Takes separate statement lists for the true and the false branch.
        /// </summary>
        public static IfStatement If(Expression expression, List<Statement> trueStatements, List<Statement> falseStatements)
        {
            return new IfStatement(expression, trueStatements, falseStatements);
        }

        #endregion
    }
}
