/*
 * Writes and reads primitive values, strings, dates, arrays and a double-to-double dictionary to
 * and from a Stream as raw bytes, with each Put method paired with a Get method that must be
 * called in the same order on the same data. Fixed-size numbers go through BitConverter, so they
 * use the machine's byte order. Variable-length values carry a length prefix in front of their
 * bytes, and a negative or reserved prefix marks null. The prefix is a short, an int, a single
 * byte or the packed PutIntArch form, depending on the method. All reads go through ReadArray,
 * GetByte or InitialCapacity, which throw EndOfStreamException when the stream holds fewer bytes
 * than a prefix promises.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace belmelio.utils.Converters {
    public partial class BinaryConverter : IBinaryConverter {
        static readonly int SerializeVersion;
        readonly int versionOfSerialize;
        public BinaryConverter() {
            // Each instance keeps the value that the static SerializeVersion holds when the
            // instance is built.
            versionOfSerialize = SerializeVersion;
        }
        public int VersionOfSerialize { get { return versionOfSerialize; } }

        static void WriteArray( Stream stream, byte[] array ) {
            // Writes the whole array with no length prefix, so the reader must already know how
            // many bytes to take.
            stream.Write( array, 0, array.Length );
        }
        static byte[] ReadArray( Stream stream, int len ) {
            // On a seekable stream, a request longer than the remaining bytes fails before any
            // buffer of len bytes is allocated.
            if(stream.CanSeek && stream.Length - stream.Position < len)
                throw new EndOfStreamException();
            if(!stream.CanSeek)
                return ReadArrayGrowing( stream, len );
            // Read may return fewer bytes than asked, so the loop keeps filling from offset len1.
            // It stops after 20 calls even if some calls return 0.
            int len1 = 0, try_ = 20;
            var buf = new byte[ len ];
            while(len1 < len && try_-- > 0)
                len1 += stream.Read( buf, len1, len - len1 );
            if(len1 < len)
                throw new EndOfStreamException();
            return buf;
        }
        private static byte[] ReadArrayGrowing( Stream stream, int len ) {
            using(var ms = new MemoryStream()) {
                // The buffer grows only as bytes actually arrive, in chunks of at most 81920
                // bytes. A large prefix from a non-seekable stream therefore does not allocate its
                // full size up front.
                var chunk = new byte[ Math.Min( len, 81920 ) ];
                int try_ = 20;
                while(ms.Length < len && try_ > 0) {
                    var n = stream.Read( chunk, 0, (int) Math.Min( chunk.Length, len - ms.Length ) );
                    // Only empty reads use up the 20 tries. Reads that return data continue until
                    // len bytes are collected.
                    if(n <= 0) {
                        try_--;
                        continue;
                    }
                    ms.Write( chunk, 0, n );
                }
                if(ms.Length < len)
                    throw new EndOfStreamException();
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Gives the starting List capacity for count items of at least itemSize bytes each. The
        /// cast to long keeps count * itemSize from overflowing int. A non-seekable stream gets 0,
        /// so the list grows as items are read.
        /// </summary>
        private static int InitialCapacity( Stream stream, int count, int itemSize ) {
            if(!stream.CanSeek)
                return 0;
            if(stream.Length - stream.Position < (long) count * itemSize)
                throw new EndOfStreamException();
            return count;
        }

        public void PutBool( Stream stream, bool val ) {
            // Stored as one byte, 1 for true and 0 for false.
            var val1 = Convert.ToByte( val );
            var buf = new byte[] { val1 };
            WriteArray( stream, buf );
        }

        #region == Read/Write simple data types ==
        /// <summary>
        /// Unlike GetBool, end of stream gives null instead of an exception. Any nonzero byte reads
        /// as true.
        /// </summary>
        public bool? GetNullBool( Stream stream ) {
            var val1 = stream.ReadByte();
            if(val1 == -1) return null;
            return Convert.ToBoolean( (byte) val1 );
        }

        public bool GetBool( Stream stream ) {
            var val1 = stream.ReadByte();
            if(val1 == -1) throw new EndOfStreamException();
            return Convert.ToBoolean( (byte) val1 );
        }
        public void PutByte( Stream stream, byte val ) {
            stream.WriteByte( val );
        }
        public byte GetByte( Stream stream ) {
            var val1 = stream.ReadByte();
            if(val1 == -1) throw new EndOfStreamException();
            return (byte) val1;
        }
        //---------------------------------
        public void PutShort( Stream stream, short val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public short GetShort( Stream stream ) {
            var buf = ReadArray( stream, 2 );
            var val = BitConverter.ToInt16( buf, 0 );
            return val;
        }
        public void PutUShort( Stream stream, ushort val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public ushort GetUShort( Stream stream ) {
            var buf = ReadArray( stream, 2 );
            var val = BitConverter.ToUInt16( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutInt( Stream stream, int val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public int GetInt( Stream stream ) {
            var buf = ReadArray( stream, 4 );
            // ReadArray either returns a full buffer or throws.
            if(buf == null) return -1;
            var val = BitConverter.ToInt32( buf, 0 );
            return val;
        }
        public void PutNullInt( Stream stream, int? val ) {
            // A presence byte comes first. The four value bytes follow only when it is true, so a
            // null takes one byte and a value takes five.
            PutBool( stream, val.HasValue );
            if(val.HasValue)
                PutInt( stream, val.Value );
        }
        public int? GetNullInt( Stream stream ) {
            bool ok = GetBool( stream );
            if(!ok) return null;
            var buf = ReadArray( stream, 4 );
            var val = BitConverter.ToInt32( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutIntArch( Stream stream, int value ) {
            byte neg, code;
            if(value < 0) {
                // Stores the magnitude with a separate sign bit. checked makes int.MinValue throw
                // OverflowException, because it has no positive counterpart.
                value = checked( -value );
                neg = 1;
            }
            else
                neg = 0;
            var bytes = BitConverter.GetBytes( value );
            // Selects the fewest bytes that fit the magnitude: 5 bits in the first byte plus 8
            // bits per extra byte. Magnitudes of 2^29 or more cannot fit and throw.
            if(value < Math.Pow( 2, 5 )) code = 0;
            else if(value < Math.Pow( 2, 13 )) code = 1;
            else if(value < Math.Pow( 2, 21 )) code = 2;
            else if(value < Math.Pow( 2, 29 )) code = 3;
            else throw new OverflowException();

            // bytes[code] is the highest byte in use. BitConverter indexes from the low byte on
            // little-endian machines.
            stream.WriteByte( (byte) ((bytes[ code ] & 0x1F) | (code << 6) | (neg << 5)) );
            // The extra bytes follow from high to low, which is the order GetIntArch expects.
            for(var i = code - 1; i >= 0; i--)
                stream.WriteByte( bytes[ i ] );
        }
        /// <summary>
        /// Reverses PutIntArch. It rebuilds the little-endian byte array from the top byte down,
        /// then applies the sign. 0x41 0x2C reads back as bytes {0x2C, 0x01, 0, 0}, which is 300.
        /// </summary>
        public int GetIntArch( Stream stream ) {
            var bytes = new byte[ 4 ];
            var positionByte = GetByte( stream );
            // The top two bits give the number of bytes that follow and also the index of the
            // highest byte.
            var size = (byte) (positionByte >> 6);
            var neg = (byte) (positionByte & 0x20);
            bytes[ size ] = (byte) (positionByte & 0x1F);
            for(var i = size - 1; i >= 0; i--)
                bytes[ i ] = GetByte( stream );
            var value = BitConverter.ToInt32( bytes, 0 );
            if(neg > 0)
                value = -value;
            return value;
        }
        //---------------------------------
        public void PutUInt( Stream stream, uint val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public uint GetUInt( Stream stream ) {
            var buf = ReadArray( stream, 4 );
            var val = BitConverter.ToUInt32( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutLong( Stream stream, long val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public long GetLong( Stream stream ) {
            var buf = ReadArray( stream, 8 );
            var val = BitConverter.ToInt64( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutULong( Stream stream, ulong val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public ulong GetULong( Stream stream ) {
            var buf = ReadArray( stream, 8 );
            var val = BitConverter.ToUInt64( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutFloat( Stream stream, float val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public float GetFloat( Stream stream ) {
            var buf = ReadArray( stream, 4 );
            var val = BitConverter.ToSingle( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutDouble( Stream stream, double val ) {
            var buf = BitConverter.GetBytes( val );
            WriteArray( stream, buf );
        }
        public double GetDouble( Stream stream ) {
            var buf = ReadArray( stream, 8 );
            var val = BitConverter.ToDouble( buf, 0 );
            return val;
        }
        //---------------------------------
        public void PutShortString( Stream stream, string val ) {
            // 0xFF is reserved as the null marker, so a non-null string can hold at most 254 UTF-8
            // bytes.
            if(val == null) {
                PutByte( stream, 0xFF );
                return;
            }
            // The text is encoded with Encoding.Default and those bytes are converted to UTF-8.
            // The length prefix counts UTF-8 bytes, not characters.
            var dbuf1 = Encoding.Default.GetBytes( val );
            var buf = Encoding.Convert( Encoding.Default, Encoding.UTF8, dbuf1 );
            if(buf.Length >= 0xFF)
                throw new ArgumentOutOfRangeException( nameof( val ) );
            // "abc" is written as 0x03 followed by the three letter bytes.
            PutByte( stream, (byte) buf.Length );
            WriteArray( stream, buf );
        }
        public string GetShortString( Stream stream ) {
            int len = GetByte( stream );
            if(len == 0xFF)
                return null;
            // A zero length skips the read entirely.
            if(len == 0)
                return string.Empty;
            var buf = ReadArray( stream, len );
            var val1 = Encoding.UTF8.GetString( buf, 0, len );
            return val1;
        }
        //---------------------------------
        public void PutString( Stream stream, string val ) {
            // A short length of -1 marks null. The reader treats any negative length as null.
            if(val == null) {
                PutShort( stream, -1 );
                return;
            }
            var dbuf1 = Encoding.Default.GetBytes( val );
            var buf = Encoding.Convert( Encoding.Default, Encoding.UTF8, dbuf1 );
            PutShort( stream, (short) buf.Length );
            WriteArray( stream, buf );
        }
        public string GetString( Stream stream ) {
            var len = GetShort( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return string.Empty;
            var buf = ReadArray( stream, len );
            var val1 = Encoding.UTF8.GetString( buf, 0, len );
            return val1;
        }
        //---------------------------------
        public void PutStringASCII_ByteLen( Stream stream, string val ) {
            // Strings over 254 characters are cut to 251 characters plus "...", which is 254 in
            // total. Adding 1 for the prefix then still fits in a byte.
            if(val != null && val.Length > 254)
                val = val.Substring( 0, 251 ) + "...";
            // The prefix is the byte count plus one, so 0 marks null and 1 marks empty. "hi" is
            // written as 0x03 'h' 'i'.
            if(val != null) {
                if(val == "")
                    PutByte( stream, 1 );
                else {
                    var buf = Encoding.ASCII.GetBytes( val );
                    PutByte( stream, (byte) (buf.Length + 1) );
                    WriteArray( stream, buf );
                }
            }
            else
                PutByte( stream, 0 );
        }
        /// <summary>
        /// Subtracts the +1 from the prefix to get the byte count.
        /// </summary>
        public string GetStringASCII_ByteLen( Stream stream ) {
            int len = GetByte( stream );
            if(len == 0)
                return null;
            if(len == 1)
                return string.Empty;
            var buf = ReadArray( stream, len - 1 );
            return Encoding.ASCII.GetString( buf, 0, len - 1 );
        }
        //---------------------------------
        public void PutLongString( Stream stream, string val ) {
            // Uses a four-byte int prefix, with -1 marking null.
            if(val == null) {
                PutInt( stream, -1 );
                return;
            }
            var dbuf1 = Encoding.Default.GetBytes( val );
            var buf = Encoding.Convert( Encoding.Default, Encoding.UTF8, dbuf1 );
            PutInt( stream, buf.Length );
            WriteArray( stream, buf );
        }
        public string GetLongString( Stream stream ) {
            var len = GetInt( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return string.Empty;
            var buf = ReadArray( stream, len );
            var val1 = Encoding.UTF8.GetString( buf, 0, len );
            return val1;
        }
        //---------------------------------
        public void PutStringArch( Stream stream, string val ) {
            if(val == null) {
                // -1 packs to the single byte 0x21, which GetIntArch turns back into a negative
                // length.
                PutIntArch( stream, -1 );
                return;
            }
            var dbuf1 = Encoding.Default.GetBytes( val );
            var buf = Encoding.Convert( Encoding.Default, Encoding.UTF8, dbuf1 );
            // Short strings cost one prefix byte. For example, any length below 32 fits in the
            // first byte.
            PutIntArch( stream, buf.Length );
            WriteArray( stream, buf );
        }
        public string GetStringArch( Stream stream ) {
            var len = GetIntArch( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return string.Empty;
            var buf = ReadArray( stream, len );
            var val1 = Encoding.UTF8.GetString( buf, 0, len );
            return val1;
        }
        //---------------------------------
        public void PutDateTime( Stream stream, DateTime val ) {
            // Only Ticks is written, so DateTimeKind is not kept. GetDateTime returns a value with
            // Kind Unspecified.
            PutLong( stream, val.Ticks );
        }
        public DateTime GetDateTime(Stream stream) {
            return new DateTime(this.GetLong(stream));
        }
        /// <summary>
        /// Uses the ToBinary form, which keeps DateTimeKind, unlike PutDateTime.
        /// </summary>
        public void PutNullDate( Stream stream, DateTime? fromDate ) {
            PutBool( stream, fromDate.HasValue );
            if(fromDate.HasValue)
                PutDateTimeCorrect( stream, fromDate.Value );
        }
        public DateTime? GetNullDate( Stream stream ) {
            bool ok = GetBool( stream );
            if(!ok) return null;
            return GetDateTimeCorrect( stream );
        }
        public void PutDateTimeCorrect( Stream stream, DateTime val ) {
            // ToBinary packs ticks and Kind into one long. DateTime.FromBinary restores both in
            // GetDateTimeCorrect.
            PutLong( stream, val.ToBinary() );
        }
        public DateTime GetDateTimeCorrect( Stream stream ) {
            var val = GetLong( stream );
            return DateTime.FromBinary( val );
        }
        #endregion
        //------ down is not type ---------
        //---------------------------------
        public void PutByteArray( Stream stream, byte[] val ) {
            // Null and empty arrays both write a length of 0, so both read back as an empty array.
            if(val == null || val.Length == 0) {
                PutInt( stream, 0 );
                return;
            }
            PutInt( stream, val.Length );
            WriteArray( stream, val );
        }
        public byte[] GetByteArray( Stream stream ) {
            var len = GetInt( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return new byte[ 0 ];
            var buf = ReadArray( stream, len );
            return buf;
        }
        //---------------------------------
        public void PutIntArray( Stream stream, int[] val ) {
            // Null is written as length -1. Each element follows as four bytes.
            if(val == null) {
                PutInt( stream, -1 );
                return;
            }
            PutInt( stream, val.Length );
            for(var i = 0; i < val.Length; i++)
                PutInt( stream, val[ i ] );
        }
        public int[] GetIntArray( Stream stream ) {
            var len = GetInt( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return new int[ 0 ];
            // At least 4 bytes per element must remain on a seekable stream, or InitialCapacity
            // throws before reading.
            var buf = new List<int>( InitialCapacity( stream, len, 4 ) );
            for(var i = 0; i < len; i++)
                buf.Add( GetInt( stream ) );
            return buf.ToArray();
        }
        //---------------------------------
        public void PutIntArchArray( Stream stream, int[] val ) {
            if(val == null) {
                PutIntArch( stream, -1 );
                return;
            }
            // The count and each element use the packed form, so small values take one byte each.
            PutIntArch( stream, val.Length );
            for(var i = 0; i < val.Length; i++)
                PutIntArch( stream, val[ i ] );
        }
        public int[] GetIntArchArray( Stream stream ) {
            var len = GetIntArch( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return new int[ 0 ];
            // Each packed int takes at least one byte, so 1 is the minimum size per item for the
            // length check.
            var buf = new List<int>( InitialCapacity( stream, len, 1 ) );
            for(var i = 0; i < len; i++)
                buf.Add( GetIntArch( stream ) );
            return buf.ToArray();
        }
        //---------------------------------
        public void PutLongArray( Stream stream, long[] val ) {
            if(val == null) {
                PutInt( stream, -1 );
                return;
            }
            PutInt( stream, val.Length );
            // Each element is eight bytes.
            for(var i = 0; i < val.Length; i++)
                PutLong( stream, val[ i ] );
        }
        public long[] GetLongArray( Stream stream ) {
            var len = GetInt( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return new long[ 0 ];
            var buf = new List<long>( InitialCapacity( stream, len, 8 ) );
            for(var i = 0; i < len; i++)
                buf.Add( GetLong( stream ) );
            return buf.ToArray();
        }
        //---------------------------------
        public void PutDateTimeArray( Stream stream, DateTime[] val ) {
            if(val == null) {
                PutInt( stream, -1 );
                return;
            }
            PutInt( stream, val.Length );
            // Each element is written by PutDateTime, as ticks only.
            for(var i = 0; i < val.Length; i++)
                PutDateTime( stream, val[ i ] );
        }
        public DateTime[] GetDateTimeArray( Stream stream ) {
            var len = GetInt( stream );
            if(len < 0)
                return null;
            if(len == 0)
                return new DateTime[ 0 ];
            // Each element is read by GetDateTime, matching PutDateTimeArray, which writes ticks
            // only.
            var buf = new List<DateTime>( InitialCapacity( stream, len, 8 ) );
            for(var i = 0; i < len; i++)
                buf.Add( GetDateTime( stream ) );
            return buf.ToArray();
        }
        //---------------------------------
        public void PutDictionary( Stream stream, IDictionary<double, double> val ) {
            if(val == null) {
                PutInt( stream, -1 );
                return;
            }
            // Writes the entry count, then for each entry its key and value as two doubles, in the
            // dictionary's enumeration order.
            PutInt( stream, val.Count );
            foreach(System.Collections.Generic.KeyValuePair<double, double> kv in val) {
                PutDouble( stream, kv.Key );
                PutDouble( stream, kv.Value );
            }
        }
        public IDictionary<double, double> GetDictionary( Stream stream ) {
            var len = GetInt( stream );
            if(len < 0)
                return null;
            var res = new Dictionary<double, double>();
            if(len == 0) return res;
            for(var i = 0; i < len; i++) {
                // C# evaluates the arguments left to right, so the key is read before the value,
                // matching the write order. A repeated key in the data makes Add throw
                // ArgumentException.
                res.Add( GetDouble( stream ), GetDouble( stream ) );
            }
            return res;
        }
    }
}
