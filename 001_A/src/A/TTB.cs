/*
 * WebClient subclass that downloads a URL's bytes synchronously by starting an async download and
 * waiting on a ManualResetEvent with a timeout. Defaults are a 30000 ms timeout, a Threshold of
 * 250 and gzip plus deflate decompression. GetWebRequest copies the decompression setting onto
 * each HTTP request.
 */
using System;
using System.Net;
using System.Threading;
using System.Reflection;
using A;

namespace A
{
  internal sealed class TTB : WebClient
  {
    /// <summary>
    /// Set by the completion handler and reset at the start of each G call, so one instance tracks
    /// only one download at a time.
    /// </summary>
    private readonly EventWaitHandle completed;
    private int timeout;
    private int threshold;
    private DecompressionMethods decompression;

    public TTB()
    {
      completed = new ManualResetEvent(false);
      Timeout = 30000;
      Threshold = 250;
      AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
    }

    public TTB(int timeout) : this()
    {
      Timeout = timeout;
    }

    internal int Timeout
    {
      get { return timeout; }
      set { timeout = value; }
    }

    internal int Threshold
    {
      get { return threshold; }
      set { threshold = value; }
    }

    internal DecompressionMethods AutomaticDecompression
    {
      get { return decompression; }
      set { decompression = value; }
    }

    /// <summary>
    /// Returns null when the download fails, is cancelled or doesn't finish in time. Errors are
    /// logged, not thrown.
    /// </summary>
    internal byte[] G(string url)
    {
      byte[] data = null;
      Pelvedor.Guard.NotNullOrEmpty("URI", url);
      PJB.BC("Download_Start_Debug", new object[]
      {
        url
      });

      completed.Reset();
      DownloadDataCompletedEventHandler handler = null;
      handler = delegate(object sender, DownloadDataCompletedEventArgs e)
      {
        try
        {
          // The handler unsubscribes itself first, so a later G call on the same client doesn't
          // also run it.
          DownloadDataCompleted -= handler;
          if (e.Error != null)
          {
            PJB.R(e.Error);
          }

          // Reading Result on a failed or cancelled download throws TargetInvocationException,
          // which is swallowed so that data stays null.
          data = e.Result;
        }
        catch (TargetInvocationException)
        {
        }
        catch (Exception ex2)
        {
          PJB.W(ex2);
        }
        // Set runs after both catch blocks, so the waiting thread is released even when reading
        // the result failed.
        completed.Set();
      };
      DownloadDataCompleted += handler;

      DownloadDataAsync(new Uri(url));

      // Blocks for up to Timeout ms. If the wait runs out, the download is cancelled, its handler
      // is given time to finish, and null is returned.
      if (!completed.WaitOne(Timeout))
      {
        CancelAsync();
        // The second wait uses the same Timeout, so with the default 30000 ms a stalled download
        // can block G for up to 60000 ms.
        completed.WaitOne(Timeout);
      }
      return data;
    }

    protected override WebRequest GetWebRequest(Uri address)
    {
      HttpWebRequest httpWebRequest = base.GetWebRequest(address) as HttpWebRequest;
      httpWebRequest.AutomaticDecompression = AutomaticDecompression;
      // The Accept-Encoding header is added by hand only when GZip is not among the automatic
      // decompression flags. With the default flags, the request's own decompression setting
      // supplies it.
      if (!AutomaticDecompression.HasFlag(DecompressionMethods.GZip))
      {
        httpWebRequest.Headers.Add("Accept-Encoding", "gzip,deflate");
      }

      return httpWebRequest;
    }
  }
}
