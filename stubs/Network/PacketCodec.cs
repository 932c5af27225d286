// Stand-in for the vendor library Pritaza: packet encoding (PacketWriter, PacketReader), shared with stubs/GameServer.
// The client code fixes only the field order of each message; the wire format is chosen here:
//   stream:      frames of uint32 body length (big-endian), then the body
//   body:        uint16 message code, then the message's fields in order
//   Uint8/16/32: 1, 2, 4 bytes, big-endian; Int8: one two's-complement byte
//   VaryUlong:   unsigned LEB128 (7 bits a byte, lowest group first, high bit set while more follow)
//   Length:      an array's element count, as a VaryUlong
//   String:      uint16 byte count + UTF-8 bytes (null is written as ""); LongString: uint32 byte count + UTF-8
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Pritaza
{
    public class PacketWriter
    {
        private byte[] _Buffer;
        private int _Length;

        // sizeHint: the expected body size after the 2-byte code.
        public PacketWriter(int sizeHint)
        {
            _Buffer = new byte[Math.Max(sizeHint, 0) + 2];
        }

        public void WriteUint8(uint value)
        {
            Reserve(1)[0] = (byte)value;
        }

        public void WriteInt8(int value)
        {
            Reserve(1)[0] = (byte)(sbyte)value;
        }

        public void WriteUint16(uint value)
        {
            BinaryPrimitives.WriteUInt16BigEndian(Reserve(2), (ushort)value);
        }

        public void WriteUint32(uint value)
        {
            BinaryPrimitives.WriteUInt32BigEndian(Reserve(4), value);
        }

        public void WriteVaryUlong(ulong value)
        {
            while (value >= 0x80)
            {
                Reserve(1)[0] = (byte)(value | 0x80);
                value >>= 7;
            }
            Reserve(1)[0] = (byte)value;
        }

        public void WriteLength(int length)
        {
            WriteVaryUlong((ulong)length);
        }

        public void WriteString(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            if (bytes.Length > ushort.MaxValue)
                throw new ArgumentException("string longer than 65535 UTF-8 bytes", nameof(value));
            WriteUint16((uint)bytes.Length);
            bytes.CopyTo(Reserve(bytes.Length));
        }

        // The body as written: the code and the fields, without the frame's length.
        public static implicit operator byte[](PacketWriter writer)
        {
            return writer == null ? null : writer._Buffer.AsSpan(0, writer._Length).ToArray();
        }

        public static implicit operator PacketWriter(byte[] body)
        {
            if (body == null) return null;
            var writer = new PacketWriter(body.Length - 2);
            body.CopyTo(writer.Reserve(body.Length));
            return writer;
        }

        private Span<byte> Reserve(int count)
        {
            if (_Length + count > _Buffer.Length)
                Array.Resize(ref _Buffer, Math.Max(_Buffer.Length * 2, _Length + count));
            var span = _Buffer.AsSpan(_Length, count);
            _Length += count;
            return span;
        }
    }

    public class PacketReader
    {
        private readonly byte[] _Body;
        private int _Position;

        public PacketReader(byte[] body)
        {
            _Body = body;
        }

        public uint ReadUint8()
        {
            return Take(1)[0];
        }

        public int ReadInt8()
        {
            return (sbyte)Take(1)[0];
        }

        public uint ReadUint16()
        {
            return BinaryPrimitives.ReadUInt16BigEndian(Take(2));
        }

        public uint ReadUint32()
        {
            return BinaryPrimitives.ReadUInt32BigEndian(Take(4));
        }

        public ulong ReadVaryUlong()
        {
            ulong value = 0;
            for (var shift = 0; shift < 64; shift += 7)
            {
                var b = Take(1)[0];
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new InvalidDataException("VaryUlong longer than 10 bytes");
        }

        public int ReadLength()
        {
            var length = ReadVaryUlong();
            if (length > int.MaxValue) throw new InvalidDataException("array length out of range");
            return (int)length;
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(Take((int)ReadUint16()));
        }

        public string ReadLongString()
        {
            var count = ReadUint32();
            if (count > int.MaxValue) throw new InvalidDataException("string length out of range");
            return Encoding.UTF8.GetString(Take((int)count));
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count > _Body.Length - _Position) throw new EndOfStreamException("read past the end of the packet");
            var span = _Body.AsSpan(_Position, count);
            _Position += count;
            return span;
        }
    }

    // The stream framing, used by the TCP client and by the stand-in server.
    internal static class PacketFrame
    {
        public static byte[] Wrap(byte[] body)
        {
            var frame = new byte[4 + body.Length];
            BinaryPrimitives.WriteUInt32BigEndian(frame, (uint)body.Length);
            body.CopyTo(frame, 4);
            return frame;
        }

        // Blocks until one whole frame has arrived and returns its body; EndOfStreamException when the stream ends.
        public static byte[] Read(Stream stream)
        {
            var head = new byte[4];
            stream.ReadExactly(head);
            var length = BinaryPrimitives.ReadUInt32BigEndian(head);
            if (length > int.MaxValue) throw new InvalidDataException("frame length out of range");
            var body = new byte[length];
            stream.ReadExactly(body);
            return body;
        }
    }
}
