using System;
using System.Collections;
using System.Reflection;
using com.torvinex.wolf.commands;
using raksha;

namespace comms
{
    /// <summary>
    /// Base of the player's commands. Session.Instance.Network queues a command; as it is queued
    /// the command fills its request in Execute(req), and the reply to its batch comes back through
    /// HandleResponse. With mocked comms the queue calls HandleMocked instead and nothing is sent.
    /// </summary>
    public abstract class WolfServiceCommand
    {
        private static int lastId;

        private WolfServiceResult result;
        private Action<WolfServiceResp> onResponse;
        private Action onOffline;

        /// <summary>
        /// Pairs the request with its reply; unique for the run.
        /// </summary>
        internal int Id { get; private set; }

        protected WolfServiceCommand()
        {
            Id = ++lastId;
        }

        /// <summary>
        /// An RPC makes the network connect and flush at once instead of waiting for the flush
        /// interval.
        /// </summary>
        internal virtual bool isRPC { get { return false; } }

        protected abstract void Execute(WolfServiceReq req);

        /// <summary>
        /// Builds the request as the command is queued, so the command reads the state of that time.
        /// </summary>
        internal WolfServiceReq CreateRequest()
        {
            WolfServiceReq req = new WolfServiceReq();
            req.id = Id;
            Execute(req);
            if (req.type == ReqRepType.UnknownReqRepType)
            {
                req.type = KindOf(req);
            }
            return req;
        }

        /// <summary>
        /// A request whose command set no type gets the kind its payload names: ReqPreSync gives
        /// ReqRepType.PreSync.
        /// </summary>
        private static ReqRepType KindOf(WolfServiceReq req)
        {
            foreach (FieldInfo field in typeof(WolfServiceReq).GetFields())
            {
                object payload = field.GetValue(req);
                if (payload is ProtoItem)
                {
                    return (ReqRepType)Enum.Parse(typeof(ReqRepType), payload.GetType().Name.Substring("Req".Length));
                }
            }
            return ReqRepType.UnknownReqRepType;
        }

        /// <summary>
        /// Sends the command and ends once result is Finished.
        /// </summary>
        public IEnumerator Execute(WolfServiceResult result)
        {
            this.result = result;
            Session.Instance.Network.Execute(this);
            while (!result.Finished)
            {
                yield return null;
            }
        }

        public void Execute(Action<WolfServiceResp> onResponse, Action onOffline = null)
        {
            this.onResponse = onResponse;
            this.onOffline = onOffline;
            Session.Instance.Network.Execute(this);
        }

        internal virtual void HandleResponse(WolfServiceResp resp)
        {
            if (result != null)
            {
                result.Response = resp;
                result.Finished = true;
            }
            if (onResponse != null)
            {
                onResponse(resp);
            }
        }

        /// <summary>
        /// The command will get no reply: the connection was lost, or comms are mocked.
        /// </summary>
        internal virtual void HandleOffline()
        {
            if (result != null)
            {
                result.Offline = true;
                result.Finished = true;
            }
            if (onOffline != null)
            {
                onOffline();
            }
        }

        /// <summary>
        /// With mocked comms the request is still built, so the command's local changes apply, but
        /// it is not sent and the command finishes as offline.
        /// </summary>
        internal virtual void HandleMocked()
        {
            CreateRequest();
            HandleOffline();
        }
    }
}
