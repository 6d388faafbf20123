/*
 * Declares a client that runs an ExternalWebCall and returns its ExternalWebCallResult, either
 * blocking or as a Task.
 */
using System.Threading.Tasks;
using Android.Annotation;
using Java.Interop;
using Java.Util;
using Java.Util.Concurrent;
using Pelvedor.Framework;
using Pelvedor.DataModel;
using Pelvedor.Services;

#pragma warning disable 1591, 419

namespace A
{
        #region interface
        internal interface IExternalWebClient

        {
            ExternalWebCallResult Execute(Pelvedor.ExternalWebCall request);

            Task<ExternalWebCallResult> ExecuteAsync(Pelvedor.ExternalWebCall request);
        } 
        #endregion

}

#pragma warning restore 1591, 419
