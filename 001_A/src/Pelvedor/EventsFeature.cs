using System;

namespace Pelvedor
{
	/// <summary>
	/// Events feature: This feature can be included to implement an events system with Pelvedor CMS.
	/// 
	/// <para>You may also want to take a look at the following classes:
	/// 
    /// <seealso cref="EventModelResource"/> <br/>
	/// <seealso cref="Pelvedor.EventModel"/><br/>
	/// 
	/// </para>
	/// </summary>
	[Feature("Events", 1, "Pelvedor CMS")]
	sealed class EventsFeature : ResourceModule<EventModel>
	{
		public EventsFeature()
		{
		}

		protected override string GetBaseUrl(EventData m)
		{
			// Relative base URL with a trailing slash; an event with Id 42 gives "Events/42/".
			return string.Format("Events/{0}/", m.Id);
		}

		protected override EventModel MakeModel(EventData m)
		{
			// The organization id is read when each model is made.
			return new EventModelResource(m, new Guid?(BR.Current.OrganizationId), true);
		}
	}
}
