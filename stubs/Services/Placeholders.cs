// Stand-ins for namespaces the game only names in `using` lines (DG.Tweening, SimpleJSON, DigitalRuby,
// UnityEngine.Assertions): plain, each holds one empty internal type so the namespace exists.
namespace DG.Tweening {
	internal static class Placeholder {}
}

namespace SimpleJSON {
	internal static class Placeholder {}
}

namespace DigitalRuby {
	internal static class Placeholder {}
}

namespace UnityEngine.Assertions {
	internal static class Placeholder {}
}
