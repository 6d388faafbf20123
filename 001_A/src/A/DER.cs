/*
 * Five named members, Header through Local, with implicit values 0 to 4.
 */
namespace A {
	internal enum DER {
	Header,Query,Template,Body,Local
	}
}
