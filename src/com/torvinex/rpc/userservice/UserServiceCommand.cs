using System;
using System.Collections;
using com.torvinex.network;
using com.torvinex.network.proto;
using comms;
using raksha;

namespace com.torvinex.rpc.userservice {
  /// <summary>
  /// A request to the user service (login and account recovery). Unlike the game's commands it is
  /// sent on its own, not batched, and its reply is a BaseResp.
  /// </summary>
  public abstract class UserServiceCommand {

    /// <summary>
    /// Shared by all user service requests; used in the token and as the request id.
    /// </summary>
    private static int sequenceId;

    protected abstract void Execute(BaseReq req);

    public void Send(INetwork network, AuthTicket ticket, Action<BaseResp> onResponse) {
      sequenceId++;
      ClientServerMessageHeader header = new ClientServerMessageHeader();
      header.tokenid = "UserReq-" + sequenceId;
      header.service = "userservice";
      header.platform = Platform.ANDROID;
      BaseReq req = new BaseReq();
      req.id = sequenceId;
      if (ticket != null) {
        header.authentication = ticket.Hash;
        req.authenticationTicket = ticket.Hash;
      }
      Execute(req);
      network.Send(header, req.ToBytes(128), new ResponseListener(onResponse));
    }

    /// <summary>
    /// Sends through the session's network and ends once onResponse has run.
    /// </summary>
    public IEnumerator ExecuteTask(Action<BaseResp> onResponse) {
      bool done = false;
      Session.Instance.Network.Execute(this, resp => {
        done = true;
        onResponse(resp);
      });
      while (!done) {
        yield return null;
      }
    }

    private class ResponseListener : INetworkResponseListener {
      private readonly Action<BaseResp> onResponse;

      public ResponseListener(Action<BaseResp> onResponse) {
        this.onResponse = onResponse;
        TimeoutMilliseconds = 30 * 1000;
      }

      public int TimeoutMilliseconds { get; set; }

      public void OnNetworkResponse(NetworkResponse response) {
        GatewayResponseValidator.Validate(response.header);
        onResponse(ProtoItem.FromBytes<BaseResp>(response.payload, Config.Root));
      }
    }
  }
}
