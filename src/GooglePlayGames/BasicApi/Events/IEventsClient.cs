using System;
using System.Collections.Generic;


namespace GooglePlayGames.BasicApi.Events {
	/// <summary>Client interface for interacting with player events.</summary>
	public interface IEventsClient {
		/// <summary>Fetches all from the player's events.</summary>
		/// <param name="source">
		///   If set to <c>ReadCacheOrNetwork</c> then we will check the cache first. If it is found
		///   in the cache it will be returned immediately, without going to the server. Otherwise -
		///   or if set to <c>ReadNetworkOnly</c> - we will go to the server to get the data, and
		///   update the cache with the result.
		/// </param>
		/// <param name="callback">
		///   Callback invoked when the events are retrieved from the data source.
		/// </param>
		void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

		/// <summary>Fetches the event specified by its ID.</summary>
		/// <param name="source">Data source allowing to specify whether to check the cache first.</param>
		/// <param name="eventId">The event's ID.</param>
		/// <param name="callback">Callback invoked when the event data is available.</param>
		void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

		/// <summary>Increments the specified event by the specified steps.</summary>
		/// <param name="eventId">The event's ID.</param>
		/// <param name="stepsToIncrement">Number of steps to increment the event by.</param>
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
