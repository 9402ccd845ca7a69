/*
 * Shows a troop detail dialog over a shared 3D background scene view and lets the player flip left
 * and right through a list of troops. Show loads the prefab, adds it to the root UI and calls
 * Setup. Setup prepares the background, stores the troop and list, refreshes the portraits, status
 * enablers and 3D model, and wires the rotate control to the background camera. Left and right
 * taps step through the list with wraparound and refresh the same widgets. Close also turns off
 * the background's change-form state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class CharacterDetailDialog : BaseDialog
{

		[SerializeField]
		private PortraitPanelSymbol[] portraits;

		[SerializeField]
		private TroopStatusEnabler[] enablers;

		[SerializeField]
		private ViewRotater viewRotater;

		[SerializeField]
		private ButtonSymbol leftButton;

		[SerializeField]
		private ButtonSymbol rightButton;

		private TroopTemplate troop;

		// troops we can flip through
		private List<TroopTemplate> allTroops;


		public override bool HasBlurredBackground
		{
				get
				{
						return false;
				}
		}


		/// <summary>
		/// Treats two upgrade paths as equal when they share a troop identity id, whatever their
		/// other fields hold. The hash is taken from the same id, so it stays consistent with
		/// Equals.
		/// </summary>
		private class UpgradePathComparer : IEqualityComparer<TroopUpgradePath>
		{
				public bool Equals(TroopUpgradePath a, TroopUpgradePath b)
				{
						return a.troopIdentity_id == b.troopIdentity_id;
				}


				public int GetHashCode(TroopUpgradePath obj)
				{
						return obj.troopIdentity_id.GetHashCode();
				}
		}


		public static void Show()
		{
				var unlockedTroops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
				// If no troops are unlocked, no dialog is opened. Otherwise the dialog opens on
				// the first unlocked troop, with the whole unlocked list available for flipping.
				if (unlockedTroops != null && unlockedTroops.Count > 0)
				{
						Show(unlockedTroops.First(), unlockedTroops);
				}
		}


		public static void Show(TroopTemplate troop, List<TroopTemplate> allTroops = null)
		{
				// The live config's prefab is preferred; the baked config is used only when that
				// is null.
				var asset = Config.Shared.uiConfig.troopDetailDialogPrefab ?? Config.SharedBaked.uiConfig.troopDetailDialogPrefab;
				var prefab = ResourceLoader.Instance.Load(asset);
				var dialog = RootUI.AddDialogPrefab<CharacterDetailDialog>(prefab);
				dialog.Setup(troop, allTroops);
		}


		protected override void Start()
		{
				base.Start();

		}


		public void Setup(TroopTemplate troop, List<TroopTemplate> allTroops)
		{
				// An existing background is reused and told to take the central position with
				// true. Otherwise one is created from the team screen background and positioned
				// with false.
				if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
				{
						DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupCentralPosition(true);
				}
				else
				{
						DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(Config.Shared.uiConfig.teamScreenBackground, true);
						DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupCentralPosition(false);
				}
				this.troop = troop;
				this.allTroops = allTroops;
				// troop and allTroops must be assigned before this call, because it reads troop.
				UpdateTroopStatus();

				if (viewRotater)
				{
						var background = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
						viewRotater.Setup(background.Camera.transform, background.TroopContainer.transform, true);
						// Camera animation is paused while the player drags to rotate the model
						// and resumed when the drag ends.
						viewRotater.OnDragStart += background.DisableCameraAnimation;
						viewRotater.OnDragStop += background.EnableCameraAnimation;
				}

				if (leftButton)
				{
						leftButton.ResetOnClick(this.HandleLeftTapped);
						// The flip buttons are hidden when there is no list or the list has only
						// one troop. This also keeps SetTroopFromOffset from running against a
						// null list.
						leftButton.gameObject.SetActive(allTroops != null && allTroops.Count > 1);
				}

				if (rightButton)
				{
						rightButton.ResetOnClick(this.HandleRightTapped);
						rightButton.gameObject.SetActive(allTroops != null && allTroops.Count > 1);
				}
		}


		private void UpdateTroopStatus()
		{
				TroopLevelTO currentLevel;
				// Without a profile, the state is computed from a placeholder level that holds
				// only the troop id, not from player progress.
				if (Session.HasProfile)
				{
						var model = Session.Instance.Profile;

						currentLevel = model.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
				}
				else
				{
						currentLevel = new TroopLevelTO
						{
								troopId = troop.id
						};
				}
				var state = TroopUtils.GetTroopState(currentLevel);

				if (portraits != null)
				{
						foreach (var portrait in portraits)
						{
								portrait.SetTemplate(troop);
						}
				}

				if (enablers != null)
				{
						foreach (var enabler in enablers)
						{
								enabler.Setup(state, true);
						}
				}

				if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
				{
						// The second argument tells the background whether the state includes the
						// StasisLocked flag.
						DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetTroop(troop, TroopUtils.HasState(state, TroopUtils.TroopState.StasisLocked));
				}
		}


		public void HandleLeftTapped(ButtonSymbol sym)
		{
				SetTroopFromOffset(-1);
		}


		public void HandleRightTapped(ButtonSymbol sym)
		{
				SetTroopFromOffset(1);
		}


		private void SetTroopFromOffset(int delta)
		{
				int index = this.allTroops.IndexOf(troop);
				int fullCount = allTroops.Count;
				// Adding fullCount before the modulo keeps the index non-negative. With 5 troops,
				// index 0 and delta -1 give (0+5-1)%5 = 4, and index 4 with delta 1 gives 10%5 =
				// 0. If troop is not in the list, IndexOf gives -1, so right lands on 0 and left
				// on fullCount-2.
				int newIndex = ((index + fullCount + delta) % fullCount);
				troop = this.allTroops[newIndex];

				UpdateTroopStatus();
		}


		public void TroopViewTapped()
		{
				if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
				{
						DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.HandleTap();
				}
		}


		public override void Close()
		{
				base.Close();
				if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
				{
						DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetChangeFormState(false);
				}
		}


		public static Coroutine Preload(Action<float, float, string> onProgress = null)
		{
				// Preloads the team screen background asset by its id and forwards progress to
				// onProgress.
				return ResourceLoader.Instance.PreloadBySingleAssetId((config) => config.uiConfig.teamScreenBackground_id, onProgress);
		}
}
