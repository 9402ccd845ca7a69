/*
 * Loads configured assets, shared UI prefabs and buildings ahead of use and retains each in the
 * resource pool under a preload_ key. It yields a frame between items to spread the work. It needs
 * a Session on the same object and sets that session's AssetLoginFinished flag as its last step.
 */
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf;

public class AssetPreloadTask : LoadingTask
{
    protected override IEnumerable Load( )
    {
        var session = GetComponent<Session> ( );

        yield return new WaitForSeconds(0.2f);

        foreach ( var asset in Config.SharedBaked.globals.preloadAssets )
        {
            Preload ( asset );
            yield return null;
        }

        Sound.EnsureInitialized ( );

        yield return null;

        ResourceLoader.Instance.Pool.Retain ( "preload_canvadHud", CanvasHud.LoadPrefab ( ), true );
        yield return null;

        ResourceLoader.Instance.Pool.Retain ( "preload_sidebar", SideBar.LoadBakedPrefab ( ), true );
        yield return null;

        ShopDialog.PreloadPrefab ( );
        yield return null;
        PortraitPanelSymbol.PreloadThreeDimensionalMaterials ( );
        yield return null;
        PreBattleScreen.PreloadPrefab ( );
        yield return null;

        // With the 0.3 added later, this task reports 0.9; LoadingTask sets progress to 1 once
        // Load finishes.
        AddProgress ( 0.6f );

        foreach ( var building in Config.SharedBaked.globals.preloadBuildings )
        {
            // Null entries in the building list are skipped without a frame break.
            if ( building == null ) continue;

            Preload ( building.GetPrefab ( ) );
            yield return null;
        }
        RootUI.Instance.PreloadFonts();

        AddProgress(0.3f);
        yield return null;
        session.AssetLoginFinished = true;
    }

    private void Preload( UnityAsset asset )
    {
        if (asset == null) return;
        UnityEngine.Object resource = ResourceLoader.Instance.Load( asset );
        ResourceLoader.Instance.Pool.Retain("preload_"+asset.id, resource, true);
    }
}
