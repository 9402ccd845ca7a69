// Stands in for the maker's network library (com.torvinex.network): the client's connection to
// the game's gateway. SANetwork.Create gives an in-process connection to the GameServer stand-in,
// so no socket is opened and the configured host is never called; each reply is handed to the
// request's listener within Send.
using System;
using com.torvinex.network.proto;

namespace com.torvinex.network
{
    /// <summary>Told when the connection opens and when it is lost.</summary>
    public interface NetworkListener
    {
        void OnNetworkConnected();
        void OnNetworkDisconnected();
    }

    /// <summary>Gets the reply to one request.</summary>
    public interface INetworkResponseListener
    {
        void OnNetworkResponse(NetworkResponse response);
    }

    public class NetworkResponse
    {
        public ServerClientMessageHeader header;
        public byte[] payload;
    }

    public class ConnectionInfo
    {
    }

    /// <summary>Where the gateway is (the environment's networkConfig).</summary>
    public class NetworkConfig
    {
        public string host;
        public int port;
        public bool useSsl;
    }

    public interface INetwork : IDisposable
    {
        NetworkListener NetworkListener { get; set; }
        event Action<NetworkResponse> OnPushMessageReceived;
        ConnectionInfo ConnectionInfo { get; }
        void Connect();
        void Disconnect();
        void Pause();
        void Resume();
        /// <summary>Waits up to the given seconds for requests in flight.</summary>
        void FlushCallsBlocking(int seconds);
        void Send(ClientServerMessageHeader header, byte[] payload, INetworkResponseListener listener);
    }

    public static class SANetwork
    {
        public static INetwork Create(NetworkConfig config)
        {
            return new InProcessNetwork();
        }
    }

    /// <summary>A gateway reply whose status is not 200 carries no game reply; it is thrown.</summary>
    public static class GatewayResponseValidator
    {
        public static void Validate(ServerClientMessageHeader header)
        {
            if (header == null || header.status != 200)
            {
                throw new InvalidOperationException("Gateway response status " + (header == null ? "missing" : header.status.ToString()));
            }
        }
    }

    /// <summary>
    /// Connects at once, and answers each request through GameServer before Send returns, so
    /// nothing is ever in flight. A request sent while disconnected gets no reply.
    /// </summary>
    class InProcessNetwork : INetwork
    {
        bool connected;
        ConnectionInfo connectionInfo;

        public NetworkListener NetworkListener { get; set; }

        public event Action<NetworkResponse> OnPushMessageReceived;

        public ConnectionInfo ConnectionInfo { get { return connectionInfo; } }

        public void Connect()
        {
            connected = true;
            connectionInfo = new ConnectionInfo();
            if (NetworkListener != null)
            {
                NetworkListener.OnNetworkConnected();
            }
        }

        public void Disconnect()
        {
            if (!connected)
            {
                return;
            }
            connected = false;
            connectionInfo = null;
            if (NetworkListener != null)
            {
                NetworkListener.OnNetworkDisconnected();
            }
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void FlushCallsBlocking(int seconds)
        {
        }

        public void Send(ClientServerMessageHeader header, byte[] payload, INetworkResponseListener listener)
        {
            if (!connected)
            {
                return;
            }
            var reply = new NetworkResponse
            {
                header = new ServerClientMessageHeader { tokenid = header.tokenid, status = 200 },
                payload = GameServer.Answer(header, payload),
            };
            // As from the library's own dispatch: a listener that throws is logged, and the
            // caller of Send goes on.
            try
            {
                listener.OnNetworkResponse(reply);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        public void Dispose()
        {
            connected = false;
        }
    }
}
