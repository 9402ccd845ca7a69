/*
 * Keeps the set of selected world entities and runs edit sessions in which players drag, rotate,
 * swap, auto-place and buy buildings on the tile grid. StartEditMode opens a session. StartMoving,
 * UpdateMoving and StopMoving then shift the selection by whole-tile offsets. Each moved item's
 * first center is kept in originalPositions and listed in MovingItems, and items left in bad spots
 * are listed in InvalidItems. CommitEditMode sends the changed positions through
 * EditVillageCommand and buys any pending placement. CancelEditMode puts items back at their
 * recorded centers, and both paths clear this shared state. Listeners follow each change through
 * the events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Tick runs once per world step and keeps the selection in line with entities removed elsewhere;
/// the rest is driven by explicit calls from UI and commands.
/// </summary>
public class WorldEditor : TileWorldComponent {

    /// <summary>
    /// Order matters: several paths read Selections[0] as the main item, and Reselect moves an
    /// entity to the front.
    /// </summary>
    public readonly List<EntitySelectable> Selections = new List<EntitySelectable>();
    public event System.Action SelectionsChanged;

    public event System.Action<bool> EditModeChanged;
    public bool EditMode { get; private set; }

    public event System.Action<bool> MultiselectModeChanged;

    public event System.Action MovingTileChanged;
    public bool Moving { get; private set; }
    /// <summary>
    /// Items picked up during the current session; each has a matching entry in originalPositions,
    /// written when it first joins this list.
    /// </summary>
    public readonly List<EntitySelectable> MovingItems = new List<EntitySelectable>();
    /// <summary>
    /// Items dropped where IsValid failed; while any remain, CanCommitEditMode returns false.
    /// </summary>
    public readonly List<EntitySelectable> InvalidItems = new List<EntitySelectable>();

    /// <summary>
    /// Buildings created during the session through BuildMore or TryBuy. Cancel does not put them
    /// back at their old center. It tries to fit them near their current tile instead.
    /// </summary>
    public readonly List<TileEntity> BoughtMoreItems = new List<TileEntity>();

    public event System.Action<bool> MovingChanged;
    public TileEntity PlacingEntity { get; private set; }

    public event System.Action<bool> ShowEditModeInfoChanged;
    public bool IsSelected(TileEntity entity) {
        return entity.Selectable != null && Selections.Contains(entity.Selectable);
    }

    /// <summary>
    /// Center of each entity when it first joined MovingItems, or its creation center for bought
    /// items; used to undo moves and to fill previousX/previousY in move messages.
    /// </summary>
    private Dictionary<TileEntity, Vector3> originalPositions = new Dictionary<TileEntity, Vector3>();

    private Vector3 startedMovingPosition;

    private CanvasTroopHud troopSelectHandler;

    /// <summary>
    /// Walks the selection backwards so removing entries during the loop does not skip any. A
    /// removed building that names a ReplacedBy successor hands its selected state to that
    /// successor. Listeners get a single announcement no matter how many entries changed.
    /// </summary>
    public override void Tick (float deltaTime) {
        if(Selections.Count > 0) {
            bool changed = false;
            for(int i = Selections.Count-1;i >= 0;i--) {
                TileEntity entity = Selections[i].Entity;
                if(entity.IsRemoved) {
                    RemoveSelectionInternal(entity.Selectable);
                    //Replaced by casting 
                    if(entity.Building != null && entity.Building.ReplacedBy != null) {
                        AddSelectionInternal(entity.Building.ReplacedBy.Selectable);
                    }
                    changed = true;
                }
            }
            if(changed) {
                AnnounceSelectionsChanged();
            }
        }
    }

    /// <summary>
    /// Null or already selected selectables are refused, so the selection never holds duplicates or
    /// nulls.
    /// </summary>
    public bool CanAddToSelection (EntitySelectable selectable) {
        return selectable != null && !Selections.Contains(selectable);
    }

    /// <summary>Clears the current selection and selects the entity.</summary>
    /// <param name="entity">Entity.</param>
    public bool Select(TileEntity entity) {
        // A null entity clears the selection and returns false.
        if(entity != null) {
            //item selected, so we assume he's healthy.
            if(entity.Status.MaxHealth > 0.1f && entity.Status.HealthRatio < 0.95f) {
                entity.Status.SetHealth(entity.Status.MaxHealth);
            }
            return Select(entity.Selectable);
        }
        ClearSelection();
        return false;
    }

    /// <summary>Clears the current selection and selects the selectable.</summary>
    /// <param name="selectable">Selectable.</param>
    public bool Select(EntitySelectable selectable) {
        // Selecting something that is already selected is refused, so the rest of the selection is
        // kept and false is returned.
        if(CanAddToSelection(selectable)) {
            ClearSelectionInternal();
            if(AddSelectionInternal(selectable)) {
                AnnounceSelectionsChanged();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With a valid entity that is already selected, the entity moves to the front and
    /// AutoMultiSelector.Next(this) proposes more items to add. With an invalid entity that is the
    /// only selection, the movable building under its footprint is lifted out so the entity can
    /// take that spot. Returns true only when completions were added.
    /// </summary>
    public bool Reselect (TileEntity entity) {
        if (entity == null) {
            return false;
        }
        if (entity.Selectable.IsValid()) {
            if(Selections.Contains(entity.Selectable)) {
                Selections.Remove(entity.Selectable);
                Selections.Insert(0, entity.Selectable);

                List<EntitySelectable> completions = AutoMultiSelector.Next(this);
                if (completions.Count > 0) {
                    // Sets the field directly, not the property, so adding completions raises no
                    // MultiselectModeChanged event and records no analytics.
                    multiSelectMode = true;
                    foreach(EntitySelectable completion in completions) {
                        AddSelectionInternal(completion);
                    }
                    multiSelectMode = false;
                    AnnounceSelectionsChanged();
                    return true;
                }
            }
        }
        else {
            
            // The remaining path applies only when the invalid entity is the lone selection.
            if (Selections.Count == 1 && Selections[0] == entity.Selectable) {
                TilePosition tp = entity.Position.Tile;
                var liftables = new List<TileEntity>();
                // Gathers the placed buildings covered by the entity's footprint. One immovable
                // building empties the list and ends the scan, so nothing gets lifted.
                Tiles.ForEachTileContainerInArea(tp.x, tp.y, tp.x + entity.Position.TileWidth - 1, tp.y + entity.Position.TileHeight - 1,
                    (TileContainer container) => {
                        if (container.HasPlacedBuilding) {
                            TileEntity placed = container.GetContainedBuilding();
                            if (placed.Selectable.Movable) {
                                if (!liftables.Contains(placed)) {
                                    liftables.Add(placed);
                                }
                            } else {
                                liftables.Clear();
                                return false;
                            }
                        }
                        return true;
                    }
                );
                // Exactly one building must be under the footprint. With two or more, it is not
                // clear which one to lift.
                if (liftables.Count == 1) {
                    // SetSelections adds the lifted building. Because the counts then differ, it
                    // also drops the invalid entity from the selection.
                    SetSelections(liftables);
                    Selections.ForEach(
                        selection => {
                            AddToMovingList(selection);
                            selection.StartMoving();
                            // The lifted building gives up its tiles and goes onto the invalid
                            // list, so it has to be placed again before commit.
                            selection.Position.GiveUpTiles();
                            AddToInvalidList(selection);
                        });
                    // The entity that was in the way now has free tiles, so it leaves the invalid
                    // list and is settled where it stands.
                    InvalidItems.Remove(entity.Selectable);
                    entity.Selectable.FinishMoving();
                    AnnounceSelectionsChanged();

                }
            }
        }
        return false;
    }

    /// <summary>Adds an entity's selectable to an existing selection.</summary>
    /// <param name="selectable">Selectable.</param>
    public bool AddSelection(TileEntity entity) {
        // Null entities return false without touching the selection.
        return entity != null && AddSelection(entity.Selectable);
    }

    /// <summary>Adds a selectable to an existing selection.</summary>
    /// <param name="selectable">Selectable.</param>
    public bool AddSelection(EntitySelectable selectable) {
        if(AddSelectionInternal(selectable)) {
            AnnounceSelectionsChanged();
            return true;
        }
        return false;
    }

    /// <summary>Sets the current selection.</summary>
    /// <param name="selections">Selections.</param>
    public void SetSelections(List<TileEntity> newSelections) {
        // Adds first, then drops stale entries. When the counts match after the adds, every
        // existing entry is taken to be in the new list, and the removal pass is skipped.
        foreach(TileEntity entity in newSelections) {
            AddSelectionInternal(entity.Selectable);
        }

        // Remove any existing selections not included in newselections
        if (newSelections.Count != Selections.Count) {
            var selectionsToRemove = new List<EntitySelectable>(Selections);
            foreach (var selection in selectionsToRemove) {
                if (!newSelections.Contains(selection.Entity)) {
                    RemoveSelectionInternal(selection);
                }
            }
        }

        // Always announces, even when nothing changed.
        AnnounceSelectionsChanged();
    }

    /// <summary>Removes an entity from the selection.</summary>
    /// <param name="entity">Entity.</param>
    public void RemoveSelection(TileEntity entity) {
        if(entity != null) {
            RemoveSelection(entity.Selectable);
        }
    }

    /// <summary>Removes a selectable from the selection.</summary>
    /// <param name="selectable">Selectable.</param>
    public void RemoveSelection(EntitySelectable selectable) {
        // The event fires only if the selectable really was selected.
        if(selectable != null && RemoveSelectionInternal(selectable)) {
            AnnounceSelectionsChanged();
        }
    }

    /// <summary>Removes all entities from the selection.</summary>
    public void ClearSelection() {
        // An empty selection raises no event.
        if(Selections.Count > 0) {
            ClearSelectionInternal();
            AnnounceSelectionsChanged();
        }
    }



    #region Internal selection.

    /// <summary>
    /// Keeps the Selected flag on each selectable in step with list membership; all add paths go
    /// through here.
    /// </summary>
    private bool AddSelectionInternal(EntitySelectable selectable) {
        if(CanAddToSelection(selectable)) {
            Selections.Add(selectable);
            selectable.Selected = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Contains guards the flag change, so a selectable that is not in the list keeps its flag and
    /// false is returned.
    /// </summary>
    private bool RemoveSelectionInternal(EntitySelectable selectable) {
        if(Selections.Contains(selectable)) {
            Selections.Remove(selectable);
            selectable.Selected = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears flags before emptying the list and raises no event; callers announce once they are
    /// done.
    /// </summary>
    private void ClearSelectionInternal() {
        foreach(EntitySelectable selectable in Selections) {
            selectable.Selected = false;
        }
        Selections.Clear();
    }

    private void AnnounceSelectionsChanged() {
        if(SelectionsChanged != null) {
            SelectionsChanged();
        }
    }

    #endregion


    #region MultiSelect

    /// <summary>
    /// Backing flag; Reselect writes it directly to skip the property's side effects.
    /// </summary>
    private bool multiSelectMode;
    public bool MultiSelectMode {
        get {
            return multiSelectMode;
        }
        set {
            // Multi-select is forced off while a placeholder is being placed.
            if(PlacingEntity != null) {
                value = false;
            }

            if(multiSelectMode != value) {
                multiSelectMode = value;
                if(MultiselectModeChanged != null) {
                    MultiselectModeChanged(value);
                }
            }

            // Analytics is recorded on every set that leaves the mode on, even when it was already
            // on.
            if(multiSelectMode) {
                Analytics.TrackEvent("edit.multistart", new Dictionary<string, string>());
            }
        }
    }

    public bool CanRotate() {
        // At least three selected items are needed for a rotation.
        return Selections.Count >= 3;
    }

    public void RotateLeft() {
        Rotate(true);
    }

    public void RotateRight() {
        Rotate();
    }

    /// <summary>
    /// Rotates the whole selection a quarter turn around the rounded center of its tile bounds by
    /// running a short move. StopMoving settles any drag still in progress, then StartMoving,
    /// UpdateMoving per item, and StopMoving again validate and place the result.
    /// </summary>
    private void Rotate(bool isLeft = false) {
        if(!CanRotate()) {
            return;
        }

        StopMoving();
        Vector3 minCenter = Selections[0].CenterPosition;
        // The bounds start as a 1x1 rect at the first item's center and grow to cover each item's
        // top-left through top-left plus its tile size.
        Rect bounds = new UnityEngine.Rect(minCenter.x, minCenter.y, 1, 1);
        foreach(EntitySelectable item in Selections) {
            Vector3 topLeft = item.Position.TopLeft;
            bounds.xMin = Mathf.Min(topLeft.x, bounds.xMin);
            bounds.yMin = Mathf.Min(topLeft.y, bounds.yMin);
            bounds.xMax = Mathf.Max(topLeft.x + item.Position.TileWidth, bounds.xMax);
            bounds.yMax = Mathf.Max(topLeft.y + item.Position.TileHeight, bounds.yMax);
        }
        Vector3 rotationCenter = minCenter;
        rotationCenter.x = Mathf.Round(bounds.center.x);
        rotationCenter.y = Mathf.Round(bounds.center.y);
        rotationCenter.z = 0;
        StartMoving(rotationCenter);
        foreach(EntitySelectable item in Selections) {
            // d is the vector from the item to the center. Right turn: offset = (d.x - d.y, d.y +
            // d.x). Example: an item at (3,0) around (0,0) gives d=(-3,0) and offset (-3,-3), so
            // it lands on (0,-3). Left flips the signs.
            Vector3 deltaToRotationCenter =  rotationCenter - item.CenterPosition;
            float tmpX = deltaToRotationCenter.x;
            deltaToRotationCenter.x = deltaToRotationCenter.x + deltaToRotationCenter.y * (isLeft ? 1 : -1);
            deltaToRotationCenter.y = deltaToRotationCenter.y + tmpX * (isLeft ? -1 : 1);
            item.UpdateMoving(deltaToRotationCenter);
        }
        if(MovingTileChanged != null) {
            MovingTileChanged();
        }

        StopMoving();
    }

    /// <summary>
    /// Returns the shared next level only if more than one item is selected, all are walls, and all
    /// have the same next-level template id. Otherwise null, for example when selected walls are at
    /// mixed levels or one is at its top level.
    /// </summary>
    private BuildingTemplate GetBatchUpgradeTemplate() {
        int selectionCount = Selections.Count;
        if (selectionCount > 1) {
            BuildingTemplate foundNextTemplate = null;
            foreach (var selection in Selections) {
                if (!EntityConfigUtils.IsWall(selection.Template)) {
                    return null;
                }

                var currentTemplate = selection.Template as BuildingTemplate;
                var nextTemplate = EntityConfigUtils.FindNextBuildingLevel(currentTemplate, false);
                if (nextTemplate == null) {
                    return null;
                }

                if (foundNextTemplate == null) {
                    foundNextTemplate = nextTemplate;
                }
                else if (nextTemplate.id != foundNextTemplate.id) {
                    return null;
                }
            }
            return foundNextTemplate;
        }
        return null;
    }

    public bool CanBatchUpgrade() {
        var nextLevel = GetBatchUpgradeTemplate();
        return nextLevel != null;
    }

    public void PerformBatchUpgrade() {
        var nextLevel = GetBatchUpgradeTemplate();
        if (nextLevel != null) {
            // To resolve a race condition when we have enough resources to pay for just one upgrade,
            // the gates will close early after the first of the upgrades is enqueued.
            int batchCount = Selections.Count;
            // batchCount is passed so the requirement check can cover the whole batch. On success,
            // one upgrade command is enqueued per selected building.
            Requirements.Act(nextLevel, result => {
                if (result.Success) {
                    foreach (var selection in Selections) {
                        comms.StartUpgradeBuildingCommand.CreateAndEnqueue(selection.Entity.Building, nextLevel);
                    }
                }
            }, batchCount);
        }
    }

    #endregion

    public void StartEditMode(TileEntity targetEntity = null) {
        // Does nothing while already in edit mode, so originalPositions survives repeated calls.
        if(!EditMode) {
            ShowEditModeInfo = false;
            EditMode = true;
            originalPositions.Clear();
            if(EditModeChanged != null) {
                EditModeChanged(true);
            }

            //notify camera
            if(WorldView.Current.Camera != null) {
                WorldView.Current.Camera.EditModeStarted(targetEntity);
            }
            Analytics.TrackEvent("edit.start", new Dictionary<string, string>());
        }
    }

    public bool CanCommitEditMode() {
        return EditMode && InvalidItems.Count == 0;
    }

    public void CancelEditMode() {
        // Drops any placeholder first so it leaves the bookkeeping before positions are restored.
        CancelPlacement();
        if(EditMode) {
            //give space for moved items
            MovingItems.ForEach((EntitySelectable selectable) => {
                selectable.Position.GiveUpTiles();
            });
            BoughtMoreItems.ForEach((TileEntity e) => {
                e.Position.GiveUpTiles();
            });
            //restore original positions
            foreach(KeyValuePair<TileEntity, Vector3> originalPosition in originalPositions) {
                TileEntity entity = originalPosition.Key;
                // Bought items have no earlier place to go back to, and removed entities are
                // skipped.
                if(BoughtMoreItems.Contains(entity)) continue;
                if(entity.IsRemoved) continue;
                entity.Position.SetCenterPosition(originalPosition.Value);
                entity.Selectable.FinishMoving();
            }
            //try to snap items that were bought in edit mode to their original place
            var moveTos = new List<MoveBuildingTO>();
            foreach (TileEntity entity in BoughtMoreItems) {
                if (entity.IsRemoved) continue;

                EntityPosition position = entity.Position;
                // A negative x or y from FindFreeSpaceToFit means no space was found.
                TilePosition newPlace = TileWorldUtils.FindFreeSpaceToFit(World, position.Tile, new Vector2(
                    position.TileWidth, position.TileHeight));

                if(newPlace.x >= 0 && newPlace.y >= 0) {
                    position.SetTopLeftPosition(newPlace.x, newPlace.y);
                    // A move is reported only for bought items with a recorded center, which
                    // TryBuy writes. Items given through BuildMore without spending are placed,
                    // but no message is sent for them.
                    if (originalPositions.ContainsKey(entity)) {
                        Vector3 oldTopLeft = entity.Position.GetTopLeftFrom(originalPositions[entity]);
                        Vector3 newTopLeft = position.TopLeft;
                        if (oldTopLeft != newTopLeft) {
                            moveTos.Add(new MoveBuildingTO() {
                                id = entity.Uid,
                                newX = newTopLeft.x,
                                newY = newTopLeft.y,
                                previousX = oldTopLeft.x,
                                previousY = oldTopLeft.y
                            });
                        }
                    }
                    position.TakeUpTiles();
                }
                else {
                    Logger.ErrorCh("tileworld", "Unable to find new space for newly bought item {0} {1}x{2}", entity.ToString(), position.TileWidth, position.TileHeight);
                }
            }
            if (moveTos.Count > 0) {
                //we did not actually change the view bookmark of the player, but the way the world works now has changed.
                comms.EditVillageCommand.CreateAndEnqueue(moveTos);
            }
            ResetStates();
            EndedEditMode();
        }
    }

    public void CommitEditMode() {
        // A drag in progress is settled first, so InvalidItems is current before the commit check.
        StopMoving();
        if(EditMode && CanCommitEditMode()) {
            // Movements go first, because TryCommitPlacement calls CancelPlacement, which edits
            // the same lists.
            TryCommitMovements();
            TryCommitPlacement();
            ResetStates();
            EndedEditMode();
        }
    }

    /// <summary>
    /// Builds one move message per moved item whose center differs from its recorded original.
    /// Placeholders are skipped because they are bought, not moved.
    /// </summary>
    private void TryCommitMovements() {
        var moveTos = new List<MoveBuildingTO>();
        foreach(EntitySelectable selectable in MovingItems) {
            TileEntity entity = selectable.Entity;
            // The indexer assumes every entry in MovingItems has an original position, which
            // AddToMovingList provides.
            Vector3 originalPosition = originalPositions[entity];
            if(selectable.Position.Center != originalPosition && !entity.Selectable.Placeholder) {
                Vector3 oldTopLeft = selectable.Position.GetTopLeftFrom(originalPosition);
                Vector3 newTopLeft = selectable.Position.TopLeft;
                Logger.InfoCh("tileworld", "Moved {0} => {1} to {2}", entity, oldTopLeft, newTopLeft);
                moveTos.Add(new MoveBuildingTO() {
                    id = entity.Uid,
                    newX = newTopLeft.x,
                    newY = newTopLeft.y,
                    previousX = oldTopLeft.x,
                    previousY = oldTopLeft.y
                });
            }
        }
        if(moveTos.Count > 0) {
            comms.EditVillageCommand.CreateAndEnqueue(moveTos);
            // Sent positions are now the ones the server knows, so a later cancel keeps them.
            foreach(EntitySelectable selectable in MovingItems) {
                if(BoughtMoreItems.Contains(selectable.Entity)) {
                    originalPositions[selectable.Entity] = selectable.CenterPosition;
                } else {
                    originalPositions.Remove(selectable.Entity);
                }
            }
            // Cleared only when something was sent; if nothing moved, the items stay listed.
            MovingItems.Clear();
        }
    }

    public bool AutoResolveAndCommit() {
        // Placement is not committed here; CommitEditMode does that after the invalid items are
        // resolved.
        bool success = AutoResolve(false);
        if(success) {
            CommitEditMode();
        }
        return success;
    }

    /// <summary>
    /// Moves every invalid item to the nearest free space FindFreeSpaceToFit finds from its current
    /// tile. Items with no space stay in InvalidItems, and true means none remain.
    /// </summary>
    public bool AutoResolve(bool includingCommit = true) {
        StopMoving();
        if (includingCommit) {
            TryCommitPlacement();
        }
        var toRemove = new List<EntitySelectable>();
        foreach(EntitySelectable selectable in InvalidItems) {
            EntityPosition position = selectable.Position;
            TilePosition newPos = TileWorldUtils.FindFreeSpaceToFit(World, position.Tile, new Vector2(position.TileWidth, position.TileHeight));
            if(newPos.x >= 0 && newPos.y >= 0) {
                position.SetTopLeftPosition(newPos.x, newPos.y);
                selectable.FinishMoving();
            } else {
                toRemove.Add(selectable);
                Logger.Warn("Auto world editor resolution failed for: " + selectable);
            }
        }
        // The list is rebuilt rather than changed inside the foreach, which would break the
        // enumeration.
        InvalidItems.Clear();
        InvalidItems.AddRange(toRemove);
        return InvalidItems.Count == 0;
    }

    private void EndedEditMode() {
        // Clears the selection first, so listeners see an empty selection before
        // EditModeChanged(false).
        ClearSelection();
        EditMode = false;
        ShowEditModeInfo = false;
        if(EditModeChanged != null) {
            EditModeChanged(false);
        }
        //notify
        if(WorldView.Current.Camera != null) {
            WorldView.Current.Camera.EditModeEnded();
        }
    }

    /// <summary>
    /// Counts moved items that are not back at their recorded center; returns 0 outside edit mode.
    /// </summary>
    public int GetNumberOfChanges() {
        int changes = 0;
        if(EditMode) {
            foreach(EntitySelectable selectable in MovingItems) {
                if(selectable.Position.Center != originalPositions[selectable.Entity]) {
                    changes++;
                }
            }
        }
        return changes;
    }

    private void ResetStates() {
        MovingItems.Clear();
        originalPositions.Clear();
        InvalidItems.Clear();
        BoughtMoreItems.Clear();
    }

    /// <summary>
    /// A second call during a drag is ignored, so the start point and original positions stay
    /// fixed.
    /// </summary>
    public void StartMoving(Vector3 groundPosition) {
        if(Moving) {
            return;
        }
        // Remove from selection anything we can't move 
        for (int i = Selections.Count - 1; i >= 0; i--) {
            if (!Selections[i].Movable) {
                RemoveSelection(Selections[i]);
            }
        }
        Moving = true;
        lastMoveDelta = Vector3.zero;
        startedMovingPosition = groundPosition;
        Selections.ForEach(selection => {
            AddToMovingList(selection);
            selection.StartMoving();
        });
        if(MovingChanged != null) {
            // MovingChanged passes false at the start of a drag and true when it ends.
            MovingChanged(false);
        }
    }

    private void AddToMovingList(EntitySelectable selectable) {
        if(!MovingItems.Contains(selectable)) {
            MovingItems.Add(selectable);
            // An original is recorded only the first time an item joins the list, so later drags
            // in the same session measure from the first pickup.
            originalPositions[selectable.Entity] = selectable.CenterPosition;
        }
    }

    private void AddToInvalidList(EntitySelectable selectable) {
        if(!InvalidItems.Contains(selectable)) {
            InvalidItems.Add(selectable);
        }
    }
    /// <summary>
    /// Last rounded offset sent, so MovingTileChanged fires only when the snapped offset changes.
    /// </summary>
    private Vector3 lastMoveDelta;
    public void UpdateMoving(Vector3 groundPosition) {
        if(!Moving) {
            return;
        }
        // The offset is taken from the drag start, not from the previous update, and snapped with
        // TileWorldUtils.Round. Small pointer motion that rounds to the same offset raises no
        // event.
        Vector3 delta = TileWorldUtils.Round((groundPosition - startedMovingPosition));
        Selections.ForEach(selection => {
            selection.UpdateMoving(delta);
        });
        if(delta != lastMoveDelta) {
            lastMoveDelta = delta;
            if(MovingTileChanged != null) {
                MovingTileChanged();
            }
        }
    }

    public bool IsMovingValid() {
        // An empty selection counts as valid.
        return Selections.TrueForAll(selectable => selectable.IsValid());
    }

    public void StopMoving() {
        if(!Moving) return;
        // A lone item dropped on a matching building swaps places with it instead of being judged
        // on its own.
        TileEntity swappable = GetSpotSwappableEntity();
        if(swappable != null) {
            EntitySelectable selectable = Selections[0];
            InvalidItems.Remove(selectable);
            // The other building is recorded before it moves, so its original center is its
            // pre-swap spot.
            AddToMovingList(swappable.Selectable);
            swappable.Position.SetCenterPosition(selectable.PositionBeforeMove);
            selectable.FinishMoving();
            if(MovingTileChanged != null) {
                MovingTileChanged();
            }
        } else {
            Selections.ForEach(selection => {
                // Each valid drop retries the items still invalid, since tiles may have just been
                // freed.
                if(selection.IsValid()) {
                    InvalidItems.Remove(selection);
                    selection.FinishMoving();
                    TryPlaceInvalids();
                } else {
                    AddToInvalidList(selection);
                }
            });
        }
        Moving = false;
        if(MovingChanged != null) {
            MovingChanged(true);
        }
    }

    /// <summary>
    /// Returns the building under the dragged item's new top-left tile if it may trade places. It
    /// must be a different entity with the same center x and y and the same owner. It must be
    /// movable, wider than one tile, and the same size, and the dragged footprint must fit at its
    /// top-left as computed from the dragged item's pre-move center.
    /// </summary>
    public TileEntity GetSpotSwappableEntity() {
        if(Moving && Selections.Count == 1) {
            EntitySelectable selectable = Selections[0];
            TileEntity entity = selectable.Entity;
            EntityPosition selectablePosition = selectable.Position;
            Vector3 newTopLeft = selectable.Position.TopLeft;
            TileContainer endTile = this.Tiles.Get((int)newTopLeft.x, (int)newTopLeft.y);
            if(endTile != null && endTile.HasPlacedBuilding) {
                TileEntity atEnd = endTile.GetContainedBuilding();
                Vector3 atEndPrevTopLeft = atEnd.Position.GetTopLeftFrom(selectable.PositionBeforeMove);
                if(atEnd != entity && atEnd.CenterPosition.x == entity.CenterPosition.x &&
                   atEnd.CenterPosition.y == entity.CenterPosition.y &&
                   atEnd.Owner == entity.Owner &&
                   atEnd.Selectable.Movable &&
                   atEnd.Position.TileWidth > 1 && atEnd.Position.TileWidth == selectablePosition.TileWidth &&
                   atEnd.Position.TileHeight == selectablePosition.TileHeight &&
                   TileWorldUtils.CanPlaceBuildingAt(World, new TilePosition((int)atEndPrevTopLeft.x, (int)atEndPrevTopLeft.y), new Vector2(selectablePosition.TileWidth, selectablePosition.TileHeight))) {
                    return atEnd;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reverts each selected item through CancelMoving. MovingItems, InvalidItems and the
    /// MovingChanged event are left untouched.
    /// </summary>
    public void CancelMoving() {
        if(Moving) {
            Moving = false;
            Selections.ForEach(selection => {
                selection.CancelMoving();
            });
        }
    }

    private void TryPlaceInvalids() {
        // Goes backwards because RemoveAt shifts later entries. Only items still in a moving state
        // are retried.
        for(int i = InvalidItems.Count - 1; i >= 0; i--) {
            EntitySelectable selectable = InvalidItems[i];
            if(selectable.Moving) {
                if(selectable.IsValid()) {
                    InvalidItems.RemoveAt(i);
                    selectable.FinishMoving();
                }
            }
        }
    }

    #region Building more

    public bool CanBuildMore() {
        // Only one valid wall qualifies. The requirement check passes even when cost is the only
        // unmet requirement.
        if(Selections.Count == 1 && EntityConfigUtils.IsWall(Selections[0].Template) && Selections[0].IsValid()) {
            RequirementContext requirementContext = new RequirementContext(Session.Instance.Profile, Selections[0].Template, null);
            Requirements.EvalResult evalResult = Requirements.EvalBuilding(requirementContext);
            return evalResult.Passed || evalResult.IsCostRelatedRequirementOnly();
        }
        return false;
    }

    public void BuildMore(bool giveWithoutSpending = false) {
        // AutoResolve also commits any pending placement before the extra building is added.
        if(AutoResolve()) {
            if(Selections.Count == 1) {
                //HACK: To make sure we resolved everything without potential conflicts.
                TryCommitMovements();
                TryCommitPlacement();

                TileEntity entity = Selections[0].Entity;
                BuildingTemplate buildingTemplate = entity.TemplateAsBuilding;
                if(buildingTemplate == null) return;
                // The extra building is always level 1 of the selected building's upgrade path,
                // whatever level the selected one has.
                buildingTemplate = EntityConfigUtils.FindBuildingByPathAndLevel(buildingTemplate.buildingUpgradePath, 1);
                if(buildingTemplate == null) return;
                if(giveWithoutSpending) {
                    TilePosition newPos = TileWorldUtils.FindPlacementNearEntity(World, buildingTemplate, entity);
                    if(newPos.x >= 0 && newPos.y >= 0) {
                        // The free path adds the building locally with owner 0 and a new id, then
                        // selects it. It is listed as bought but gets no original position.
                        TileEntity newBuilding = World.Factory.Add(buildingTemplate, Owners.GetOwner(0), World.Factory.GenerateId(), newPos.x, newPos.y);
                        Select(newBuilding);
                        BoughtMoreItems.Add(newBuilding);
                    }
                }
                else {
                    // Resolves and commits again before asking for space, so the buy is placed
                    // against the current layout.
                    if(AutoResolve()) {
                        //After resolve, there might be one item that moved or was placed during edit mode, so need to commit.
                        TryCommitMovements();
                        TryCommitPlacement();

                        TilePosition newPos = TileWorldUtils.FindPlacementNearEntity(World, buildingTemplate, entity);
                        if(newPos.x >= 0 && newPos.y >= 0) {
                            TryBuy(buildingTemplate, newPos);
                        } else {
                            Logger.ErrorCh("tileworld", "Unable to find space for {0} {1}x{2}", buildingTemplate.id, buildingTemplate.width, buildingTemplate.height);
                        }
                    } else {
                        Logger.ErrorCh("tileworld", "Unable to autoresolve in order to place {0} {1}x{2}", buildingTemplate.id, buildingTemplate.width, buildingTemplate.height);
                    }
                }
            }
        }
    }

    private void TryBuy(BuildingTemplate building, TilePosition position) {
        // The tracking id is set only for the span of Requirements.Act and reset to null when Act
        // returns.
        Session.TransactionTrackingId = Session.Instance.Profile.Clide + "-" + DateTime.UtcNow.ToFileTimeUtc();
        Requirements.Act(building, (RequirementActionResult result) => {
            if(result.Success) {
                comms.StartBuildingCommand command = comms.StartBuildingCommand.CreateAndEnqueue(building, position);
                if(command.CreatedEntity != null) {
                    // The created entity's center is recorded so CancelEditMode can report it if
                    // it has to be moved.
                    BoughtMoreItems.Add(command.CreatedEntity);
                    originalPositions[command.CreatedEntity] = command.CreatedEntity.CenterPosition;
                }
            }
        });
        Session.TransactionTrackingId = null;
    }

    #endregion

    #region Placing

    public void StartPlacement(EntityTemplate template, TilePosition tile) {
        // Only one placeholder exists at a time; any earlier one is removed.
        CancelPlacement();
        EntityOwner owner = World.DefensiveOwner;
        PlacingEntity = World.Factory.Add(template, owner, 0, tile.x, tile.y);
        StartEditMode(PlacingEntity);
        PlacingEntity.Status.ReleaseTargetable();
        // The Placeholder flag keeps TryCommitMovements from sending a move for this entity.
        PlacingEntity.Selectable.Placeholder = true;
        //we consider the building no-longer under construction
        PlacingEntity.Status.AddBusyLocker(PlacingEntity.Status);
        Select(PlacingEntity);
    }

    /// <summary>
    /// If the placeholder is invalid, it is first moved to nearby free space. When it is valid, the
    /// local copy is removed and the building is bought at its tile; otherwise nothing is bought.
    /// The placeholder is then cleared in both cases.
    /// </summary>
    private void TryCommitPlacement() {
        if(PlacingEntity != null) {
            if(!PlacingEntity.Selectable.IsValid()) {
                EntityPosition entityPosition = PlacingEntity.Position;
                TilePosition newPos = TileWorldUtils.FindFreeSpaceToFit(World, entityPosition.Tile, new Vector2(entityPosition.TileWidth, entityPosition.TileHeight));
                if(newPos.x >= 0 && newPos.y >= 0) {
                    PlacingEntity.Position.SetTopLeftPosition(newPos.x, newPos.y);
                }
            }
            if(PlacingEntity.Selectable.IsValid()) {
                PlacingEntity.RemoveImmediately();
                TryBuy(PlacingEntity.TemplateAsBuilding, PlacingEntity.Position.Tile);
                Sound.PostEvent("construction_start", null, false);
            }
            CancelPlacement();
        }
    }

    public void CancelPlacement() {
        // The placeholder's entries are removed from the bookkeeping before the entity itself is
        // removed.
        if(PlacingEntity != null) {
            originalPositions.Remove(PlacingEntity);
            MovingItems.Remove(PlacingEntity.Selectable);
            InvalidItems.Remove(PlacingEntity.Selectable);
            PlacingEntity.Remove();
            PlacingEntity = null;
        }
    }

    #endregion

    private bool _showEditModeInfo = false;

    public void ToggleShowEditModeInfo() {
        ShowEditModeInfo = !ShowEditModeInfo;
    }

    public bool ShowEditModeInfo {
        get { return _showEditModeInfo; }
        set { 
            // The event fires only on a real change.
            if(_showEditModeInfo != value) {
                _showEditModeInfo = value;
                if(ShowEditModeInfoChanged != null) {
                    ShowEditModeInfoChanged(value);
                }
            }
        }
    }

    public void SetTroopSelectHandler(CanvasTroopHud canvasTapHandler) {
        troopSelectHandler = canvasTapHandler;
    }

    public bool IsSelectionBlocked() {
        // Selection counts as blocked while the troop HUD reports a selected troop; with no
        // handler set, it never is.
        if(troopSelectHandler != null && troopSelectHandler.IsTroopSelected()) {
            return true;
        }
        return false;
    }
}
