/*
 * Service enums for cache kinds, audio sources and authentication outcomes, plus part of a partial
 * deployment-service interface that works on ADO.NET DataSets for an ApplicationInfo.
 */
using System;
using System.Data;

namespace Pelvedor.Services
{
    /// <summary>
    /// Images is 0, so an unset cache type means Images.
    /// </summary>
    internal enum ApplicationCacheType
    {
        Images,
        Files,
        Global,
    }

    internal enum AudioSource
    {
        /// <summary>
        /// None is 0 and is the default audio source.
        /// </summary>
        None,
        Internal,
        Streaming,
    }

    internal enum AuthenticationStatus
    {
        EmailSent,
        AlreadyRegistered,
        AlreadyRegisteredOnOtherDevice,
        MissingApplicationUser,
    }

    internal partial interface IApplicationDeploymentService
    {
        /// <summary>
        /// Both extract methods read a DataSet into the given application and return a bool.
        /// </summary>
        bool ExtractCmsContent(DataSet dsData, ApplicationInfo application);

        bool ExtractDataProviderData(DataSet dsData, ApplicationInfo application);

        /// <summary>
        /// GetUpdate takes an afterUpdate Action, and ProcessUpdate returns the deployment info
        /// through an out parameter.
        /// </summary>
        void GetUpdate(ApplicationInfo application, Action afterUpdate);

        void ProcessUpdate(ApplicationInfo application, out Pelvedor.DataModel.AMDeploymentInfo deploymentInformation);
    }
}
