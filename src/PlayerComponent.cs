using com.torvinex.wolf.model;

/// <summary>
/// Generic player data. Works outside of sessions.
/// </summary>
public abstract class PlayerComponent : IPlayerComponent
{
    protected PlayerComponent()
    {
    }

    /// <summary>
    /// Gets the parent PlayerProfile of this component
    /// </summary>
    /// <value>The parent PlayerProfile of this component</value>
    public PlayerProfile Profile { get; private set; }

    public UserProfile User {
        get {
            // Null when the parent is not a user profile.
            return Profile as UserProfile;
        }
    }

    public virtual void SetParent(PlayerProfile profile)
    {
        this.Profile = profile;
    }

    public ProfileExtraTO profileExtraTo {
        get
        {
            // Throws if no parent has been set.
            return this.Profile.profileExtraTo;
        }
    }

    public virtual void PopulateToTO(PlayerTO to)
    {
    }

    public virtual void PopulateFromTO(PlayerTO to)
    {
    }

    public virtual void FinishedPopulatingFromTo()
    {
    }

    public virtual void Dispose()
    {
    }
}
