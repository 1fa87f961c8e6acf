// Stand-in for the PlayHaven SDK's error report; the game only names it in a handler type.
namespace PlayHaven
{
    public class Error
    {
    }
}
