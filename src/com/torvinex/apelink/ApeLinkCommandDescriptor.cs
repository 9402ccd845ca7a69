namespace com.torvinex.apelink
{
    /// <summary>
    /// How the bridge serves a command's response: with RawOutput a string response is sent as it
    /// is instead of as JSON.
    /// </summary>
    public class ApeLinkCommandDescriptor
    {
        public bool RawOutput;
    }
}
