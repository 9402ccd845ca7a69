/*
 * Abstract base for leaderboard list components: subclasses supply item seeding, clearing and load
 * state, and call TriggerFailed or TriggerLoaded to raise the Failed and Loaded events, each of
 * which is skipped when no handler is subscribed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseLeaderboardLoader : MonoBehaviour
{
    public BaseDialog Dialog;
    public com.torvinex.wolf.config.LeaderboardType Type;

    public abstract void AddItems(IList queue);

    public abstract void Clear();

    public abstract bool HasLoaded();

    public event System.Action Failed;

    public event System.Action Loaded;

    protected void TriggerFailed() {
        if(Failed != null) {
            Failed();
        }
    }

    protected void TriggerLoaded() {
        if(Loaded != null) {
            Loaded();
        }
    }

    public virtual bool FeatureEnabled {
        get {
            return true;
        }
    }

    public virtual bool HasSearchFeature() {
        return false;
    }

    public virtual void OnSearchClicked(){}
}
