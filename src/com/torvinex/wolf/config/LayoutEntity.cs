/*
 * Places one entity in a layout: its type, config entity id, x/y position, owner, numeric instance
 * id and an optional building state. Each field maps to one of keys 1 to 7 and is omitted on write
 * when it equals its default.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class LayoutEntity : RakshaItem
    {
        /// <summary>
        /// Carried on the wire as a UInt32 and cast back on read; the field has no initializer, so
        /// a missing key 1 leaves the enum's zero value.
        /// </summary>
        [DefaultValue(LayoutEntityType.UnknownEntityType)]
        public LayoutEntityType type;
        [DefaultValue("")]
        public String entityId = string.Empty;
        [DefaultValue(0f)]
        public Single x;
        [DefaultValue(0f)]
        public Single y;
        [DefaultValue(0)]
        public Int32 owner;
        /// <summary>
        /// Unsigned 32-bit id, compared against 0L on write; the value 0 is omitted.
        /// </summary>
        [DefaultValue(0L)]
        public UInt32 id;
        [DefaultValue(null)]
        public BuildingState building;

        public LayoutEntity() : base() {
        }
        public LayoutEntity(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                type = (LayoutEntityType)_input.ReadUint();
                break;
            case 2:
                entityId = _input.ReadString();
                break;
            case 3:
                x = _input.ReadFloat();
                break;
            case 4:
                y = _input.ReadFloat();
                break;
            case 5:
                owner = _input.ReadIntZ();
                break;
            case 6:
                id = _input.ReadUint();
                break;
            case 7:
                building = (BuildingState)_input.ReadObject(typeof(BuildingState));
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (type != LayoutEntityType.UnknownEntityType) {
                _output.Write(1, (UInt32)type);
            }
            if (!String.IsNullOrEmpty(entityId)) {
                _output.Write(2, entityId);
            }
            // Exact float comparison: 0f and -0f are both skipped, and any other value, including
            // NaN, is written.
            if (x != 0f) {
                _output.Write(3, x);
            }
            if (y != 0f) {
                _output.Write(4, y);
            }
            if (owner != 0) {
                _output.WriteZ(5, owner);
            }
            if (id != 0L) {
                _output.Write(6, id);
            }
            if (building != null) {
                _output.Write(7, building);
            }
        }
    }
}
