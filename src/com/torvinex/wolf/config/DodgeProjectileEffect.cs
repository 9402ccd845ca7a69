/*
 * Config record with a knockback FloatRange and an animation name, under keys 1 and 3. Key 2 and
 * any other keys are skipped on read.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DodgeProjectileEffect : RakshaItem
    {
        public DodgeProjectileEffect()
        {
        }

        public DodgeProjectileEffect(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue(null)]
        public FloatRange knockback = null;

        /// <summary>
        /// The default is a non-empty name, so Write compares against it. Only a different
        /// animation is emitted under key 3, and an absent key reads back as this initializer.
        /// </summary>
        [DefaultValue("DodgeBackflip")]
        public string animation = "DodgeBackflip";

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.knockback = (FloatRange) _input.ReadObject(typeof(FloatRange));
                    break;
                case 3:
                    this.animation = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A null knockback writes nothing and stays null after reading.
            if (this.knockback != null)
            {
                _output.Write(1, this.knockback);
            }

            if (this.animation != "DodgeBackflip")
            {
                _output.Write(3, this.animation);
            }
        }
        #region orm

        #endregion
    }
}
