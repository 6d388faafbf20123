namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="ICMSDataService"/> under the names that the copies give them: X loads a CMS list
	/// from its file (CMSList.LoadData), H saves it to its file.
	/// </summary>
	internal partial interface ICMSDataService
	{
		bool X(object cmsList) => LoadCMSListFromFile(cmsList);

		void H(CMSList cmsList) => SaveCMSListToFile(cmsList);
	}
}
