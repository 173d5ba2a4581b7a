// Stand-in for FullSerializer's [fsProperty]: marks a saved member and its key. The game's direct
// converters write their keys themselves, so nothing reads it.
using System;

namespace FullSerializer {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : Attribute {
		public string Name;

		public fsPropertyAttribute(string name = null) {
			Name = name;
		}
	}
}
