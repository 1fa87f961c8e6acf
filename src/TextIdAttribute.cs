using System;

/// <summary>
/// Marks a string field that holds a locale string id.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TextIdAttribute : Attribute
{
}
