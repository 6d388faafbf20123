/*
 * VVA looks up a web service by the element's Name. On each PA it subscribes four handlers, shows
 * an activity indicator for non-GET methods, and then executes the message, optionally after a
 * begin action. Each handler removes all four subscriptions on its first event, hides the
 * indicator, and runs follow-up work through UIManager.Execute. The handlers are kept in fields so
 * that DoUnwireEvents and the next PA can remove them.
 */
using System;

namespace A
{
	using System.Xml.Linq;
	using Pelvedor;
	using Pelvedor.Scripting;
	using Pelvedor.Scripting.Internals;

	internal sealed class VVA : IVA
	{
		private   Pelvedor.DataModel.AMWebservice      message;
		private   RFA      beginAction;
		private   RFA      successAction;
		private   RFA      failureAction;
		private   EventHandler<Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs>         succeededHandler;
		private   EventHandler<Pelvedor.DataModel.AMWebserviceOnFailedEventArgs>         failedHandler;
		private   EventHandler              cancelledHandler;
		private   EventHandler              alertHandler;

		public VVA(XElement element) : base(element)
		{
			// Without a name, or with an unknown one, message stays null. PA then returns at once
			// and never calls the callback.
			if (string.IsNullOrEmpty(Name))
			{
				KBA.R("You cannot use the MessageBox element, unless you provide an Action 'name' attribute.");
				return;
			}

			message = GTA.MitaDex.NA.GetWebserviceByName(Name, StringComparison.OrdinalIgnoreCase);
			if (message == null)
			{
				KBA.R("Unkown MessageBox Action '{0}'.", Name);
				return;
			}

			beginAction = this.AA(element, "begin");
			successAction = this.AA(element, "success");
			failureAction = this.AA(element, "failure");
		}

		private void OnSuccess(Scope scope, Action<object> callback = null)
		{
			if (successAction != null) successAction.PA(scope, callback);
			else if (callback != null) callback(null);
		}

		private void OnFailure(Scope scope, Action<object> callback = null)
		{
			if (failureAction != null) failureAction.PA(scope, callback);
			else if (callback != null) callback(null);
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			if (message == null) return;

			ScreenProxy   screen = null;
			var   variable = scope.GetVariable("screen");
			if (variable != null) screen = variable.Value as ScreenProxy;

			// The begin, success and failure actions all receive this wrapped scope.
			scope = new FBA(scope, message);

			// This removes handlers left by a previous PA so that subscriptions don't stack. The
			// earlier run's callback is dropped.
			UnwireEvents(message);

			succeededHandler = delegate (object sender, Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs e)
				   {
					   UnwireEvents(message);
					   if (screen != null) UIManager.Execute(delegate
							{
								screen.HideActivityIndicator();
								// The screen is reset after success only for non-GET messages
								// where KL is true.
								if (message.WL != Pelvedor.Environment.DataProviderMethod.GET && message.KL) screen.Reset();
							});
					   UIManager.Execute(delegate { OnSuccess(scope, callback); });
				   };
			failedHandler = delegate (object sender, Pelvedor.DataModel.AMWebserviceOnFailedEventArgs e)
				   {
					   UnwireEvents(message);
					   if (screen != null) UIManager.Execute(delegate { screen.HideActivityIndicator(); });
					   UIManager.Execute(delegate { OnFailure(scope, callback); });
					   WDA.R("Message '{0}' has failed.", e.Exception);
				   };
			// Cancellation and the alert only clean up and never call the callback.
			cancelledHandler = delegate (object sender, EventArgs e) { UnwireEvents(message); UIManager.Execute(delegate { if (screen != null) screen.HideActivityIndicator(); }); };
			alertHandler = delegate (object sender, EventArgs e)
				   {
					   UnwireEvents(message);
					   var   dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IMessageService>();
					   dialogs.ShowMessage(GTA.MitaDex.NA.Name, L.S["OK"]);
					   UIManager.Execute(delegate { if (screen != null) screen.HideActivityIndicator(); });
				   };

			message.GA += succeededHandler;
			message.FA += failedHandler;
			message.ZA += cancelledHandler;
			message.UA += alertHandler;

			// The indicator is shown only for non-GET, but every handler still hides it.
			if (screen != null && message.WL != Pelvedor.Environment.DataProviderMethod.GET) UIManager.Execute(delegate { screen.ShowActivityIndicator();	});

			// The begin action's callback leads to ExecuteMessage, which ignores the result. If
			// the begin action never calls back, the message is not executed.
			if (beginAction != null) beginAction.PA(scope, this.ExecuteMessage); else message.Execute();
		}

		public override void DoUnwireEvents()
		{
			UnwireEvents(message);
		}

		private void UnwireEvents(Pelvedor.DataModel.AMWebservice target)
		{
			// target is null when the constructor returned early.
			if (target != null)
			{
				target.GA -= succeededHandler;
				target.FA -= failedHandler;
				target.ZA -= cancelledHandler;
				target.UA -= alertHandler;
			}
		}

		private void ExecuteMessage(object result)
		{
			message.Execute();
		}
	}
	
}
