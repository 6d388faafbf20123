namespace A {
	/// <summary>
	/// Internal enum to control the BottomSheetDialogFragment.State based on the state of the drawer;
	/// </summary>
	internal enum DrawerState {
		// OPEN
		Open = 1,
		// CLOSED
		Closed = -1,
	}
}
