// Stands in for EZ GUI's AutoSpriteControlBase (bought package): the base of sprite-drawn controls.
public class AutoSpriteControlBase : SpriteRoot
{
}
