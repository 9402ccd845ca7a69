/*
 * Holds the settings of a warrior technique on top of TechniqueTemplate and serialises them as a
 * nested object under key 82. The nesting works the same way as in TechniqueAir: the _rwself flag
 * switches ReadKey and Write between the outer base level and this class's own inner keys. The
 * class also keeps a cached UnityAsset for the speed effect, looked up from GameConfig by
 * speedVfx_id when first read or when that id no longer matches the cached asset. speedByDistance
 * is a list of FloatPair entries whose distance side may be read as percentages, depending on the
 * distancesArePercentages flag.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TechniqueWarrior : TechniqueTemplate
    {
        /// <summary>
        /// Starts as an empty array rather than null, so Write emits it even before anything is
        /// read.
        /// </summary>
        public FloatPair[] speedByDistance = new FloatPair[0];
        [DefaultValue(0)]
        public int numHits;
        [DefaultValue(0F)]
        public float finalWait;
        [DefaultValue(0F)]
        public float pierceWallMultiplier;
        [DefaultValue(0F)]
        public float pierceBuildingMultiplier;
        /// <summary>
        /// Cache behind the speedVfx property. It is never serialised; only speedVfx_id is.
        /// </summary>
        private UnityAsset _speedVfx;
        [DefaultValue("")]
        public string speedVfx_id = string.Empty;
        [DefaultValue(0F)]
        public float vfxSpeedThreshold;
        [DefaultValue(false)]
        public bool hideWhenAboveSpeedThreshold;
        [DefaultValue(false)]
        public bool distancesArePercentages;
        /// <summary>
        /// Raised only while the key-82 object of this instance is being read or written.
        /// </summary>
        private bool _rwself;

        public TechniqueWarrior()
        {
        }

        public TechniqueWarrior(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Resolves speedVfx_id through GetUnityAssetById whenever _IsPropertyDirty reports that
        /// the cache must be refreshed, then returns the cache. This means setting a new id takes
        /// effect on the next read without clearing the field by hand.
        /// </summary>
        [JsonIgnore]
        public UnityAsset speedVfx
        {
            get
            {
                if (this._IsPropertyDirty(this._speedVfx, this.speedVfx_id))
                {
                    this._speedVfx = this.GetDb<GameConfig>().GetUnityAssetById(this.speedVfx_id);
                }

                return this._speedVfx;
            }
        }

        /// <summary>
        /// Inner keys are 1, 4 and 8 to 14. Numbers 2, 3, 5, 6 and 7 have no case, so a key-82
        /// object carrying them has those entries skipped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (this._rwself)
            {
                switch (_key)
                {
                    case 1:
                        {
                            this.numHits = _input.ReadIntZ();
                            break;
                        }

                    case 4:
                        {
                            this.finalWait = _input.ReadFloat();
                            break;
                        }

                    case 8:
                        {
                            // Replaces the whole array with whatever ReadObjects returns. Entries
                            // are not merged with the current list.
                            this.speedByDistance = (FloatPair[])_input.ReadObjects(typeof(FloatPair));
                            break;
                        }

                    case 9:
                        {
                            this.pierceWallMultiplier = _input.ReadFloat();
                            break;
                        }

                    case 10:
                        {
                            this.pierceBuildingMultiplier = _input.ReadFloat();
                            break;
                        }

                    case 11:
                        {
                            this.speedVfx_id = _input.ReadString();
                            break;
                        }

                    case 12:
                        {
                            this.vfxSpeedThreshold = _input.ReadFloat();
                            break;
                        }

                    case 13:
                        {
                            this.hideWhenAboveSpeedThreshold = _input.ReadBool();
                            break;
                        }

                    case 14:
                        {
                            this.distancesArePercentages = _input.ReadBool();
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

            // Key 82 at the outer level raises the flag for the duration of ReadObject(this), so
            // each inner key lands in the switch above. Lowering the flag afterwards returns later
            // outer keys to the base class.
            if (_key == 82)
            {
                this._rwself = true;
                _input.ReadObject(this);
                this._rwself = false;
                return;
            }

            base.ReadKey(_key, _input);
        }

        public override void Write(ProtoOutput _output)
        {
            if (!this._rwself)
            {
                // Base fields are written before the nested object. Raising the flag makes the
                // re-entry through Write(82U, this) take the else branch.
                base.Write(_output);
                this._rwself = true;
                _output.Write(82U, this);
                this._rwself = false;
            }
            else
            {
                if (this.numHits != 0)
                {
                    _output.WriteZ(1U, this.numHits);
                }

                if (this.finalWait != 0)
                {
                    _output.Write(4U, this.finalWait);
                }

                // The null check is the only guard here, so an empty array is still written as key
                // 8.
                if (this.speedByDistance != null)
                {
                    _output.Write(8U, this.speedByDistance);
                }

                if (this.pierceWallMultiplier != 0)
                {
                    _output.Write(9U, this.pierceWallMultiplier);
                }

                if (this.pierceBuildingMultiplier != 0)
                {
                    _output.Write(10U, this.pierceBuildingMultiplier);
                }

                // An empty or null id is left out, which on reading leaves the initial
                // string.Empty in place.
                if (!string.IsNullOrEmpty(this.speedVfx_id))
                {
                    _output.Write(11U, this.speedVfx_id);
                }

                if (this.vfxSpeedThreshold != 0)
                {
                    _output.Write(12U, this.vfxSpeedThreshold);
                }

                if (this.hideWhenAboveSpeedThreshold != false)
                {
                    _output.Write(13U, this.hideWhenAboveSpeedThreshold);
                }

                if (this.distancesArePercentages != false)
                {
                    _output.Write(14U, this.distancesArePercentages);
                }
            }
        }
    }
}
