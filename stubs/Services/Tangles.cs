// Stand-in for the store's generated GooglePlayTangle/AppleTangle: plain, they carry no data and decode nothing.
namespace UnityEngine.Purchasing.Security {
	public class GooglePlayTangle {
		public static byte[] Data() { return new byte[0]; }
	}

	public class AppleTangle {
		public static byte[] Data() { return new byte[0]; }
	}
}
