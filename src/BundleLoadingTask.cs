/*
 * Loads a named set of asset bundles and reports the loader's combined progress. The names must
 * first be given to SetBundleNames, and ComputeTaskWeight uses their download size as the task's
 * weight.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BundleLoadingTask : LoadingTask
{
    public string[] BundleNames { get; private set; }

    public void SetBundleNames( IEnumerable<string> bundleNames)
    {
        BundleNames = bundleNames.ToArray( );
    }

    public void ComputeTaskWeight()
    {
        TaskWeight = BundleLoader.GetSizeToDownload(BundleNames);
    }

    protected override IEnumerable Load( )
    {
        // With no names set, or with bundles disabled, the task does nothing and simply completes.
        if(BundleNames != null && BundleLoader.UseAssetBundles())
        {
            if ( BundleLoader.GetBundleStates(BundleNames).Any(bs=> !bs.IsCached()))
            {
                var txt = Lang.Tran("loading-bundles", "Downloading additional content... ");
                SetText(txt);
            }

            Logger.InfoCh( LogChannels.Loading, "Loading bundles: ", string.Join(",", BundleNames) );
            yield return ResourceLoader.Instance.LoadBundlesAsync(BundleNames,
                ( totalProgress, bundleProgress, bundleName ) =>
                {
                    // Only values strictly between 0 and 1 are forwarded; LoadingTask sets 1 on
                    // completion.
                    if ( totalProgress > 0f && totalProgress < 1f )
                        SetProgress ( totalProgress );
                });
        }
    }
}
