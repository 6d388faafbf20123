using System;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	/// <summary>
	/// For a null literal or a string-typed argument, IsNotNull binds to the string overload,
	/// because string is more specific than Object. Only arguments of another static type reach the
	/// Object overload.
	/// </summary>
	internal interface IValidationService
	{
		/// <summary>
		/// When the input is not null.
		/// </summary>
		/// <param name="input">A input string to be evaluated</param>
		/// <returns>Description parameter is not the null.</returns>
		bool IsNotNull(Object input);

		/// <summary>
		/// When the input is not null.
		/// </summary>
		/// <param name="input">A input string to be evaluated</param>
		/// <returns>Description parameter is not the null.</returns>
		bool IsNotNull(string input);

		/// <summary>
		/// When the input is not null or white spaces
		/// </summary>
		/// <param name="input">A input string to be evaluated</param>
		/// <returns>Description parameter is not null or white spaces</returns>
		bool IsNotNullOrWhitespaces(string input);

		/// <summary>
		/// When the input is a valid email 
		/// </summary>
		/// <param name="input">A input string to be evaluated</param>
		/// <returns>Description parameter [input] in is a email.</returns>
		bool IsValidEmail(string input);

		/// <summary>
		/// The EditTextView / WidgetInputField is valid
		/// </summary>
		/// <param name="inputControl">The inputField to validate</param>
		/// <returns>Description parameter [inputControl] is valid.</returns>
		bool IsValid(IInputControl inputControl);

		/// <summary>
		/// The Webservice input parameter is valid
		/// </summary>
		/// <param name="inputParameter">The inputField to validate</param>
		/// <returns>Description parameter [inputParameter] is valid.</returns>
		bool IsValid(WSInputParameter inputParameter);
	}
}
