/*
 * Shared base for commands that finish a building. Subclasses supply Enqueue and DoPostExecute,
 * and QueuePostExecute runs the post-finish sequence as a coroutine on the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;

namespace comms {
    abstract public class BaseFinishBuildingCommand : WolfServiceCommand {
        protected EntityBuilding building;

        abstract protected void DoPostExecute();

        abstract public bool Enqueue();
        
        public void StartSequence() {
            Enqueue();
        }

        protected void QueuePostExecute() {
            Session.Instance.StartCoroutine(DoQueuePostExecute());
        }

        /// <summary>
        /// animate starts as "not being removed". When there is an upgrade target, that value is
        /// replaced by whether the target lacks the wall tag, and the target's prefab is loaded
        /// behind a quick-load transition.
        /// </summary>
        private IEnumerator DoQueuePostExecute() {
            bool animate = !building.BeingRemoved;
            if (building.UpgradeTarget != null) {
                animate = !ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(building.UpgradeTarget), "wall");

                UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(building.UpgradeTarget, building.Owner.Faction);
                if (prefab != null) {
                    Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);

                    // The load callback is empty; waiting here only gets the prefab loaded before
                    // DoPostExecute runs and before the transition is released.
                    yield return ResourceLoader.Instance.LoadAsync(prefab.id, delegate(UnityEngine.Object prefabObj) {}, null, null);

                    transition.Release();
                }
            }

            DoPostExecute();
            if (animate) {
                yield return FinishBuildingWorkCommand.StartPostFinishUpgradeSequence(building);
            }
        }
    }
}
