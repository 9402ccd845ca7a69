/*
 * Handles SetGameObjectState requests by finding a GameObject by instance ID, as reported in the
 * hierarchy listing's "id" values, and setting its active state. The reply always arrives once,
 * with error set to NotFound when no object matched and left unset otherwise.
 */
using System;
using UnityEngine;

namespace com.torvinex.apelink {
    public class SetGameObjectStateCommand : ApeLinkCommand<SetGameObjectStateCommand.Input, SetGameObjectStateCommand.Output> {

        private const string NOT_FOUND = "NotFound";

        public SetGameObjectStateCommand() {
        }

        public override string GetID() {
            return "SetGameObjectState";
        }

        protected override void Execute(Input input, Action<Output> onResponse) {
            Output output = new Output();

            // Only descendants of the roots GetRoots returns are searched, so objects under hidden
            // roots are not found.
            GameObject go = SceneHierarchyUtils.FindByInstanceID(input.id);
            if(go == null) {
                output.error = NOT_FOUND;
            } else {
                go.SetActive(input.active);
            }

            onResponse(output);
        }

        [System.Serializable]
        public class Input {
            public int id;
            public bool active;
        }


        [System.Serializable]
        public class Output {
            public string error;
        }
    }
}
