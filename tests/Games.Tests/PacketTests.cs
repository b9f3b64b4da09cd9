/*
 * Checks the networker's packet format. Every typed setter on LORVARENPacket is written with
 * FormDataBuffer and parsed back with FormFromBytes into a new packet. The text layout, field byte
 * order and the defaults for empty and absent fields are compared directly. The private Scramble
 * and Unscramble methods of LORVARENNetworker are reached by reflection on an instance made
 * without its constructor.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

namespace Games.Tests
{
    /// <summary>The networker's packet rules (LORVARENPacket / LORVARENField).</summary>
    public class PacketTests
    {
        /// <summary>
        /// Serialises the packet and parses the bytes into a fresh one, failing at once if
        /// FormFromBytes reports false, so each getter reads only what went through the wire
        /// format.
        /// </summary>
        static LORVARENPacket RoundTrip(LORVARENPacket packet)
        {
            LORVARENPacket read = new LORVARENPacket();
            Assert.True(read.FormFromBytes(packet.FormDataBuffer()));
            return read;
        }

        [Fact]
        public void EveryFieldTypeIsWrittenAndReadBack()
        {
            LORVARENPacket packet = new LORVARENPacket();
            packet.SetFieldByte("b", 200);
            packet.SetFieldSByte("sb", -3);
            packet.SetFieldInt("i", -123456);
            packet.SetFieldLong("l", 1L << 40);
            packet.SetFieldString("s", "£ ok");
            packet.SetFieldByteArray("b1", new byte[] { 1, 2, 3 });
            packet.SetFieldByteArray2d("b2", new[] { new byte[] { 1, 2 }, new byte[] { 3, 4 } });
            packet.SetFieldByteArray3d("b3", new[] { new[] { new byte[] { 1, 2 } }, new[] { new byte[] { 3, 4 } } });
            packet.SetFieldSByteArray("sb1", new sbyte[] { -1, 2 });
            packet.SetFieldSByteArray2d("sb2", new[] { new sbyte[] { -1, 2 }, new sbyte[] { 3, -4 } });
            packet.SetFieldSByteArray3d("sb3", new[] { new[] { new sbyte[] { -1 }, new sbyte[] { 2 } } });
            packet.SetFieldIntArray("i1", new[] { 1, -2 });
            packet.SetFieldIntArray2d("i2", new[] { new[] { 1, 2 }, new[] { 3, 4 } });
            packet.SetFieldIntArray3d("i3", new[] { new[] { new[] { 1, 2 }, new[] { 3, 4 } } });
            LORVARENPacket read = RoundTrip(packet);

            Assert.Equal(200, read.GetFieldByte("b"));
            Assert.Equal(-3, read.GetFieldSByte("sb"));
            Assert.Equal(-123456, read.GetFieldInt("i"));
            Assert.Equal(1L << 40, read.GetFieldLong("l"));
            Assert.Equal("£ ok", read.GetFieldString("s"));
            Assert.Equal(new byte[] { 1, 2, 3 }, read.GetFieldByteArray("b1"));
            // The jagged getters are given the sizes again, outer first: "b3" is read as 2 × 1 × 2
            // and "sb3" as 1 × 2 × 1, matching how each was built.
            Assert.Equal(new[] { new byte[] { 1, 2 }, new byte[] { 3, 4 } }, read.GetFieldByteArray2d("b2", 2, 2));
            Assert.Equal(new[] { new[] { new byte[] { 1, 2 } }, new[] { new byte[] { 3, 4 } } }, read.GetFieldByteArray3d("b3", 2, 1, 2));
            Assert.Equal(new sbyte[] { -1, 2 }, read.GetFieldSByteArray("sb1"));
            Assert.Equal(new[] { new sbyte[] { -1, 2 }, new sbyte[] { 3, -4 } }, read.GetFieldSByteArray2d("sb2", 2, 2));
            Assert.Equal(new[] { new[] { new sbyte[] { -1 }, new sbyte[] { 2 } } }, read.GetFieldSByteArray3d("sb3", 1, 2, 1));
            Assert.Equal(new[] { 1, -2 }, read.GetFieldIntArray("i1"));
            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4 } }, read.GetFieldIntArray2d("i2", 2, 2));
            Assert.Equal(new[] { new[] { new[] { 1, 2 }, new[] { 3, 4 } } }, read.GetFieldIntArray3d("i3", 1, 2, 2));
            // On the wire a single int is big-endian, an int array little-endian, a long big-endian.
            Assert.Equal(new byte[] { 0, 0, 1, 2 }, new LORVARENField(258).Data());
            // 258 is 0x0102, so big-endian gives 0, 0, 1, 2 and the one-element array gives 2, 1,
            // 0, 0; the long pads to eight bytes.
            Assert.Equal(new byte[] { 2, 1, 0, 0 }, new LORVARENField(new[] { 258 }).Data());
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }, new LORVARENField(258L).Data());
        }

        [Fact]
        public void AFieldIsNameLengthAndValueAndAZeroLengthFieldReadsEmpty()
        {
            LORVARENPacket packet = new LORVARENPacket();
            packet.SetFieldString("a", "");
            packet.SetFieldByte("b", 7);
            // Each field is its name, a semicolon, the value length in decimal and CRLF, then the
            // raw value bytes and CRLF; the empty string yields "a;0" and two CRLFs, and byte 7 a
            // single raw byte.
            Assert.Equal("a;0\r\n\r\nb;1\r\n\u0007\r\n", Encoding.ASCII.GetString(packet.FormDataBuffer()));

            LORVARENPacket read = RoundTrip(packet);
            // A zero-length field reads as an empty string, but as 255 through the byte getter and
            // -1 through the int getter, whereas an absent field gives 0 for int.
            Assert.Equal(("", 255, -1, 7), (read.GetFieldString("a"), (int)read.GetFieldByte("a"), read.GetFieldInt("a"), (int)read.GetFieldByte("b")));
            // An absent field: null arrays (not an exception), 255, 0 and null.
            Assert.Null(read.GetFieldIntArray("x"));
            Assert.Null(read.GetFieldIntArray2d("x", 1, 1));
            Assert.Null(read.GetFieldByteArray2d("x", 1, 1));
            Assert.Equal((255, 0, (string)null), ((int)read.GetFieldByte("x"), read.GetFieldInt("x"), read.GetFieldString("x")));
        }

        [Fact]
        public void TheBodyIsFlaggedAndScrambledAndTheReplyOnlyScrambled()
        {
            // GetUninitializedObject builds the networker without running any constructor, which
            // is enough to invoke its private instance methods by reflection.
            object networker = RuntimeHelpers.GetUninitializedObject(typeof(LORVARENNetworker));
            MethodInfo scramble = typeof(LORVARENNetworker).GetMethod("Scramble", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo unscramble = typeof(LORVARENNetworker).GetMethod("Unscramble", BindingFlags.Instance | BindingFlags.NonPublic);
            byte[] data = { 0x00, 0x61, 0xFF };

            // Three input bytes come out as four: one leading byte followed by three scrambled
            // ones.
            Assert.Equal(new byte[] { 0x0A, 0x61, 0x00, 0x9E }, (byte[])scramble.Invoke(networker, new object[] { data }));
            // Unscramble is given only the last three bytes, as a reply carries no leading byte,
            // and returns the original data.
            Assert.Equal(data, (byte[])unscramble.Invoke(networker, new object[] { new byte[] { 0x61, 0x00, 0x9E } }));
        }
    }
}
