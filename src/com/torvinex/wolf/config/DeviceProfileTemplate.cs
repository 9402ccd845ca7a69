/*
 * Config record for a device profile: a model string, a priority, graphics and loading limits, and
 * extension pairs. The limits cover quality level, shadow and blur switches, troop and resolution
 * caps, and slow loads per tick. ReadKey and Write map these to keys 1–8, 10–12, 14 and 100, and
 * unlisted keys are skipped on read. Fields other than id are left out of the output at their
 * default, so a record that omits a key reads back with the field initializer.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DeviceProfileTemplate : RakshaItem
    {
        public DeviceProfileTemplate()
        {
        }

        public DeviceProfileTemplate(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// id has no DefaultValue attribute, and Write emits it under key 1 even when it is empty.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue("")]
        public string models = string.Empty;
        [DefaultValue(0)]
        public int priority = 0;
        [DefaultValue(0)]
        public int graphicsQualityLevel = 0;
        [DefaultValue(false)]
        public bool useUltraLOD = false;
        [DefaultValue(false)]
        public bool useLowQualityAssets = false;
        [DefaultValue(false)]
        public bool disableShadows = false;
        [DefaultValue(false)]
        public bool disableBlur = false;
        [DefaultValue(false)]
        public bool unsupported = false;
        [DefaultValue(0)]
        public int maxCanvasTroops = 0;
        [DefaultValue(0)]
        public int resolutionCap = 0;
        /// <summary>
        /// Unlike the other numbers, this defaults to 1, and Write compares against 1. A value of 1
        /// writes nothing and reads back as 1, while 0 is written under key 14 and reads back as 0.
        /// </summary>
        [DefaultValue(1)]
        public int maxSlowLoadsPerTick = 1;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]
        {
        };

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.models = _input.ReadString();
                    break;
                case 3:
                    // Integer fields use ReadIntZ here and WriteZ in Write. The read and write
                    // calls for a key must use the same variant.
                    this.priority = _input.ReadIntZ();
                    break;
                case 4:
                    this.graphicsQualityLevel = _input.ReadIntZ();
                    break;
                case 5:
                    this.useUltraLOD = _input.ReadBool();
                    break;
                case 6:
                    this.useLowQualityAssets = _input.ReadBool();
                    break;
                case 7:
                    this.disableShadows = _input.ReadBool();
                    break;
                case 8:
                    this.disableBlur = _input.ReadBool();
                    break;
                // Keys 9 and 13 have no case and fall to the default branch, so a stream carrying
                // them still reads.
                case 10:
                    this.unsupported = _input.ReadBool();
                    break;
                case 11:
                    this.maxCanvasTroops = _input.ReadIntZ();
                    break;
                case 12:
                    this.resolutionCap = _input.ReadIntZ();
                    break;
                case 14:
                    this.maxSlowLoadsPerTick = _input.ReadIntZ();
                    break;
                case 100:
                    this.extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            if (!String.IsNullOrEmpty(this.models))
            {
                _output.Write(2, this.models);
            }

            if (this.priority != 0)
            {
                _output.WriteZ(3, this.priority);
            }

            if (this.graphicsQualityLevel != 0)
            {
                _output.WriteZ(4, this.graphicsQualityLevel);
            }

            // Each flag is written only when true. A false flag is absent from the output and
            // reads back as the false initializer.
            if (this.useUltraLOD )
            {
                _output.Write(5, this.useUltraLOD );
            }

            if (this.useLowQualityAssets )
            {
                _output.Write(6, this.useLowQualityAssets );
            }

            if (this.disableShadows )
            {
                _output.Write(7, this.disableShadows );
            }

            if (this.disableBlur )
            {
                _output.Write(8, this.disableBlur );
            }

            if (this.unsupported )
            {
                _output.Write(10, this.unsupported );
            }

            if (this.maxCanvasTroops != 0)
            {
                _output.WriteZ(11, this.maxCanvasTroops);
            }

            // A zero cap is not written and reads back as zero.
            if (this.resolutionCap != 0)
            {
                _output.WriteZ(12, this.resolutionCap);
            }

            if (this.maxSlowLoadsPerTick != 1)
            {
                _output.WriteZ(14, this.maxSlowLoadsPerTick);
            }

            // Extensions are written only when the array is non-null.
            if (this.extensions != null)
            {
                _output.Write(100, (ProtoItem[]) this.extensions);
            }
        }
        #region orm

        #endregion
    }
}
