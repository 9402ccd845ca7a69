/*
 * Records an animation name and the names it may transition to, read from keys 1 and 2 and written
 * back under the same keys.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AnimationTransition : RakshaItem {
        
        [DefaultValue("")]
        public string animationName = string.Empty;
        public string[] validTransitions = new string[]{};
        
        public AnimationTransition() {}
        
        public AnimationTransition(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    animationName = _input.ReadString();
                    break;
                
                case 2:
                    // The transition names arrive as one string array under key 2.
                    validTransitions = _input.ReadStrings();
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // An empty name is left out, while validTransitions goes to Write without a check.
            if (!string.IsNullOrEmpty(animationName)) { _output.Write(1, animationName); }
            _output.Write(2, validTransitions);
        }
    }
}
