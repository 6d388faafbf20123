using System;
using System.Reflection;

namespace A {
	internal interface ISelectionDispatcher {
		void Dispatch(HPY page, SCY selection);
	}

	internal interface IInputValidator {

		/// <summary>
		/// Both overloads exist, so a string argument binds to the string version at compile time.
		/// </summary>
		bool IsValid(object value);
		bool IsValid(string value);

		bool IsRequired(string name);

		bool IsVisible(string name);
		bool Supports(GK parameter);

		bool Supports(Pelvedor.DataModel.WSInputParameter parameter);
	}

	internal interface ICommandProvider {

		string Name{get;}

		/// <summary>
		/// Exposes the attribute type used to mark command methods when an assembly or type is
		/// registered.
		/// </summary>
		Type CommandMethodAttributeType{ get; }
		bool CanExecute(string command);

		/// <summary>
		/// Called with the command name and the exception raised for it.
		/// </summary>
		void OnError(string command, Exception error);
		/// <summary>
		/// The registration overloads accept either a whole assembly or a single type.
		/// </summary>
		void Register(Assembly assembly);
		void Register(Type type);
	}

	internal interface IRefreshable {
		void Refresh();
	}
}
