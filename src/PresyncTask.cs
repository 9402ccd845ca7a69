/*
 * Asks the server for presync data and, on success, works out which asset bundles the player's
 * faction and troop upgrade paths need. It hands those names to the linked bundle task.
 * BundleTaskForPresync must be assigned, and it sees the names only if it loads after this task.
 */
using System.Collections;
using System.Linq;
using comms;

public class PresyncTask : LoadingTask
{
    public BundleLoadingTask BundleTaskForPresync;

    protected override IEnumerable Load()
    {
        var session = GetComponent<Session>();
        var preSync = new PreSyncCommand();

        var preSyncResult = new WolfServiceResult();
        yield return session.StartCoroutine(preSync.Execute(preSyncResult));

        // A missing response part, an error message or a nonzero code all take the warning branch,
        // which leaves the bundle task's names unchanged.
        if (preSyncResult.Finished && preSyncResult.Response != null && preSyncResult.Response.respPreSync != null && string.IsNullOrEmpty(preSyncResult.Response.errorMessage) && preSyncResult.Response.errorCode == 0)
        {
            var resp = preSyncResult.Response.respPreSync;
            var faction = Config.Shared.GetFactionConfigById( resp.faction );
            var troopUpgradePaths =resp.troopUpgradePathIds.Select( id => Config.Shared.GetTroopUpgradePathById( id ) );
            var bundleBaker = new GetBundlesVisitor( faction, GetBundlesVisitor.Context.Preload );

            bundleBaker.Visit( faction );
            bundleBaker.VisitList( troopUpgradePaths );

            BundleTaskForPresync.SetBundleNames( bundleBaker.GetAssetBundleNames() );
        }
        else
        {
            Logger.WarnCh ( LogChannels.Comms,
                "Presync failed:  " + ( preSyncResult.Response == null ? "No response" : preSyncResult.Response.errorCode + " - " + preSyncResult.Response.errorMessage ) );
        }
    }
}
