// Stand-in for Mono.Android's Java.Lang.Integer: a boxed int, e.g. as a view's tag.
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

		public override string ToString()
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public override bool Equals(object obj)
		{
			return obj is Integer i && i.value == value;
		}

		public override int GetHashCode()
		{
			return value;
		}
	}
}
