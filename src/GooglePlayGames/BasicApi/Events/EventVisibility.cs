namespace GooglePlayGames.BasicApi.Events {
	/// <summary>
	///   Constants to determine how visible a particular event is. Specifies why an event may
	///   be hidden from an authenticated player.
	/// </summary>
	public enum EventVisibility {
		/// <summary>Event has not been exposed to game publishers.</summary>
		Hidden = 1,

		/// <summary>Event has been exposed to game publishers and is visible to the player.</summary>
		Revealed = 2,
	}
}
