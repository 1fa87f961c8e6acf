#if UNITY_ANDROID || UNITY_IOS


namespace PlayHaven
{
	/// <summary>
	/// Represents a handler that will be informed when when a catalog request has successfully
	/// updated a notification badge.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	/// <param name="badge">update badge</param>
	public delegate void BadgeUpdateHandler(int requestId, string badge);

	/// <summary>
	/// Represents a handler that will be informed when when a content is requested to the user.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	public delegate void WillDisplayContentHandler(int requestId);

	/// <summary>
	/// Represents a handler that will be informed when when a content has been requested to the user.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	public delegate void DidDisplayContentHandler(int requestId);

	/// <summary>
	/// Represents a handler that will be informed when when a content is dismissed.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	/// <param name="dismissType">what triggered the dismiss</param>
	public delegate void DismissHandler(int requestId, DismissType dismissType);
	
	/// <summary>
	/// Represents a handler that will be informed when when PlayHaven SDK stumbled
	/// into an error.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	/// <param name="error">error</param>
	public delegate void ErrorHandler(int requestId, Error error);
	
	/// <summary>
	/// Represents a handler that will be informed when when PlayHaven indicates a purchase
	/// presentation.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	/// <param name="purchase">in-app purchase</param>
	public delegate void PurchasePresentedTriggerHandler(int requestId, Purchase purchase);
	
	/// <summary>
	/// Represents a handler to be informed when when a request for reward rewarded the user.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	/// <param name="reward">reward granted</param>
	public delegate void RewardTriggerHandler(int requestId, Reward reward);
	
	/// <summary>
	/// Represents a handler that will be informed when when a request from start.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	public delegate void RequestCompletedHandler(int requestId);
	
	/// <summary>
	/// Represents a handler that will be informed when when a content is dismissed.
	/// </summary>
	public delegate void SimpleDismissHandler();
	
	/// <summary>
	/// Represents a handler that will be informed when when a request succeeds.
	/// </summary>
	/// <param name="requestId">request identifier</param>
	public delegate void SuccessHandler(int requestId);
}

#endif
