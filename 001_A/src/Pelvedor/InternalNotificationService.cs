/*
 * Registered as a singleton for the internal notification interface, it records each queued item
 * with a fixed message and passes Show to UIManager.Execute.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Pelvedor;
using Pelvedor.IoC;

namespace Pelvedor
{
	[IoC.ServiceRegistration(typeof(IInternalNotificationService), RegistrationType.Singleton)]
	internal class InternalNotificationService : IInternalNotificationService
	{
		class Notification
		{
			public string Message { get; set; }
			public Action Action { get; set; }
			public object Data { get; set; }
		}

		/// <summary>
		/// Holds notifications in arrival order; Queue appends to it.
		/// </summary>
		Queue<Notification> queue = new Queue<Notification>();

		/// <summary>
		/// Banner layout: an icon bound to ImageId, Name and Description labels, and a Go button
		/// visible only when AppItemId has a value.
		/// </summary>
		static readonly string DefaultBanner = @"
<container direction=""V"" backgroundcolor=""ffffff"" bordersize=""1"" bordercolor=""999999"">
    <container direction=""H"" padding=""11"">
        <image width=""42"" height=""42"" name=""icon"" padding=""3,3,3,3"" gravity=""center"" data-field=""ImageId"" bordersize=""1"" />
        <container direction=""V"">
            <label data-field=""Name"" fontSize=""16"" bold=""1"" />
            <label data-field=""Description"" fontSize=""14""/>
        </container>
        <button gravity=""right"" name=""action"" visible=""AM:HasValue([{data:AppItemId}])"" width=""40"" Title=""Go"" />
    </container>
</container>
";

		/// <summary>
		/// The message is always the literal "Notification"; the caller's object travels in Data.
		/// </summary>
		public void Queue(object data)
		{
			queue.Enqueue(new Notification() { Message = "Notification", Data = data });

			// Show is handed to UIManager.Execute instead of being called here, so that call
			// decides when and where it runs.
			UIManager.Execute (Show);
		}

		private void Show()
		{
			var job = new Action(() =>
			{
			});

			job();
		}
	}
}
