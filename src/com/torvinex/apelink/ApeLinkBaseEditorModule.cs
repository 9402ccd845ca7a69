/*
 * Registers four cheat commands with the ApeLink host, and gives each one a view. The commands
 * take no input and return no output. They act on the primary TileWorld: they add mana in battle,
 * win the battle, and upgrade or downgrade buildings selected in the world editor. Each command
 * checks for a missing world, state or editor and does nothing when one is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.apelink {
    public class ApeLinkBaseEditorModule : IApeLinkModule {

        /// <summary>
        /// The host supplies the callback, and each command is registered once, in this order.
        /// </summary>
        public void Load(Action<IApeLinkCommand> registerCommand) {
            registerCommand(new CheatUpgradeCommand());
            registerCommand(new CheatDowngradeCommand());
            registerCommand(new CheatAddManaCommand());
            registerCommand(new CheatWinCommand());
        }

        /// <summary>
        /// Returns null when there is no primary world, so callers must check the result before
        /// using it.
        /// </summary>
        public static WorldEditor GetWorldEditor() {
            return TileWorld.Primary == null ? null : TileWorld.Primary.Editor;
        }

        /// <summary>
        /// Each id matches the GetID string of one of the commands above, and all four share the
        /// same view script.
        /// </summary>
        public IEnumerable<ApeLinkViewDescriptor> GetViews() {
            return new[] { 
                new ApeLinkViewDescriptor() {id = "Battle/AddMana", data = "views/NoSidePanel.js"},
                new ApeLinkViewDescriptor() {id = "Battle/Win", data = "views/NoSidePanel.js"},
                new ApeLinkViewDescriptor() {id = "Base/Upgrade", data = "views/NoSidePanel.js"}, 
                new ApeLinkViewDescriptor() {id = "Base/Downgrade", data = "views/NoSidePanel.js"}};
        }

    }

    public class CheatAddManaCommand : ApeLinkCommandNoInputOutput {

        public override string GetID() {
            return "Battle/AddMana";
        }

        protected override void Execute() {
            if (TileWorld.Primary != null) {
                WorldAttackerState attackerState = TileWorld.Primary.AttackerState;
                if (attackerState != null) {
                    // Adds a fixed 5 mana each time it runs, passing null as the second argument.
                    attackerState.AddMana(5, null);
                }
            }
        }
    }

    public class CheatWinCommand : ApeLinkCommandNoInputOutput {

        public override string GetID() {
            return "Battle/Win";
        }

        protected override void Execute() {
            // Runs only while a battle director exists, so outside a battle it does nothing.
            if (TileWorld.Primary != null && TileWorld.Primary.BattleDirector != null) {
                TileWorld world = TileWorld.Primary;
                TileEntity castle = world.Entities.FindCastle();
                if (castle != null) {
                    // When a castle is found, its health is set to zero; the retreat branch is
                    // used only when there is no castle.
                    castle.Status.SetHealth(0);
                } else {
                    world.BattleDirector.Retreat();
                }
            }
        }
    }


    public class CheatUpgradeCommand : ApeLinkCommandNoInputOutput {
        public override string GetID() {
            return "Base/Upgrade";
        }

        protected override void Execute() {
            WorldEditor editor = ApeLinkBaseEditorModule.GetWorldEditor();
            if (editor != null) {
                // Acts on every current selection, and selections without a building are skipped.
                editor.Selections.ForEach(item => {
                    if (item.Building != null)
                        item.Building.DebugUpgrade(); });
            }
        }
    }

    public class CheatDowngradeCommand : ApeLinkCommandNoInputOutput {
        public override string GetID() {
            return "Base/Downgrade";
        }

        protected override void Execute() {
            WorldEditor editor = ApeLinkBaseEditorModule.GetWorldEditor();
            if (editor != null) {
                // Mirrors the upgrade command but calls DebugDowngrade on each selected building.
                editor.Selections.ForEach(item => {
                    if (item.Building != null)
                        item.Building.DebugDowngrade(); });
            }
        }
    }

}
