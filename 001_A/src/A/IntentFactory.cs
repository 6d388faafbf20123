/*
 * Builds Android intents for opening URLs, showing addresses or coordinates, dialing, sharing text
 * or files, composing email, and capturing or picking images. Builders that take strings mostly
 * return null for empty input, and those that parse a Uri catch any exception, log it and return
 * null instead of throwing. The share and email builders ask the package manager how many
 * activities can handle the intent and wrap it in a chooser only when more than one can.
 * CreateAppIntent reuses CreateUrlIntent, and the resolver overload of CreateCaptureIntent reuses
 * the Uri overload, so their checks apply there too.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text;
using System;
using System.IO;
using Uri = Android.Net.Uri;

namespace A
{
    static class IntentFactory
    {
        internal static Intent CreateUrlIntent(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            // A URL that starts with neither accepted prefix is passed through a format template
            // before parsing.
            if (!url.StartsWith(OJK.N(19757)))
            {
                if (!url.StartsWith(OJK.N(91294)))
                {
                    url = string.Format(OJK.N(225233), url);
                }
            }
            try
            {
                return new Intent(OJK.N(20643), Uri.Parse(url));
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(225254), url), E);
            }

            return null;
        }
        /// <summary>
        /// Returns null only when all three lines are empty, and a null line is treated as empty.
        /// Each line gets the same substring replacement before formatting, then the whole
        /// formatted string gets a second replacement before it is parsed.
        /// </summary>
        internal static Intent CreateAddressIntent(string line1, string line2, string line3)
        {
            if (string.IsNullOrEmpty(line1))
            {
                if (string.IsNullOrEmpty(line2))
                {
                    if (string.IsNullOrEmpty(line3))
                    {
                        return null;
                    }
                }
            }
            var String_1 = string.Format(OJK.N(225295), (line1 ?? string.Empty).Replace(OJK.N(3159), OJK.N(108498)), (line2 ?? string.Empty).Replace(OJK.N(3159), OJK.N(108498)), (line3 ?? string.Empty).Replace(OJK.N(3159), OJK.N(108498)));
            try
            {
                return new Intent(OJK.N(20643), Uri.Parse(String_1.Replace(OJK.N(5029), OJK.N(3159))));
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(225354), String_1), E);
            }
            return null;
        }
        /// <summary>
        /// Single-line form of the address intent; it uses its own template but the same two
        /// replacements.
        /// </summary>
        internal static Intent CreateAddressIntent(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }

            var String_ = string.Format(OJK.N(225405), (address ?? string.Empty).Replace(OJK.N(3159), OJK.N(108498)));
            try
            {
                return new Intent(OJK.N(20643), Uri.Parse(String_.Replace(OJK.N(5029), OJK.N(3159))));
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(225354), String_), E);
            }
            return null;
        }
        /// <summary>
        /// Both coordinates are required. Each gets one substring replacement, and the pair is
        /// formatted into a view Uri without further validation.
        /// </summary>
        internal static Intent CreateCoordinatesIntent(string latitude, string longitude)
        {
            if (string.IsNullOrEmpty(latitude) || string.IsNullOrEmpty(longitude))
            {
                return null;
            }
            var String_ = string.Format(OJK.N(225452), latitude.Replace(OJK.N(4046), OJK.N(2643)), longitude.Replace(OJK.N(4046), OJK.N(2643)));
            try
            {
                return new Intent(OJK.N(20643), Uri.Parse(String_));
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(225507), String_), E);
            }            
            return null;
        }
        /// <summary>
        /// The number is appended to a fixed prefix unchanged, so any formatting in it is kept in
        /// the Uri.
        /// </summary>
        internal static Intent CreateDialIntent(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return null;
            }
            try
            {
                return new Intent(OJK.N(225566)).SetData(Uri.Parse(OJK.N(64258) + number));
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(225619), number ?? OJK.N(10527)), E);
            }

            return null;
        }
        internal static Intent CreateDialIntent(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }
            try
            {
                return new Intent(OJK.N(225566)).SetData(uri);
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(225619), uri.ToString()), E);
            }
            return null;
        }
        /// <summary>
        /// Null text becomes empty. With zero or one matching activity the plain intent is
        /// returned, so a caller has to handle the case where nothing can receive it.
        /// </summary>
        internal static Intent CreateShareTextIntent(string text, string chooserTitle = null)
        {
            var Intent_ = new Intent(OJK.N(24912));
            var Intent_Result_One = Intent_.PutExtra(OJK.N(24965), Pelvedor.StringExtensions.OrEmpty(text));
            var Intent_Text_Plain = Intent_.SetType(OJK.N(25016));

            // An empty or null title falls back to a looked-up default.
            chooserTitle = string.IsNullOrEmpty(chooserTitle) ? L.S[OJK.N(59392)] : chooserTitle;

            int Count = Application.Context.PackageManager.QueryIntentActivities(Intent_, 0).Count;

            if (Count > 1)
            {
                return Intent.CreateChooser(Intent_, chooserTitle);
            }
            return Intent_;
        }
        /// <summary>
        /// The availability check decides between a Uri built from id and a URL fallback; the
        /// fallback goes through CreateUrlIntent and gets its prefix handling.
        /// </summary>
        internal static Intent CreateAppIntent(Context context, string id)
        {
            if (Pelvedor.Utils.IsIntentAvailable(context, OJK.N(225676), OJK.N(24912)))
            {
                return new Intent(OJK.N(20643), Uri.Parse(string.Format(OJK.N(225715), id)));
            }
            return IntentFactory.CreateUrlIntent(string.Format(OJK.N(98644), id));
        }
        internal static Intent CreateEmailIntent(string to, string subject, string chooserTitle)
        {
            return IntentFactory.CreateEmailIntent(to, subject, string.Empty, chooserTitle);
        }
        /// <summary>
        /// Parameters embedded in to override the subject, body and cc arguments. Everything after
        /// the first '?' is split into name=value pairs, and the part before it becomes the
        /// recipient.
        /// </summary>
        internal static Intent CreateEmailIntent(string to, string subject, string body, string chooserTitle, string cc = null, Uri attachment = null)
        {
            var Intent_ = new Intent(OJK.N(24912));
            var Int32_ = Pelvedor.BasicExtensions.OrWhenNullOrEmpty(to, string.Empty).IndexOf('?');

            var String_Parameter_Names = new string[]
            {
                OJK.N(155914),
                OJK.N(201514),
                OJK.N(225776),
                OJK.N(225783)
            };

            if (Int32_ >= 0)
            {
                // A '?' at index 0 leaves no recipient, so the recipient extra is skipped below.
                var String_ = Int32_ > 0 ? to.Substring(0, Int32_) : string.Empty;

                var Strings_ = to.Substring(Int32_ + 1).Split(OJK.N(126474).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                to = String_;

                foreach (var String_Parameter in Strings_)
                {
                    // A pair needs exactly one '=' and a non-empty value. For example, k=a=b
                    // splits into three parts and is dropped, and so is k=.
                    var Strings_Parameter = String_Parameter.Split('=');

                    if (Strings_Parameter.Length != 2)
                    {
                        continue;
                    }
                    else if (string.IsNullOrEmpty(Strings_Parameter[1]))
                    {
                        continue;
                    }
                    // Names are matched case-insensitively against the four parameter names by
                    // position. Only positions 0 to 3 have cases, so any other result leaves the
                    // pair unused. The fourth name is written straight into an array extra rather
                    // than into a variable.
                    switch (LinqExtensions.IndexOf(String_Parameter_Names, Strings_Parameter[0].ToLowerInvariant(), StringComparison.OrdinalIgnoreCase))
                    {
                        case 0:
                            {
                                subject = Strings_Parameter[1];
                                break;
                            }
                        case 1:
                            {
                                body = Strings_Parameter[1];
                                break;
                            }
                        case 2:
                            {
                                cc = Strings_Parameter[1];
                                break;
                            }
                        case 3:
                            {
                                var Intent_Result_Two = Intent_.PutExtra(OJK.N(225788), new string[] { Strings_Parameter[1] });
                            }
                            break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(to))
            {
                var Intent_Result_Two = Intent_.PutExtra(OJK.N(225835), new string[] { to });
            }
            if (!string.IsNullOrEmpty(subject))
            {
                var Intent_Result_Two = Intent_.PutExtra(OJK.N(225888), subject);
            }
            if (!string.IsNullOrEmpty(body))
            {
                // The body is parsed as HTML, so any markup in it becomes styled text.
                var Intent_Result_Two = Intent_.PutExtra(OJK.N(24965), Html.FromHtml(body));
            }
            if (!string.IsNullOrEmpty(cc))
            {
                var Intent_Result_Two = Intent_.PutExtra(OJK.N(225945), new string[] { cc });
            }
            if (attachment != null)
            {
                var Intent_Result_Two = Intent_.PutExtra(OJK.N(225994), attachment);
            }
            // The type is set after all extras, so the activity query below runs on the final
            // intent.
            var Intent_Image_Star = Intent_.SetType(OJK.N(30681));

            chooserTitle = string.IsNullOrEmpty(chooserTitle) ? L.S[OJK.N(60087)] : chooserTitle;

            int Count = Application.Context.PackageManager.QueryIntentActivities(Intent_, 0).Count;

            if (Count > 1)
            {
                return Intent.CreateChooser(Intent_, chooserTitle);
            }

            return Intent_;
        }
        /// <summary>
        /// Unlike the string overload, this one puts the body unconditionally, even when it is
        /// null, and does not parse to for parameters.
        /// </summary>
        internal static Intent CreateEmailIntent(string to, string subject, ISpanned body, string chooserTitle)
        {
            var Intent_ = new Intent(OJK.N(24912));
            if (!string.IsNullOrEmpty(to))
            {
                var Intent_Result = Intent_.PutExtra(OJK.N(225835), new string[] { to });
            }
            if (!string.IsNullOrEmpty(subject))
            {
                var Intent_Result = Intent_.PutExtra(OJK.N(225888), subject);
            }

            var Intent_Result_Two = Intent_.PutExtra(OJK.N(24965), body);
            var Intent_Image_Star = Intent_.SetType(OJK.N(30681));

            chooserTitle = string.IsNullOrEmpty(chooserTitle) ? L.S[OJK.N(60087)] : chooserTitle;

            int Count = Application.Context.PackageManager.QueryIntentActivities(Intent_, 0).Count;

            if (Count > 1)
            {
                return Intent.CreateChooser(Intent_, chooserTitle);
            }

            return Intent_;
        }
        /// <summary>
        /// Needs a non-null output Uri, which is put as an extra for the capture app to write into;
        /// a null Uri is logged and yields null.
        /// </summary>
        internal static Intent CreateCaptureIntent(Uri output)
        {
            if (output != null)
            {
                var String_ = output.ToString();

                var Intent_ = new Intent(OJK.N(226049));

                var Intent_Result = Intent_.PutExtra(OJK.N(226118), output);

                return Intent_;
            }
            var YK_ = YK.U(OJK.N(226131));

            return null;
        }
        internal static Intent CreateCaptureIntent(Android.Content.ContentResolver resolver, out Uri output)
        {
            if (resolver != null)
            {
                // Inserts an empty row into the image media store, on external storage when it is
                // mounted and on internal storage otherwise. The new row's Uri is handed back
                // through output and is also used as the capture target.
                output = resolver.Insert(Pelvedor.Utils.IsExternalStorageMounted ? Android.Provider.MediaStore.Images.Media.ExternalContentUri : Android.Provider.MediaStore.Images.Media.InternalContentUri, new ContentValues());

                return IntentFactory.CreateCaptureIntent(output);
            }
            YK YK_ = YK.QL(OJK.N(226220));

            // output has to be assigned on every path because it is an out parameter.
            output = null;        

            return null;
        }
        internal static Intent CreatePickIntent()
        {
            var Intent_ = new Intent(OJK.N(226347));

            var Intent_Result = Intent_.SetType(OJK.N(226414));

            return Intent_;
        }
        internal static Intent CreateShareFileIntent(string text, string chooserTitle, string path, string fallbackPath = null)
        {
            Pelvedor.Guard.NotNull(OJK.N(54468), text);
            Pelvedor.Guard.NotNullOrEmpty(OJK.N(30010), path);

            var Intent_ = new Intent(OJK.N(24912));

            var Intent_Image_Star = Intent_.SetType(OJK.N(30681));

            // The file is shared from the external cache directory under its own file name.
            // Without that directory, no attachment is added and only the text is shared.
            var FileName_ = Path.GetFileName(path);

            var Java_File_Cache = Application.Context.ExternalCacheDir;
            var Path_Combined = Java_File_Cache != null ? Path.Combine(Java_File_Cache.AbsolutePath, FileName_) : null;

            // fallbackPath is used only when the main path doesn't exist; whether the fallback
            // itself exists is checked by the next condition.
            if (fallbackPath != null && !File.Exists(path))
            {
                path = fallbackPath;
            }
            if (Path_Combined != null && File.Exists(path))
            {
                // An existing cached file with the same name is overwritten, so the cached copy
                // always matches the source.
                if (!string.Equals(Path.GetFullPath(path), Path.GetFullPath(Path_Combined)))
                {
                    try
                    {
                        File.Copy(path, Path_Combined, true);
                    }
                    catch (IOException E)
                    {
                        YK.H(E);
                    }
                    catch (Exception E)
                    {
                        YK.U(E);
                    }
                }
                // Attaching a file replaces the earlier type with a different one.
                var Intent_Result_One = Intent_.SetType(OJK.N(125515));
                // The content Uri comes from FileProvider, using an authority made of the package
                // name plus a fixed suffix. It always points at the cached copy, not the source;
                // if the copy above fails, the failure is only logged and this line still runs.
                var Uri_Content = FileProvider.GetUriForFile(Application.Context, (Application.Context.PackageName + OJK.N(71020)), new Java.IO.File(Path_Combined));
                var Intent_Result_Two = Intent_.PutExtra(OJK.N(225994), Uri_Content);
            }

            var Intent_Result_Three = Intent_.PutExtra(OJK.N(24965), text ?? string.Empty);

            var List_ResolveInfo = Application.Context.PackageManager.QueryIntentActivities(Intent_, 0);

            // A null list, or one with at most one entry, returns the plain intent.
            if (List_ResolveInfo != null && List_ResolveInfo.Count > 1)
            {
                return Intent.CreateChooser(Intent_, chooserTitle);
            }

            return Intent_;
        }
        /// <summary>
        /// Any exception while building is logged, and null is returned.
        /// </summary>
        internal static Intent CreateViewIntent(Uri uri)
        {
            try
            {
                var Intent_One = new Intent(OJK.N(20643));

                var Intent_Two = Intent_One.SetData(uri);

                return Intent_Two;
            }
            catch (Exception E)
            {
                var YK_ = YK.QL(string.Format(OJK.N(226429), uri.ToString()), E);
            }
            return null;
        }
    }
}
