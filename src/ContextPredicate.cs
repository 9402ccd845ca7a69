/*
 * Matches the client's current UI context against the context stored in the requirement, and
 * rechecks whenever the session context changes. Evaluate first requires both contexts to have the
 * exact same runtime type. It then dispatches to a type-specific Eval overload that compares
 * fields, treating DontCare, Any and empty values in the template as wildcards. War map and world
 * map contexts match on type alone, and unknown types fail with a warning.
 */
using System;
using com.torvinex.wolf.config;

//==================================================================================================

public class ContextPredicate : Predicate<ContextRequirement>
{
    //--------------------------------------------------------------------------------------------------
	
	public ContextPredicate(ContextRequirement requirement) : base(requirement)
	{}

    //--------------------------------------------------------------------------------------------------
	
	public override bool Evaluate(RequirementContext context)
	{
        ClientContext clientContext = context.ClientContext;
        
        // A missing context on either side never matches.
        if(clientContext == null || template.context == null)
        {
            return false;
		}
		
	    // This is an exact type comparison rather than "is", so a subclass never matches its base
	    // type and the casts below agree with each other.
	    if(clientContext.GetType() != template.context.GetType())
        {
	        return false;
	    }

	    if(clientContext is MyCanvasContext)
        {
	        return Eval ((MyCanvasContext)clientContext, (MyCanvasContext)template.context);
	    }
	    
	    if(clientContext is InBattleContext)
        {
	        return Eval ((InBattleContext)clientContext, (InBattleContext)template.context);
	    }
	    
	    if(clientContext is InShopContext)
        {
	        return Eval ((InShopContext)clientContext, (InShopContext)template.context);
	    }
	    
	    if(clientContext is PreWorldLoadContext)
        {
	        return Eval ((PreWorldLoadContext)clientContext, (PreWorldLoadContext)template.context);
	    }
	    
	    if(clientContext is DialogTypeContext)
        {
	        return Eval ((DialogTypeContext)clientContext, (DialogTypeContext)template.context);
	    }
	    
	    if(clientContext is AllianceMapContext)
        {
	        return Eval ((AllianceMapContext)clientContext, (AllianceMapContext)template.context);
	    }

        // War map and world map contexts have no field comparison; equal types are enough.
        if(clientContext is WarMapContext)
        {
            return true;
        }

        if(clientContext is WorldMapContext)
        {
            return true;
        }

        if(clientContext is CampaignMapContext)
        {
            return Eval ((CampaignMapContext)clientContext, (CampaignMapContext)template.context);
        }

        // Any other context type fails and is logged.
        Logger.WarnCh("actions", "Untrapped client context type. We should probably default to a true response here.");
        return false;
    }

    //--------------------------------------------------------------------------------------------------
	
	private static bool Eval(MyCanvasContext client, MyCanvasContext template)
	{
        // Edit mode must match in every case, before the selection test runs.
        if(client.editMode != template.editMode)
        {
            return false;
        }

        bool contextMatch = false;

        // DontCare in the template accepts any selection. True needs the client to be selected
        // and, when the template has a building test, a matching one via ConfigUtils. False needs
        // the client to be unselected. A client value of DontCare only passes a DontCare template.
        if(template.selected == BooleanOrDontCare.DontCare)
        {
            contextMatch = true;
        }
        else if(template.selected == BooleanOrDontCare.True)
        {
            contextMatch = (client.selected == BooleanOrDontCare.True && (template.buildingSelectedTest == null || ConfigUtils.MatchesClientContext(template.buildingSelectedTest, client.buildingSelectedTest)));
        }
        else
        {
            contextMatch = (client.selected == BooleanOrDontCare.False);
        }

        // A template tab of 0 or less means any tab. A positive tab must match exactly, and it is
        // only checked if the selection test passed.
        if(contextMatch && template.contextTab > 0)
		{
            contextMatch = client.contextTab == template.contextTab;
        }

        return contextMatch;
    }

    //--------------------------------------------------------------------------------------------------
	
	private static bool Eval(InBattleContext client, InBattleContext template)
	{
		// Stage Any and AnyDraggingState act as wildcards, and both parts must hold.
		return (template.inBattleStage == BattleDirectorStage.Any || client.inBattleStage == template.inBattleStage) && 
        (template.draggingDeploy == BattleDraggingState.AnyDraggingState || client.draggingDeploy == template.draggingDeploy);
    }

    //--------------------------------------------------------------------------------------------------
	
	private static bool Eval(InShopContext client, InShopContext template)
	{
        return (client.inShopCategory == template.inShopCategory);
    }

    //--------------------------------------------------------------------------------------------------
	
	private static bool Eval(PreWorldLoadContext client, PreWorldLoadContext template)
	{
        return (client.worldType == template.worldType);
    }
    
    //--------------------------------------------------------------------------------------------------
	
	private static bool Eval(DialogTypeContext client, DialogTypeContext template)
	{
        // An empty template content compares only the dialog class; otherwise class and content
        // must both match.
        return (string.IsNullOrEmpty(template.content)) ? 
        (client.dialogClass == template.dialogClass) :
        (client.dialogClass == template.dialogClass && client.content == template.content);
    }
    
    //--------------------------------------------------------------------------------------------------
	
    private static bool Eval(AllianceMapContext client, AllianceMapContext template)
    {
        // Example: a template with open set to False matches a client with open set to False,
        // whatever the roles are. A template with True also needs the same throne room role.
        if(template.throneRoomOpen == BooleanOrDontCare.DontCare)
        {
            return true;
        }
        return (template.throneRoomOpen == client.throneRoomOpen) &&
               ((template.throneRoomOpen != BooleanOrDontCare.True) ||
                (template.throneRoomRole == client.throneRoomRole));
    }

    //--------------------------------------------------------------------------------------------------

    private static bool Eval(CampaignMapContext client, CampaignMapContext template)
    {
        // A null campaign and empty level names in the template act as wildcards. The campaign is
        // compared with !=, and each field that is set must equal the client's.
        if(template.campaign != null && (template.campaign != client.campaign))
        {
            return false;
        }

        else if(!string.IsNullOrEmpty(template.currentLevel) && template.currentLevel != client.currentLevel)
        {
            return false;
        }

        else if(!string.IsNullOrEmpty(template.selectedLevel) && template.selectedLevel != client.selectedLevel)
        {
            return false;
        }

        return true;
    }

    //--------------------------------------------------------------------------------------------------
    
    public override void AttachUserRecheck(Action recheck)
	{
        // Subscription happens only when a session exists; detaching must use the same delegate.
        if(Session.Exists)
        {
            Session.Instance.Context.OnNewContextNoArg += recheck;
        }
    }

    //--------------------------------------------------------------------------------------------------
    
    public override void DetachUserRecheck(Action recheck)
    {
        if(Session.Exists)
        {
            Session.Instance.Context.OnNewContextNoArg -= recheck;
        }
    }
}
