namespace A
{
	using System.Web.Services;
	using System.Xml.Serialization;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
	internal delegate void GGT(object sender, AGT e);
}
