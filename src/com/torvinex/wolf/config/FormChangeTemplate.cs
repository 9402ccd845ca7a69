/*
 * Describes a switch between a main and an alternate form: four timings, effect ids, one animation
 * id per direction, and extensions, all carried through the keyed stream RakshaItem uses. ReadKey
 * fills the fields from keys 1 to 8 and 100 and skips any other key. Write emits the same keys but
 * leaves out zero floats and empty id strings. Effects and animations are stored only as ids.
 * Properties marked JsonIgnore resolve those ids through GetDb<GameConfig>() when they are first
 * read and keep the result in private cache fields.
 */
using com.torvinex.wolf.config;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class FormChangeTemplate : RakshaItem
    {
        [System.ComponentModel.DefaultValue("")]
        public string id = string.Empty;
        [System.ComponentModel.DefaultValue(0f)]
        public float ChangeToAltTime = 0;
        [System.ComponentModel.DefaultValue(0f)]
        public float ChangeToMainTime = 0;
        [System.ComponentModel.DefaultValue(0f)]
        public float ChangeToAltPauseTime = 0;
        [System.ComponentModel.DefaultValue(0f)]
        public float ChangeToMainPauseTime = 0;
        public string[] effects_id = new string[] { };
        /// <summary>
        /// Cache for effects, which stays null until the property is first read.
        /// </summary>
        EffectTemplate[] _effects = null;
        [System.ComponentModel.DefaultValue("")]
        public string ChangeToMainAnimation_id = string.Empty;
        /// <summary>
        /// Cache for ChangeToMainAnimation, looked up again whenever _IsPropertyDirty returns true
        /// for it and ChangeToMainAnimation_id.
        /// </summary>
        TroopAnimationTemplate _ChangeToMainAnimation = null;
        [System.ComponentModel.DefaultValue("")]
        public string ChangeToAltAnimation_id = string.Empty;
        TroopAnimationTemplate _ChangeToAltAnimation = null;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] { };

        public FormChangeTemplate() { }
        public FormChangeTemplate(RakshaRoot root) : base(root) { }

        /// <summary>
        /// JsonIgnore keeps JsonFx from serializing these looked-up objects, while the public id
        /// strings they are built from stay as fields.
        /// </summary>
        [JsonIgnore]
        public EffectTemplate[] effects { get { if (_effects == null) _effects = GetDb<GameConfig>().GetEffectsList(effects_id); return _effects; } }
        /// <summary>
        /// effects keeps its first non-null lookup even if effects_id is reassigned later. These
        /// two properties are different: they look up again whenever _IsPropertyDirty flags the
        /// cache against the current id.
        /// </summary>
        [JsonIgnore]
        public TroopAnimationTemplate ChangeToMainAnimation { get { if (_IsPropertyDirty(_ChangeToMainAnimation, ChangeToMainAnimation_id)) _ChangeToMainAnimation = GetDb<GameConfig>().GetTroopAnimationById(ChangeToMainAnimation_id); return _ChangeToMainAnimation; } }
        [JsonIgnore]
        public TroopAnimationTemplate ChangeToAltAnimation { get { if (_IsPropertyDirty(_ChangeToAltAnimation, ChangeToAltAnimation_id)) _ChangeToAltAnimation = GetDb<GameConfig>().GetTroopAnimationById(ChangeToAltAnimation_id); return _ChangeToAltAnimation; } }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    ChangeToAltTime = _input.ReadFloat();
                    break;
                case 3:
                    ChangeToMainTime = _input.ReadFloat();
                    break;
                case 4:
                    ChangeToAltPauseTime = _input.ReadFloat();
                    break;
                case 5:
                    ChangeToMainPauseTime = _input.ReadFloat();
                    break;
                case 6:
                    effects_id = _input.ReadStrings();
                    break;
                case 7:
                    ChangeToMainAnimation_id = _input.ReadString();
                    break;
                case 8:
                    ChangeToAltAnimation_id = _input.ReadString();
                    break;
                // Extensions use key 100 here, while FontConfig uses 200 for the same kind of
                // array.
                case 100:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id))
            {
                _output.Write(1, id);
            }
            // Each timing is written only when it is nonzero, and an unwritten timing reads back
            // as its initial 0.
            if (ChangeToAltTime != 0)
            {
                _output.Write(2, ChangeToAltTime);
            }
            if (ChangeToMainTime != 0)
            {
                _output.Write(3, ChangeToMainTime);
            }
            if (ChangeToAltPauseTime != 0)
            {
                _output.Write(4, ChangeToAltPauseTime);
            }
            if (ChangeToMainPauseTime != 0)
            {
                _output.Write(5, ChangeToMainPauseTime);
            }
            // Unlike the id strings around it, effects_id is written with no emptiness check.
            _output.Write(6, effects_id);
            if (!string.IsNullOrEmpty(ChangeToMainAnimation_id))
            {
                _output.Write(7, ChangeToMainAnimation_id);
            }
            if (!string.IsNullOrEmpty(ChangeToAltAnimation_id))
            {
                _output.Write(8, ChangeToAltAnimation_id);
            }
            // extensions is left out only when it is null, so an empty array is still passed to
            // the writer.
            if (extensions != null)
            {
                _output.Write(100, extensions);
            }
        }
    }
}
