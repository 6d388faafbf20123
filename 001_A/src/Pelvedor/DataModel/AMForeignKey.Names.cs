namespace Pelvedor.DataModel
{
	internal partial class AMForeignKey
	{
		/// <summary>ForeignCMSList under the name of Utils/ExtensionMethods/ComponentModel and A/IYL (twin of IYL's use: CMSColumn's relations.Last().ForeignCMSList).</summary>
		internal CMSList W
		{
			get { return ForeignCMSList; }
		}
	}
}
