using System;
using A;
using Pelvedor;
using System.Linq;
using Pelvedor.DataModel;
using System.Xml.Serialization;
using Android.Content;
using Newtonsoft.Json;
/// <summary>
/// Holds one content result read from a CMS list entry.
/// </summary>
internal sealed class MZC : AMObject
{
    public MZC()
    {
    }

    /// <summary>
    /// Instantiates a new instance of the class by providing
    /// information from a CMS list content object.
    /// </summary>
    /// <param name="surveyContent">CMS Content object containing information about the answer.</param>
    public MZC(CMSListContent surveyContent) : this()
    {
        // Fields stay at their defaults until SetContent fills them here.
        SetContent(surveyContent);
    }

    internal Guid QuestionId
    {
        get => questionId;
        set => questionId = value;
    }

	internal string Name
	{
		get => name;
		set => name = value;
	}

	internal string ImageUrl
	{
		get => imageUrl;
		set => imageUrl = value;
	}

	internal string Description
	{
		get => description;
		set => description = value;
	}

	internal string ListenUrl
	{
		get => listenUrl;
		set => listenUrl = value;
	}

	internal string PurcahseUrl
	{
		get => purchaseUrl;
		set => purchaseUrl = value;
	}

	internal string VideoUrl
	{
		get => videoUrl;
		set => videoUrl = value;
	}

	internal string LongDescription
	{
		get => _longDescription;
		set => _longDescription = value;
	}

	internal int Order
	{
		get => order;
		set => order = value;
	}

    /// <summary>
    /// Sets the content to the result object.
    /// </summary>
    /// <param name="surveyContent">The CMS Content object to set the content to.</param>
    private void SetContent(CMSListContent surveyContent)
	{
		Id = surveyContent.Id;
		Name = surveyContent.Name;
		ImageUrl = surveyContent.ImageId;
		Description = surveyContent.Description;

		// Extra fields come from keyed lookups on the content and go through ALL.jvq, unlike the
		// direct properties above.
		ListenUrl = MitaDex.Global.DBString(surveyContent[IPC.D(576802)]);
		PurcahseUrl = MitaDex.Global.DBString(surveyContent[IPC.D(576821)]);
		VideoUrl = MitaDex.Global.DBString(surveyContent[IPC.D(576834)]);

		LongDescription = MitaDex.Global.DBString(surveyContent[IPC.D(576851)]);
		// The question id is converted from the stored value to a Guid by ALL.jvn.
		QuestionId = MitaDex.Global.DBGuid(surveyContent[IPC.D(576882)]);
		// Order is copied as it is, so results sort by the CMS order.
		Order = surveyContent.Order;
	}


	private Guid questionId;
	private string imageUrl;
	private string name;
	private string description;
	private string listenUrl;
	private string purchaseUrl;
	private string _longDescription;
	private int order;
	private string videoUrl;
}
