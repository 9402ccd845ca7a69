/*
 * Groups the animations one troop uses, each held as the id of a TroopAnimationTemplate. Each
 * group carries eleven such ids plus a form-change flag and key/value extensions. Every id has a
 * matching property that resolves it through GameConfig.GetTroopAnimationById and caches the
 * template in a private field. The cache is refreshed whenever _IsPropertyDirty reports that it no
 * longer matches its id. ReadKey and Write map the group's id to key 1, the eleven animation ids
 * to keys 2 to 12 in declaration order, the flag to key 13 and extensions to key 100, and skip any
 * other key.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TroopAnimationGroup : RakshaItem
    {
        /// <summary>
        /// These eleven private caches back the eleven properties below. They are never serialised;
        /// only the matching _id strings are.
        /// </summary>
        private TroopAnimationTemplate _travelCanvas;
        private TroopAnimationTemplate _travelBattle;
        private TroopAnimationTemplate _death;
        private TroopAnimationTemplate _celebrate;
        private TroopAnimationTemplate _changeMainToAlt;
        private TroopAnimationTemplate _changeAltToMain;
        private TroopAnimationTemplate _canvasIdle;
        private TroopAnimationTemplate _work;
        private TroopAnimationTemplate _activate;
        private TroopAnimationTemplate _deactivate;
        private TroopAnimationTemplate _takeOff;
        /// <summary>
        /// Unlike the animation ids, this field has no DefaultValue attribute, and Write emits it
        /// even when it is empty.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue("")]
        public string travelCanvas_id = string.Empty;
        [DefaultValue("")]
        public string travelBattle_id = string.Empty;
        [DefaultValue("")]
        public string death_id = string.Empty;
        [DefaultValue("")]
        public string celebrate_id = string.Empty;
        [DefaultValue("")]
        public string changeMainToAlt_id = string.Empty;
        [DefaultValue("")]
        public string changeAltToMain_id = string.Empty;
        [DefaultValue("")]
        public string canvasIdle_id = string.Empty;
        [DefaultValue("")]
        public string work_id = string.Empty;
        [DefaultValue("")]
        public string activate_id = string.Empty;
        [DefaultValue("")]
        public string deactivate_id = string.Empty;
        [DefaultValue("")]
        public string takeOff_id = string.Empty;
        /// <summary>
        /// Carried on key 13 and written only when true.
        /// </summary>
        [DefaultValue(false)]
        public bool changeFormAnimationLivesOnAlt;
        /// <summary>
        /// Starts as an empty array, so Write emits key 100 unless something sets it to null.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        public TroopAnimationGroup()
        {
        }

        public TroopAnimationGroup(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Resolves travelCanvas_id, carried on key 2, and re-runs the lookup only when
        /// _IsPropertyDirty reports the cache out of step with that id.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate travelCanvas
        {
            get
            {
                if (this._IsPropertyDirty(this._travelCanvas, this.travelCanvas_id))
                {
                    this._travelCanvas = this.GetDb<GameConfig>().GetTroopAnimationById(this.travelCanvas_id);
                }

                return this._travelCanvas;
            }
        }

        /// <summary>
        /// Resolves travelBattle_id, carried on key 3, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate travelBattle
        {
            get
            {
                if (this._IsPropertyDirty(this._travelBattle, this.travelBattle_id))
                {
                    this._travelBattle = this.GetDb<GameConfig>().GetTroopAnimationById(this.travelBattle_id);
                }

                return this._travelBattle;
            }
        }

        /// <summary>
        /// Resolves death_id, carried on key 4, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate death
        {
            get
            {
                if (this._IsPropertyDirty(this._death, this.death_id))
                {
                    this._death = this.GetDb<GameConfig>().GetTroopAnimationById(this.death_id);
                }

                return this._death;
            }
        }

        /// <summary>
        /// Resolves celebrate_id, carried on key 5, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate celebrate
        {
            get
            {
                if (this._IsPropertyDirty(this._celebrate, this.celebrate_id))
                {
                    this._celebrate = this.GetDb<GameConfig>().GetTroopAnimationById(this.celebrate_id);
                }

                return this._celebrate;
            }
        }

        /// <summary>
        /// Resolves changeMainToAlt_id, carried on key 6, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate changeMainToAlt
        {
            get
            {
                if (this._IsPropertyDirty(this._changeMainToAlt, this.changeMainToAlt_id))
                {
                    this._changeMainToAlt = this.GetDb<GameConfig>().GetTroopAnimationById(this.changeMainToAlt_id);
                }

                return this._changeMainToAlt;
            }
        }

        /// <summary>
        /// Resolves changeAltToMain_id, carried on key 7, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate changeAltToMain
        {
            get
            {
                if (this._IsPropertyDirty(this._changeAltToMain, this.changeAltToMain_id))
                {
                    this._changeAltToMain = this.GetDb<GameConfig>().GetTroopAnimationById(this.changeAltToMain_id);
                }

                return this._changeAltToMain;
            }
        }

        /// <summary>
        /// Resolves canvasIdle_id, carried on key 8, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate canvasIdle
        {
            get
            {
                if (this._IsPropertyDirty(this._canvasIdle, this.canvasIdle_id))
                {
                    this._canvasIdle = this.GetDb<GameConfig>().GetTroopAnimationById(this.canvasIdle_id);
                }

                return this._canvasIdle;
            }
        }

        /// <summary>
        /// Resolves work_id, carried on key 9, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate work
        {
            get
            {
                if (this._IsPropertyDirty(this._work, this.work_id))
                {
                    this._work = this.GetDb<GameConfig>().GetTroopAnimationById(this.work_id);
                }

                return this._work;
            }
        }

        /// <summary>
        /// Resolves activate_id, carried on key 10, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate activate
        {
            get
            {
                if (this._IsPropertyDirty(this._activate, this.activate_id))
                {
                    this._activate = this.GetDb<GameConfig>().GetTroopAnimationById(this.activate_id);
                }

                return this._activate;
            }
        }

        /// <summary>
        /// Resolves deactivate_id, carried on key 11, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate deactivate
        {
            get
            {
                if (this._IsPropertyDirty(this._deactivate, this.deactivate_id))
                {
                    this._deactivate = this.GetDb<GameConfig>().GetTroopAnimationById(this.deactivate_id);
                }

                return this._deactivate;
            }
        }

        /// <summary>
        /// Resolves takeOff_id, carried on key 12, into a cached template.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate takeOff
        {
            get
            {
                if (this._IsPropertyDirty(this._takeOff, this.takeOff_id))
                {
                    this._takeOff = this.GetDb<GameConfig>().GetTroopAnimationById(this.takeOff_id);
                }

                return this._takeOff;
            }
        }

        /// <summary>
        /// Each key sets exactly one field and returns. A key absent from the stream leaves that
        /// field at its initial value, which is empty, false or an empty array.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        this.id = _input.ReadString();
                        break;
                    }

                case 2:
                    {
                        // Reading a new id here does not clear the matching cache. The property
                        // getter relies on _IsPropertyDirty to notice the change on its next read.
                        this.travelCanvas_id = _input.ReadString();
                        break;
                    }

                case 3:
                    {
                        this.travelBattle_id = _input.ReadString();
                        break;
                    }

                case 4:
                    {
                        this.death_id = _input.ReadString();
                        break;
                    }

                case 5:
                    {
                        this.celebrate_id = _input.ReadString();
                        break;
                    }

                case 6:
                    {
                        this.changeMainToAlt_id = _input.ReadString();
                        break;
                    }

                case 7:
                    {
                        this.changeAltToMain_id = _input.ReadString();
                        break;
                    }

                case 8:
                    {
                        this.canvasIdle_id = _input.ReadString();
                        break;
                    }

                case 9:
                    {
                        this.work_id = _input.ReadString();
                        break;
                    }

                case 10:
                    {
                        this.activate_id = _input.ReadString();
                        break;
                    }

                case 11:
                    {
                        this.deactivate_id = _input.ReadString();
                        break;
                    }

                case 12:
                    {
                        this.takeOff_id = _input.ReadString();
                        break;
                    }

                case 13:
                    {
                        this.changeFormAnimationLivesOnAlt = _input.ReadBool();
                        break;
                    }

                // Extensions sit on key 100, apart from the numbered animation keys, so keys 14 to
                // 99 fall through to Skip.
                case 100:
                    {
                        this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                        break;
                    }
                // Unknown keys are skipped rather than rejected, so a stream with extra keys still
                // loads the keys it knows.
                default:
                    {
                        _input.Skip();
                        break;
                    }
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The group id is written with no emptiness check, so key 1 is present in every
            // written group.
            _output.Write(1U, this.id);
            // Each animation id is written only when it is non-empty. For example, a group with
            // only death_id set writes keys 1, 4 and 100.
            if (!string.IsNullOrEmpty(this.travelCanvas_id))
            {
                _output.Write(2U, this.travelCanvas_id);
            }

            if (!string.IsNullOrEmpty(this.travelBattle_id))
            {
                _output.Write(3U, this.travelBattle_id);
            }

            if (!string.IsNullOrEmpty(this.death_id))
            {
                _output.Write(4U, this.death_id);
            }

            if (!string.IsNullOrEmpty(this.celebrate_id))
            {
                _output.Write(5U, this.celebrate_id);
            }

            if (!string.IsNullOrEmpty(this.changeMainToAlt_id))
            {
                _output.Write(6U, this.changeMainToAlt_id);
            }

            if (!string.IsNullOrEmpty(this.changeAltToMain_id))
            {
                _output.Write(7U, this.changeAltToMain_id);
            }

            if (!string.IsNullOrEmpty(this.canvasIdle_id))
            {
                _output.Write(8U, this.canvasIdle_id);
            }

            if (!string.IsNullOrEmpty(this.work_id))
            {
                _output.Write(9U, this.work_id);
            }

            if (!string.IsNullOrEmpty(this.activate_id))
            {
                _output.Write(10U, this.activate_id);
            }

            if (!string.IsNullOrEmpty(this.deactivate_id))
            {
                _output.Write(11U, this.deactivate_id);
            }

            if (!string.IsNullOrEmpty(this.takeOff_id))
            {
                _output.Write(12U, this.takeOff_id);
            }

            if (this.changeFormAnimationLivesOnAlt != false)
            {
                _output.Write(13U, this.changeFormAnimationLivesOnAlt);
            }

            // extensions is guarded only against null, so an empty array still writes key 100.
            if (this.extensions != null)
            {
                _output.Write(100U, this.extensions);
            }
        }
    }
}
