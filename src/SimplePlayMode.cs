public enum SimplePlayMode {
	Disabled,
	Click,
	Loop,
	Random,
}
