/*
 * Wraps a Graph request so the current access token is written into its URL before it runs. KX
 * fetches a token first when none is held, and GRJ drops a token that an error reports as invalid.
 */
using A;

namespace Pelvedor
{
  using System;

  internal sealed partial class FacebookRequest<D> : ECD<D, string>
  {
    private FacebookAccess authentication;

    /// <summary>
    /// Token last written into the URL, kept so a later call can swap it for a newer one.
    /// </summary>
    private string insertedToken;

    public FacebookRequest(Pelvedor.NetworkRequest request, YYD<string, string> cache, FacebookAccess authentication) : base(request, cache, null, null, null)
    {
      this.authentication = authentication;
    }

    private void InsertAccessToken()
    {
      // Replaces the placeholder left by BuildGraphUrl, or the token inserted before, with the
      // current token.
      string token = this.authentication.AccessToken;
      base.Request.Url = base.Request.Url.Replace(KNU.D(0x1F444), token);
      if (!string.IsNullOrEmpty(this.insertedToken) && this.insertedToken != token)
      {
        base.Request.Url = base.Request.Url.Replace(this.insertedToken, token);
      }
      this.insertedToken = token;
    }

    public override void KX(bool refresh = false)
    {
      if (this.authentication.HasAccessToken)
      {
        this.InsertAccessToken();
        base.KX(refresh);
        return;
      }
      // Without a token and without refresh, a cached entry dated later than MinValue is served at
      // once, and otherwise JRJ runs. In both cases the token fetch below still follows.
      if (!refresh)
      {
        if (Cache.Z(base.Request) > DateTime.MinValue)
        {
          base.KX(refresh);
        }
        else
        {
          this.JRJ();
        }
      }
      this.authentication.GetAccessTokenAsync(delegate (bool status, object i) {
        if (status)
        {
          this.InsertAccessToken();
          base.KX(refresh);
        }
        else
        {
          this.GRJ(i, base.Request);
        }
      });
    }

    protected override void GRJ(object error, Pelvedor.IDataRequest request)
    {
      base.GRJ(error, request);
      // Logging and invalidation happen only once the URL holds a real token, meaning no
      // placeholder is left.
      if ((request != null) && !request.Url.Contains(KNU.D(0x1F444)))
      {
        string str;
        if (FacebookAccess.TryGetAuthenticateExceptionReason(error, out str))
        {
          IU.VD(KNU.D(0x1F461) + str, new object[0]);
        }
        if (this.authentication.IsInvalidAccessTokenException(error))
        {
          this.authentication.InvalidateAccesToken();
        }
      }
    }
  }
}
