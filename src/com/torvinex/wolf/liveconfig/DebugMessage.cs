using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
    /// <summary>
    /// A message pushed to players from the live config while the server time lies between
    /// startTime and endTime (unix milliseconds). translatedMessage is the language key and message
    /// its fallback text.
    /// </summary>
    public class DebugMessage : RakshaItem
    {
        [DefaultValue(0)]
        public ulong startTime;

        [DefaultValue(0)]
        public ulong endTime;

        [DefaultValue("")]
        public string message = string.Empty;

        [DefaultValue("")]
        public string translatedMessage = string.Empty;

        public DebugMessage()
        {
        }

        public DebugMessage(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key) {
                case 1: startTime = _input.ReadUlong(); break;
                case 2: endTime = _input.ReadUlong(); break;
                case 3: message = _input.ReadString(); break;
                case 4: translatedMessage = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (startTime != 0) _output.Write(1, startTime);
            if (endTime != 0) _output.Write(2, endTime);
            if (!string.IsNullOrEmpty(message)) _output.Write(3, message);
            if (!string.IsNullOrEmpty(translatedMessage)) _output.Write(4, translatedMessage);
        }
    }
}
