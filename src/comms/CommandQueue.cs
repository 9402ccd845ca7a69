using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// WolfNetwork's commands: those waiting to be sent, in order, and those sent and waiting for
    /// their reply, by id.
    /// </summary>
    public class CommandQueue
    {
        private readonly List<WolfServiceCommand> queued = new List<WolfServiceCommand>();
        private readonly Dictionary<int, WolfServiceCommand> sent = new Dictionary<int, WolfServiceCommand>();
        private readonly Dictionary<int, WolfServiceReq> requests = new Dictionary<int, WolfServiceReq>();

        /// <summary>
        /// Commands not sent yet.
        /// </summary>
        public int Count { get { return queued.Count; } }

        /// <summary>
        /// The command builds its request, and so applies its local change, as it is queued. With
        /// mocked comms nothing is ever sent, so the command takes its mocked path at once.
        /// </summary>
        public void Enqueue(WolfServiceCommand command)
        {
            if (DeviceSettings.MockedComms)
            {
                command.HandleMocked();
                return;
            }
            requests[command.Id] = command.CreateRequest();
            queued.Add(command);
        }

        public bool ContainsRPC()
        {
            return queued.Exists(command => command.isRPC);
        }

        /// <summary>
        /// Takes up to batchSize commands in the order they were queued, with the requests built as
        /// they were queued; they then wait in Confirmed for their replies.
        /// </summary>
        public List<WolfServiceReq> CreateBatch(int batchSize)
        {
            List<WolfServiceReq> batch = new List<WolfServiceReq>();
            while (queued.Count > 0 && batch.Count < batchSize)
            {
                WolfServiceCommand command = queued[0];
                queued.RemoveAt(0);
                sent[command.Id] = command;
                batch.Add(requests[command.Id]);
                requests.Remove(command.Id);
            }
            return batch;
        }

        /// <summary>
        /// The sent command that the reply with this id answers, or null.
        /// </summary>
        public WolfServiceCommand Confirmed(int id)
        {
            WolfServiceCommand command;
            if (sent.TryGetValue(id, out command))
            {
                sent.Remove(id);
            }
            return command;
        }

        /// <summary>
        /// Sent commands get no reply on a lost connection, and RPCs have callers waiting: both
        /// finish as offline. Other queued commands wait for the next connection.
        /// </summary>
        public void HandleDisconnect()
        {
            List<WolfServiceCommand> offline = sent.Values.Concat(queued.Where(command => command.isRPC)).ToList();
            sent.Clear();
            queued.RemoveAll(command => command.isRPC);
            foreach (WolfServiceCommand command in offline)
            {
                requests.Remove(command.Id);
                command.HandleOffline();
            }
        }

        public void Clear()
        {
            queued.Clear();
            sent.Clear();
            requests.Clear();
        }

        public string GetForLog()
        {
            return string.Join(",", queued.Select(command => command.GetType().Name).ToArray());
        }
    }
}
