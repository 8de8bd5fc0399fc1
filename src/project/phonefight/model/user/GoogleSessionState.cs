namespace com.nordevo.project.phonefight.model.user {
	
	public enum GoogleSessionState {
		/// <summary>
		/// Default value, so an unset field reads as unknown rather than connected.
		/// </summary>
		GoogleSessionStateUnknown,/*The session might be nil if user is in an unkown state; i.e. either app hasn't logged in or logged out explcitly*/
		GoogleSessionStateConnected,/*The app has either logged in implicitly via token cache or user explicitly logged in*/
		GoogleSessionStateDisconnected,/*The app is logged out with the token cache cleared*/
	}
}
