/*
 * Declares an on/off switch enum and a contract for handlers that validate and apply a DataSet for
 * an application, update it with a completion callback, and load deployment info.
 */
using System;

namespace A
{

    internal enum SwitchState
    {
        Off,
        On
    }


    internal interface IApplicationDataHandler
    {
        bool Validate(System.Data.DataSet dataSet, global::Pelvedor.ApplicationInfo application);
        bool Apply(System.Data.DataSet dataSet, global::Pelvedor.ApplicationInfo application);
        void Update(global::Pelvedor.ApplicationInfo application, System.Action onCompleted);
        void Load(global::Pelvedor.ApplicationInfo application, out Pelvedor.DataModel.AMDeploymentInfo result);
    }
}
