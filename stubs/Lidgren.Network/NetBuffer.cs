// Small working replacement of the Lidgren networking library's NetBuffer (Lidgren is not served
// by NuGet here): the values are packed as bytes in the order written, and read back from a read
// position of its own that starts at 0.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Lidgren.Network
{
    public class NetBuffer
    {
        static readonly JsonSerializerOptions objectOptions = new JsonSerializerOptions { IncludeFields = true };

        readonly List<byte> data = new List<byte>();
        int readPosition;

        public void Write(bool value) { data.Add(value ? (byte)1 : (byte)0); }
        public void Write(ushort value) { data.AddRange(BitConverter.GetBytes(value)); }
        public void Write(int value) { data.AddRange(BitConverter.GetBytes(value)); }
        public void Write(uint value) { data.AddRange(BitConverter.GetBytes(value)); }
        public void Write(long value) { data.AddRange(BitConverter.GetBytes(value)); }

        /// <summary>A null string is written as an empty one, as Lidgren does.</summary>
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Write(bytes.Length);
            data.AddRange(bytes);
        }

        public bool ReadBoolean() { return Read(1)[0] != 0; }
        public ushort ReadUInt16() { return BitConverter.ToUInt16(Read(2), 0); }
        public int ReadInt32() { return BitConverter.ToInt32(Read(4), 0); }
        public uint ReadUInt32() { return BitConverter.ToUInt32(Read(4), 0); }
        public long ReadInt64() { return BitConverter.ToInt64(Read(8), 0); }
        public string ReadString() { return Encoding.UTF8.GetString(Read(ReadInt32())); }

        /// <summary>
        /// Not in Lidgren (the game's own helper): writes an object's public fields and properties,
        /// or null, for ReadObject to read back.
        /// </summary>
        public void WriteObject(object value)
        {
            Write(JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), objectOptions));
        }

        /// <summary>Reads what WriteObject wrote, as a new instance of the type.</summary>
        public object ReadObject(Type type)
        {
            return JsonSerializer.Deserialize(ReadString(), type, objectOptions);
        }

        byte[] Read(int count)
        {
            byte[] bytes = data.GetRange(readPosition, count).ToArray();
            readPosition += count;
            return bytes;
        }
    }
}
