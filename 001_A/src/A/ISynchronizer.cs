/*
 * Contract for syncing application data through a settable IDataServiceClient: initialize it,
 * download from a URL with optional progress and forcing, import or merge DataSets with integer
 * results, and produce updated application info.
 */
using System.Collections.Generic;
namespace A
{
    interface ISynchronizer
    {
        IDataServiceClient Client
        {
            get;
            set;
        }
        void Initialize();
        List<string> Download(string url, Pelvedor.ProgressCallback progress = null, bool force = false);
        int Import(System.Data.DataSet data, Pelvedor.ApplicationInfo application);
        int Merge(System.Data.DataSet source, System.Data.DataSet target);
        void Update(Pelvedor.ApplicationInfo current, out Pelvedor.ApplicationInfo updated);
    }
}
