// Stands in for the maker's serialization library "raksha": writes the protocol buffers wire
// format. Every value goes under its key; an array writes its key once per element, in order;
// a nested item is a length-delimited block.
using System.IO;
using System.Text;

namespace raksha
{
    public class ProtoOutput
    {
        const int Varint = 0, Fixed64 = 1, LengthDelimited = 2, Fixed32 = 5;

        readonly MemoryStream stream;

        ProtoOutput(int capacity)
        {
            stream = new MemoryStream(capacity);
        }

        public static byte[] ToBytes(ProtoItem item)
        {
            return ToBytes(item, 0);
        }

        internal static byte[] ToBytes(ProtoItem item, int capacity)
        {
            var output = new ProtoOutput(capacity);
            item.Write(output);
            return output.stream.ToArray();
        }

        void Header(uint key, int wireType)
        {
            Varint64(((ulong)key << 3) | (uint)wireType);
        }

        void Varint64(ulong value)
        {
            while (value >= 0x80)
            {
                stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            stream.WriteByte((byte)value);
        }

        void Block(byte[] bytes)
        {
            Varint64((ulong)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Write(uint key, string value)
        {
            Header(key, LengthDelimited);
            Block(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        public void Write(uint key, bool value)
        {
            Header(key, Varint);
            Varint64(value ? 1UL : 0UL);
        }

        public void Write(uint key, uint value)
        {
            Header(key, Varint);
            Varint64(value);
        }

        /// <summary>A plain int: negative values take ten bytes, as in protocol buffers' int32.</summary>
        public void Write(uint key, int value)
        {
            Header(key, Varint);
            Varint64((ulong)(long)value);
        }

        public void Write(uint key, long value)
        {
            Header(key, Varint);
            Varint64((ulong)value);
        }

        public void Write(uint key, ulong value)
        {
            Header(key, Varint);
            Varint64(value);
        }

        public void Write(uint key, float value)
        {
            Header(key, Fixed32);
            var bytes = System.BitConverter.GetBytes(value);
            if (!System.BitConverter.IsLittleEndian)
            {
                System.Array.Reverse(bytes);
            }
            stream.Write(bytes, 0, 4);
        }

        /// <summary>Zig-zag: small negative numbers stay short.</summary>
        public void WriteZ(uint key, int value)
        {
            Header(key, Varint);
            Varint64((uint)((value << 1) ^ (value >> 31)));
        }

        public void WriteZ(uint key, long value)
        {
            Header(key, Varint);
            Varint64((ulong)((value << 1) ^ (value >> 63)));
        }

        public void Write(uint key, ProtoItem value)
        {
            Header(key, LengthDelimited);
            Block(ToBytes(value));
        }

        public void Write(uint key, ProtoItem[] values)
        {
            if (values == null) return;
            foreach (var value in values)
            {
                if (value != null) Write(key, value);
            }
        }

        public void Write(uint key, string[] values)
        {
            if (values == null) return;
            foreach (var value in values) Write(key, value);
        }

        public void Write(uint key, float[] values)
        {
            if (values == null) return;
            foreach (var value in values) Write(key, value);
        }

        public void Write(uint key, uint[] values)
        {
            if (values == null) return;
            foreach (var value in values) Write(key, value);
        }

        public void WriteZ(uint key, int[] values)
        {
            if (values == null) return;
            foreach (var value in values) WriteZ(key, value);
        }
    }
}
