/*
 * Input-field contract that binds to a WSInputParameter, validates with or without an out error
 * message, resets, and returns its value as an object.
 */
using Pelvedor;
using Pelvedor.Components;
using Pelvedor.DataModel;

namespace A {
	internal interface GCE {
		bool IsRequired { get; set; }
		string DataType { get; set; }
		WSInputParameter ParameterBinding { get; set; }
		void Bind();
		bool Validate();
		/// <summary>
		/// Because errorMessage is an out parameter, every implementation must assign it, even when
		/// validation succeeds.
		/// </summary>
		bool Validate(out string errorMessage);
		void Reset();
		object GetValue();
	}
}
