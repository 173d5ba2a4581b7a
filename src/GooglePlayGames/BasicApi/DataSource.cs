namespace GooglePlayGames.BasicApi {
	/// <summary>Constants indicating where to pull data from when loaded.</summary>
	public enum DataSource {
		/// <summary>Try the cache first then the network.</summary>
		ReadCacheOrNetwork = 0,

		/// <summary>Try the network only.</summary>
		ReadNetworkOnly = 1,
	}
}
