/*
 * Base type for timeline steps: a step id and three Int64 timings, with two subclasses whose own
 * fields travel as a nested message under key 10 (bundle step) or key 11 (wait step).
 * ReadAndCreate scans ahead in the stream to choose which class to build, rewinds, then reads the
 * whole record into that instance, so both the base and the subclass ReadKey see every field.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseTimelineStep : RakshaItem, DerivedRakshaItem
    {
        [DefaultValue("")]
        public String id = string.Empty;
        /// <summary>
        /// The three timings are kept as raw Int64 values, each written with WriteZ only when
        /// non-zero and read back with ReadLongZ.
        /// </summary>
        [DefaultValue(0L)]
        public Int64 countdownBefore;
        [DefaultValue(0L)]
        public Int64 duration;
        [DefaultValue(0L)]
        public Int64 cooldownAfter;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
        public InAppPurchaseTimelineStep() : base() {
        }
        public InAppPurchaseTimelineStep(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                countdownBefore = _input.ReadLongZ();
                break;
            case 3:
                duration = _input.ReadLongZ();
                break;
            case 4:
                cooldownAfter = _input.ReadLongZ();
                break;
            // When a plain step meets key 10 or 11, it reads the nested message into this same
            // object, so the inner keys are dispatched through ReadKey again.
            case 10:
                _input.ReadObject(this);
                break;
            case 11:
                _input.ReadObject(this);
                break;
            case 100:
                extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public static InAppPurchaseTimelineStep ReadAndCreate(ProtoInput _input)
        {
            // Marks the current stream position so the scan below can be undone before the real
            // read.
            ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
            InAppPurchaseTimelineStep _result = null;
            // Reads field headers until it finds key 10 or 11, skipping every other field; a tag
            // of 0 stops the scan. For a record with fields 1, 2 and 11, fields 1 and 2 are
            // skipped and a wait step is created.
            while (_result == null) {
                int _tag = _input.ReadFieldHeader();
                if (_tag == 0) {
                    break;
                }
                switch (_tag)
                {
                case 10:
                    _result = new InAppPurchaseTimelineStepBundle();
                    break;
                case 11:
                    _result = new InAppPurchaseTimelineStepWait();
                    break;
                default:
                    _input.Skip();
                    break;
                }
            }
            // With neither key present, the record is built as a plain InAppPurchaseTimelineStep.
            if (_result == null) {
                _result = new InAppPurchaseTimelineStep();
            }
            // Rewinds so ReadObject sees the record from its first field, including the fields the
            // scan skipped.
            _input.RestoreCheckpoint(_checkpoint);
            _input.ReadObject(_result);
            return _result;
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(id)) {
                _output.Write(1, id);
            }
            if (countdownBefore != 0L) {
                _output.WriteZ(2, countdownBefore);
            }
            if (duration != 0L) {
                _output.WriteZ(3, duration);
            }
            if (cooldownAfter != 0L) {
                _output.WriteZ(4, cooldownAfter);
            }
            if (extensions != null) {
                _output.Write(100, (ProtoItem[])extensions);
            }
        }
    }
}
