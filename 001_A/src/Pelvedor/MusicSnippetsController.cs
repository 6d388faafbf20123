/*
 * Lists music items and, before display, configures the application item by media type.
 * PreInitializeWidget reads the media type from the item. Depending on the type, it sets a list
 * template, empty text and a script, also adds a web service entry, or replaces the controller
 * type. At runtime QQK rebuilds the sort rules from SortField, and AKK numbers the items before
 * handing the list to the base class.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Resources;

namespace Pelvedor
{
	/// <summary>
	/// Provides a list of music items.
	/// </summary>
	[HK("972C102E-FBD6-E111-BE16-00155D130A1E")]
	[GK("Muziek")]
	internal sealed class MusicSnippetsController : KTK
	{
		internal const String DataSource = "datasource";
		internal const String SortField = "SortField";

		public MusicSnippetsController()
		{

		}

		/// <summary>
		/// Required for Android
		/// </summary>
		public MusicSnippetsController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership jho)
			: base(ptr, jho)
		{
		}

		/// <summary>
		/// The sort rules are rebuilt after the base step on every call, so a changed SortField
		/// takes effect.
		/// </summary>
		public override void QQK()
		{
			base.QQK();
			ValidateSortField();
		}

		/// <summary>
		/// Applies the sort order given by the property 'SortField'
		/// </summary>
		protected void ValidateSortField()
		{
			// The rules are cleared first, so a SortField outside the two handled values leaves no
			// sorting, because the default branch adds nothing.
			this.UNK.RAK.Clear();
			MSSortField sortBy = (MSSortField)SK.aem(this[SortField]);
			switch (sortBy)
			{
				case MSSortField.PublicationDate:
					this.UNK.RAK.Add(new LRI<CMSListContent>(AMI.I, p => p.PublishDateTime));
					break;
				case MSSortField.Title:
					this.UNK.RAK.Add(new LRI<CMSListContent>(AMI.I, p => p.Name));
					break;
				default:
					return;
			}
		}

		protected override void AKK(IList<CMSListContent> list)
		{
			// Numbering happens only when the stored value converts to 1. If at most one item has
			// Order 0, each item is numbered Order + 1, so orders 0,1,2 give 1,2,3. If several
			// have Order 0, items are numbered by position, so three items with Order 0 also give
			// 1,2,3.
			if (SK.aem(this[MBZ.I(42756)]) == 1)
			{
				if (list.Count(item => item.Order == 0) <= 1)
				{
					foreach (CMSListContent item in list) {
						item[MBZ.I(131480)] = item.Order + 1;
					}
				}
				else 
				{
					for (int i = 0; i < list.Count(); i++)
					{
						list[i][MBZ.I(131480)] = i + 1;
					}
				}
			}
			base.AKK(list);
		}

		static void AddSoundCloudWebListWebServiceInfoIfNecceary(DPI applicationItem)
		{
			BHI.Q(MBZ.I(107314), applicationItem);

			String text = string.Empty;
			// A missing product id becomes the empty string before it is parsed or formatted.
			string productId = applicationItem[MBZ.I(47584)] ?? string.Empty;
			// When OUI.I succeeds, a suffix is appended to its output unless the text already ends
			// with or contains the checked markers. Otherwise the text is formatted from
			// productId.
			if (OUI.I(productId, out text, false, false))
			{
				if (!(text.EndsWith(MBZ.I(274131)) || text.Contains(MBZ.I(274144))))
				{
					text += MBZ.I(274157);
				}
			}
			else
			{
				text = string.Format(MBZ.I(274172), productId);
			}
			String number = String.Format(MBZ.I(271219), applicationItem.Id);
			OEK webserviceInfo = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(number, StringComparison.OrdinalIgnoreCase);
			// The marker test chooses one of two pairs of values and Guids for a new entry. Only
			// the second branch passes the entry and productId to MUI.Q, and it does so even when
			// the entry already existed.
			if (text.Contains(MBZ.I(274144)))
			{
				if (webserviceInfo == null)
				{
					webserviceInfo = OEK.XE(applicationItem, applicationItem.Id + MBZ.I(274237), string.Format(MBZ.I(274278), text), TAI.ane(MBZ.I(274371)), TAI.ane(MBZ.I(274462)), new Guid(MBZ.I(274555)), PB.DataProviderMethod.GET);
				}
			}
			else
			{
				if (webserviceInfo == null)
				{
					webserviceInfo = OEK.XE(applicationItem, applicationItem.Id + MBZ.I(274237), string.Format(MBZ.I(274278), text), TAI.ane(MBZ.I(274628)), TAI.ane(MBZ.I(274703)), new Guid(MBZ.I(274780)), PB.DataProviderMethod.GET);
				}
				MUI.Q(webserviceInfo, MBZ.I(187208), productId);
			}
		}

		public static void PreInitializeWidget(DPI applicationItem)
		{
			// A media type other than the three handled leaves the item unchanged.
			PB.PO mediaType = (PB.PO)SK.aem(applicationItem[MBZ.I(42756)]);
			if (mediaType == PB.PO.Q)
			{
				applicationItem[MBZ.I(17423)] = TemplateResources.PelveDorCMSMusicListItem;
				applicationItem[MBZ.I(251654)] = NZ.O[MBZ.I(274853)];

				applicationItem.Script = MBZ.I(274892);
				return;
			}
			else if (mediaType == PB.PO.I)
			{
				applicationItem[MBZ.I(17423)] = TemplateResources.SoundCloudListItem;
				applicationItem[MBZ.I(251654)] = NZ.O[MBZ.I(274853)];

				applicationItem.Script = MBZ.I(275136);
				AddSoundCloudWebListWebServiceInfoIfNecceary(applicationItem);
				return;
			}
			else if (mediaType == PB.PO.Z)
			{
				applicationItem.ControllerType = AUI.U(MBZ.I(275460), (int)mediaType);
			}
		}
	}
}
