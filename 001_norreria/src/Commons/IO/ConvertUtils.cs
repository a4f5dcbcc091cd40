using System;
using System.Linq;

namespace belmelio.Commons.IO
{
    public class ConvertUtils
    {

		/// returns int.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static int GetNetInt(byte[] data, int from) {
			return (int)(data[from++] & 0xFF | (data[from++] << 8) & 0xFF00 | (data[from++] << 16) & 0xFF0000 | (data[from] << 24) & 0xFF000000);
		}

		public static long GetNetUInt(byte[] data, int from)
		{
			return (data[from++] & 0xFF | (data[from++] << 8) & 0xFF00) |
				(data[from++] << 16) & 0xFF0000 | (data[from] << 24) & 0xFF000000;
		}

		/// retursn short
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static short GetNetShort(byte[] data, int from)
		{
			return (short)GetNetUShort(data, from);
		}

		/// <summary>
		/// Returns short
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static int GetNetUShort(byte[] data, int from)
		{
			return data[from++] & 0xFF | (data[from++] << 8) & 0xFF00;
		}

		/// <summary>
		/// Returns byte.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static int GetNetByte(byte [] data, int from)
        {
			return data[from++] & 0xFF;
        }
			
		/// <summary>
		/// Returns long.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static long GetNetLong(byte[] data, int from)
		{
			return (data[from++] & 0xFF | (data[from++] << 8) & 0xFF00 |
				(data[from++] << 16) & 0xFF0000 | (data[from++] << 24) & 0xFF000000) |
				((long)data[from++] << 32) & 0xFF00000000L | ((long)data[from++] << 40) & 0xFF0000000000L |
				((long)data[from++] << 48) & 0xFF000000000000L | ((long)data[from++] << 56) & unchecked((long)0xFF00000000000000L);
		}

		/// <summary>
		/// Returns double.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static double GetNetDouble(byte[] data, int from)
		{
			return BitConverter.Int64BitsToDouble(GetNetLong(data, from));
		}

		/// <summary>
		/// Writes int to byte[] array in ordered from.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetInt(byte[] data, int from, int value)
		{
			data[from++] = (byte)value ;
			data[from++] = (byte)(value >>  8 ) ;
			data[from++] = (byte)(value >> 16) ;
			data[from] = (byte)(value >> 24) ;
		}

		public static void PutNetUInt(byte[] data, int from, long value)
		{
			data[from++] = (byte)value;
			data[from++] = (byte)(value >> 8 );
			data[from++] = (byte)(value >> 16);
			data[from] = (byte)(value >> 24);
		}

		/// <summary>
		/// Writes short to byte[] array in ordered from.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetShort(byte[] data, int from, short value)
		{
			data[from++] = (byte)(value);
			data[from++] = (byte)(value >> 8);
		}

		/// <summary>
		/// Writes short as unsigned to byte[] array in ordered from.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetUShort(byte[] data, int from, int value)
		{
			data[from++] = (byte)(value);
			data[from++] = (byte)((value) >> 8);
		}

		/// <summary>
		/// Writes byte to byte[] array in ordered from.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetByte(byte[] data, int from, int value)
        {
			data[from++] = (byte)(value );
        }

		/// <summary>
		/// Writes long to byte[] array in ordered from.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetLong(byte[] data, int from, long value)
		{
			data[from++] = (byte)(value  );
			data[from++] = (byte)(value >>  8 );
			data[from++] = (byte)(value >> 16 );
			data[from++] = (byte)(value >> 24 );
			data[from++] = (byte)(value >> 32 );
			data[from++] = (byte)(value >> 40 );
			data[from++] = (byte)(value >> 48 );
			data[from] = (byte)(value >> 56);
		}

		/// <summary>
		/// Writes double to byte[] array in ordered from.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetDouble(byte[] data, int from, double value)
		{
			PutNetLong(data, from, BitConverter.DoubleToInt64Bits(value));
		}

		/// <summary>
		/// Putting a bool to the array.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <param name="value"></param>
		public static void PutNetBool(byte[] data, int from, bool value)
		{
			data[from] = (byte)(value == true ? 1 : 0);
		}


		/// <summary>
		/// Getting a bool from the array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="from"></param>
		/// <returns></returns>
		public static bool GetNetBool(byte[] data, int from)
		{
			if (data[from] != 0)
				return true;
			return false;
		}

	}
}
