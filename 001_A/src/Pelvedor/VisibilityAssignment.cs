/*
 * Sets a control's Visible flag from an expression converted by Global.DBBool. The same thing
 * happens in both modes, so measure passes see the same visibility as normal ones.
 */
using System;
using MitaDex;
using Pelvedor.Scripting;
using Pelvedor.Expressions;

namespace Pelvedor{

	class VisibilityAssignment: ControlAssignment {

		public VisibilityAssignment(ControlProxy control, IExpression value) :base(control,value){
		}
		public override void Execute(Object context){
			Bind (context);
		}
			
		public override void ExecuteForMeasureMode(object context){
			Bind (context);
		}
		
		public void Bind(Object context){
			Control.Visible = Global.DBBool(value.Evaluate(context));
		}

	}

		
}
