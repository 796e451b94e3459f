/*
 * Round-trips values through FBytes, a growable byte buffer with a read/write position Pos and a
 * Length. It checks header widths, scaled float storage, readers that fill at an offset, and
 * appending, gaps, trimming and stream filling. The assembly attribute runs every test in this
 * assembly one at a time, so tests touching the static Audio and FUIButton state never overlap.
 */
using System.IO;
using FFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FBytesTests
{
    [Fact]
    public void WritesEveryTypeAndArrayDepthAndReadsThemBack()
    {
        // FloatPrecision -1 on both ends stores floats and doubles raw, so they compare exactly.
        var w = new FBytes { FloatPrecision = -1 };
        w.Write((byte)7); w.Write(true); w.Write(-5); w.Write(5u); w.Write((short)-3); w.Write((ushort)3);
        w.Write(-9L); w.Write(9UL); w.Write(1.5f); w.Write(2.25); w.Write("héllo");
        w.Write(new byte[] { 1, 2 }); w.Write(new bool[][] { new[] { true }, new[] { false, true } });
        w.Write(new int[][][] { new[] { new[] { 1, 2 }, new int[0] } });
        w.Write(new uint[] { 4 }); w.Write(new short[][] { new short[] { -1 } }); w.Write(new ushort[][][] { new[] { new ushort[] { 6 } } });
        w.Write(new long[] { long.MinValue }); w.Write(new ulong[][] { new[] { ulong.MaxValue } });
        w.Write(new float[][][] { new[] { new[] { 0.5f } } }); w.Write(new double[] { -0.125 });
        w.Write(new string[][] { new[] { "a", null } }); w.Write(new string[][][] { new[] { new[] { "b" } } });

        var r = new FBytes(w.GetRealSizeBytes()) { FloatPrecision = -1 };
        Assert.Equal(7, r.ReadByte()); Assert.True(r.ReadBool()); Assert.Equal(-5, r.ReadInt()); Assert.Equal(5u, r.ReadUInt());
        Assert.Equal(-3, r.ReadShort()); Assert.Equal(3, r.ReadUShort()); Assert.Equal(-9L, r.ReadLong()); Assert.Equal(9UL, r.ReadULong());
        Assert.Equal(1.5f, r.ReadFloat()); Assert.Equal(2.25, r.ReadDouble()); Assert.Equal("héllo", r.ReadStr());
        Assert.Equal(new byte[] { 1, 2 }, r.ReadByteArr());
        Assert.Equal(new[] { new[] { true }, new[] { false, true } }, r.ReadBoolArr2());
        Assert.Equal(new[] { new[] { new[] { 1, 2 }, new int[0] } }, r.ReadIntArr3());
        Assert.Equal(new uint[] { 4 }, r.ReadUIntArr()); Assert.Equal(-1, r.ReadShortArr2()[0][0]); Assert.Equal(6, r.ReadUShortArr3()[0][0][0]);
        Assert.Equal(long.MinValue, r.ReadLongArr()[0]); Assert.Equal(ulong.MaxValue, r.ReadULongArr2()[0][0]);
        Assert.Equal(0.5f, r.ReadFloatArr3()[0][0][0]); Assert.Equal(-0.125, r.ReadDoubleArr()[0]);
        // A null string inside an array comes back as an empty string.
        Assert.Equal(new[] { new[] { "a", "" } }, r.ReadStrArr2()); Assert.Equal("b", r.ReadStrArr3()[0][0][0]);
        // Reading in write order ends exactly at Length, with nothing left over and nothing read
        // short.
        Assert.Equal(w.Length, r.Pos);
    }

    [Fact]
    public void HeaderWidthsDecideTheBytesOfEachCount()
    {
        var b = new FBytes { ArrayHeadByteLength = 1, StrHeadByteLength = 2 };
        b.Write(new int[] { 1, 2 });
        b.Write("ab");
        // 1-byte count + 2 ints, then a 2-byte length + 2 bytes.
        Assert.Equal(1 + 8 + 2 + 2, b.Length);
        // The first byte is the one-byte count, 2.
        Assert.Equal(2, b.Buffer[0]);

        b.Pos = 0;
        Assert.Equal(new[] { 1, 2 }, b.ReadIntArr());
        Assert.Equal("ab", b.ReadStr());

        var wide = new FBytes { ArrayHeadByteLength = 4 };
        wide.Write(new byte[] { 9 });
        Assert.Equal(5, wide.Length);
    }

    [Fact]
    public void FloatPrecisionScalesStoredIntegersUnlessMinusOne()
    {
        var b = new FBytes();
        b.Write(12345);
        b.Write(5000L);
        b.Pos = 0;
        // With the default precision, the integer 12345 reads back as 1.2345 and the long 5000 as
        // 0.5. Stored integers are divided by 10000, with a float read taking four bytes and a
        // double read eight.
        Assert.Equal(1.2345f, b.ReadFloat(), 4);
        Assert.Equal(0.5, b.ReadDouble());

        // Written with the same precision, a value reads back to within it.
        b.Write(-2.5f);
        b.Write(123456.789);
        // The int and long above took 4 + 8 = 12 bytes, so the newly written float starts at 12.
        b.Pos = 12;
        Assert.Equal(-2.5f, b.ReadFloat(), 4);
        Assert.Equal(123456.789, b.ReadDouble(), 4);

        var raw = new FBytes { FloatPrecision = -1 };
        raw.Write(0.75f);
        raw.Pos = 0;
        Assert.Equal(0.75f, raw.ReadFloat());
    }

    [Fact]
    public void RefReadersFillTheGivenArrayFromTheOffset()
    {
        var b = new FBytes();
        b.Write(new int[] { 7, 8 });
        b.Write(new string[][] { new[] { "x" } });
        b.Pos = 0;

        var ints = new int[4];
        // The offset 1 is where filling starts in the target array; elements before and after the
        // filled range stay untouched.
        b.ReadIntArr(ref ints, 1);
        Assert.Equal(new[] { 0, 7, 8, 0 }, ints);
        var strs = new string[2][];
        b.ReadStrArr2(ref strs, 1);
        Assert.Null(strs[0]);
        Assert.Equal("x", strs[1][0]);
    }

    [Fact]
    public void BufferWorkAppendsOpensGapsTrimsResetsAndFillsFromAStream()
    {
        var a = new FBytes();
        a.Write(1);
        var other = new FBytes();
        other.Write(2);
        // Contact appends the other buffer's bytes after this one's, and the next Write continues
        // after them: three ints, 12 bytes.
        a.Contact(other);
        a.Write(3);
        a.Pos = 0;
        Assert.Equal(12, a.Length);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { a.ReadInt(), a.ReadInt(), a.ReadInt() });

        // A 4-byte gap before the second int: the later bytes move right, Length stays.
        a.SetPosAndOffsetBuffer(4, 4);
        a.Write(9);
        a.Pos = 0;
        Assert.Equal(new[] { 1, 9, 2, 3 }, new[] { a.ReadInt(), a.ReadInt(), a.ReadInt(), a.ReadInt() });

        // exact is a copy of exactly Length bytes, which hold all four ints (16 bytes), as the
        // reads from it below show.
        byte[] exact = a.GetRealSizeBytes();
        Assert.Equal(a.Length, exact.Length);
        a.Trim();
        Assert.Equal(a.Length, a.Buffer.Length);
        var empty = new FBytes();
        // Trimming an empty buffer does not stop a later Write from growing it again.
        empty.Trim();
        empty.Write(5);
        Assert.Equal(4, empty.Length);

        a.Reset(true);
        Assert.Equal(0, a.Length);
        // Reset(true) empties the buffer and puts its capacity back at 128 bytes.
        Assert.Equal(128, a.Buffer.Length);

        var s = new FBytes();
        // Reads exact.Length bytes into the buffer at offset 0, and reading then starts from the
        // front.
        s.FromStreamReset(new MemoryStream(exact), 0, exact.Length);
        Assert.Equal(new[] { 1, 9 }, new[] { s.ReadInt(), s.ReadInt() });

        // Past the capacity from an offset, from a stream that hands over a few bytes a read.
        s.FromStreamReset(new TrickleStream(exact), 30, exact.Length);
        // The trickle stream gives at most three bytes a read, so the 16 bytes arrive over six
        // reads (five of 3, one of 1), and FromStreamReset has to keep reading until all of them
        // are in.
        s.Pos = 30;
        Assert.Equal(new[] { 1, 9, 2, 3 }, new[] { s.ReadInt(), s.ReadInt(), s.ReadInt(), s.ReadInt() });
    }

    class TrickleStream : MemoryStream
    {
        public TrickleStream(byte[] bytes) : base(bytes) { }

        /// <summary>
        /// Caps every read at three bytes, which forces the reader to loop.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return base.Read(buffer, offset, System.Math.Min(count, 3));
        }
    }
}
