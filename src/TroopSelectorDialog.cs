/*
 * Lets the player pick a troop from a grid and offers presets for the team screen, research lab,
 * outpost assignment and battle selection. Each preset builds TroopGridParams and calls Show,
 * which loads the prefab and stores a population callback. The grid is filled in OnTransitionedIn,
 * on the regular or the extended panel. A selection reaches HandleTroopSelected, which runs the
 * stored action and then hides or closes the dialog. While the battle selector's static dialog
 * exists, later battle selections re-target it instead of creating a new one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using System.Linq;

public class TroopSelectorDialog:BaseDialog
{
  

    [SerializeField] private UILabel descLabel;
    [SerializeField] private TroopSelectorPanel regularPanel;
    [SerializeField] private TroopSelectorPanel extendedPanel;
    /// <summary>
    /// Set by the team screen and research lab presets. After a selection, the dialog's object is
    /// deactivated instead of Close being called.
    /// </summary>
    private bool setsInactiveOnTroopSelected = false;
    private Action<TroopTemplate> onTroopSelected = null;
    private TroopTemplate selectedTroop = null;
    private TroopSelectorPanel currentPanel = null;
    private bool showDetails = false;
    /// <summary>
    /// Copied from gridParams.cacheDialogue at population time. It decides whether Close stashes
    /// the cached dialog or really closes.
    /// </summary>
    private bool shouldBeCached = false;

	/// <summary>
	/// Assigned by ShowForBattleTroopSelector and set back to null only in KillCachedDialog.
	/// </summary>
	private static TroopSelectorDialog cachedDialog;
	/// <summary>
	/// Built by Show; it runs once in OnTransitionedIn and is then cleared, so a second transition
	/// does not repopulate the grid.
	/// </summary>
	private Action onReadyPopulation = null;

    /// <summary>
    /// Activates only the given panel and deactivates the other; null hides both. The chosen
    /// panel's selection and get-more callbacks are routed back to this dialog.
    /// </summary>
    private void SetActivePanel(TroopSelectorPanel panel)
    {
        GameObjectUtils.SetActiveIfExists(regularPanel, regularPanel == panel);
        GameObjectUtils.SetActiveIfExists(extendedPanel, extendedPanel == panel);
		currentPanel = panel;

        if (currentPanel != null)
        {
            currentPanel.OnTroopSelected = HandleTroopSelected;
            currentPanel.OnGetMoreSelected = HandleGetMoreSelected;
        }
    }

    private void Awake()
    {
        SetActivePanel(null);
    }

    protected override void TransitionDialogIn()
    {

        base.TransitionDialogIn();
    }

    public static TroopSelectorDialog Show(Action<TroopTemplate> troopSelectedAction, List<TroopTemplate> troops, TroopGridParams gridParams, bool showMissingTroops=true)
    {
        if (gridParams == null)
        {
            return null;
        }
        
        // Fills in a missing asset on the caller's own params object, so the change stays visible
        // to the caller.
        if(gridParams.asset == null)
        {
            gridParams.asset = Config.Shared.uiConfig.troopGridDialog;
        }

        if (gridParams.asset != null)
        {
			var prefab = ResourceLoader.Instance.Load(gridParams.asset) as GameObject;
            if (prefab != null)
            {
                var dialog = RootUI.AddDialogPrefab(prefab).GetComponent<TroopSelectorDialog>();
                dialog.onTroopSelected = troopSelectedAction;
                // An empty or null description id yields null text. If the prefab has its own
                // description label, the text goes there and the base dialog description is
                // cleared. Otherwise the base dialog shows it.
                string desc = !string.IsNullOrEmpty(gridParams.dialogDescriptionId) ? Lang.Tran(gridParams.dialogDescriptionId) : null;
                if(dialog.descLabel)
				{
					dialog.descLabel.text = desc;
                    dialog.Dialog.Desc = null;
				}
				else
				{
					dialog.Dialog.Desc = desc;
				}

				// Troops are sorted by power before the panel setup. The third argument is null
				// when showMissingTroops is false, and a fresh default TroopGridParams otherwise.
				dialog.onReadyPopulation = () =>
				{
	                dialog.SetActivePanel(!gridParams.showDetails ? dialog.regularPanel : dialog.extendedPanel);
	                dialog.shouldBeCached = gridParams.cacheDialogue;
	                List<TroopTemplate> sorted = TroopUtils.SortByPower(troops);
	                if (dialog.currentPanel != null)
	                {
	                    dialog.currentPanel.Setup(sorted, gridParams, !showMissingTroops ? null : new TroopGridParams());
	                }

				};


                // Returns before the grid is populated. A missing asset or prefab returns null,
                // which the presets check to choose their fallbacks.
                return dialog;
            }
        }

        return null;
    }


	protected override void OnTransitionedIn()
	{
		base.OnTransitionedIn();

		if (onReadyPopulation != null)
		{
			onReadyPopulation();
			onReadyPopulation = null;
		}
	}

    /// <summary>
    /// Reuses an existing dialog: it stores the new action and has the current panel redo its setup
    /// with the new params. No troop list is passed here.
    /// </summary>
    private void RefreshState(Action<TroopTemplate> troopSelectedAction, TroopGridParams gridParams)
    {
        this.onTroopSelected = troopSelectedAction;
		if (currentPanel != null)		{
            currentPanel.RedoSetup(troopSelectedAction, gridParams);
		}
    }

    /// <summary>
    /// If the troop background view does not exist yet, the character screen opens through a
    /// coroutine on the session behind a loading transition; otherwise it opens at once. The music
    /// switches immediately in both cases.
    /// </summary>
    private void ShowCharacterScreen(TroopTemplate troop)
    {
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance == null)
        {
            Session.Instance.StartCoroutine(ShowCharacterScreenAsync(troop));
        }
        else
        {
            DoShowCharacterScreen(troop);
        }

        Sound.SwitchMusic(Sound.Music.Spaceship);
    }

    private void DoShowCharacterScreen(TroopTemplate troop)
    {
        DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(Config.Shared.uiConfig.teamScreenBackground);
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance != null)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.RemoveDialogHandle();
        }

        // Reads the current panel's troop list, so a panel must already be active, which holds
        // only after population has run.
        ShowCharacterDetailScreen(troop, currentPanel.Troops, this);
    }

    /// <summary>
    /// Shows a UI scene transition and waits one frame. It then preloads the detail dialog, sending
    /// progress and message to the transition. It waits for the fade-in to finish before opening
    /// the screen and releasing the transition.
    /// </summary>
    private IEnumerator ShowCharacterScreenAsync(TroopTemplate troop)
    {
        var transition = Transition.Show(TransitionType.UiScene);
        yield return null;

        yield return CharacterDetailDialog.Preload((totalProgress, smallProgress, message) =>
                                           {
                                               Transition.SetProgress(totalProgress);
        									   Transition.SetText(message);

                                           });

        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        DoShowCharacterScreen(troop);
        transition.Release();
    }

    /// <summary>
    /// Destroying this dialog also destroys any existing troop background view.
    /// </summary>
    void OnDestroy()
    {
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.DestroyInstance();
        }
    }

    /// <summary>
    /// Offers the troops available for the outpost, with the currently assigned troop appended so
    /// it also appears. After the caller's action the dialog closes. If no grid dialog is
    /// configured or Show returns null, OutpostTroopSelectorDialog is shown instead.
    /// </summary>
    public static void ShowForTroopOutpost(Action<TroopTemplate> actionOnTroopSelected, TroopTemplate currentTroop, TroopAssignableBuilding outpost)
    {
		TroopSelectorDialog dialog = null;
        if (Config.Shared.uiConfig.troopGridDialog != null)
        {
            var troops = Session.Instance.Profile.Troops.GetTroopsAvailableForOutpost(outpost);
            var parameters = new TroopGridParams()
            {
                asset=Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                selectedTroop = currentTroop,
                lockUnavailableForOutpost = true,
                dialogDescriptionId = "troopgrid-outpost-description"

            };

            if (currentTroop != null)
            {
                troops.Add(currentTroop);
            }

            // The lambda captures dialog, which is assigned when Show returns. Selections can only
            // happen after population, which runs after that assignment.
            dialog = Show((troop) =>
                                           {
                if (actionOnTroopSelected != null)
                {
                    actionOnTroopSelected(troop);
                }

                dialog.Close();
            }, troops, parameters);
        }

        if (dialog == null)
        {
            OutpostTroopSelectorDialog.Show(outpost, actionOnTroopSelected);
        }
    }

    public static void ShowTeamScreen()
    {
        Session.Instance.Scenes.StartCoroutine(ShowTeamScreenTask());
    }
    
    public static IEnumerator ShowTeamScreenTask()
    {
        // Preloads the character detail dialog before the team grid is built.
        yield return CharacterDetailDialog.Preload();

        TroopSelectorDialog dialog = null;
        var troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();

        if (Config.Shared.uiConfig.troopGridDialog != null)
        {
            var parameters = new TroopGridParams()
            {
                asset = Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                frontPrefab = Config.Shared.uiConfig.troopGridGetMoreItem,
                showDetails = true,
                showMarketing = true,
                ignoreResearch = true
            };

            dialog = Show((troop) =>
                                           {
                if (dialog != null)
                {
                    dialog.ShowCharacterScreen(troop);
                }
                else
                {
                    ShowCharacterDetailScreen(troop, troops, dialog);
                }
            }, troops,  parameters);

            if (dialog != null)
            {
                dialog.setsInactiveOnTroopSelected = true;
            }
        }

        // Without a grid dialog, the detail screen opens directly on the first unlocked troop, and
        // only if at least one is unlocked.
        if (dialog == null && troops != null && troops.Count > 0)
        {
            ShowCharacterDetailScreen(troops.First(), troops);
        }
    }

    public static void ShowForResearchLab()
    {
        TroopSelectorDialog dialog = null;
        if (Config.Shared.uiConfig.troopGridDialog != null)
        {
            var troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
            var parameters = new TroopGridParams()
            {
                asset = Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                frontPrefab = Config.Shared.uiConfig.troopGridGetMoreItem,
                showDetails = true,
                showMarketing = true,
                dialogDescriptionId = "troopgrid-researchlab-description",
                useUpgradeRooster = true
            };

            dialog = Show((troop) =>
                                           {
                // Opens the research lab selection for the troop's upgrade path. Because
                // setsInactiveOnTroopSelected is set below, this grid is then deactivated rather
                // than closed.
                ResearchLabSelectDialog.Show(troop.troopUpgradePath, dialog);
            }, troops,  parameters);

            if (dialog != null)
            {
                dialog.setsInactiveOnTroopSelected = true;
            }
        }

    }

    
    public static void ShowForBattleTroopSelector(Action<TroopTemplate> actionOnTroopSelected, TroopTemplate currentTroop, List<TroopTemplate> otherTroops)
    {
        if (Config.Shared.uiConfig.troopGridDialog != null)
        {
            var troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
            var parameters = new TroopGridParams()
            {
                asset = Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                frontPrefab = Config.Shared.uiConfig.troopGridRemoveItem,
                showRemoveTroop = true,
                showDetails = false,
                selectedTroop = currentTroop,
                lockUnavailableForBattle = true,
                dialogDescriptionId = "troopgrid-battleselect-description",
                cacheDialogue = true
            };

            // The identities of troops already chosen elsewhere become unselectable. Null troops,
            // paths or identities are skipped.
            if (otherTroops != null && otherTroops.Count > 0)
            {
                parameters.unselectableIdentities = new List<TroopIdentityTemplate>();
                foreach (var troop in otherTroops)
                {
                    if (troop != null && troop.troopUpgradePath != null && troop.troopUpgradePath.troopIdentity != null)
                    {
                        parameters.unselectableIdentities.Add(troop.troopUpgradePath.troopIdentity);
                    }
                }

            }

            // The Unity object check also treats a destroyed dialog as absent. A live cached
            // dialog gets the new action and params and is restored through RootUI instead of
            // being rebuilt.
            if (cachedDialog)
            {
                cachedDialog.RefreshState((troop) =>
                {
                    if (actionOnTroopSelected != null)
                    {
                        actionOnTroopSelected(troop);
                    }
                    //Can be killed 
                    if (cachedDialog)
                    {
                        cachedDialog.Close();
                    }
                }, parameters);

                RootUI.Instance.RestoreDialog(cachedDialog);
            }
            else
            {
                cachedDialog = Show((troop) =>
            {
                if (actionOnTroopSelected != null)
                {
                    actionOnTroopSelected(troop);
                }
                //Can be killed 
                if (cachedDialog)
                {
                    cachedDialog.Close();
                }
            }, troops, parameters);

            }

        }
    }

    /// <summary>
    /// Without a selection action the dialog simply closes.
    /// </summary>
    public void HandleTroopSelected(TroopTemplate troop)
    {
        if (onTroopSelected != null)
        {
            onTroopSelected(troop);
			if(setsInactiveOnTroopSelected)
			{
            	base.gameObject.SetActive(false);
			}
			else
			{
				this.Close();
			}
        }
        else
        {
            this.Close();
        }
    }

    /// <summary>
    /// Closes this dialog before opening the space bridge dialog.
    /// </summary>
    public void HandleGetMoreSelected()
    {
        this.Close();
        SpaceBridgeDialog.Show(true);
    }

    private static void ShowCharacterDetailScreen(TroopTemplate troop, List<TroopTemplate> allTroops=null, TroopSelectorDialog selectorDialog=null)
    {
        CharacterDetailDialog.Show(troop, allTroops);
    }
    
    /// <summary>
    /// The selection is cleared in both branches. A cached dialog is stashed with RootUI rather
    /// than closed, so the static reference stays usable for the next battle selection.
    /// </summary>
    public override void Close()
    {
        ClearSelection();
        if (shouldBeCached)
        {
            RootUI.Instance.StashDialog(cachedDialog);
        }
        else
        {
            base.Close();
        }
    }


    /// <summary>
    /// Destroys the cached battle selector and clears the field, so the next battle selection
    /// builds a new dialog.
    /// </summary>
    public static void KillCachedDialog()
    {
        if (cachedDialog)
        {
            Destroy(cachedDialog.gameObject);
            cachedDialog = null;
        }
    }
}
