// Stand-in for Mono.Android's Android.Util.IAttributeSet: the attributes of a view from a layout file.
using Android.Runtime;

namespace Android.Util
{
	public partial interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }

		string GetAttributeName(int index);

		string GetAttributeValue(int index);

		string GetAttributeValue(string namespaceUri, string name);

		bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);

		int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);

		float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue);

		int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
	}
}
