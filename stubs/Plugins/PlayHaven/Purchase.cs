// Stand-in for the PlayHaven SDK's purchase record.
namespace PlayHaven
{
    public class Purchase
    {
        public string productIdentifier;
        public int quantity;
    }
}
