/*
 * Factory that builds an HttpWebRequest for a target Uri.
 */
using System;
using System.Net;

namespace Pelvedor.Interfaces
{
    public interface ICreateHttpRequest
    {
        HttpWebRequest Create(Uri target);
    }
}
