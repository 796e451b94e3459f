/*
 * Serializes primitive values, strings and jagged arrays up to three levels deep into a growable
 * byte buffer, and reads them back in the same order. Every Write overload ends in Add, which
 * stores at Pos, moves Pos and Length together, and grows Buffer by doubling through AllocateMore.
 * Reads move only Pos, mostly through OffsetPos, and never check it against Length. Arrays and
 * strings carry a length header whose width comes from ArrayHeadByteLength or StrHeadByteLength.
 * Floats and doubles are stored either raw or as integers scaled by FloatPrecision. The stream
 * records neither types nor these settings, so a reader must call the matching Read methods in the
 * writer's order, with the same settings, after moving Pos back to the start of the data.
 */
using System;
using System.IO;
using System.Text;

namespace FFramework
{
    /**
     * 自己实现的 IO流库
     * 手动添加各个类型的读取工具
     */
    public class FBytes
    {
        /// <summary>
        /// Count of bytes written so far. GetRealSizeBytes, Trim and Contact copy exactly this
        /// many, however large Buffer is. Read methods never consult it, and Add raises it for each
        /// byte written even when Pos sits below it.
        /// </summary>
        public int Length { get; private set; }
        /// <summary>
        /// Backing array whose length is capacity, not content; bytes past Length may still hold
        /// data from earlier use. Assigning it directly does not update Length or Pos.
        /// </summary>
        public byte[] Buffer;
        /// <summary>
        /// One cursor serves both directions: writes store at it and reads take from it, so after
        /// writing a message Pos must be set back to where reading should start, for example 0.
        /// </summary>
        public int Pos;

        /**
         * 假的float精度，小于等于-1时按真实的float/double读取
         */
        public float FloatPrecision = 0.0001f;
        /**
         * 数组头长度占用字节数
         */
        public int ArrayHeadByteLength = 2;
        /**
         * 字符串头长度占用的字节数
         */
        public int StrHeadByteLength = 4;

        /// <summary>
        /// Rounds capacity up to a power of two no smaller than 32: 10 gives 32, and 100 goes 32,
        /// 64, 128, giving 128. Length and Pos start at 0.
        /// </summary>
        public FBytes(int capacity = 32)
        {
            int base2 = 32;
            while (base2 < capacity)
                base2 <<= 1;

            Buffer = new byte[base2];
        }

        /// <summary>
        /// Buffer comes from the rounding constructor, so 40 input bytes get a 64-byte array;
        /// Length equals the input length and Pos stays 0, ready for reading from the start.
        /// </summary>
        public FBytes(byte[] bytes) : this(bytes.Length)
        {
            System.Buffer.BlockCopy(bytes, 0, Buffer, 0, bytes.Length);
            Length = bytes.Length;
        }



        /// <summary>
        /// Grows Buffer only when it is shorter than to, doubling until to fits and copying the
        /// whole old array so stored bytes keep their offsets; with 32 bytes and to = 70 the sizes
        /// go 64, 128.
        /// </summary>
        private void AllocateMore(int to = 0)
        {
            // 超过的时候要不足来凑
            if (Buffer.Length < to)
            {
                // A trimmed empty buffer has length 0, which doubling alone never grows.
                int newLength = Math.Max(Buffer.Length, 1) << 1;
                while (newLength < to)
                    newLength <<= 1;

                byte[] newBuffer = new byte[newLength];
                System.Buffer.BlockCopy(Buffer, 0, newBuffer, 0, Buffer.Length);
                Buffer = newBuffer;
            }
        }

        /// <summary>
        /// Checks room for Pos + 1 before storing, so a write at the end of a full buffer grows it
        /// once and later writes reuse the space.
        /// </summary>
        private void Add(byte v)
        {
            // 超过的时候要不足来凑
            AllocateMore(Pos + 1);
            Buffer[Pos] = v;
            Pos++;
            // Length grows here whatever Pos is, so it matches the written size only while Pos is
            // kept at Length.
            Length++;
        }

        /// <summary>
        /// Bulk append for multi-byte values and string bodies; it writes no length header.
        /// Capacity is checked against the new Length, which equals Pos + v.Length while Pos sits
        /// at Length.
        /// </summary>
        private void Add(byte[] v)
        {
            // Length is raised before growing so AllocateMore sees the final size: an 8-byte long
            // written at Length 30 needs 38 and moves a 32-byte buffer to 64.
            Length += v.Length;
            AllocateMore(Length);
            System.Buffer.BlockCopy(v, 0, Buffer, Pos, v.Length);
            Pos += v.Length;
        }

        // 头长度
        private void WriteLength(int length, int byteLength)
        {
            // Writes a header byteLength bytes wide. Width 2 casts to ushort, so counts above
            // 65535 wrap (70000 is stored as 4464); width 4 writes the int; width 1 casts to byte;
            // any other width writes nothing.
            if (byteLength == 2)
                Write((ushort)length);
            else if (byteLength == 4)
                Write(length);
            else if (byteLength == 1)
                Write((byte)length);
        }

        /// <summary>
        /// Mirrors WriteLength with the same width. For a width other than 1, 2 or 4 it consumes
        /// nothing and returns -1; the returning array readers then throw on the negative size, and
        /// the ref readers read no elements.
        /// </summary>
        private int ReadLength(int byteLength)
        {
            if (byteLength == 2)
                return ReadUShort();
            else if (byteLength == 4)
                return ReadInt();
            else if (byteLength == 1)
                return ReadByte();
            else
                return -1;
        }

        /// <summary>
        /// Advances Pos by v and returns where it was, so each reader decodes from the old
        /// position. Nothing checks against Length or Buffer, and the cursor has already moved if
        /// the following decode throws.
        /// </summary>
        private int OffsetPos(int v)
        {
            int tempPos = Pos;
            Pos += v;
            return tempPos;
        }

        /// <summary>
        /// Only grows the buffer to hold count bytes from offset, and reads until count bytes have
        /// come or the stream ends. Pos and Length are left as they were, so the caller sets them
        /// after filling.
        /// </summary>
        public void FromStreamReset(Stream stream, int offset, int count)
        {
            // Capacity covers offset + count before the loop changes them: offset 4 with count 100
            // needs 104 bytes, growing a 32-byte buffer to 128.
            AllocateMore(offset + count);
            int read;
            // Stream.Read may return fewer bytes than asked, so the loop continues at the advanced
            // offset; a return of 0 means the stream has ended, and the remaining range keeps
            // whatever it held.
            while (count > 0 && (read = stream.Read(this.Buffer, offset, count)) > 0)
            {
                offset += read;
                count -= read;
            }
        }

        /// <summary>
        /// 重置流
        /// </summary>
        public void Reset(bool isBuffer = false)
        {
            // Clearing Length and Pos without touching Buffer keeps its capacity for reuse; the
            // old bytes remain but are overwritten by the next writes and left out of
            // GetRealSizeBytes.
            this.Length = 0;
            this.Pos = 0;
            // With isBuffer the array is replaced by a fresh 128-byte one, which also releases a
            // large buffer.
            if (isBuffer) { this.Buffer = new byte[128]; }
        }

        /// <summary>
        /// Copies the first Length bytes into a new array on each call, regardless of Pos; with
        /// Length 0 it returns an empty array.
        /// </summary>
        public byte[] GetRealSizeBytes()
        {
            byte[] newBuf = new byte[Length];
            System.Buffer.BlockCopy(Buffer, 0, newBuf, 0, newBuf.Length);
            return newBuf;
        }

        /// <summary>
        /// Shrinks Buffer to exactly Length, so the next write past the end reallocates; growth
        /// then doubles from that exact size, so at Length 20 one more byte gives a 40-byte buffer.
        /// </summary>
        public void Trim()
        {
            Buffer = GetRealSizeBytes();
        }


        /// <summary>
        /// 往最后面追加
        /// </summary>
        public void Contact(FBytes bytes)
        {
            // Appends the other instance's Length bytes, not its spare capacity, at this
            // instance's Pos.
            Add(bytes.GetRealSizeBytes());
        }


        /// <summary>
        /// 移动指针到指定位置。并且空出指定空间，这么用会增加很多GC，请避免使用
        /// </summary>
        public void SetPosAndOffsetBuffer(int newPos, int addLen)
        {
            // Opens a gap of addLen bytes at newPos so later writes there insert rather than
            // overwrite: with Length 10, newPos 2 and addLen 4, bytes 2..9 move to 6..13.
            Pos = newPos;
            // Length is left as it was; writing exactly addLen bytes at the new Pos brings it back
            // in line, since Add counts each byte, reaching 14 in the example. Afterwards Pos
            // stops at the end of the gap, not at Length.
            AllocateMore(Length + addLen);
            // Copying from the last byte downward moves each overlapping source byte before it is
            // overwritten; an upward loop would repeat bytes that were already copied.
            for (int i = Length - 1; i >= Pos; i--)
            {
                this.Buffer[i + addLen] = this.Buffer[i];
            }
        }

        #region Byte
        /// <summary>
        /// 写入一个 Byte
        /// </summary>
        public void Write(byte v)
        {
            // No header: a lone byte takes exactly one byte in the stream.
            Add(v);
        }

        public void Write(byte[] v)
        {
            // The element count goes first, then each byte through Add one at a time; a null array
            // throws before anything is written.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(byte[][] v)
        {
            // Each level writes its own count header, so {{1,2},{3}} with 2-byte headers takes 2 +
            // (2+2) + (2+1) = 9 bytes. A null inner array throws partway, after the earlier
            // elements are already in the buffer.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(byte[][][] v)
        {
            // Adds one more count header around the two-level layout; ReadByteArr3 expects the
            // same nesting.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        /// <summary>
        /// Returns the byte at Pos even when Pos is at or past Length, as long as it lies inside
        /// Buffer; past Buffer's end the indexer throws, with Pos already moved.
        /// </summary>
        public byte ReadByte() { return Buffer[OffsetPos(1)]; }

        public byte[] ReadByteArr()
        {
            // The header must be read with the width the writer used; a different
            // ArrayHeadByteLength shifts every later read. A count of 0 yields an empty array.
            int len = ReadLength(ArrayHeadByteLength);
            var returnsV = new byte[len];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadByte();
            }
            return returnsV;
        }

        public byte[][] ReadByteArr2()
        {
            // Reads the outer count, then one complete ReadByteArr per element, following the
            // nesting that Write(byte[][]) produced.
            int len = ReadLength(ArrayHeadByteLength);
            var returnsV = new byte[len][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadByteArr();
            }
            return returnsV;
        }

        public byte[][][] ReadByteArr3()
        {
            int len = ReadLength(ArrayHeadByteLength);
            var returnsV = new byte[len][][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadByteArr2();
            }
            return returnsV;
        }

        /**
        * 这个方法跟ReadByteArr的区别就是前者返回一个byte[]，这个方法会把数据赋值到传入的arr [] 数组中
        * 
        * 保证了不会触发GC 省去了 new byte[] 的过程 arr的长度一定大于等于本身的长度
        */
        public void ReadByteArr(ref byte[] arr, int arrayOffset = 0)
        {
            // Fills arr from arrayOffset without allocating and does not return the count. Entries
            // beyond the stored count keep their old values; if arr is too short, it throws after
            // some elements were consumed, leaving Pos inside the data.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
            {
                arr[i + arrayOffset] = ReadByte();
            }
        }

        public void ReadByteArr2(ref byte[][] arr, int arrayOffset = 0)
        {
            // Only the outer array is reused; each element is replaced by a newly allocated inner
            // array from ReadByteArr.
            var len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadByteArr();
            }
        }

        public void ReadByteArr3(ref byte[][][] arr, int arrayOffset = 0)
        {
            // Again reuses only the outermost array; the two inner levels are allocated by
            // ReadByteArr2.
            var len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadByteArr2();
            }
        }
        #endregion

        #region Bool


        public void Write(bool v)
        {
            // Stored as one byte, 1 for true and 0 for false.
            Add(v ? (byte)1 : (byte)0);
        }

        public void Write(bool[] v)
        {
            // Each element costs a whole byte after the count; nothing is packed into bits, so 10
            // bools take 12 bytes with a 2-byte header.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(bool[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(bool[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        /// <summary>
        /// Only a byte equal to 1 reads as true; 2 or 255 read as false instead of failing.
        /// </summary>
        public bool ReadBool() { return ReadByte() == 1; }

        public bool[] ReadBoolArr()
        {
            // Consumes the header plus one byte per element, matching Write(bool[]).
            int len = ReadLength(ArrayHeadByteLength);
            var returnsV = new bool[len];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadBool();
            }
            return returnsV;
        }

        public bool[][] ReadBoolArr2()
        {
            int len = ReadLength(ArrayHeadByteLength);
            var returnsV = new bool[len][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadBoolArr();
            }
            return returnsV;
        }

        public bool[][][] ReadBoolArr3()
        {
            int len = ReadLength(ArrayHeadByteLength);
            var returnsV = new bool[len][][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadBoolArr2();
            }
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个bool [] ，这个方法会把数据赋值到传入的arr [] 数组中
         * 
         * 保证了不会触发GC 省去了 new bool [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadBoolArr(ref bool[] arr, int arrayOffset = 0)
        {
            // Same contract as the byte ref reader: arr must hold arrayOffset plus the stored
            // count.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
            {
                arr[i + arrayOffset] = ReadBool();
            }
        }
        public void ReadBoolArr2(ref bool[][] arr, int arrayOffset = 0)
        {
            var len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadBoolArr();
            }
        }

        public void ReadBoolArr3(ref bool[][][] arr, int arrayOffset = 0)
        {
            var len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadBoolArr2();
            }
        }
        #endregion

        #region Int


        public void Write(int v)
        {
            // BitConverter yields 4 bytes in the machine's byte order (little-endian on common
            // hardware), so writer and reader must share that order; 1 becomes 01 00 00 00 on
            // little-endian.
            Add(BitConverter.GetBytes(v));
        }

        public void Write(int[] v)
        {
            // Count header, then 4 bytes per element: {5, 6} with a 2-byte header takes 2 + 8 = 10
            // bytes.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(int[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(int[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public int ReadInt()
        {
            // Pos moves by 4 first; BitConverter throws when fewer than 4 bytes of Buffer remain
            // after the old Pos, and Length is never consulted.
            return BitConverter.ToInt32(Buffer, OffsetPos(4));
        }

        public int[] ReadIntArr()
        {
            // A count of n consumes 4n bytes after the header.
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new int[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadInt();
            return returnsV;
        }

        public int[][] ReadIntArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new int[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadIntArr();
            return returnsV;
        }

        public int[][][] ReadIntArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new int[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadIntArr2();
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个int型数组，这个方法会把数据赋值到传入的arr int数组中
         * 
         * 保证了不会触发GC 省去了 new int [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadIntArr(ref int[] arr, int arrayOffset = 0)
        {
            // With arrayOffset 3 and a stored count of 5, indices 3 to 7 are written, so arr needs
            // length 8 or more.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadInt();
        }

        public void ReadIntArr2(ref int[][] arr, int arrayOffset = 0)
        {
            // Inner arrays are allocated on each call; only the outer array is reused.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadIntArr();
        }

        public void ReadIntArr3(ref int[][][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadIntArr2();
        }
        #endregion

        #region UInt


        public void Write(uint v)
        {
            // Same 4-byte layout as int with the bit pattern kept, so uint.MaxValue read back
            // through ReadInt gives -1.
            Add(BitConverter.GetBytes(v));
        }

        public void Write(uint[] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(uint[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(uint[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public uint ReadUInt()
        {
            // Decodes the same 4 bytes as ReadInt, without a sign.
            return BitConverter.ToUInt32(Buffer, OffsetPos(4));
        }

        public uint[] ReadUIntArr()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new uint[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadUInt();
            return returnsV;
        }

        public uint[][] ReadUIntArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new uint[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadUIntArr();
            return returnsV;
        }

        public uint[][][] ReadUIntArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new uint[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadUIntArr2();
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个uint型数组，这个方法会把数据赋值到传入的arr uint数组中
         * 
         * 保证了不会触发GC 省去了 new uint [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadUIntArr(ref uint[] arr, int arrayOffset = 0)
        {
            // Fills the caller's array from arrayOffset; nothing at this level is allocated.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadUInt();
        }

        public void ReadUIntArr2(ref uint[][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadUIntArr();
        }

        public void ReadUIntArr3(ref uint[][][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadUIntArr2();
        }
        #endregion

        #region Short
        /// <summary>
        /// 写入一个 Short
        /// </summary>
        public void Write(short v)
        {
            // 2 bytes in machine order; a short[] of n elements takes the header plus 2n bytes.
            Add(BitConverter.GetBytes(v));
        }

        public void Write(short[] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(short[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(short[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public short ReadShort()
        {
            // Moves Pos by 2; throws when fewer than 2 bytes of Buffer remain after the old Pos.
            return BitConverter.ToInt16(Buffer, OffsetPos(2));
        }

        public short[] ReadShortArr()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new short[length];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadShort();
            }
            return returnsV;
        }

        public short[][] ReadShortArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new short[length][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadShortArr();
            }
            return returnsV;
        }

        public short[][][] ReadShortArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new short[length][][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadShortArr2();
            }
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个short型数组，这个方法会把数据赋值到传入的arr short数组中
         * 
         * 保证了不会触发GC 省去了 new short [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadShortArr(ref short[] arr, int arrayOffset = 0)
        {
            // The caller's array must have room for arrayOffset plus the stored count.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
            {
                arr[i + arrayOffset] = ReadShort();
            }
        }

        public void ReadShortArr2(ref short[][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadShortArr();
            }
        }

        public void ReadShortArr3(ref short[][][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadShortArr2();
            }
        }

        #endregion

        #region UShort
        /// <summary>
        /// 写入一个 UShort
        /// </summary>
        public void Write(ushort v)
        {
            // 2 bytes; this is also the format of a 2-byte length header, so a lone ushort and a
            // default array count look the same in the stream.
            Add(BitConverter.GetBytes(v));
        }

        public void Write(ushort[] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(ushort[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(ushort[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public ushort ReadUShort()
        {
            // WriteLength's 2-byte headers are read through here too, so headers and values
            // advance Pos the same way.
            return BitConverter.ToUInt16(Buffer, OffsetPos(2));
        }

        public ushort[] ReadUShortArr()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new ushort[length];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadUShort();
            }
            return returnsV;
        }

        public ushort[][] ReadUShortArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new ushort[length][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadUShortArr();
            }
            return returnsV;
        }

        public ushort[][][] ReadUShortArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new ushort[length][][];
            for (int i = 0; i < returnsV.Length; i++)
            {
                returnsV[i] = ReadUShortArr2();
            }
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个ushort型数组，这个方法会把数据赋值到传入的arr ushort数组中
         * 
         * 保证了不会触发GC 省去了 new ushort [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadUShortArr(ref ushort[] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
            {
                arr[i + arrayOffset] = ReadUShort();
            }
        }

        /// <summary>
        /// Inner arrays come new from ReadUShortArr; only the outer array is reused.
        /// </summary>
        public void ReadUShortArr2(ref ushort[][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadUShortArr();
            }
        }

        public void ReadUShortArr3(ref ushort[][][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
            {
                arr[i + arrayOffset] = ReadUShortArr2();
            }
        }

        #endregion

        #region Long

        public void Write(long v)
        {
            // 8 bytes in machine order; Write(double) in scaled mode also ends here.
            Add(BitConverter.GetBytes(v));
        }

        public void Write(long[] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(long[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(long[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public long ReadLong()
        {
            // Moves Pos by 8; ReadDouble relies on this in scaled mode.
            return BitConverter.ToInt64(Buffer, OffsetPos(8));
        }

        public long[] ReadLongArr()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new long[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadLong();
            return returnsV;
        }

        public long[][] ReadLongArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new long[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadLongArr();
            return returnsV;
        }

        public long[][][] ReadLongArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new long[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadLongArr2();
            return returnsV;
        }

        public void ReadLongArr(ref long[] arr, int arrayOffset = 0)
        {
            // Fills arr from arrayOffset without allocating it; arr must hold arrayOffset plus the
            // stored count.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadLong();
        }

        public void ReadLongArr2(ref long[][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadLongArr();
        }

        public void ReadLongArr3(ref long[][][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadLongArr2();
        }

        #endregion

        #region ULong

        public void Write(ulong v)
        {
            // 8 bytes with the bit pattern kept, the same layout as long.
            Add(BitConverter.GetBytes(v));
        }

        public void Write(ulong[] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(ulong[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(ulong[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public ulong ReadULong()
        {
            return BitConverter.ToUInt64(Buffer, OffsetPos(8));
        }

        public ulong[] ReadULongArr()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new ulong[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadULong();
            return returnsV;
        }

        public ulong[][] ReadULongArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new ulong[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadULongArr();
            return returnsV;
        }

        public ulong[][][] ReadULongArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new ulong[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadULongArr2();
            return returnsV;
        }

        public void ReadULongArr(ref ulong[] arr, int arrayOffset = 0)
        {
            // Same ref contract as ReadLongArr: no allocation at this level, and arr must be long
            // enough.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadULong();
        }

        public void ReadULongArr2(ref ulong[][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadULongArr();
        }

        public void ReadULongArr3(ref ulong[][][] arr, int arrayOffset = 0)
        {
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadULongArr2();
        }

        #endregion

        #region Float


        /// <summary>
        /// Stores the raw 4-byte float bits when FloatPrecision is -1 or less. Otherwise stores an
        /// int scaled by it, as ReadFloat reads it: with 0.0001, 1.2345 is stored as 12345.
        /// </summary>
        public void Write(float v)
        {
            // Any FloatPrecision above -1, including 0 or -0.5, selects the scaled path.
            // Math.Round sends halves to the even integer, and the int cast limits the range: with
            // 0.0001 only magnitudes up to about 214748.36 fit.
            if (FloatPrecision <= -1f)
                Add(BitConverter.GetBytes(v));
            else
                Write((int)Math.Round(v / FloatPrecision));
        }

        public void Write(float[] v)
        {
            // Each element is 4 bytes in both modes, scaled int or raw float, so the array's size
            // does not depend on FloatPrecision; only the values do.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(float[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(float[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public float ReadFloat()
        {
            // Must see the same FloatPrecision as the writer: a value written with 0.0001 and read
            // with 0.001 comes back ten times larger. The scaled product is computed in float, so
            // 12345 reads as the float nearest 1.2345.
            if (FloatPrecision <= -1f)
                return BitConverter.ToSingle(Buffer, OffsetPos(4));
            else
                return ReadInt() * FloatPrecision;
        }

        public float[] ReadFloatArr()
        {
            // Consumes the header plus 4 bytes per element in either mode.
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new float[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadFloat();
            return returnsV;
        }

        public float[][] ReadFloatArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new float[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadFloatArr();
            return returnsV;
        }

        public float[][][] ReadFloatArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new float[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadFloatArr2();
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个float型数组，这个方法会把数据赋值到传入的arr float数组中
         * 
         * 保证了不会触发GC 省去了 new float [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadFloatArr(ref float[] arr, int arrayOffset = 0)
        {
            // Writes into arr from arrayOffset; entries past the stored count keep their old
            // values.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadFloat();
        }

        public void ReadFloatArr2(ref float[][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
                arr[i + arrayOffset] = ReadFloatArr();
        }

        public void ReadFloatArr3(ref float[][][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
                arr[i + arrayOffset] = ReadFloatArr2();
        }

        #endregion

        #region Double


        /// <summary>
        /// Stores the raw 8-byte double bits when FloatPrecision is -1 or less. Otherwise stores a
        /// long scaled by it, as ReadDouble reads it.
        /// </summary>
        public void Write(double v)
        {
            // Scaled doubles take 8 bytes and scaled floats 4, so pairing Write(double) with
            // ReadFloat misaligns the stream. The divisor is the same factor ReadDouble multiplies
            // by: 2.25 with 0.0001 is stored as 22500.
            if (FloatPrecision <= -1f)
                Add(BitConverter.GetBytes(v));
            else
                Write((long)Math.Round(v / (double)(decimal)FloatPrecision));
        }

        public void Write(double[] v)
        {
            // Element size is 8 bytes in either mode.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(double[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(double[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        /// <summary>
        /// In scaled mode, reads an 8-byte long times FloatPrecision. With 0.0001, a stored 5000
        /// reads as 0.5. The product is computed in double, with the precision's decimal value
        /// (0.0001, not the float's 0.000099999997).
        /// </summary>
        public double ReadDouble()
        {
            // Both float and double test the same field, so they always share one mode.
            if (FloatPrecision <= -1f)
                return BitConverter.ToDouble(Buffer, OffsetPos(8));
            else
                return ReadLong() * (double)(decimal)FloatPrecision;
        }

        public double[] ReadDoubleArr()
        {
            // Consumes the header plus 8 bytes per element.
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new double[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadDouble();
            return returnsV;
        }

        public double[][] ReadDoubleArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new double[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadDoubleArr();
            return returnsV;
        }

        public double[][][] ReadDoubleArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new double[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadDoubleArr2();
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个double型数组，这个方法会把数据赋值到传入的arr double数组中
         * 
         * 保证了不会触发GC 省去了 new double [] 的过程 arr的长度一定大于等于本身的长度
         */
        public void ReadDoubleArr(ref double[] arr, int arrayOffset = 0)
        {
            // Fills arr from arrayOffset; arr must hold arrayOffset plus the stored count.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadDouble();
        }

        public void ReadDoubleArr2(ref double[][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
                arr[i + arrayOffset] = ReadDoubleArr();
        }

        public void ReadDoubleArr3(ref double[][][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
                arr[i + arrayOffset] = ReadDoubleArr2();
        }
        #endregion

        #region String


        /// <summary>
        /// 写入一个字符串
        /// </summary>
        public void Write(string v)
        {
            // A null string is written as empty, so it reads back as "" rather than null.
            if (v == null) v = "";
            // The header holds the UTF-8 byte count, not the character count: "é" is one character
            // but two bytes, so it is stored as header 2 followed by 2 bytes.
            var bytes = Encoding.UTF8.GetBytes(v);
            // The width comes from StrHeadByteLength, separate from array counts; with width 2, a
            // string over 65535 bytes gets a wrapped header.
            WriteLength(bytes.Length, StrHeadByteLength);
            Add(bytes);
        }

        public void Write(string[] v)
        {
            // The count uses ArrayHeadByteLength, while each element carries its own string
            // header: {"ab", null} takes 2 + (4+2) + (4+0) = 12 bytes with the default widths.
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(string[][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public void Write(string[][][] v)
        {
            WriteLength(v.Length, ArrayHeadByteLength);
            foreach (var one in v)
            {
                Write(one);
            }
        }

        public string ReadStr()
        {
            int length = ReadLength(StrHeadByteLength);
            // Pos is moved past the body before decoding; GetString throws if the range runs past
            // Buffer's end, and a length of 0 gives an empty string.
            int offset = Pos;
            Pos += length;
            return Encoding.UTF8.GetString(Buffer, offset, length);
        }

        public string[] ReadStrArr()
        {
            // Each element needs its own string header after the array count, matching
            // Write(string[]).
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new string[length];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadStr();
            return returnsV;
        }

        public string[][] ReadStrArr2()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new string[length][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadStrArr();
            return returnsV;
        }

        public string[][][] ReadStrArr3()
        {
            int length = ReadLength(ArrayHeadByteLength);
            var returnsV = new string[length][][];
            for (int i = 0; i < returnsV.Length; i++)
                returnsV[i] = ReadStrArr2();
            return returnsV;
        }

        /**
         * 这个方法跟ReadByteArr的区别就是前者返回一个string型数组，这个方法会把数据赋值到传入的arr string数组中
         * 
         * 保证了不会触发GC 省去了 new string [] 的过程 arr的长度一定大于等于本身的长度
         */

        public void ReadStrArr(ref string[] arr, int arrayOffset = 0)
        {
            // Strings are still decoded into new objects; only the array slots are reused.
            int length = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < length; i++)
                arr[i + arrayOffset] = ReadStr();
        }

        public void ReadStrArr2(ref string[][] arr, int arrayOffset = 0)
        {
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
                arr[i + arrayOffset] = ReadStrArr();
        }

        public void ReadStrArr3(ref string[][][] arr, int arrayOffset = 0)
        {
            // Reuses only the outermost array; ReadStrArr2 allocates the inner levels.
            int len = ReadLength(ArrayHeadByteLength);
            for (int i = 0; i < len; i++)
                arr[i + arrayOffset] = ReadStrArr2();
        }
        #endregion
    }
}
