/*
 * Couples a WSInputParameter binding with required and data-type settings. The second Validate
 * overload also hands back errorMessage through out.
 */
using System;
using Pelvedor.DataModel;

namespace A
{
	internal interface FFH
	{
		bool IsRequired {
			get;
			set;
		}
		string DataType {
			get;
			set;
		}
		WSInputParameter ParameterBinding {
			get;
			set;
		}
		void Bind();
		bool Validate();
		bool Validate(out string errorMessage);
		void Reset();
		Object GetValue();
	}
}
