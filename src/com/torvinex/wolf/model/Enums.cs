namespace com.torvinex.wolf.model {
    /// <summary>
    /// TorviNex is a separate value from Verified, so checking only for Verified misses it.
    /// </summary>
    public enum VerificationType {
        NotVerified = 0,
        Verified = 1,
        TorviNex = 2,
    }

    public enum LogLevel {
        Log_None = 0,
        Log_Debug = 1,
    }

    /// <summary>
    /// NotStarted is 0, so a node with no stored result reads as not started.
    /// </summary>
    public enum WarNodeState {
        NotStarted = 0,
        Won = 1,
        Lost = 2,
    }
}
