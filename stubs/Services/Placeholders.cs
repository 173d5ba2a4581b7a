// Stand-ins for namespaces the game only names in `using` lines (DG.Tweening, SimpleJSON, DigitalRuby,
// UnityEngine.Assertions): plain, each declared empty so the namespace exists.
namespace DG.Tweening { }

namespace SimpleJSON { }

namespace DigitalRuby { }

namespace UnityEngine.Assertions { }
