/*
 * Kinds of field value; Text, the first member, is the default.
 */
using System;

namespace A
{
	internal enum FieldKind
	{
		Text,
		Number,
		Date,
		Boolean,
		Image,
		Link
	}
}
