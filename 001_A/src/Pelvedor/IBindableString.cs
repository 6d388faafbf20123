using Pelvedor.Expressions;

namespace Pelvedor
{
	/// <summary>
	/// The value a ControlBinding binds to its control (MapMarkerBinding, ValueChangedBinding):
	/// Pelvedor.Expressions.IExpression with Evaluate named Invoke. The interface joins both, so an
	/// IBindableString is an IExpression wherever the framework takes one.
	/// </summary>
	internal interface IBindableString : IExpression
	{
		object Invoke(object context);

		object IExpression.Evaluate(object context)
		{
			return Invoke(context);
		}
	}
}
