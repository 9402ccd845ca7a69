/*
 * Maps each scripted action type to a handler by registering them with the base runner in the
 * constructor. Some handlers come from session services (prompts, highlights), some from helper
 * objects (DialogActions, WorldActions), and the rest are private methods here. The wait handler
 * takes the whole ActionSequence and advances it itself by calling Next after a delay. It does
 * this either as a task on the user owner's entity in the primary tile world or as a coroutine on
 * the session. The constructor reads Session.Instance, so the session and its Prompts and
 * Highlights must already be available when this runner is built.
 */
using System.Collections;
using System.Collections.Generic;
using comms;
using com.torvinex.wolf.config;
using UnityEngine;
using KeyValuePair = com.torvinex.wolf.config.KeyValuePair;
using com.torvinex.wolf;

public class ActionsRunner : BaseActionsRunner
{
    public ActionsRunner()
    {
        // Child actions ActionSequenceRunner will handle
        Register<WaitAction>(WaitSequenceAction);
        Register<PromptAction>(Session.Instance.Prompts.RunPromptSequence);
        Register<DialogueAction>(Session.Instance.Prompts.RunDialogueSequence);
        Register<SetSwitchAction>(new SetSwitchActionRunner().Run);

        Register<InvalidateContextAction>(InvalidateContextAction);

        // Tutorial
        Register<HighlightUiAction>(Session.Instance.Highlights.UiAction);
        Register<HighlightBuildingAction>(Session.Instance.Highlights.BuildingAction);
        Register<HighlightWorldAction>(Session.Instance.Highlights.HighlightWorld);
        Register<ActivateUiAction>(Session.Instance.Highlights.ActivateUiAction);

        Register<GotoHomeworldAction>(GotoHomeworldAction);
        Register<GotoWorldMapAction>(GotoWorldMapAction);
        Register<GotoCampaignAction>(GotoCampaignAction);
        Register<GotoShopAction>(GotoShopAction);

        Register<AnalyticAction>(AnalyticAction);

        Register<DemonstrateDragAction>(DemonstrateDragAction);

        Register<RandomNameAction>(RandomNameAction);
        Register<AskForPushPermissionAction>(AskForPushPermissionAction);
        Register<GotoURLAction>(GotoURLAction);
        Register<ShowReplayAction>(ShowReplayAction);

        Register<StoreDirectionAction>(StoreDirectionActionRunner.Run);
        Register<FakeBattleTimeAction>(FakeBattleTimeActionRunner.Run);

        Register<SpawnCanvasEnvironmentalVfxAction>(SpawnCanvasEnvironmentalVfx);

        // One DialogActions instance serves all five dialog-related registrations below.
        var dialogActions = new DialogActions();
        Register<OpenDialogAction>(dialogActions.OpenDialogAction);
        Register<CloseDialogAction>(dialogActions.CloseDialogAction);
        Register<ShowNewsFeedStoryAction>(dialogActions.ShowNewsFeedStoryAction);
        Register<AddUiPrefabAction>(dialogActions.AddUiPrefabAction);
        Register<RemoveUiPrefabAction>(dialogActions.RemoveUiPrefabAction);

        var worldActions = new WorldActions();
        // WorldActions adds its own handlers to this runner rather than being registered type by
        // type here.
        worldActions.RegisterTo(this);
    }

    private void WaitSequenceAction(ActionSequence sequence)
    {
        // If the current action is not a WaitAction, the handler logs and returns without calling
        // Next, so the sequence does not advance past it.
        var action = sequence.Current as WaitAction;
        if (action == null)
        {
            Logger.ErrorCh("actions", "WaitSequenceAction is not expecting: " + sequence.Current);
            return;
        }

        var world = TileWorld.Primary;
        // A world-bound wait runs as a task owned by the user owner, but only when a primary world
        // exists. Otherwise, or for unbound waits, it falls back to a session coroutine that does
        // not depend on any world.
        if (action.worldBound && world != null)
        {
            world.Owners.UserOwner.Entity.StartTask(WorldWaitTask(action.seconds, sequence), world.Owners.UserOwner);
        }
        else
        {
            Session.Instance.StartCoroutine(WaitCoroutine(action.seconds, sequence));
        }
    }

    private void InvalidateContextAction(InvalidateContextAction action)
    {
        Session.Instance.Context.InvalidateContext();
    }

    private IEnumerator WorldWaitTask(float seconds, ActionSequence sequence)
    {
        // Yields the raw seconds value to the world task runner instead of a Unity WaitForSeconds;
        // the sequence advances once the task resumes.
        yield return seconds;
        sequence.Next();
    }

    private IEnumerator WaitCoroutine(float seconds, ActionSequence sequence)
    {
        // Unity's WaitForSeconds runs on scaled game time.
        yield return new WaitForSeconds(seconds);
        sequence.Next();
    }

    private void GotoHomeworldAction(GotoHomeworldAction action)
    {
        // Skips the scene change when already on the home land, so repeating this action does not
        // reload the home world.
        if (!Session.Instance.Scenes.AtHomeLand())
        {
            Session.Instance.Scenes.GoToHomeWorld();
        }
    }

    private void GotoWorldMapAction(GotoWorldMapAction action)
    {
        Session.Instance.Scenes.GoToWorldMap();
    }

    private void GotoCampaignAction(GotoCampaignAction action)
    {
        var setup = new CampaignWorldSetup(action.level);
        Session.Instance.Scenes.GoToWorldSetup(setup);
    }

    private void GotoShopAction(GotoShopAction action)
    {
        // A null category opens the shop at its default page instead of a specific category.
        if (action.shopCategory != null)
        {
            ShopDialog.ShowCategory(action.shopCategory);
        }
        else
        {
            ShopDialog.Show();
        }
    }

    private void AnalyticAction(AnalyticAction action)
    {
        // An action with a null or empty event name tracks nothing.
        if (!string.IsNullOrEmpty(action.eventName))
        {
            var toMap = new Dictionary<string, string>();
            foreach (var p in action.parameters)
            {
                // Parameters with a repeated key overwrite earlier ones, so the last value for a
                // key is sent.
                toMap[p.key] = p.value;
            }

            Analytics.TrackEvent(action.eventName, toMap);
        }
    }

    private void DemonstrateDragAction(DemonstrateDragAction action)
    {
        ActionDemonstrateDrag.Show(action);
    }

    private void RandomNameAction(RandomNameAction action)
    {
        if (Session.HasProfile)
        {
            // A new name is only generated when the current profile name fails validation; a valid
            // name is kept and a warning logged.
            if (!PlayerInfo.IsNameValid(Session.Instance.Profile.Name))
            {
                // The social username is tried first. WolfSocial.GetUsername returns null, so the
                // validity check decides whether the generated name from NameGen is used instead.
                var name = PlayerInfo.CropName(WolfSocial.GetUsername());
                if (!PlayerInfo.IsNameValid(name)) name = PlayerInfo.CropName(NameGen.MakeName(true));
                NamePlayerCommand.CreateAndEnqueue(name, true);
            }
            else
            {
                Logger.WarnCh("actions", "Trying to give a random name while player already has name. Ignoring...");
            }
        }
    }

    private void AskForPushPermissionAction(AskForPushPermissionAction action)
    {
        if (Session.HasProfile)
        {
            PushNotificationUtils.FirstTimeAskForPushNotification();
        }
    }

    private void GotoURLAction(GotoURLAction action)
    {
        // The configured URL is resolved first; an empty result opens nothing but is still logged
        // below.
        var url = ConfigUtils.Resolve(action.url);
        if (!string.IsNullOrEmpty(url))
        {
            var parameters = new Dictionary<string, string>();
            // Placeholder values come only from a loaded profile. Without one the dictionary stays
            // empty; kingdom and kingdomId are added only when the profile has an alliance.
            if (Session.HasProfile)
            {
                var profile = UserProfile.Current;
                parameters["clide"] = profile.Clide;
                parameters["castle"] = profile.ToString();
                parameters["name"] = profile.Name;
                if (profile.Alliance != null)
                {
                    parameters["kingdom"] = profile.Alliance.Name;
                    parameters["kingdomId"] = profile.Alliance.Id;
                }
            }

            url = SALang.ReplaceString(url, parameters);
            Application.OpenURL(url);
        }

        Debug.Log("GotoURLAction: " + url);
    }

    private void ShowReplayAction(ShowReplayAction action)
    {
        var brid = new BattleReplayId
        {
            ReplayId = action.replayId,
            AttackClide = action.attackerClide,
            battleType = action.battleType
        };

        ReplayAttackCommand.StartCoroutine(brid);
    }

    private void SpawnCanvasEnvironmentalVfx(SpawnCanvasEnvironmentalVfxAction action)
    {
        // Effects spawn only with a profile, a current world view and a present BackgroundSettings
        // object; otherwise the action does nothing.
        if (Session.HasProfile && WorldView.Current != null && WorldView.Current.BackgroundSettings)
        {
            WorldView.Current.BackgroundSettings.SpawnEnvironmentalEffects(action.vfxPrefabs);
        }
    }
}
