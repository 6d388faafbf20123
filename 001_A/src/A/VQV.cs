namespace A {
	internal enum VQV {
		I = 1,
		W = -1
	}
}
