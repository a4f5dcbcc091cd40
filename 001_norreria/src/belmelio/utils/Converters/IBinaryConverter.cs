/*
 * Declares paired Put and Get operations that write values to a Stream and read them back,
 * covering primitives, nullable values, several string forms, dates, arrays and a double-to-double
 * dictionary. IBinarySerializable objects receive an implementation in SaveToStream and
 * LoadFromStream. Nothing in the stream names a field, so loading must make the same calls in the
 * same order as saving.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace belmelio.utils.Converters
{
    public interface IBinaryConverter
    {
        // bool
        void PutBool(Stream stream, bool val);
        bool GetBool(Stream stream);

        /// <summary>
        /// The nullable result lets a stored absent value come back as null instead of false.
        /// </summary>
        Boolean? GetNullBool(Stream stream);

        // byte
        void PutByte(Stream stream, byte val);
        byte GetByte(Stream stream);

        // short
        void PutShort(Stream stream, short val);
        short GetShort(Stream stream);

        // ushort
        void PutUShort(Stream stream, UInt16 val);
        UInt16 GetUShort(Stream stream);

        // int
        void PutInt(Stream stream, int val);
        int GetInt(Stream stream);
        void PutNullInt(Stream stream, int? val);
        /// <summary>
        /// Read with GetNullInt only what PutNullInt wrote: the interface does not promise the same
        /// layout as PutInt, and a mismatched read can misalign every later field.
        /// </summary>
        int? GetNullInt(Stream stream);
        
        // uint
        void PutUInt(Stream stream, uint val);
        uint GetUInt(Stream stream);

        // long
        void PutLong(Stream stream, long val);
        long GetLong(Stream stream);

        // ulong
        void PutULong(Stream stream, UInt64 val);
        UInt64 GetULong(Stream stream);

        // float
        void PutFloat(Stream stream, float val);
        float GetFloat(Stream stream);

        // double
        void PutDouble(Stream stream, double val);
        double GetDouble(Stream stream);


        // int "archived"
        void PutIntArch(Stream stream, int value);
        int GetIntArch(Stream stream);

        // string 
        void PutShortString(Stream stream, string val);
        /// <summary>
        /// The short, plain, ASCII, long and Arch string forms are separate pairs, so a string must
        /// be read with the Get of the form it was written in.
        /// </summary>
        string GetShortString(Stream stream);

        void PutString(Stream stream, string val);
        string GetString(Stream stream);

        //String Ascii
        void PutStringASCII_ByteLen(Stream stream, string val);
        string GetStringASCII_ByteLen(Stream stream);

        // long string 
        void PutLongString(Stream stream, string val);
        string GetLongString(Stream stream);

        // int string - archived
        void PutStringArch(Stream stream, string val);
        string GetStringArch(Stream stream);



        // DataTime

        void PutDateTime(Stream stream, DateTime val);
        DateTime GetDateTime(Stream stream);
        
        void PutDateTimeCorrect(Stream stream, DateTime val);
        void PutNullDate(Stream stream, DateTime? fromDate);

        DateTime? GetNullDate(Stream stream);
        /// <summary>
        /// This is the counterpart of PutDateTimeCorrect, declared after the nullable-date pair;
        /// use it, not GetDateTime, for values written that way.
        /// </summary>
        DateTime GetDateTimeCorrect(Stream stream);

        // raw byte array
        void PutByteArray(Stream stream, byte[] val);
        byte[] GetByteArray(Stream stream);

        // int array
        void PutIntArray(Stream stream, int[] val);
        int[] GetIntArray(Stream stream);

        // long array
        void PutLongArray(Stream stream, long[] val);
        long[] GetLongArray(Stream stream);

        // DataTime array
        void PutDateTimeArray(Stream stream, DateTime[] val);
        DateTime[] GetDateTimeArray(Stream stream);
        // int array archived
        void PutIntArchArray(Stream stream, int[] val);
        int[] GetIntArchArray(Stream stream);

        // float, float dictionary
        void PutDictionary(Stream stream, IDictionary<double, double> val);
        /// <summary>
        /// It returns the IDictionary interface, so callers should depend only on its members, not
        /// on a concrete dictionary class.
        /// </summary>
        IDictionary<double, double> GetDictionary(Stream stream);


        // serialization versions history
        int VersionOfSerialize { get; }
    }
}
