using System;


namespace GooglePlayGames.BasicApi {
	/// <summary>Delegate for receiving an invitation.</summary>
	public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
