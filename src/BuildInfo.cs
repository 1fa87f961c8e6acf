/*
 * Stores an app version string and build number behind getter-only properties.
 */
using UnityEngine;

public class BuildInfo : ScriptableObject
{
	public string _appVersion;
	public int _buildNumber;

	public string AppVersion	{ get { return _appVersion; } }
	public int BuildNumber		{ get { return _buildNumber; } }
}
