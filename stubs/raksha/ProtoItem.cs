// Stands in for the maker's serialization library "raksha": the base of every generated message
// class. A class reads itself one key at a time through ReadKey and writes itself through Write.
using System;
using System.IO;

namespace raksha
{
    public abstract class ProtoItem
    {
        /// <summary>Called once per key found in the input; the override reads the value or calls Skip.</summary>
        protected virtual void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }

        public virtual void Write(ProtoOutput _output)
        {
        }

        internal void ReadKeyFrom(int key, ProtoInput input)
        {
            ReadKey(key, input);
        }

        /// <summary>The item's bytes; capacity is the buffer's starting size.</summary>
        public byte[] ToBytes(int capacity)
        {
            return ProtoOutput.ToBytes(this, capacity);
        }

        /// <summary>Writes the item's bytes, unframed: a reader takes the stream to its end (see ProtoInput.FromStream).</summary>
        public void ToStream(Stream stream, int capacity)
        {
            byte[] bytes = ToBytes(capacity);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>A copy that shares nothing with this item; links resolve through the same root.</summary>
        public ProtoItem DeepCopy()
        {
            var rakshaItem = this as RakshaItem;
            return ProtoInput.Read(ToBytes(256), GetType(), rakshaItem == null ? null : rakshaItem._root);
        }

        public static T FromStream<T>(Stream stream, RakshaRoot root) where T : ProtoItem
        {
            return ProtoInput.FromStream<T>(stream, root);
        }

        public static T FromBytes<T>(byte[] bytes, RakshaRoot root) where T : ProtoItem
        {
            return ProtoInput.FromBytes<T>(bytes, root);
        }
    }
}
