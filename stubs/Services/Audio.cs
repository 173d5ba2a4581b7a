// Stand-in for UnityEngine.Audio: plain, the mixer snapshots are only referenced, never transitioned.
namespace UnityEngine.Audio {
	public class AudioMixerSnapshot : Object {}
}
