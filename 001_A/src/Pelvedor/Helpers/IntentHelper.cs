/*
 * Builds Android intents for opening web links, starting navigation, dialing, sharing text or
 * images, sending mail and SMS, and capturing or picking images. Several builders return null on
 * empty input, or when parsing or intent creation throws, and log the bad value instead of
 * rethrowing, so callers must check for null before starting an activity. The share and mail
 * builders ask the package manager who can handle the intent and wrap it in a chooser only when
 * more than one activity resolves. CreateTwitterIntent falls back to CreateURLIntent, and the
 * ContentResolver camera overload inserts a media entry and passes its Uri to the single-argument
 * overload.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Text;
using Java.IO;
using System;
using System.Collections.Generic;
using Uri = Android.Net.Uri;

namespace Pelvedor.Helpers
{
  internal static class IntentHelper
  {
    internal static Intent CreateURLIntent(this string url)
    {
      if (string.IsNullOrEmpty(url))
        return null;
      if (!url.StartsWith("http://") && !url.StartsWith("https://"))
        url = string.Format("http://{0}", url);
      try
      {
        return new Intent("android.intent.action.VIEW", Uri.Parse(url));
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("URL is invalid '{0}'", url), ex);
        return null;
      }
    }

    /// <summary>
    /// Returns null only when all three parts are empty. Any part that is null becomes empty, so
    /// the joining pluses stay in place: address "a b", zipcode null and city "c" give
    /// "google.navigation:q=a+b++c".
    /// </summary>
    internal static Intent CreateLocationIntent(string address, string zipcode, string city)
    {
      if (string.IsNullOrEmpty(address) && string.IsNullOrEmpty(zipcode) && string.IsNullOrEmpty(city))
        return null;
      // Address, zipcode and city are joined with '+'; spaces become '+' for the
      // navigation query.
      string str1 = string.Format("google.navigation:q={0}+{1}+{2}", (address ?? string.Empty).Replace(" ", "+"), (zipcode ?? string.Empty).Replace(" ", "+"), (city ?? string.Empty).Replace(" ", "+"));
      try
      {
        // The two-character sequence backslash followed by n is replaced by a space just before
        // parsing, after the '+' replacement has already run.
        return new Intent("android.intent.action.VIEW", Uri.Parse(str1.Replace("\\n", " ")));
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("Location is invalid '{0}'", str1), ex);
        return null;
      }
    }

    internal static Intent CreateLocationIntent(string address)
    {
      if (string.IsNullOrEmpty(address))
        return null;
      // Uses the same encoding as the three-part overload, but with a single part and no joining
      // pluses.
      string str = string.Format("google.navigation:q={0}", (address ?? string.Empty).Replace(" ", "+"));
      try
      {
        return new Intent("android.intent.action.VIEW", Uri.Parse(str.Replace("\\n", " ")));
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("Location is invalid '{0}'", str), ex);
        return null;
      }
    }

    /// <summary>
    /// Commas inside each coordinate become dots, so a value written with a decimal comma, such as
    /// "52,1", becomes "52.1". The comma written between the two values then acts as the only
    /// separator. Returns null if either value is empty.
    /// </summary>
    internal static Intent CreateRouteLocationIntent(string latitude, string longitude)
    {
      if (string.IsNullOrEmpty(latitude) || string.IsNullOrEmpty(longitude))
        return null;
      string str = string.Format("google.navigation:q={0},{1}", latitude.Replace(",", "."), longitude.Replace(",", "."));
      try
      {
        return new Intent("android.intent.action.VIEW", Uri.Parse(str));
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("Location-url is invalid '{0}'", str), ex);
        return null;
      }
    }

    /// <summary>
    /// Extension overload that puts "tel:" in front of the raw string. ACTION_DIAL opens the dialer
    /// with the number filled in and does not place the call.
    /// </summary>
    internal static Intent CreateDialIntent(this string phoneNumber)
    {
      if (string.IsNullOrEmpty(phoneNumber))
        return null;
      try
      {
        return new Intent("android.intent.action.DIAL").SetData(Uri.Parse("tel:" + phoneNumber));
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("Phonenumber is invalid '{0}'", phoneNumber ?? "<null>"), ex);
        return null;
      }
    }

    /// <summary>
    /// Passes an already built Uri through as the intent data, unchanged.
    /// </summary>
    internal static Intent CreateDialIntent(Uri phoneNumber)
    {
      if (phoneNumber == null)
        return null;
      try
      {
        return new Intent("android.intent.action.DIAL").SetData(phoneNumber);
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("Phonenumber is invalid '{0}'", phoneNumber.ToString()), ex);
        return null;
      }
    }

    /// <summary>
    /// Extension method for sharing plain text. When chooserText is empty, the title comes from
    /// L.S["Share this app"]. When zero or one activities resolve, the plain intent is returned and
    /// the chooser is skipped.
    /// </summary>
    internal static Intent CreateShareIntent(this string message, string chooserText = null)
    {
      Intent intent = new Intent("android.intent.action.SEND");
      intent.PutExtra("android.intent.extra.TEXT", message.OrEmpty());
      intent.SetType("text/plain");
      chooserText = string.IsNullOrEmpty(chooserText) ? L.S["Share this app"] : chooserText;
      if (Application.Context.PackageManager.QueryIntentActivities(intent, 0).Count <= 1)
        return intent;
      return Intent.CreateChooser(intent, chooserText);
    }

    /// <summary>
    /// The Arg checks require a non-null message and a url that is not blank. The fallback replaces
    /// url only when no file exists at url. The type starts as text/html and switches to image/png
    /// only when a cache target exists and the source file exists; otherwise only the text is
    /// shared.
    /// </summary>
    internal static Intent CreateShareImageIntent(string message, string chooserText, string url, string fallback = null)
    {
      Arg.NotNull("message", message);
      Arg.NotNullOrWhiteSpace("url", url);
      Intent intent = new Intent("android.intent.action.SEND");
      intent.SetType("text/html");
      string fileName = System.IO.Path.GetFileName(url);
      Java.IO.File cacheDir = Application.Context.ExternalCacheDir;
      // ExternalCacheDir is null when external storage is unavailable. The cache path then stays
      // null and the image branch is skipped.
      string str = cacheDir != null ? System.IO.Path.Combine(cacheDir.AbsolutePath, fileName) : null;
      if (fallback != null && !System.IO.File.Exists(url))
        url = fallback;
      if (str != null && System.IO.File.Exists(url))
      {
        // An existing copy of the same file name is overwritten.
        if (!string.Equals(System.IO.Path.GetFullPath(url), System.IO.Path.GetFullPath(str)))
        {
          try
          {
            System.IO.File.Copy(url, str, true);
          }
          catch (System.IO.IOException ex)
          {
            Log.Debug(ex);
          }
          catch (Exception ex)
          {
            Log.Warning(ex);
          }
        }
        intent.SetType("image/png");
        // GetUriForFile needs a FileProvider declared with the authority package name plus
        // ".provider" whose paths cover the external cache. It throws if there is none.
        global::Android.Net.Uri uriForFile = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", new Java.IO.File(str));
        intent.PutExtra("android.intent.extra.STREAM", uriForFile);
      }
      intent.PutExtra("android.intent.extra.TEXT", message ?? string.Empty);
      IList<ResolveInfo> resolveInfoList = Application.Context.PackageManager.QueryIntentActivities(intent, 0);
      if (resolveInfoList == null || resolveInfoList.Count <= 1)
        return intent;
      return Intent.CreateChooser(intent, chooserText);
    }
    /// <summary>
    /// If Utils.IsIntentAvailable reports true for the app package with SEND, the intent opens the
    /// user through the app's own URI scheme. Otherwise it opens the web profile through
    /// CreateURLIntent.
    /// </summary>
    internal static Intent CreateTwitterIntent(Context context, string username)
    {
      if (Utils.IsIntentAvailable(context, "com.twitter.android", "android.intent.action.SEND"))
        return new Intent("android.intent.action.VIEW", Uri.Parse(string.Format("twitter://user?screen_name={0}", username)));
      else
        return IntentHelper.CreateURLIntent(string.Format("http://www.twitter.com/{0}", username));
    }

    /// <summary>
    /// Convenience overload: empty body, no bcc and no attachment.
    /// </summary>
    internal static Intent CreateMailIntent(string emailaddress, string subject, string chooserText)
    {
      return IntentHelper.CreateMailIntent(emailaddress, subject, string.Empty, chooserText, null, null);
    }

    /// <summary>
    /// recipient may carry a mailto-style query after '?'. For example
    /// "name?subject=Hi&amp;cc=other" gives recipient "name", subject "Hi" and a CC extra holding
    /// "other". Keys are matched case-insensitively against subject, body, bcc and cc. Pairs
    /// without exactly one '=' or with an empty value are ignored. Query values override the
    /// subject, body and bcc arguments and are used without URL decoding.
    /// </summary>
    internal static Intent CreateMailIntent(string recipient, string subject, string body, string chooserText, string bcc = null, Uri externalfile = null)
    {
      Intent intent = new Intent("android.intent.action.SEND");
      int index = (recipient ?? string.Empty).IndexOf('?');
      string[] source = new string[4]{ "subject", "body", "bcc", "cc" };
      if (index >= 0)
      {
        // When '?' is the first character, recipient becomes empty and no EMAIL extra is set.
        string str = index > 0 ? recipient.Substring(0, index) : string.Empty;
        string[] strArray = recipient.Substring(index + 1).Split(("&").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        recipient = str;
        foreach (string str1 in strArray)
        {
          string[] strArray1 = str1.Split('=');
          if (strArray1.Length == 2 && !string.IsNullOrEmpty(strArray1[1]))
          {
            switch (Array.IndexOf(source, strArray1[0].ToLowerInvariant()))
            {
              case 0:
                subject = strArray1[1];
                continue;
              case 1:
                body = strArray1[1];
                continue;
              case 2:
                bcc = strArray1[1];
                continue;
              case 3:
                // CC is written straight onto the intent, so a later cc pair replaces an earlier
                // one.
                intent.PutExtra("android.intent.extra.CC", new string[1]{ strArray1[1] });
                continue;
              default:
                continue;
            }
          }
        }
      }
      if (!string.IsNullOrEmpty(recipient))
        intent.PutExtra("android.intent.extra.EMAIL", new string[1]{ recipient });
      if (!string.IsNullOrEmpty(subject))
        intent.PutExtra("android.intent.extra.SUBJECT", subject);
      if (!string.IsNullOrEmpty(body))
        intent.PutExtra("android.intent.extra.TEXT", global::Android.Text.Html.FromHtml(body));
      if (!string.IsNullOrEmpty(bcc))
        intent.PutExtra("android.intent.extra.BCC", new string[1]{ bcc });
      if (externalfile != null)
        intent.PutExtra("android.intent.extra.STREAM", externalfile);
      intent.SetType("text/html");
      chooserText = string.IsNullOrEmpty(chooserText) ? L.S["Send a mail"] : chooserText;
      if (Application.Context.PackageManager.QueryIntentActivities(intent, 0).Count <= 1)
        return intent;
      return Intent.CreateChooser(intent, chooserText);
    }

    /// <summary>
    /// Overload for a body that is already styled. The body is put on the intent as is, even when
    /// null.
    /// </summary>
    internal static Intent CreateMailIntent(string recipient, string subject, ISpanned body, string chooserText)
    {
      Intent intent = new Intent("android.intent.action.SEND");
      if (!string.IsNullOrEmpty(recipient))
        intent.PutExtra("android.intent.extra.EMAIL", new string[1] { recipient });
      if (!string.IsNullOrEmpty(subject))
        intent.PutExtra("android.intent.extra.SUBJECT", subject);
      intent.PutExtra("android.intent.extra.TEXT", body);
      intent.SetType("text/html");
      chooserText = string.IsNullOrEmpty(chooserText) ? L.S["Send a mail"] : chooserText;
      if (Application.Context.PackageManager.QueryIntentActivities(intent, 0).Count <= 1)
        return intent;
      return Intent.CreateChooser(intent, chooserText);
    }
    /// <summary>
    /// The Uri goes into the "output" extra, so the camera app writes the full image there. A null
    /// Uri is logged as a warning and gives null.
    /// </summary>
    internal static Intent CreateCameraIntent(Uri imageUri)
    {
      if (imageUri != null) {
				imageUri.ToString ();
      	Intent intent = new Intent ("android.media.action.IMAGE_CAPTURE");
        intent.PutExtra("output", imageUri);
        return intent;
      }
        Log.Warning("ImageUri is null, cannot start camera intent", new object[0]);
        return null;
    }
    internal static Intent CreateCameraIntent(ContentResolver cr, out Uri imageUri)
    {
      if (cr != null)
      {
        // Inserting empty ContentValues creates a new image row: in external storage when it is
        // mounted, otherwise in internal storage. The Uri is also handed out through imageUri so
        // the caller can read the photo after capture. If Insert returns null, the camera overload
        // returns null.
        imageUri = cr.Insert(Utils.IsExternalStorageMounted ? MediaStore.Images.Media.ExternalContentUri : MediaStore.Images.Media.InternalContentUri, new ContentValues());
        return IntentHelper.CreateCameraIntent(imageUri);
      }
      Log.Info("ContentResolver is null. Cannot create an uri to save the image", new object[0]);
      imageUri = null;
      return null;
    }
    internal static Intent CreateSelectImageFromStorageIntent()
    {
      Intent intent = new Intent("android.intent.action.GET_CONTENT");
      intent.SetType("image/*");
      return intent;
    }

    /// <summary>
    /// The Uri is passed as VIEW data unchanged, so its scheme decides which app handles it.
    /// </summary>
    internal static Intent CreateSmsIntent(Uri uri)
    {
      try
      {
        return new Intent("android.intent.action.VIEW").SetData(uri);
      }
      catch (Exception ex)
      {
        Log.Info(string.Format("Sms number is invalid '{0}'", uri.ToString()), ex);
        return null;
      }
    }
  }
}
