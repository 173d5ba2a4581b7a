/*
 * Creates a platform configuration, and a token client chosen by a reset flag.
 */
using UnityEngine;
using GooglePlayGames.Native.PInvoke;


namespace GooglePlayGames {
	internal interface IClientImpl {
		PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient(bool reset);
	}
}
