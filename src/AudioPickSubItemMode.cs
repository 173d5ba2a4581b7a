public enum AudioPickSubItemMode {
	Disabled = 0,
	Random = 1,
	RandomNotSameTwice = 2, // under the same index, don't play two times in row
	Sequence = 3,
	SequenceWithRandomStart = 4, // pick the start item randomly & from there play all
	AllSimultaneously = 5,
	TwoSimultaneously = 6,
	StartLoopSequenceWithFirst = 7,
	RandomNotSameTwiceOddsEvens = 8, // under the same index and even-uneven numbers, don't play two times in row
}
