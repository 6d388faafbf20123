namespace A {
	internal delegate byte[] LSE<I>(I input);
}
