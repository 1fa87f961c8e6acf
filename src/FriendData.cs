/// <summary>
/// A game-centre friend and the friend's best distance, in hundredths of a mile.
/// </summary>
[System.Serializable]
public class FriendData
{
    public string _alias;
    public int _score;
}
