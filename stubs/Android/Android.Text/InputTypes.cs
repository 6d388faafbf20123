// Stand-in for Mono.Android's Android.Text.InputTypes: the kind of text a field takes.
using System;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		TextVariationUri = 16,
		TextVariationEmailAddress = 32,
		TextVariationPassword = 128,
		TextVariationFilter = 176,
		TextVariationPhonetic = 192,
		TextFlagCapSentences = 16384,
		TextFlagAutoCorrect = 32768,
		TextFlagMultiLine = 131072,
		TextFlagNoSuggestions = 524288,
		NumberVariationPassword = 16,
		NumberFlagDecimal = 8192,
	}
}
