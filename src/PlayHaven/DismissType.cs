#if UNITY_ANDROID || UNITY_IOS

namespace PlayHaven
{
	/// <summary>
	/// What triggered a content dismiss.
	/// </summary>
	public enum DismissType
	{
		Unknown,
		PHPublisherContentUnitTriggeredDismiss,
		PHPublisherNativeCloseButtonTriggeredDismiss,
		PHPublisherApplicationBackgroundTriggeredDismiss,
		PHPublisherNoContentTriggeredDismiss,
	}
}

#endif
