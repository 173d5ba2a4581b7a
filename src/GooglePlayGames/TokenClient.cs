using System;

namespace GooglePlayGames {
	/// <summary>
	/// Token client. Exposes server side auth codes for a signed in Account.
	/// </summary>

	internal interface TokenClient  {
		/// <summary>
		/// Get the account email for the user signed in.
		/// May return null if missing PERMISSIONS.GET_ACCOUNTS or unable to resolve the email.
		/// </summary>
		string GetEmail();

		/// <summary>
		/// Get an access token for the user signed in. May prompt the user with a consent activity.
		/// </summary>
		string GetAccessToken();

		/// <summary>
		/// Gets the ID token for this client, returning it via the ID token callback.  A prefetch is
		/// assumed to have already happened, and this client should return a consistent result.
		/// </summary>
		/// <param name="serverClientId">The server client id.</param>
		/// <param name="idTokenCallback">ID token callback, invoked when we receive the ID
		/// token.</param>
		void GetIdToken(string serverClientId, Action<string> idTokenCallback);

		/// <summary>
		/// Sets the rationale to be shown when retrieving an access token for a non-preferred
		/// account.  This is the developer supplied rationale for why a user should pick the
		/// given account.  From Android documentation: A user-visible message (custom for each
		/// separate invocation of newChooseAccountIntent) explaining to the user why they are
		/// being asked to choose an account.
		/// </summary>
		void SetRationale(string rationale);
	}
}
