/*
 * Drives a list of CMSListContent items from a music data source. Each OnShow resets the
 * container's sort from a sort-field setting, and HandleResult numbers items for the PelveDor
 * source before passing them on. PreInitializeWidget sets template, label and script on an
 * application item according to its music data source. For one of those sources, AddAlbumImage
 * derives a URL from a setting and looks up, or builds, a web-service provider for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Pelvedor.Resources;
using JD = Pelvedor.Environment;
using MitaDex;

namespace A
{
    /// <summary>
    /// Registered under the "Muziek" tab name; sorting comes from ApplySortField and track
    /// numbering is done in HandleResult.
    /// </summary>
    [FLJ("Muziek")]
    [OLJ("972C102E-FBD6-E111-BE16-00155D130A1E")]
    internal sealed class TFJ : Pelvedor.Widgets.DLController
    {
        internal const string AMJ = "datasource";
        internal const string WBJ = "SortField";

        /// <summary>
        /// Constructor interface. Needed for the Android runtime in order to create an .NET wrapper around the Java/Dalvik object instance.
        /// </summary>
        /// <param name="handle">Handle of the Java object instance.</param>
        /// <param name="transfer">Type of JNI handle transfer.</param>
        public TFJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public TFJ()
            : base()
        {
        }

        public override void OnShow()
        {
            base.OnShow();

            // Runs after base.OnShow on every show, so a changed sort setting takes effect the
            // next time the list appears.
            ApplySortField();
        }

        protected void ApplySortField()
        {
            // Cleared first so repeated OnShow calls do not stack expressions; a value that is
            // neither PublicationDate nor Title leaves no sort expression.
            DataContainer.SortExpressions.Clear();

            switch ((MSSortField)Global.DBInt(this[BWU.J(202936)]))
            {
                default:
                    break;
                case MSSortField.PublicationDate:
                    DataContainer.SortExpressions.Add(
                        new SortExpression<CMSListContent>
                            (Pelvedor.SortDirection.Descending, (content) => content.PublishDateTime));
                    break;
                // Title sorts by Name in descending order, the same direction as the date case.
                case MSSortField.Title:
                    DataContainer.SortExpressions.Add(
                        new SortExpression<CMSListContent>
                            (Pelvedor.SortDirection.Descending, (content) => content.Name));
                    break;
            }
        }

        /// <summary>
        /// Writes a display number onto every item before handing the list to the base; this only
        /// happens for the JD.MusicDataSource.PelveDor data source.
        /// </summary>
        protected override void HandleResult(IList<CMSListContent> items)
        {
            JD.MusicDataSource dataSource = (JD.MusicDataSource)Global.DBInt(this[BWU.J(105034)]);

            if (dataSource == JD.MusicDataSource.PelveDor)
            {
                // Example with Orders 0,1,2: only one zero, so the numbers are Order + 1, giving
                // 1,2,3. With Orders 0,0,5 there are two zeros, so the numbers follow list
                // position: 1,2,3. An empty list takes the first branch and changes nothing.
                if (items.Count(i => i.Order == 0) <= 1)
                {
                    foreach (CMSListContent item in items)
                    {
                        item[BWU.J(202955)] = item.Order + 1;
                    }
                }
                else
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i][BWU.J(202955)] = i + 1;
                    }
                }
            }

            base.HandleResult(items);
        }

        #region Script

        private static void AddAlbumImage(XGT applicationItem)
        {
            LST.G(BWU.J(153931), applicationItem);
            string url = string.Empty;
            string source = applicationItem[BWU.J(135929)];
            // A null setting counts as empty. When AZT.U yields a URL, a string is appended unless
            // the URL already ends with one marker or contains another; otherwise the URL is
            // formatted from the raw value.
            if (source == null)
            {
                source = string.Empty;
            }
            string rawSource = source;
            if (AZT.U(rawSource, out url, false, false))
            {
                if (!url.EndsWith(BWU.J(202978)))
                {
                    if (!url.Contains(BWU.J(202991)))
                    {
                        url += BWU.J(203004);
                    }
                }
            }
            else
            {
                url = string.Format(BWU.J(203019), rawSource);
            }
            string providerKey = string.Format(BWU.J(203084), applicationItem.Id);
            // A provider already found under the name built from the item Id is kept; only a
            // missing one is built, with one of two definitions chosen by whether the URL contains
            // the marker. Only the branch without the marker passes the provider and the raw value
            // to JHT.G.
            PGT provider = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(providerKey, StringComparison.OrdinalIgnoreCase);
            if (url.Contains(BWU.J(202991)))
            {
                if (provider == null)
                {
                    provider = PGT.FromDefinitionForApplicationItem(applicationItem, applicationItem.Id + BWU.J(203131), string.Format(BWU.J(203172), url), A.UCT.ams(BWU.J(203265)), A.UCT.ams(BWU.J(203356)), new Guid(BWU.J(203449)), JD.DataProviderMethod.GET);
                }
            }
            else
            {
                if (provider == null)
                {
                    provider = PGT.FromDefinitionForApplicationItem(applicationItem, applicationItem.Id + BWU.J(203131), string.Format(BWU.J(203172), url), A.UCT.ams(BWU.J(203522)), A.UCT.ams(BWU.J(203597)), new Guid(BWU.J(203674)), JD.DataProviderMethod.GET);
                }
                PGT mappedProvider = JHT.G(provider, BWU.J(203747), rawSource);
            }
        }

        public static void PreInitializeWidget(XGT applicationItem)
        {
            JD.MusicDataSource dataSource;
            dataSource = (JD.MusicDataSource)Global.DBInt(applicationItem[BWU.J(105034)]);
            // PelveDor and the second source each set an item template, a shared label and a
            // script, and the second one also calls AddAlbumImage. MediaRss only replaces the
            // controller type via NZT.Z, and any other value leaves the item untouched.
            if (dataSource == JD.MusicDataSource.PelveDor)
            {
                applicationItem[BWU.J(85477)] = TemplateResources.PelveDorCMSMusicListItem;
                applicationItem[BWU.J(157484)] = IZT.U[BWU.J(203764)];
                applicationItem.Script = BWU.J(203803);
            }
            else if (dataSource == JD.MusicDataSource.SoundCloud)
            {
                applicationItem[BWU.J(85477)] = TemplateResources.SoundCloudListItem;
                applicationItem[BWU.J(157484)] = IZT.U[BWU.J(203764)];
                applicationItem.Script = BWU.J(204047);
                AddAlbumImage(applicationItem);
            }
            else if (dataSource == JD.MusicDataSource.MediaRss)
            {
                applicationItem.ControllerType = NZT.Z(BWU.J(204371), (int)dataSource);
            }
        }

        #endregion
    }
}
