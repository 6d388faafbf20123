// Stand-in for Mono.Android's Java.Lang.StackTraceElement: one frame of a stack trace.
namespace Java.Lang
{
	public sealed partial class StackTraceElement : Object
	{
		public StackTraceElement(string declaringClass, string methodName, string fileName, int lineNumber)
		{
			ClassName = declaringClass;
			MethodName = methodName;
			FileName = fileName;
			LineNumber = lineNumber;
		}

		public string ClassName { get; }

		public string MethodName { get; }

		public string FileName { get; }

		public int LineNumber { get; }

		public override string ToString()
		{
			return ClassName + "." + MethodName + "(" + (FileName == null ? "Unknown Source" : LineNumber >= 0 ? FileName + ":" + LineNumber : FileName) + ")";
		}
	}
}
