using System;

/// <summary>
/// Marks an asset field that may be left empty and loaded later by the id beside it (see AssetId).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LateAttribute : Attribute
{
}
