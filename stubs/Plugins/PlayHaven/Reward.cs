// Stand-in for the PlayHaven SDK's reward record; the game only names it in a handler type.
namespace PlayHaven
{
    public class Reward
    {
    }
}
