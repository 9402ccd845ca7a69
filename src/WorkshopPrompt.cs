/*
 * Shows a prompt that a troop can get a new weapon at the workshop. It renders the troop's UI
 * model through a camera widget, highlights the workshop building and pans the world camera to it.
 * ConsiderShowing allows the prompt once per troop id per session and queues Create on the
 * standard canvas queue. Create loads the prefab and calls Set, which fills the texts and starts
 * the model-loading coroutine. A mouse release speeds up an intro animation that is still playing,
 * or else closes the prompt. Closing plays the fade-out clip when there is one; OnFadedOut then
 * leaves the highlight three more seconds and destroys the prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

using com.torvinex.wolf.config;

public class WorkshopPrompt : BaseDialog {
	[SerializeField]
	AnimationClip fadeOutClip;

	[SerializeField]
	SAUICameraWidget cameraWidget;

    [SerializeField]
    UILabel nameLabel;

    [SerializeField]
    UILabel descText;

    [SerializeField]
    FactionSpecificComponent factionSpecific;

	ActionHighlightOverlay highlight;

	/// <summary>
	/// Makes Close run only once; later clicks reach Close and do nothing.
	/// </summary>
	bool closed;

	public static WorkshopPrompt Create(TroopTemplate troop) {
		if (troop == null) {
			return null;
		}

		UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.WorkshopPromptPrefab);

		if (prefab == null) {
			return null;
		}

		// A prefab without a WorkshopPrompt component is logged and null is returned.
		WorkshopPrompt dialog = RootUI.AddDialogPrefab<WorkshopPrompt>(prefab);
		if (dialog) {
			dialog.Set(troop);

		} else {
			Logger.ErrorCh("actions", "Prompt action prefab does not have ActionPromptOverlay component for: " + prefab);
		}
		return dialog;
	}
	
	void Set(TroopTemplate troop) {
        if (troop == null) {
            return;
        }

		if (descText != null) {
			// The localised troop name is inserted into the [troop] placeholder.
			descText.text = Lang.Tran("workshop-prompt", new Dictionary<string, string> { { "troop", Lang.Tran(troop.GetName()) } }, "[troop] is ready to get a new weapon at the Weapons Lab!");
		}

		if (nameLabel != null) {
			nameLabel.text = Lang.Tran(troop.GetName());
		}

		if (factionSpecific != null) {
			var faction = FactionUtils.ResolveFaction(troop);
			factionSpecific.SetForFaction(faction);
		}

		// The model loads asynchronously, so Set returns before it appears.
		StartCoroutine(SetupCameraWidgetTask(troop));

		var world = TileWorld.Primary;
		if (world != null) {
			TileEntity workshop = world.Entities.FindWorkshop();
			if (workshop != null && workshop.Template != null) {
				// The highlight sits 1.5 physical radii along z from the workshop, e.g. a radius
				// of 2 gives an offset of 3.
				highlight = ActionHighlightOverlay.CreateForWorld(workshop, new Vector3(0f, 0f, workshop.Template.GetPhysicalRadius() * 1.5f));
				WorldView.Current.Camera.PanToPosition(workshop.CenterPosition.x, workshop.CenterPosition.y, -1, -1);
			}
		}
	}

	void Update() {
		if (Input.GetMouseButtonUp(0)) {
			HandleClickedBackground();
		}
	}

	void HandlePressedBackground(bool pressed) {
		if (pressed) { HandleClickedBackground(); }
	}

	void HandleClickedBackground() {
		// While the intro animation is playing, the first click plays it at 10 times speed instead
		// of closing. Once the prompt is closed or the animation has ended, the click goes to
		// Close.
		if (!closed && GetComponent<Animation>() && GetComponent<Animation>().isPlaying) {
			GetComponent<Animation>()[GetComponent<Animation>().clip.name].normalizedSpeed = 10;
		} else {
			Close();
		}
	}

	void Close() {
		if (!closed) {
			closed = true;
			if (GetComponent<Animation>() && fadeOutClip) {
				// The fade-out clip replaces the current clip. Without an Animation component or a
				// clip, OnFadedOut runs at once.
				GetComponent<Animation>().clip = fadeOutClip;
				GetComponent<Animation>().Play();
			} else {
				OnFadedOut();
			}
		}
	}

	public void OnFadedOut() {
		if (highlight != null) {
			// The highlight is not destroyed here; it is given a LifeLeft of 3 instead.
			highlight.LifeLeft = 3f;
		}
		Destroy(gameObject);
	}

	public override bool HasBlurredBackground {
		get { return false; }
	}

	/// <summary>
	/// Static, so it is shared by all prompts; it is created on first use.
	/// </summary>
	static HashSet<string> shownThisSession;

	public static bool ConsiderShowing(TroopTemplate template) {
		// Without a profile nothing is recorded and false is returned.
		if (Session.HasProfile) {
			if (shownThisSession == null) {
				shownThisSession = new HashSet<string>();
			}

			if (!shownThisSession.Contains(template.id)) {

				// The id is recorded before the queued Create runs, so later calls this session
				// return false even if the prompt has not appeared yet.
				shownThisSession.Add(template.id);
				Session.Instance.Queues.QueueCanvas((rootUI) => {
					WorkshopPrompt.Create(template);
				}, null, SessionCallbackQueues.CanvasPriority.Standard);

				return true;
			}
		}
		return false;
	}

	IEnumerator SetupCameraWidgetTask(TroopTemplate troop) {
		TroopViewComponent viewComponent = null;
		if (cameraWidget) {
            // hide it until we sort out what we need to do to display
            cameraWidget.gameObject.SetActive(false);

            UnityAsset prefabAsset = TroopUtils.GetUiPrefabAsset(troop, false);
            if (prefabAsset != null) {
                GameObject prefab = null;
                // If the dialog is destroyed before loading ends, the result is dropped, prefab
                // stays null and nothing is instantiated.
                yield return ResourceLoader.Instance.LoadAsync(prefabAsset.id, (prefabObj) => {
                    if (this != null) {
                        prefab = prefabObj as GameObject;
                    }
                });

                if (prefab != null) {
                    float yOffset = 0;
                    TroopUpgradePath upgradePath = troop.troopUpgradePath;
                    if (upgradePath != null) {
                        TroopIdentityTemplate identity = upgradePath.troopIdentity;
                        if (identity != null) {
                            CharacterTemplate characterTemplate = TroopUtils.GetCharacterTemplate(identity.id);
                            if (characterTemplate != null)
                            {
                                // The vertical offset comes from the character's portraitHeight
                                // when the upgrade path leads to a character template, and is 0
                                // otherwise. It is applied as an upward translation after the
                                // widget is set up.
                                yOffset = characterTemplate.portraitHeight;
                            }
                        }
                    }

                    GameObject childObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    if (childObject != null) {
                        cameraWidget.Setup(childObject, 1f, 1f);
                        childObject.transform.Translate(new Vector3(0, yOffset, 0));
                        cameraWidget.TextureRenderMode = true;

                        viewComponent = childObject.GetComponent<TroopViewComponent>();
                        if (viewComponent != null) {
                            viewComponent.MainSubView.InitModelAnimation(TroopSubViewComponent.AnimatorControllerType.UI);
                        }

                        UITexture texture = cameraWidget.gameObject.GetComponentInChildren<UITexture>();
                        if (texture != null) {
                            texture.color = Color.white;
                        }

                        // turn it back on, let it render to texture
                        cameraWidget.gameObject.SetActive(true);
                        // The widget is shown again and set to keep rendering into its texture.
                        cameraWidget.ContinuousRenderToTextureOverride = true;
                    }
                }
                if (viewComponent != null) {
                    // The celebration trigger and a single idle animation are set only when the
                    // instantiated model has a TroopViewComponent.
                    viewComponent.SetAnimationTrigger("fistpump");

                    if (viewComponent.MainSubView != null && viewComponent.MainSubView.modelAnimator != null) {
                        viewComponent.MainSubView.modelAnimator.SetIntIfExists("numIdleAnims", 1);
                    }
                }
            }
		}
	}
}
