/*
 * Holds the settings of one air technique on top of the TechniqueTemplate settings, and moves them
 * to and from a proto stream. The six fields declared here are not mixed into the base message.
 * Write emits the base fields first, then wraps this class's fields in one nested object under key
 * 80. ReadKey unpacks that object by routing its inner keys back into itself. The private _rwself
 * flag tells both methods whether they are at the outer level or inside that nested object, so it
 * is raised only for the span of the nested read or write.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TechniqueAir : TechniqueTemplate
    {
        [DefaultValue(0F)]
        public float flightPathRadius;
        [DefaultValue(0F)]
        public float flightHeight;
        [DefaultValue(0)]
        public int numHits;
        [DefaultValue(false)]
        public bool returnToStartPos;
        [DefaultValue(false)]
        public bool noBanking;
        [DefaultValue(false)]
        public bool noFinalTurn;
        /// <summary>
        /// True only while the key-80 object of this instance is being read or written. Outside
        /// that span it is false, so outer keys and outer Write calls take the base path first.
        /// </summary>
        private bool _rwself;

        public TechniqueAir()
        {
        }

        public TechniqueAir(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// With _rwself raised, keys 1 to 6 name this class's fields and any other key is skipped.
        /// These numbers are only ever matched inside the key-80 object, never among the outer
        /// keys.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (this._rwself)
            {
                switch (_key)
                {
                    case 1:
                        {
                            this.flightPathRadius = _input.ReadFloat();
                            break;
                        }

                    case 2:
                        {
                            this.flightHeight = _input.ReadFloat();
                            break;
                        }

                    case 3:
                        {
                            // numHits is read with ReadIntZ and written with WriteZ, and the two
                            // must stay a matched pair.
                            this.numHits = _input.ReadIntZ();
                            break;
                        }

                    case 4:
                        {
                            this.returnToStartPos = _input.ReadBool();
                            break;
                        }

                    case 5:
                        {
                            this.noBanking = _input.ReadBool();
                            break;
                        }

                    case 6:
                        {
                            this.noFinalTurn = _input.ReadBool();
                            break;
                        }
                    default:
                        {
                            _input.Skip();
                            break;
                        }
                }

                return;
            }

            // At the outer level, key 80 opens the nested object. The flag is raised so that
            // ReadObject(this) sends each inner key to the switch above, then lowered so that
            // later outer keys reach the base class again.
            if (_key == 80)
            {
                this._rwself = true;
                _input.ReadObject(this);
                this._rwself = false;
                return;
            }

            // Every other outer key is left to TechniqueTemplate.
            base.ReadKey(_key, _input);
        }

        public override void Write(ProtoOutput _output)
        {
            if (!this._rwself)
            {
                // Base fields go out first. The flag is then raised around Write(80U, this), so
                // any re-entry into this method for the same object takes the else branch and
                // emits only this class's fields.
                base.Write(_output);
                this._rwself = true;
                _output.Write(80U, this);
                this._rwself = false;
            }
            else
            {
                // Each field is written only when it differs from its DefaultValue. An all-default
                // technique therefore yields an empty key-80 object, and a reader keeps the
                // initial zeros and falses.
                if (this.flightPathRadius != 0)
                {
                    _output.Write(1U, this.flightPathRadius);
                }

                if (this.flightHeight != 0)
                {
                    _output.Write(2U, this.flightHeight);
                }

                if (this.numHits != 0)
                {
                    _output.WriteZ(3U, this.numHits);
                }

                if (this.returnToStartPos != false)
                {
                    _output.Write(4U, this.returnToStartPos);
                }

                if (this.noBanking != false)
                {
                    _output.Write(5U, this.noBanking);
                }

                if (this.noFinalTurn != false)
                {
                    _output.Write(6U, this.noFinalTurn);
                }
            }
        }
    }
}
