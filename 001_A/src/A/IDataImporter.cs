/*
 * Contract to validate and import a DataSet for an application, import asynchronously, and load
 * deployment info through an out parameter.
 */
namespace A
{
    interface IDataImporter
    {
        bool Validate(System.Data.DataSet data, Pelvedor.ApplicationInfo application);
        bool Import(System.Data.DataSet data, Pelvedor.ApplicationInfo application);
        void ImportAsync(Pelvedor.ApplicationInfo application, System.Action completed);
        void Load(Pelvedor.ApplicationInfo application, out Pelvedor.DataModel.AMDeploymentInfo result);
    }
}
