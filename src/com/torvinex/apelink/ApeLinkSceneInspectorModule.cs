/*
 * Registers two scene-inspection commands with the ApeLink host and provides a single view for
 * them. It also has the same null-safe lookup of the primary world's editor as the base editor
 * module.
 */
using System;
using System.Collections.Generic;

namespace com.torvinex.apelink {
    public class ApeLinkSceneInspectorModule : IApeLinkModule {

        public void Load(Action<IApeLinkCommand> registerCommand) {
            registerCommand(new GetSceneHierarchyCommand());
            registerCommand(new SetGameObjectStateCommand());
        }

        public static WorldEditor GetWorldEditor() {
            return TileWorld.Primary == null ? null : TileWorld.Primary.Editor;
        }

        public IEnumerable<ApeLinkViewDescriptor> GetViews() {
            return new[] { new ApeLinkViewDescriptor() { id = "SceneInspector", data = "views/sceneInspector.js" }};
        }
    }
}
