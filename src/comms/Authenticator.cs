using System;
using System.Linq;
using com.torvinex.network;
using com.torvinex.rpc.userservice;

namespace comms
{
    /// <summary>
    /// Logs the device in through the user service with its saved login (Settings) and keeps the
    /// ticket that WolfNetwork's batches carry. There is no ticket until a login succeeds.
    /// </summary>
    public class Authenticator
    {
        public AuthSettings Settings { get; private set; }

        public AuthTicket AuthTicket { get; private set; }

        public Authenticator()
        {
            Settings = AuthSettings.Instance;
        }

        public void DoAuth(INetwork network, Action<AuthResponseStatus> onDone)
        {
            new LoginCommand(Settings).Send(network, null, resp =>
            {
                RespAllInOneLogin login = resp == null ? null : resp.respAllInOneLogin;
                if (login == null || resp.errorCode != 0)
                {
                    onDone(AuthResponseStatus.NOT_AUTHORISED);
                    return;
                }

                AuthTicket = new AuthTicket { Hash = login.authenticationTicket };
                // The server names the account this device now plays; empty values keep the saved
                // ones.
                if (!string.IsNullOrEmpty(login.cinta))
                {
                    Settings.Cinta = login.cinta;
                }
                if (!string.IsNullOrEmpty(login.clide))
                {
                    Settings.Clide = login.clide;
                }
                Settings.Save();

                // Other accounts linked to this device's identities are offered in the conflict
                // dialogs.
                if (login.conflicts.Length > 0 && Session.Exists)
                {
                    Session.Instance.ProfileConflicts = login.conflicts.ToList();
                }
                onDone(AuthResponseStatus.OK);
            });
        }

        /// <summary>
        /// One login keyed on DeviceSettings.AuthLoginBy, carrying every identity the device has.
        /// </summary>
        private class LoginCommand : UserServiceCommand
        {
            private readonly AuthSettings settings;

            public LoginCommand(AuthSettings settings)
            {
                this.settings = settings;
            }

            protected override void Execute(BaseReq req)
            {
                req.type = ReqRepType.AllInOneLogin;
                req.reqAllInOneLogin = new ReqAllInOneLogin
                {
                    loginBy = DeviceSettings.AuthLoginBy,
                    cinta = settings.Cinta,
                    username = settings.Username,
                    gameCenterId = WolfSocial.GetGameCenterId(),
                    googlePlayId = WolfSocial.GetGooglePlayId(),
                    facebookId = WolfSocial.GetFacebookId(),
                    googleVerification = WolfSocial.GetGooglePlayIdToken(),
                };
            }
        }
    }
}
