#if UNITY_ANDROID || UNITY_IOS

namespace PlayHaven
{
	/// <summary>
	/// How a purchase was resolved.
	/// </summary>
	public enum PurchaseResolution
	{
		Buy,
		Cancel,
		Error,
	}
}

#endif
