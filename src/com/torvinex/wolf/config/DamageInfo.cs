/*
 * Holds one damage range for config data: a min and max float, a type string and a percentage
 * flag, read from and written to the raksha proto stream by field key. ReadKey fills fields by key
 * and skips unknown keys. Write emits only fields that differ from their defaults, so a reader
 * that finds a key absent keeps the field initializer.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DamageInfo : RakshaItem
    {
        public DamageInfo()
        {
        }

        public DamageInfo(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue(0.0f)]
        public float min = 0.0f;

        [DefaultValue(0.0f)]
        public float max = 0.0f;

        [DefaultValue(false)]
        public bool percentage = false;

        [DefaultValue("")]
        public string type = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                // Keys do not follow declaration order: 3 is type and 4 is percentage. Write uses
                // the same numbers, and both methods must change together.
                case 1:
                    this.min = _input.ReadFloat();
                    break;
                case 2:
                    this.max = _input.ReadFloat();
                    break;
                case 3:
                    this.type = _input.ReadString();
                    break;
                case 4:
                    this.percentage = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.min != 0.0f)
            {
                _output.Write(1, this.min);
            }

            if (this.max != 0.0f)
            {
                _output.Write(2, this.max);
            }

            if (!String.IsNullOrEmpty(this.type))
            {
                _output.Write(3, this.type);
            }

            if (this.percentage )
            {
                _output.Write(4, this.percentage );
            }
        }
        #region orm

        #endregion
    }
}
