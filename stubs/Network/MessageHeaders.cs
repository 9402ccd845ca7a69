// Stands in for the maker's network library (com.torvinex.network.proto): the headers that go with
// each request to the gateway and each reply from it.
namespace com.torvinex.network.proto
{
    public enum Platform
    {
        ANDROID,
    }

    public class ClientServerMessageHeader
    {
        public string tokenid;
        public string version;
        /// <summary>The service the gateway hands the request to: "gameservice" or "userservice".</summary>
        public string service;
        public string authentication;
        public Platform platform;
    }

    public class ServerClientMessageHeader
    {
        public string tokenid;
        /// <summary>The gateway's status, 200 when the service answered.</summary>
        public int status;
    }
}
