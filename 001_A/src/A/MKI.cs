/*
 * A photo data source registered under two KSJ names. Both of its overrides read the same settings
 * key: AWI returns that value, or an empty string when it is missing. NWI uses the value to build
 * a paged EKI source over photo results, and returns no source when the value is empty.
 */
using System;
using Android.App;
using Android.Util;
using Pelvedor;
using System.Linq;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    [KSJ("FotoFacebookAlbumDataSource", 3, "Facebook"),
    KSJ("Foto2", 3, "facebook")]
    sealed class MKI : XIJ<AEI>
    {
        const int PageSize = 40;

        protected override string AWI(ApplicationItem settings)
        {
            var Folder = settings[UXG.I(207791)];
            if (Folder == null) {
                Folder = string.Empty;
            }
            return Folder;
        }

        string BuildPhotosUrl(ApplicationItem settings) {
            return DKI.NNI.NNI(settings[UXG.I(207791)] + UXG.I(498197), false);
        }

        protected override AEI NWI(ApplicationItem settings)
        {
            if (string.IsNullOrEmpty(settings[UXG.I(207791)]))
            {
                return null;
            }
            string text = this.BuildPhotosUrl(settings);
            return new EKI<FacebookModel.RootObject<FacebookModel.Photo>>(new PQJ(text, text.GetHashCode().ToString(), UXG.I(498405)), DKI.NNI.BQ, DKI.NNI)
            {
                // Each page maps its photos to CMS items, and a null page yields null. GetNextPage
                // reads rc.paging without a null check, so it depends on HasNextPage first
                // confirming that paging.next is non-empty.
                ParseDataAsListHandler = ((System.Type t, FacebookModel.RootObject<FacebookModel.Photo> data) => data?.data.Select((FacebookModel.Photo o) => o.ToCmsItem()).ToList()),
                HasNextPage = ((FacebookModel.RootObject<FacebookModel.Photo> rc, PQJ rq) => rc?.paging != null && !string.IsNullOrEmpty(rc.paging.next)),
                GetNextPage = ((FacebookModel.RootObject<FacebookModel.Photo> rc, PQJ rq) => rq.T(rc.paging.next))
            };
        }
    }
}
