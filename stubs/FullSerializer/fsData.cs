// Stand-in for FullSerializer's fsData: one JSON value, held as null, bool, long, double, string,
// Dictionary<string, fsData> or List<fsData>.
using System.Collections.Generic;

namespace FullSerializer {
	public sealed class fsData {
		public static readonly fsData Null = new fsData(null);
		public readonly object Value;

		public fsData(object value) {
			Value = value;
		}

		public Dictionary<string, fsData> AsDictionary => Value as Dictionary<string, fsData>;
	}
}
