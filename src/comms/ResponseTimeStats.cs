namespace comms
{
    /// <summary>
    /// The round trip of the last batch, in ms, reported to the server once with the next batch
    /// (BatchReq.previousResponseTime); 0 when nothing new was measured.
    /// </summary>
    public class ResponseTimeStats
    {
        private static ResponseTimeStats instance;

        private long lastResponseTime;

        public static ResponseTimeStats Instance()
        {
            if (instance == null)
            {
                instance = new ResponseTimeStats();
            }
            return instance;
        }

        public void RecordResponseTime(long milliseconds)
        {
            lastResponseTime = milliseconds;
        }

        public long GetAndResetResponseTime()
        {
            long time = lastResponseTime;
            lastResponseTime = 0;
            return time;
        }
    }
}
