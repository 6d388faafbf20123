/*
 * Contract for processing a DataSet for one application: CanProcess tests a DataSet, Process
 * handles it, Refresh reports through a callback, and GetStatus returns deployment info through an
 * out parameter.
 */
using System.Data;

namespace A
{
    internal interface IApplicationDataProcessor
    {
        bool CanProcess(DataSet data, Pelvedor.ApplicationInfo application);
        bool Process(DataSet data, Pelvedor.ApplicationInfo application);
        void Refresh(Pelvedor.ApplicationInfo application, System.Action onCompleted);
        void GetStatus(Pelvedor.ApplicationInfo application, out Pelvedor.DataModel.AMDeploymentInfo status);
    }
}
