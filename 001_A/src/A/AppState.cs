/*
 * Holds application-wide state in static fields behind properties, and adds helpers that build
 * image URLs, read the build date and poll a version file for updates. The current item and
 * current content are not stored here. Their accessors resolve QIN and NIN from the ServiceLocator
 * on first use, cache them in fields and forward every read and write to them. Reset drops those
 * cached services and makes the next update check due at once. CurrentEnvironment records the
 * first value ever assigned as InitialEnvironment, which CanSwitchEnvironment consults. The URL
 * helpers and CheckForUpdate read MitaDex on their main paths, so it must be set before those
 * paths run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace A
{
    internal static partial class AppState
    {
        /// <summary>
        /// Fourteen days of 1,440 minutes each: 14 × 1440 = 20160.
        /// </summary>
        internal const int MinutesPerTwoWeeks = 20160;
        internal const string AppInfoName = "AppInfo";
        internal const string DefaultCode = "1000AA";
        internal const string AlternateCode = "1000AB";

        /// <summary>
        /// Cached by the CurrentItem and CurrentContent accessors on first use and set back to null
        /// by Reset, so the next access resolves them again from the ServiceLocator.
        /// </summary>
        private static QIN currentItemService;
        private static NIN currentContentService;
        private static bool isFlagged;
        private static bool currentItemIsLocked;
        private static BML currentTemplate;
        private static NIL mitaDex;
        private static Pelvedor.AMEnvironment environment;
        /// <summary>
        /// Stays null until CurrentEnvironment is first assigned, then keeps that first value;
        /// Reset does not clear it.
        /// </summary>
        private static Pelvedor.AMEnvironment? initialEnvironment;
        private static double? latitude;
        private static double? longitude;
        private static bool isTablet;
        private static bool inLiveviewSession;
        private static bool isAppExpired;
        private static bool isStoreUpdateRequired;
        /// <summary>
        /// Fixed once, when the class is initialized, as UTC ticks of 100 nanoseconds.
        /// </summary>
        internal static readonly long StartTicks = DateTime.UtcNow.Ticks;
        /// <summary>
        /// One hour, the least time CheckForUpdate lets pass between two unforced checks.
        /// </summary>
        private static readonly TimeSpan VersionCheckInterval = new TimeSpan(1, 0, 0);
        internal static string AppInfoTitle = OJK.N(115990);
        internal static string AppInfoCode = OJK.N(116091);
        /// <summary>
        /// Starts an hour in the past so the first unforced CheckForUpdate runs at once; Reset sets
        /// it the same way.
        /// </summary>
        private static DateTime nextVersionCheck = DateTime.Now.AddHours(-1d);
        private static OBL mode = OBL.X;
        /// <summary>
        /// Names that GetImageUrl answers with one fixed string instead of building a URL, compared
        /// with OrdinalIgnoreCase.
        /// </summary>
        private static string[] placeholderImageNames = new string[] { OJK.N(116249), OJK.N(56492), OJK.N(116266), OJK.N(116283) };

        public static string Branding
        {
            get
            {
                return Pelvedor.RuntimeInfo.ZL.Branding;
            }
        }

        internal static bool CurrentItemIsLocked
        {
            get
            {
                return currentItemIsLocked;
            }
            set
            {
                currentItemIsLocked = value;
            }
        }

        /// <summary>
        /// Both accessors resolve QIN on first use. While CurrentItemIsLocked is true, assignments
        /// are dropped without any error, so the current item stays as it was until the lock is
        /// cleared; reads are not affected.
        /// </summary>
        internal static GPL CurrentItem
        {
            get
            {
                if (currentItemService == null)
                {
                    currentItemService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
                }
                return currentItemService.U;
            }
            set
            {
                if (CurrentItemIsLocked)
                {
                    return;
                }
                if (currentItemService == null)
                {
                    currentItemService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
                }
                currentItemService.YL(value);
            }
        }

        /// <summary>
        /// Resolves NIN the same way as CurrentItem, but with no lock, so every assignment is
        /// passed on.
        /// </summary>
        internal static Pelvedor.CMSListContent CurrentContent
        {
            get
            {
                if (currentContentService == null)
                {
                    currentContentService = Pelvedor.IoC.ServiceLocator.Default.Resolve<NIN>();
                }
                return currentContentService.I;
            }
            set
            {
                if (currentContentService == null)
                {
                    currentContentService = Pelvedor.IoC.ServiceLocator.Default.Resolve<NIN>();
                }
                currentContentService.U(value);
            }
        }

        internal static BML CurrentTemplate
        {
            get
            {
                return currentTemplate;
            }
            set
            {
                currentTemplate = value;
            }
        }

        internal static NIL MitaDex
        {
            get
            {
                return mitaDex;
            }
            set
            {
                mitaDex = value;
            }
        }

        /// <summary>
        /// Only the first assignment also fills InitialEnvironment. Example: setting Production and
        /// later another value leaves InitialEnvironment at Production while this getter returns
        /// the later value.
        /// </summary>
        internal static Pelvedor.AMEnvironment CurrentEnvironment
        {
            get
            {
                return environment;
            }
            set
            {
                if (!initialEnvironment.HasValue)
                {
                    initialEnvironment = value;
                }
                environment = value;
            }
        }

        internal static Pelvedor.AMEnvironment? InitialEnvironment
        {
            get
            {
                return initialEnvironment;
            }
        }

        internal static double? Latitude
        {
            get
            {
                return latitude;
            }
            set
            {
                latitude = value;
            }
        }

        internal static double? Longitude
        {
            get
            {
                return longitude;
            }
            set
            {
                longitude = value;
            }
        }

        internal static bool IsTablet
        {
            get
            {
                return isTablet;
            }
            set
            {
                isTablet = value;
            }
        }

        internal static void ResetTablet(bool value)
        {
            IsTablet = false;
        }

        internal static OBL Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        internal static bool IsDevelopmentBuild
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// With no QN on MitaDex the result is true, so only an explicit creation date can make
        /// it false. MitaDex itself must already be set.
        /// </summary>
        internal static bool IsCreatedAfterFebruary2015
        {
            get
            {
                if (MitaDex.QN != null)
                {
                    return MitaDex.QN.CreatedOn > new DateTime(2015, 2, 1);
                }
                return true;
            }
        }

        internal static bool IsFlagged
        {
            get
            {
                return isFlagged;
            }
            set
            {
                isFlagged = value;
            }
        }

        internal static bool IsDevelopmentServer
        {
            get
            {
                return false;
            }
        }

        public static bool IsStagingBuild
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// False once the first environment ever assigned was Production, whatever the current one
        /// is; before any assignment, or for any other first value, the result follows
        /// IsMultiAppMode.
        /// </summary>
        public static bool CanSwitchEnvironment
        {
            get
            {
                if (InitialEnvironment.HasValue)
                {
                    if (InitialEnvironment.Value == Pelvedor.AMEnvironment.Production)
                    {
                        return false;
                    }
                }
                return IsMultiAppMode;
            }
        }

        public static bool IsBetaBuild
        {
            get
            {
                return false;
            }
        }

        public static bool IsBetaChannel
        {
            get
            {
                return IsBetaBuild;
            }
        }

        public static bool IsMultiAppMode
        {
            get
            {
                return !JM.EN.SingleAppMode;
            }
        }

        /// <summary>
        /// EndsWith(string) compares case-sensitively, using the current culture, against Android's
        /// Build.Product.
        /// </summary>
        public static bool IsEmulator
        {
            get
            {
                return Android.OS.Build.Product.EndsWith(OJK.N(115363));
            }
        }

        public static bool HasSimulatorConfiguration
        {
            get
            {
                return !string.IsNullOrEmpty(KXL.EN.SimulatorConfiguration[OJK.N(115370)]);
            }
        }

        /// <summary>
        /// True only in multi-app mode, outside a hosted session, and when the current user is
        /// either absent or not a demo user, so a missing user counts as a regular one.
        /// </summary>
        public static bool IsRegularUserInMultiAppMode
        {
            get
            {
                if (IsMultiAppMode)
                {
                    if (!IsHostedSession)
                    {
                        if (Pelvedor.DataModel.AMUser.Current == null || !Pelvedor.DataModel.AMUser.Current.IsDemoUser)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false while KXL.EN is null instead of throwing.
        /// </summary>
        public static bool IsHostedSession
        {
            get
            {
                if (KXL.EN == null)
                {
                    return false;
                }
                return KXL.EN.EN;
            }
        }

        public static bool InLiveviewSession
        {
            get
            {
                return inLiveviewSession;
            }
            set
            {
                inLiveviewSession = value;
            }
        }

        public static bool IsAppExpired
        {
            get
            {
                return isAppExpired;
            }
            set
            {
                isAppExpired = value;
            }
        }

        public static bool IsStoreUpdateRequired
        {
            get
            {
                return isStoreUpdateRequired;
            }
            set
            {
                isStoreUpdateRequired = value;
            }
        }

        /// <summary>
        /// Chooses among three file names for the version check. The first is used when the package
        /// name passes any of three tests built from Branding: two case-insensitive prefix tests,
        /// and a regex whose pattern is lowercased but matched against the package name as it is.
        /// Otherwise multi-app mode picks the second name and single-app mode the third.
        /// </summary>
        internal static string VersionFileName
        {
            get
            {
                string packageName = string.Empty;
                // If the package name cannot be read, the exception is swallowed and the three
                // tests run against an empty string.
                try
                {
                    packageName = BJ.Y.PackageName;
                }
                catch
                {
                }
                if (packageName.ToLower().StartsWith(string.Format(OJK.N(115387), Branding).ToLower()) || packageName.ToLower().StartsWith(string.Format(OJK.N(115420), Branding).ToLower()) || Regex.IsMatch(packageName, string.Format(OJK.N(115451), Branding).ToLower()))
                {
                    return OJK.N(115506);
                }
                if (IsMultiAppMode)
                {
                    return OJK.N(115549);
                }
                return OJK.N(115590);
            }
        }

        /// <summary>
        /// Matches a regex against MOL.BuildConfiguration, trims one named group and parses it with
        /// an exact format in the invariant culture. No match gives null; a match whose text does
        /// not fit the format makes ParseExact throw FormatException to the caller.
        /// </summary>
        internal static DateTime? GetBuildDate()
        {
            Match match = Regex.Match(MOL.BuildConfiguration, OJK.N(115627), RegexOptions.Compiled);
            if (match.Success)
            {
                if (match.Groups[OJK.N(115666)] != null)
                {
                    return DateTime.ParseExact(match.Groups[OJK.N(115666)].Value.Trim(), OJK.N(115683), CultureInfo.InvariantCulture, DateTimeStyles.None);
                }
            }
            return null;
        }

        /// <summary>
        /// Drops the cached QIN and NIN so the next CurrentItem or CurrentContent access resolves
        /// them again, and makes the next unforced CheckForUpdate due at once. Environment,
        /// MitaDex, location and flags keep their values.
        /// </summary>
        internal static void Reset()
        {
            currentItemService = null;
            currentContentService = null;
            nextVersionCheck = DateTime.Now.AddHours(-1d);
        }

        /// <summary>
        /// Joins MitaDex.ImageUrl, 0, the name and an optional size part with one separator string.
        /// Size works as a selector: -2 adds no size part, -3 and 0 each add their own fixed
        /// suffix, any other value below 1 (the default -1 included) adds a third suffix, and a
        /// positive size is added as digits, so 200 gives ImageUrl, 0, name, 200 with the separator
        /// between each. Placeholder names get a fixed string, and names for which BN.ael gives
        /// Guid.Empty get null, both before MitaDex is read.
        /// </summary>
        internal static string GetImageUrl(string imageName, int size = -1, Guid? id = default(Guid?), bool flag = false)
        {
            if (KDL.Q(placeholderImageNames, imageName, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return OJK.N(26938);
            }
            if (BN.ael(imageName) == Guid.Empty)
            {
                return null;
            }
            // The -2 and -3 tests must stay ahead of the size < 1 test, which would otherwise
            // catch them.
            if (size == -2)
            {
                return string.Join(OJK.N(25964), new object[] { MitaDex.ImageUrl, 0, imageName });
            }
            if (size == -3)
            {
                return string.Join(OJK.N(25964), new object[] { MitaDex.ImageUrl, 0, imageName, OJK.N(115712) });
            }
            if (size == 0)
            {
                return string.Join(OJK.N(25964), new object[] { MitaDex.ImageUrl, 0, imageName, OJK.N(115723) });
            }
            if (size < 1)
            {
                return string.Join(OJK.N(25964), new object[] { MitaDex.ImageUrl, 0, imageName, OJK.N(115730) });
            }
            return string.Join(OJK.N(25964), new object[] { MitaDex.ImageUrl, 0, imageName, size.ToString() });
        }

        /// <summary>
        /// Unless force is set, returns at once while nextVersionCheck lies in the future. The URL
        /// is MitaDex.BaseUrl combined with VersionFileName, with one substring replaced by
        /// another. When the URL has no query yet, the app version and Branding are added through a
        /// format string. A JPL task then runs the download in its work delegate, and the W handler
        /// reads the result, compares versions and calls onUpdateAvailable.
        /// </summary>
        internal static void CheckForUpdate(Action<string> onUpdateAvailable, bool force = false)
        {
            try
            {
                if (!force)
                {
                    if (nextVersionCheck >= DateTime.Now)
                    {
                        return;
                    }
                }
                // Moved forward before any network work, so a check that fails still counts and
                // the next unforced try waits the full hour.
                nextVersionCheck = DateTime.Now.Add(VersionCheckInterval);
                string url = Path.Combine(MitaDex.BaseUrl, VersionFileName).Replace(OJK.N(91320), OJK.N(91900));
                // A malformed URL makes this constructor throw, which the outer catch handles.
                Uri uri = new Uri(url);
                if (uri != null)
                {
                    if (string.IsNullOrEmpty(uri.Query))
                    {
                        url = string.Format(OJK.N(115743), url, MOL.AppVersion, Branding ?? string.Empty);
                    }
                }
                // Shared by both lambdas: the work delegate writes the downloaded text and the W
                // handler reads it. While it is empty the handler does nothing.
                string response = string.Empty;
                JPL task = new JPL();
                task.W += (sender, e) =>
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        return;
                    }
                    try
                    {
                        // Text before the marker is cut off only when the marker is found past
                        // index 0. At index 0 nothing needs cutting, and -1 (not found) leaves the
                        // text whole.
                        int start = response.IndexOf(OJK.N(178152), StringComparison.OrdinalIgnoreCase);
                        if (start > 0)
                        {
                            response = response.Substring(start);
                        }
                        // A missing element or attribute from here on throws
                        // NullReferenceException, which the catch below handles, so the callback
                        // is then not called.
                        XElement root = VZL.Q(response).Element(XName.Get(OJK.N(93970)));
                        Version version;
                        if (Version.TryParse(root.Attribute(XName.Get(OJK.N(97192))).Value, out version))
                        {
                            // Only a strictly newer server version counts. Version compares each
                            // part as a number, so app 1.2.3 against server 1.2.10 is an update.
                            if (MOL.AppVersion < version)
                            {
                                YK.QL(OJK.N(566381), version.ToString());
                                if (IsMultiAppMode)
                                {
                                    // In multi-app mode, a further value read from root through
                                    // NDL.I and tested by BN.W decides whether the version is also
                                    // passed to MOL.ML and IsStoreUpdateRequired is set.
                                    if (BN.W(NDL.I(root, OJK.N(566472), OJK.N(33118), true)))
                                    {
                                        MOL.ML(OJK.N(101863), version.ToString());
                                        IsStoreUpdateRequired = true;
                                    }
                                }
                                if (onUpdateAvailable != null)
                                {
                                    // Reads another root attribute; if it is missing this throws
                                    // and the callback is skipped.
                                    string message = root.Attribute(XName.Get(OJK.N(30010))).Value;
                                    onUpdateAvailable(message);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse failures end here inside the handler and never reach the outer
                        // catch.
                        YK.G(ex);
                        YK.U(OJK.N(566511));
                    }
                };
                // The work delegate downloads synchronously with WebClient. A download error is
                // passed to YK.G and rethrown out of the delegate, leaving response empty.
                task.O(new Pelvedor.BootLoader.WorkActionDelegate((progress, state) =>
                {
                    try
                    {
                        WebClient client = new WebClient();
                        response = client.DownloadString(url);
                        client.Dispose();
                    }
                    catch (Exception ex)
                    {
                        YK.G(ex);
                        throw;
                    }
                }), null);
            }
            catch
            {
                // Covers failures while building the URL or starting the task, such as a malformed
                // URL or a MitaDex that is not set.
                YK.U(OJK.N(115834));
            }
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Otherwise leading spaces, newlines and tabs
        /// are trimmed. If nothing is left, or the rest starts with a certain prefix (compared
        /// case-insensitively), the trimmed text is returned, with two replacements applied when a
        /// second marker appears past index 0. Any other name goes to GetImageUrl untrimmed, with
        /// size and id passed through.
        /// </summary>
        internal static string ResolveImageUrl(string imageName, int size = 0, Guid? id = default(Guid?))
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return imageName;
            }
            string trimmed = imageName.TrimStart(new char[] { ' ', '\n', '\t' });
            if (string.IsNullOrEmpty(trimmed) || trimmed.StartsWith(OJK.N(31227), StringComparison.OrdinalIgnoreCase))
            {
                if (trimmed.IndexOf(OJK.N(115907), StringComparison.OrdinalIgnoreCase) > 0)
                {
                    trimmed = trimmed.Replace(OJK.N(115944), string.Empty).Replace(OJK.N(115907), OJK.N(115955));
                }
                return trimmed;
            }
            return GetImageUrl(imageName, size, id, false);
        }
    }
}
