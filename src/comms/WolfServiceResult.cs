using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Filled in by a command run through Execute(result): Finished once it has a reply or went
    /// offline; Response is the reply (null when offline or mocked).
    /// </summary>
    public class WolfServiceResult
    {
        public bool Finished;
        public bool Offline;
        public WolfServiceResp Response;
    }
}
