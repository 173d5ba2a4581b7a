// Stand-in for FullSerializer's fsResult: success, or failure carrying the messages of every failed step.
using System;

namespace FullSerializer {
	public struct fsResult {
		public static readonly fsResult Success = new fsResult();
		string _error;

		public bool Failed => _error != null;

		public static fsResult Fail(string message) {
			return new fsResult { _error = message };
		}

		public static fsResult operator +(fsResult a, fsResult b) {
			return new fsResult { _error = a.Failed && b.Failed ? a._error + "\n" + b._error : a._error ?? b._error };
		}

		public void AssertSuccessWithoutWarnings() {
			if (Failed) throw new FormatException(_error);
		}
	}
}
