/*
 * Hands a control assignment to an action supplied by the caller. The action receives the control,
 * the value evaluated fresh on each call, and a flag that is true only during measure passes.
 */
using Pelvedor.Expressions;
using Pelvedor.Scripting;
using System;

namespace Pelvedor
{

	class CustomControlAssignment: ControlAssignment {

		Action<ControlProxy,object,bool> assignmentAction;

		public CustomControlAssignment(ControlProxy control, IExpression value, Action<ControlProxy, object,bool> assignmentAction) :base(control,value){
			Arg.NotNull (assignmentAction);
			this.assignmentAction = assignmentAction;
		}

		public override void Execute(Object context){
			// Evaluation happens on every call, so the action always sees current data.
			this.assignmentAction(Control,value.Evaluate (context),false);
		}

		public override void ExecuteForMeasureMode(object context){
			this.assignmentAction(Control,value.Evaluate (context),true);
		}
		

	}

}
