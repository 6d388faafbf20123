/*
 * Static helpers for application items. ParseVideoStream builds a playable FVL from an item's
 * caption and its AndroidVideos value. ConvertToType passes an item's caption, a target type and
 * true to the item's BT.
 */
using System;
using Pelvedor;

namespace A
{
    internal static class JVL
    {
        internal static FEL ParseVideoStream(Pelvedor.ApplicationItem dm_collector)
        {
            // A null item yields null rather than throwing.
            if (dm_collector == null)
                return null;

            string videoUrl;
            try
            {
                // An FVL is built only when LSL.N returns true. On false, or on any exception from
                // reading or parsing the value, the method reports through YK.QL and returns null.
                if (!LSL.N(dm_collector["AndroidVideos"], out videoUrl, false, true))
                {
                    YK.QL("Neitehr Android nor iOS videourl was specified ( valid url). dt_itemConfiguration[\"UK_Android_Iphone_Ipad\"] = {0}", new object[]
                    {
                        dm_collector["AndroidVideos"]
                    });
                    return null;
                }
            }
            catch(Exception e)
            {
                YK.QL("Cannot parse json. Exception message: {0}", new object[]
                {
                    e.ToString()
                });
                return null;
            }
            
            // An FVL is returned where the signature declares FEL, so FVL must derive from FEL.
            return new FVL
            {
                Title = dm_collector.Caption,
                StreamUrl = videoUrl
            };
        }

        internal static Pelvedor.ApplicationItem ConvertToType(Pelvedor.ApplicationItem histogram, Type type)
        {
            // The item is not checked for null, so a null histogram throws here.
            return histogram.BT(histogram.Caption, type, true);
        }
    }
}
