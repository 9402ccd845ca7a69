// Stands in for the maker's serialization library "raksha": reads the protocol buffers wire
// format that ProtoOutput writes. A key repeated once per element reads back as one array, in
// order; a nested item is a length-delimited block read within its own limit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace raksha
{
    public class ProtoInput
    {
        const int Varint = 0, Fixed64 = 1, LengthDelimited = 2, Fixed32 = 5;

        readonly byte[] data;
        readonly RakshaRoot root;
        int position;
        int limit;
        int key;
        int wireType;

        /// <summary>A saved read position (see StartCheckPoint).</summary>
        public class CheckpointItem
        {
            internal int position, limit, key, wireType;
        }

        ProtoInput(byte[] data, RakshaRoot root)
        {
            this.data = data;
            this.root = root;
            limit = data.Length;
        }

        public static T FromBytes<T>(byte[] bytes, RakshaRoot root) where T : ProtoItem
        {
            return (T)Read(bytes, typeof(T), root);
        }

        public static T FromStream<T>(Stream stream, RakshaRoot root) where T : ProtoItem
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return FromBytes<T>(buffer.ToArray(), root);
        }

        /// <summary>A new item of the given type read from bytes; a RakshaItem gets the root (see ReadFields).</summary>
        internal static ProtoItem Read(byte[] bytes, Type type, RakshaRoot root)
        {
            var item = (ProtoItem)Activator.CreateInstance(type);
            new ProtoInput(bytes, root).ReadFields(item);
            return item;
        }

        void ReadFields(ProtoItem item)
        {
            var rakshaItem = item as RakshaItem;
            if (rakshaItem != null && rakshaItem._root == null)
            {
                rakshaItem._root = root;
            }
            int fieldKey;
            while ((fieldKey = ReadFieldHeader()) != 0)
            {
                item.ReadKeyFrom(fieldKey, this);
            }
        }

        /// <summary>The next key of the current block, or 0 at its end.</summary>
        public int ReadFieldHeader()
        {
            if (position >= limit)
            {
                return 0;
            }
            ulong header = ReadVarint();
            key = (int)(header >> 3);
            wireType = (int)(header & 7);
            return key;
        }

        /// <summary>True (and the header consumed) when the next key repeats the current one.</summary>
        bool NextIsSameKey()
        {
            if (position >= limit)
            {
                return false;
            }
            int saved = position, savedKey = key, savedType = wireType;
            if (ReadFieldHeader() == savedKey)
            {
                return true;
            }
            position = saved;
            key = savedKey;
            wireType = savedType;
            return false;
        }

        T[] ReadRepeated<T>(Func<T> read)
        {
            var values = new List<T>();
            do
            {
                values.Add(read());
            } while (NextIsSameKey());
            return values.ToArray();
        }

        ulong ReadVarint()
        {
            ulong value = 0;
            for (int shift = 0; ; shift += 7)
            {
                if (position >= limit || shift > 63)
                {
                    throw new InvalidDataException("Malformed varint");
                }
                byte b = data[position++];
                value |= (ulong)(b & 0x7f) << shift;
                if (b < 0x80)
                {
                    return value;
                }
            }
        }

        int ReadLength()
        {
            ulong length = ReadVarint();
            if (length > (ulong)(limit - position))
            {
                throw new InvalidDataException("Block runs past its end");
            }
            return (int)length;
        }

        /// <summary>Skips the value of the key just read.</summary>
        public void Skip()
        {
            switch (wireType)
            {
                case Varint: ReadVarint(); break;
                case Fixed64: Advance(8); break;
                case LengthDelimited: Advance(ReadLength()); break;
                case Fixed32: Advance(4); break;
                default: throw new InvalidDataException("Unknown wire type " + wireType);
            }
        }

        void Advance(int count)
        {
            if (count > limit - position)
            {
                throw new InvalidDataException("Value runs past its end");
            }
            position += count;
        }

        public string ReadString()
        {
            int length = ReadLength();
            string value = Encoding.UTF8.GetString(data, position, length);
            position += length;
            return value;
        }

        public bool ReadBool()
        {
            return ReadVarint() != 0;
        }

        public uint ReadUint()
        {
            return (uint)ReadVarint();
        }

        public int ReadInt()
        {
            return (int)ReadVarint();
        }

        public long ReadLong()
        {
            return (long)ReadVarint();
        }

        public ulong ReadUlong()
        {
            return ReadVarint();
        }

        public int ReadIntZ()
        {
            uint value = (uint)ReadVarint();
            return (int)(value >> 1) ^ -(int)(value & 1);
        }

        public long ReadLongZ()
        {
            ulong value = ReadVarint();
            return (long)(value >> 1) ^ -(long)(value & 1);
        }

        public float ReadFloat()
        {
            Advance(4);
            var bytes = new byte[4];
            Array.Copy(data, position - 4, bytes, 0, 4);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToSingle(bytes, 0);
        }

        public string[] ReadStrings()
        {
            return ReadRepeated(ReadString);
        }

        public float[] ReadFloats()
        {
            return ReadRepeated(ReadFloat);
        }

        public uint[] ReadUints()
        {
            return ReadRepeated(ReadUint);
        }

        public int[] ReadIntsZ()
        {
            return ReadRepeated(ReadIntZ);
        }

        /// <summary>Reads the nested block under the current key into item (used for a class's own nested block).</summary>
        public object ReadObject(ProtoItem item)
        {
            int length = ReadLength();
            int outerLimit = limit, outerKey = key, outerType = wireType;
            limit = position + length;
            ReadFields(item);
            position = limit;
            limit = outerLimit;
            key = outerKey;
            wireType = outerType;
            return item;
        }

        /// <summary>Creates an item of the given type and reads the nested block under the current key into it.</summary>
        public object ReadObject(Type type)
        {
            return ReadObject((ProtoItem)Activator.CreateInstance(type));
        }

        /// <summary>Reads every consecutive block under the current key into an array of the element type.</summary>
        public Array ReadObjects(Type type)
        {
            return ReadObjects(type, input => input.ReadObject(type));
        }

        /// <summary>As ReadObjects(Type), each element built by create (a subtype factory such as ReadAndCreate).</summary>
        public Array ReadObjects(Type type, Func<ProtoInput, object> create)
        {
            object[] items = ReadRepeated(() => create(this));
            Array array = Array.CreateInstance(type, items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }

        /// <summary>
        /// Saves the position at the length of the current nested block and enters that block, so
        /// that ReadFieldHeader can scan its keys; RestoreCheckpoint goes back to the length.
        /// </summary>
        public CheckpointItem StartCheckPoint()
        {
            var checkpoint = new CheckpointItem { position = position, limit = limit, key = key, wireType = wireType };
            int length = ReadLength();
            limit = position + length;
            return checkpoint;
        }

        public void RestoreCheckpoint(CheckpointItem checkpoint)
        {
            position = checkpoint.position;
            limit = checkpoint.limit;
            key = checkpoint.key;
            wireType = checkpoint.wireType;
        }
    }
}
