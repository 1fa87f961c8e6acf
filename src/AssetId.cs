using UnityEngine;

/// <summary>
/// Resolves a [Late] asset field: the referenced asset, else the asset loaded from Resources by its id.
/// </summary>
public static class AssetId
{
	public static T Resolve<T>(T asset, string id) where T : Object
	{
		if (asset || string.IsNullOrEmpty(id))
			return asset;

		return Resources.Load(id) as T;
	}
}
