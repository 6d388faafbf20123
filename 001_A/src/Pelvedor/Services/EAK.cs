// EAK is the name that copies of the framework (IMI, a DataManager copy; EBK) give the CMS data service: the alias
// makes it Pelvedor.Services.ICMSDataService, and the part below gives its members the names that the copies call.
// (KAK and _Classes name another thing EAK: new EAK(ViewPager, value, 1000).)
global using EAK = Pelvedor.Services.ICMSDataService;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="ICMSDataService"/> under the names that EAK's callers give them: X loads a CMS list
	/// from its file (CMSList.LoadData), H saves it to its file.
	/// </summary>
	internal partial interface ICMSDataService
	{
		bool X(object cmsList) => LoadCMSListFromFile(cmsList);

		void H(CMSList cmsList) => SaveCMSListToFile(cmsList);
	}
}
