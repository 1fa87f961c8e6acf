using UnityEngine;

/// <summary>
/// Has no members or behavior of its own.
/// </summary>
public class CMyInAppPurchaseDelegate
{
}
