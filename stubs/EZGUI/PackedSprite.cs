// Stands in for EZ GUI's PackedSprite (bought package): a sprite with animations, of which it keeps the playing one.
public class PackedSprite : SpriteRoot
{
	int _playingAnim = -1;

	public void PlayAnim(int index) { _playingAnim = index; }
	public void StopAnim() { _playingAnim = -1; }
}
