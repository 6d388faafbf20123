/*
 * One provider factory registered under many list names. For each item it reuses a provider cached
 * by item Id. Otherwise it builds a UGN when DataTableId converts to a value, and a QCL from
 * ElementType if not. The item is then handed to any provider implementing EYL, and the result is
 * cached.
 */
namespace A
{
	using System;

	using System.Collections.Generic;

	[ON("Personen")]
	[ON("Locaties")]
	[ON("Chat__AvailableUsers")]
	[ON("Producten")]
	[ON("Link2")]
	[ON("Link")]
	[ON("GooglePlus")]
	[ON("Spotify")]
	[ON("Attendees__Experience")]
	[ON("Attendees")]
	[ON("SpotifyTrackList")]
	[ON("Discografie")]
	[ON("Muziek", 2, "soundcloud")]
	[ON("Muziek", 1, "CMS")]
	[ON("LookupField")]
	[ON("FoodOrdering")]
	[ON("Appointments")]
	[ON("Comments")]
	[ON("FAQ")]
	[ON("Lijst", 0)]
	[ON("DataList")]
	[ON("DuckHunt")]
	[ON("VideoYouTubeChannelDataSource")]
	[ON("PDF")]
	[ON("IBeacon")]
	[ON("Appointments__AppointmentTypes")]
	[ON("Appointments__AppointmentResources")]
	[ON("Appointments__AvailableTimeSlots")]
	sealed class ZGN: YPL <TCL>, EYL
	{
		GPL applicationItem;
		/// <summary>
		/// Keyed by item Id; entries are replaced but never removed.
		/// </summary>
		Dictionary <Guid, TCL> providerCache = new Dictionary <Guid, TCL> ();

		public ZGN ()
		{}

		internal const string WXL = "DataTableId";

		protected override string CKN(GPL item)
		{
			PEL.Q(OJK.N(158480), item);
			return string.Format("m_s_{0}", item.Id);
		}

		protected override TCL RKN(GPL item)
		{
			PEL.Q(OJK.N(158480), item);

			TCL provider = null;

			if(providerCache.ContainsKey (item.Id))
			{
				provider = providerCache [item.Id];
			}

			// A cached provider always wins; a UGN is built only when nothing is cached.
			if (BN /* SafeConvert */.aem (item[WXL]).HasValue && (provider == null))
			{
				provider	=	new UGN (

						            BN /* SafeConvert */           . ael (
						            	item [WXL]
						            ),

						            BN /* SafeConvert */           . ael (
						            	item ["DataBaseDataQuery"]
						            )

					    );
			}


			if (provider == null)
			{
				provider    = new QCL (
					       	item,
					       	         BN /* SafeConvert */ . aem (
						       		  	item ["ElementType"]
									   ),
					       	           false
								  );
			}


			// This also runs for cached providers, so each one holds the latest item passed for
			// its Id.
			EYL itemAware = (provider as EYL);

			if (itemAware != null)
			{
				itemAware.ApplicationItem = item;
			}

			providerCache [item.Id] = provider;


			return provider;
		}

        public GPL ApplicationItem
		{
			set
			{
				this.applicationItem = value;
			}
			get
			{
				return this.applicationItem;
			}
		}
	}
}
