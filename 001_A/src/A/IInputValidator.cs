/*
 * Declares validation of values, strings, email addresses, phone numbers, input controls and
 * WSInputParameter inputs, each returning a bool.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;
using A;

namespace A
{
	#region interface
	internal interface IInputValidator

	{
		bool IsValid(object value);


		/// <summary>
		/// A string argument binds here at compile time, but a string held in an object variable
		/// goes to IsValid(object).
		/// </summary>
		bool IsValid(string value);


		bool IsValidEmail(string value);


		bool IsValidPhoneNumber(string value);

		bool Validate(Pelvedor.IInputControl input);


		bool Validate(WSInputParameter input);
	} 
	#endregion
}
