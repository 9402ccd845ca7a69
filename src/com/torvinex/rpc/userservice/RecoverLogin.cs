namespace com.torvinex.rpc.userservice {
  /// <summary>
  /// Asks the user service for the login (cinta) that a recovery code belongs to.
  /// </summary>
  public class RecoverLogin : UserServiceCommand {

    private readonly string recoveryCode;

    public RecoverLogin(string recoveryCode) {
      this.recoveryCode = recoveryCode;
    }

    protected override void Execute(BaseReq req) {
      req.type = ReqRepType.RecoverLogin;
      req.reqRecoverLogin = new ReqRecoverLogin { recoveryCode = recoveryCode };
    }
  }
}
