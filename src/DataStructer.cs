namespace DataStructer
{
}
