// Stand-in for Mono.Android's Java.Lang.Integer (minimal, for the view stand-in; the owner's file replaces it).
namespace Java.Lang
{
	public sealed partial class Integer : Object
	{
		readonly int value;

		public Integer(int value)
		{
			this.value = value;
		}

		public int IntValue()
		{
			return value;
		}
	}
}
