// Stands in for EZ GUI's SimpleSprite (bought package): a single-image sprite.
public class SimpleSprite : SpriteRoot
{
}
