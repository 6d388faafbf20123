/*
 * Writes an evaluated expression into a control's Value as text, but only while the control is
 * visible, in both normal and measure passes.
 */
using System;
using MitaDex;
using Pelvedor.Scripting;
using System.Collections;
using Pelvedor.Expressions;

namespace Pelvedor{

	class ControlValueAssignment: ControlAssignment {
	
		public ControlValueAssignment(ControlProxy control, IExpression value) :base(control,value){

		}

		public override void Execute(Object context){
			if (Control.Visible)
				Bind(context,false);
		}

		public override void ExecuteForMeasureMode(object context){
			if (Control.Visible)
				Bind(context,true);
		}

		public void Bind(Object context,bool measureModus){
			var c = Control;
			if (c == null) return;

			var evaluatedvalue = value.Evaluate (context);

			// A list result is reduced to its first element, or to an empty string when the list
			// is empty. A null result also becomes an empty string, so Value always receives a
			// string.
			var collection = evaluatedvalue as IList;
			if (collection != null)
				evaluatedvalue = collection.Count > 0? collection [0] : string.Empty;

			c.Value = evaluatedvalue == null ? string.Empty : evaluatedvalue.ToString ();
				
		}
	}

}
