/*
 * Resets the session's profile and network, starts the advertising-id request and social startup,
 * and then connects and authenticates. It polls the network status once per frame until each stage
 * leaves its pending state.
 */
using System.Collections;
using comms;

public class ConnectTask : LoadingTask
{
    protected override IEnumerable Load( )
    {
        var session = GetComponent<Session>();

        var profile = new UserProfile();
        session.Profile = profile;

        var net = session.Network;
        net.Purge();
        net.GoOnline();

        var androidIdentity = AndroidIdentity.GetInstance();
        // Plain assignment replaces any handler already attached, so the result is ignored here.
        androidIdentity.OnRecieveAdvertisingId = delegate ( string trackingId, bool limited )
        {
        };
        androidIdentity.RequestAdvertisingId ( );

        WolfSocial.FacebookInit();

        yield return session.StartCoroutine(WolfSocial.StartupTask(delegate (string progressText)
        {
            SetText(progressText);
        },delegate(float progress) {}));

        SetText(Lang.Tran("loading-connect", "Connecting..."));

        // Any status other than Connecting ends the wait, not only a connected one, and Auth is
        // called next.
        while ( net.Status == WolfNetwork.WolfNetworkStatus.Connecting )
        {
            yield return null;
        }
        net.Auth();

        AddProgress(0.1f);
        SetText(Lang.Tran("loading-auth", "Authenticating..."));

        while ( net.Status == WolfNetwork.WolfNetworkStatus.Authenticating )
        {
            yield return null;
        }
    }
}
