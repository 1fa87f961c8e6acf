// Stands in for EZ GUI's POINTER_INFO (bought package): what a pointer did to a control.
public struct POINTER_INFO
{
	public enum INPUT_EVENT { RELEASE, TAP }

	public INPUT_EVENT evt;
	public AutoSpriteControlBase targetObj;
}
