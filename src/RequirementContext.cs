/*
 * Holds the profile, target template and client context that predicates evaluate against, and
 * fills missing values from the current session when one exists.
 */
using com.torvinex.wolf.config;

public class RequirementContext
{
    public PlayerProfile Profile;
    public EntityTemplate Target;
    public ClientContext ClientContext;

    public RequirementContext(PlayerProfile profile = null, EntityTemplate target = null, ClientContext clientContext = null)
    {
        // With no explicit profile and no session profile, Profile stays null.
        this.Profile = profile ?? (Session.HasProfile ? Session.Instance.Profile : null) ;
        this.Target = target;
        
        if (clientContext == null && Session.Exists)
            clientContext = Session.Instance.Context.Context;

        this.ClientContext = clientContext;
    }
}
