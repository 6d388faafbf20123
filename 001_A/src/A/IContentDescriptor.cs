/*
 * Declares a content descriptor with name, index, language, modification time, key and version,
 * and a method that builds a descriptor from an XML element.
 */
namespace A {
	internal interface IContentDescriptor {
		string Name{get;set;}
		int Index{get;set;}
		string Language{get;set;}
		System.DateTime LastModified{get;set;}
		string Key{get;set;}
		string Version{get;set;}
		IContentDescriptor Parse(System.Xml.Linq.XElement element);
	}
}
