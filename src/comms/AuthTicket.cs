namespace comms
{
    /// <summary>
    /// The ticket the user service issued at login; every batch carries its Hash.
    /// </summary>
    public class AuthTicket
    {
        public string Hash;
    }
}
