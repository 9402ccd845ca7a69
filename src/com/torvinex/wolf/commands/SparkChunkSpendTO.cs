/*
 * Records spark chunks spent on an upgrade path: the path string under key 1 and the chunk count
 * under key 2. Each is omitted from the output when it holds its default.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class SparkChunkSpendTO: ProtoItem
    {
        #region Properties

        [DefaultValue("")]
        public string upgradePath = string.Empty;

        [DefaultValue(0)]
        public int chunkCountSpent;
        #endregion

        #region Constructors

        public SparkChunkSpendTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    upgradePath = _input.ReadString();
                    break;
                case 2:
                    chunkCountSpent = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Null and empty paths are both treated as unset and are not written.
            if (!string.IsNullOrEmpty(upgradePath))
            {
                _output.Write(1, upgradePath);
            }
            // The int count is widened and compared with 0L. Only 0 is skipped, so negative counts
            // are still written.
            if (chunkCountSpent != 0L)
            {
                _output.Write(2, chunkCountSpent);
            }
        }
    }
}
