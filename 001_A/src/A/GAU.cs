/*
 * Data connector that turns an application item's value into a request URL carrying a developer
 * key and serves it through a cached EFT source whose XML responses become CAU items. The
 * constructor resolves the key once per instance from a settings item under the visual root,
 * falling back to a resource default. MakeDataSource runs the item value through YouTubeHelper,
 * CreateDataSource builds the source around the shared static Cache, and ParseResponse and GetData
 * turn the fetched text into the list the source returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.IO;
using MitaDex;

namespace A
{
    [VLJ("VideoNew", 4, "UStream")]
    internal sealed class GAU : Pelvedor.DataConnector<Pelvedor.IDataSource>
    {
        private string
          developerKey;

        /// <summary>
        /// The first visual-root child whose Widget equals NZT.U supplies the key. A missing item,
        /// an empty value or any exception sets missingKey, which alone triggers the fallback key.
        /// A value of only spaces passes the empty check, trims to empty, and leaves DevKey empty
        /// without the fallback.
        /// </summary>
        public GAU()
        {
            XGT settingsItem = null;
            bool missingKey = false;
            DevKey = string.Empty;
            try
            {
                List<XGT> children = MRT.MitaDex.UT.VisualRoot.Children;
                settingsItem =
                  children.FirstOrDefault(item => item.Widget == NZT.U);
                if (settingsItem == null || string.IsNullOrEmpty(settingsItem[BWU.J(576539)]))
                    missingKey = true;
                else
                    DevKey = Global.DBString(settingsItem[BWU.J(576539)]).Trim();
            }
            catch
            {
                missingKey = true;
            }
            if (string.IsNullOrEmpty(DevKey))
            {
                if (missingKey)
                {
                    PET logEntry = PET.TJ(BWU.J(576566), new object[] { });
                    DevKey = BWU.J(576643);
                }
            }
        }

        /// <summary>
        /// Static, so every instance shares one cache, constructed with a path under the current
        /// base directory.
        /// </summary>
        private static readonly HSJ<string, string> Cache =
          new HSJ<string, string>(string.Empty,
                                  new CSJ<string, string>(KSJ.G),
                                  null,
                                  Path.Combine(OST.Current.BaseDir,
                                               BWU.J(576495)));

        internal string DevKey
        {
            get { return developerKey; }
            set { developerKey = value; }
        }

        protected override string MakeKey(XGT applicationItem)
        {
            return applicationItem[BWU.J(193516)];
        }

        protected override Pelvedor.IDataSource MakeDataSource(XGT applicationItem)
        {
            return
              CreateDataSource(YouTubeHelper(
                        applicationItem[BWU.J(102289)]));
        }

        #region Helpers

        /// <summary>
        /// Returns null for empty input, which makes CreateDataSource return null too. Otherwise it
        /// may prepend a resource prefix and applies a regex rewrite. It then either adds the key
        /// options or, when the marker is already present, replaces the matched parameter with
        /// freshly formatted options.
        /// </summary>
        private string YouTubeHelper(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
                return null;

            if (inputString.StartsWith(BWU.J(247741)))
                inputString = BWU.J(569593) + inputString;

            inputString =
              Regex.Replace(inputString,
                            BWU.J(576384),
                            BWU.J(576419));

            string optionsString =
              string.Format(BWU.J(576450), DevKey);

            if (
              inputString.IndexOf(BWU.J(576467),
                                  StringComparison.
                                    OrdinalIgnoreCase) < 0)
            {
                // When a query string exists, the options are inserted just after the '?', ahead
                // of the existing query.
                int foo = inputString.IndexOf('?');
                if (foo < 0)
                {
                    // With no '?', the options are appended after a resource separator: input P
                    // and options O give P, then the separator, then O.
                    inputString += BWU.J(236626) + optionsString;
                }
                else
                {
                    inputString =
                      inputString.Insert(foo + 1,
                                         optionsString + "&");
                }
            }
            else
            {
                inputString =
                  Regex.Replace(inputString,
                                BWU.J(576476),
                                string.Format(BWU.J(576450), DevKey));
            }

            return inputString;
        }

        #region Data source

        /// <summary>
        /// The cache key is the hash code of the URL string, and the request name adds a resource
        /// suffix to that hash, so equal URLs produce equal keys.
        /// </summary>
        private QRT CreateDataSource(string pQvid)
        {
            if (string.IsNullOrEmpty(pQvid))
                return null;

            EFT<AAU<CAU>, string, string>
              dsource =
                new EFT
                  <AAU<CAU>, string, string>(
                  Cache,
                  new BSJ(
                    ((object) pQvid).GetHashCode().ToString(),
                    pQvid,
                    string.Format(
                      ((object) pQvid).GetHashCode().ToString() +
                      BWU.J(252370),
                      new object[] {}),
                    BWU.J(576495)));

            dsource.ParseHandler =
              new EFT<AAU<CAU>, string, string>.IFT(ParseResponse);
            dsource.ParseDataAsListDelegate =
              GetData<CAU>;

            return dsource;
        }

        private List<T0> GetData<T0>(Type type, AAU<T0> data)
        {
            if (data == null)
                return null;

            return data.Data;
        }

        /// <summary>
        /// Empty input or an unparsable root gives null. Items are the child elements of every
        /// matched node; when there are none, the matched nodes themselves are used, so a response
        /// with two matched nodes and no such children yields two items.
        /// </summary>
        private AAU<CAU> ParseResponse(string response)
        {
            if (!string.IsNullOrEmpty(response))
            {
                XElement root = HVT.G(response);
                if (root == null)
                    return null;

                IEnumerable<XElement> videos =
                  root.DescendantsAndSelf(BWU.J(576524));

                if (videos != null)
                {
                    List<XElement> children = videos.Elements(BWU.J(232111)).ToList();

                    return
                      new AAU<CAU>
                          {
                              Data =
                                (children.Count <= 0
                                   ? videos.ToList()
                                   : children)
                                  .Select(
                              element => new XWU<XElement, CAU>(element, new Pelvedor.USVideo(element)))
                                  .Select(
                                    wrapper => wrapper
                                      .video).
                                   ToList()
                          };
                }
            }

            return null;
        }

        #endregion
        #endregion

    }
}
