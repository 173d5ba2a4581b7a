namespace GooglePlayGames.BasicApi {
	/// <summary>Constants to specify which leaderboard collection to use.</summary>
	public enum LeaderboardCollection {
		/// <summary>All of the player's social circles, including Friends (G+, Games).</summary>
		Public = 1,
		/// <summary>The player's social circles (Games only).</summary>
		Social = 2,
	}

	/// <summary>Constants to specify where to start loading data.</summary>
	public enum LeaderboardStart {
		/// <summary>Start from the top score.</summary>
		TopScores = 1,
		/// <summary>Start from the player's current score.</summary>
		PlayerCentered = 2,
	}

	/// <summary>Constants to specify the time span of an element in the leaderboard.</summary>
	public enum LeaderboardTimeSpan {
		/// <summary>The last twenty-four hours.</summary>
		Daily = 1,
		/// <summary>The last 7 days (Monday through Sunday).</summary>
		Weekly = 2,
		/// <summary>All of time.</summary>
		AllTime = 3,
	}
}
