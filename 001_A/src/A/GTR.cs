using System.Data;
using Pelvedor;

namespace A {
	internal interface GTR {
	bool I(DataSet data,ApplicationInfo application);bool U(DataSet data,ApplicationInfo application);void X(ApplicationInfo application,System.Action callback);void N(ApplicationInfo application,out Pelvedor.DataModel.AMDeploymentInfo result);
	}
}
