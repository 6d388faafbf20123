/*
 * Controller class, marked with FLJ, whose static PreInitializeWidget prepares an application item
 * before use. It makes sure a named web service data provider exists for the item, adds a template
 * child once, then applies THT.J with template resources. The Android JNI constructor lets the
 * runtime wrap an existing Java instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace A
{
    [FLJ("Spotify")]
    internal sealed class LDU : Pelvedor.Widgets.DLController
    {
        internal const string ArtistId = "ArtistId";

        public LDU()
        {
        }

        public LDU(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The provider name is formatted from the item Id and looked up case-insensitively. Only a
        /// newly created provider gets the item's parameter copied, so an existing one keeps its
        /// current value.
        /// </summary>
        private static void EnsureDataProvider(XGT applicationItem)
        {
            LST.G(BWU.J(153931), applicationItem);
            string providerName = string.Format(BWU.J(203084), applicationItem.Id);
            PGT dataProvider = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(providerName, StringComparison.OrdinalIgnoreCase);
            if (dataProvider == null)
            {
                dataProvider = PGT.FromDefinitionForApplicationItem(applicationItem, providerName, BWU.J(575075), UCT.ams(BWU.J(575180)), UCT.ams(BWU.J(575299)), new Guid(BWU.J(575420)), Pelvedor.Environment.DataProviderMethod.GET);
                dataProvider.SetParameterValue(BWU.J(575493), applicationItem[BWU.J(575493)]);
            }
        }

        /// <summary>
        /// Adds one template child only when no child with a TrackListController controller exists, so repeated
        /// calls do not duplicate it.
        /// </summary>
        private static void EnsureTemplateItem(XGT applicationItem)
        {
            List<XGT> children = applicationItem.Children;
            var templ = children.FirstOrDefault(dl => dl.ControllerType == typeof(Pelvedor.Widgets.Spotify.TrackListController));
            if (templ == null)
            {
                // One resource key names both the NZT type used to create the child and the widget
                // assigned to it.
                XGT cnt = applicationItem.CreateChild(string.Empty, NZT.Z(BWU.J(575510)), new KeyValuePair<string, string>[0]);
                cnt.Widget = BWU.J(575510);
                cnt.IsClientOnly = false;
            }
        }

        public static void PreInitializeWidget(XGT applicationItem)
        {
            EnsureDataProvider(applicationItem);
            EnsureTemplateItem(applicationItem);
            // The inner THT.J call runs first with the item and the album list template; its
            // result is the target of the outer call.
            XGT spotTrackCnt = THT.J(THT.J(applicationItem, BWU.J(85477), Pelvedor.Resources.TemplateResources.SpotifyAlbumListItem),
                BWU.J(157484), IZT.U[BWU.J(575543)]);
        }
    }
}
