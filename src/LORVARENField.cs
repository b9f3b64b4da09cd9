using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// A Network Field Container class
/// </summary>
public class LORVARENField 
{
    /// <summary>
    /// Raw content. It may be null after the default constructor or a rejected multi-dimensional
    /// input; several getters then throw rather than log.
    /// </summary>
    private byte[]      data;

    /// <summary>
    /// Default Class Constructor.
    /// </summary>
    public LORVARENField() {} // default constructor

    /// <summary>
    /// Create a new LORVARENField with the given byte
    /// </summary>
    /// <param name="c">char to copy to the new field</param>
    public LORVARENField(byte c)
    {
        this.data = new byte[1];
        this.data[0] = c;
    }
    /// <summary>
    /// Create a new LORVARENField with the given SIGNED byte
    /// </summary>
    /// <param name="c">SIGNED char to copy to the new field</param>
    public LORVARENField(sbyte c)
    {
        this.data = new byte[1];
        // The cast keeps the bit pattern in the default unchecked context, so -1 is stored as 255.
        this.data[0] = (byte)c;
    }

    /// <summary>
    /// Create a new LORVARENField with the same content as the passed field
    /// </summary>
    /// <param name="f">Existing field to copy data from</param>
    public LORVARENField(LORVARENField f)
	{
        // Works on a copy, so later changes to f do not reach this field; null data stays null.
        this.data = f.GetDataCopy();
    }
      
    /// <summary>
    /// Convert a string to an LORVARENField
    /// </summary>
    /// <param name="s">string to convert</param>
    public LORVARENField(string s)
	{
        // Encoded as UTF-8, matching GetString. A null string throws.
        this.data = System.Text.Encoding.UTF8.GetBytes(s);
    }

    /// <summary>
    /// Convert a byte array to an LORVARENField
    /// </summary>
    /// <param name="buf">byte array to convert</param>
    public LORVARENField(byte[] buf)
	{		
        // The caller's array is kept, not copied, so later writes to buf change this field's
        // content.
        this.data = buf;
    }

    /// <summary>
    /// Convert a 2 dimensional array of bytes to a LORVARENField
    /// </summary>
    /// <param name="barr">2 dimensional byte array of bytes</param>
    public LORVARENField(byte[][] barr)
	{
        if (barr == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][]) - null parameter !");
            return;
        }

        int nRows = barr.Length;
        if (nRows == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][]) - invalid input: 0 rows !");
            return;
        }

        if (barr[0] == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][]) - invalid input: null rows !");
            return;
        }
        
        // Row length comes from row 0 only. Every row must be at least that long or Array.Copy
        // throws; longer rows are cut to it, and a null later row throws.
        int floors = barr[0].Length;
        if (floors == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][]) - invalid input: zero length rows !");
            return;
        }

        // Rows are laid out end to end: with 3 rows of 4 bytes, row 1 occupies bytes 4 to 7 of the
        // 12.
        this.data = new byte[nRows * floors];
        for (int i = 0; i < nRows; i++)
        {
            Array.Copy(barr[i], 0, this.data, i * floors, floors);
        }
    }

    /// <summary>
    /// Convert a 3 dimensional array of bytes to a LORVARENField
    /// </summary>
    /// <param name="barr">3 dimensional byte array of bytes</param>
    public LORVARENField(byte[][][] barr)
	{
        if (barr == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - null parameter !");
            return;
        }

        int nRows = barr.Length;
        if (nRows == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: 0 rows !");
            return;
        }

        if (barr[0] == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: null rows !");
            return;
        }

        // Column count and floor length come from barr[0] and barr[0][0] only; later entries must
        // be at least as long.
        int nColumns = barr[0].Length;
        if (nColumns == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: zero length rows !");
            return;
        }

        if (barr[0][0] == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: null floors !");
            return;
        }

        int nFloors = barr[0][0].Length;
        if (nFloors == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: zero length floors !");
            return;
        }

        this.data = new byte[nRows * nColumns * nFloors];
        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < nColumns; j++)
            {
                // Row-major layout: with 2 rows, 3 columns and 4 floors, barr[1][2] starts at
                // 1*3*4 + 2*4 = 20 of 24 bytes.
                Array.Copy(barr[i][j], 0, this.data, i * nFloors * nColumns + j * nFloors, nFloors);
            }
        }
    }

    /// <summary>
    /// Convert a byte array to a SIGNED LORVARENField
    /// </summary>
    /// <param name="arr">byte array to convert</param>
    public LORVARENField(sbyte[] arr)
	{
        // not sure if this works this way (endians)
        this.data = Array.ConvertAll<sbyte, byte>(arr, delegate(sbyte b) { return (byte)b; });
    }
        
    /// <summary>
    /// Convert a 2 dimensional array of SIGNED bytes to a LORVARENField
    /// </summary>
    /// <param name="barr">2 dimensional byte array of SIGNED bytes</param>
    public LORVARENField(sbyte[][] barr)
	{
        if (barr == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(sbyte[][]) - null parameter !");
            return;
        }

        int nRows = barr.Length;
        if (nRows == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(sbyte[][]) - invalid input: 0 rows !");
            return;
        }

        if (barr[0] == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(sbyte[][]) - invalid input: null rows !");
            return;
        }

        int floors = barr[0].Length;
        if (floors == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(sbyte[][]) - invalid input: zero length rows !");
            return;
        }

        // Each sbyte keeps its bit pattern in the default unchecked context, so -128 is stored as
        // 128.
        this.data = new byte[nRows * floors];
        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < floors; j++)
            {
                // maybe not working this way
                this.data[i * floors + j] = (byte)barr[i][j];
            }
        }
    }

    // Note: not recommended to use this - // Note: not recommended to use SIGNED types
    /// <summary>
    /// Convert a 3 dimensional array of SIGNED bytes to a LORVARENField
    /// </summary>
    /// <param name="barr">3 dimensional byte array of SIGNED bytes</param>
    public LORVARENField(sbyte[][][] barr)
    {
        if (barr == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - null parameter !");
            return;
        }

        int nRows = barr.Length;
        if (nRows == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: 0 rows !");
            return;
        }

        if (barr[0] == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: null rows !");
            return;
        }

        int nColumns = barr[0].Length;
        if (nColumns == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: zero length rows !");
            return;
        }

        if (barr[0][0] == null)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: null floors !");
            return;
        }

        int nFloors = barr[0][0].Length;
        if (nFloors == 0)
        {
            this.data = null;
            Debug.LogError("LORVARENField(byte[][][]) - invalid input: zero length floors !");
            return;
        }

        // Same layout as the byte[][][] constructor, so GetSByteArray3d with the same sizes gives
        // the values back.
        this.data = new byte[nRows * nColumns * nFloors];
        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < nColumns; j++)
            {
                for (int k = 0; k < nFloors; k++)
                {
                    this.data[i * nFloors * nColumns + j * nFloors + k] = (byte)barr[i][j][k];
                }
            }
        }
    }

    /// <summary>
    /// Create an LORVARENField from an array of 32 bit integers
    /// </summary>
    /// <param name="arr">Array of 32 bit integers</param>
    public LORVARENField(int[] arr)
	{
        // Ints are copied in host byte order, unlike the int constructor; read them back with
        // GetIntArray, not GetInt.
        int arrLength = arr.Length;
        this.data = new byte[arrLength * 4];
        Buffer.BlockCopy(arr, 0, this.data, 0, 4 * arrLength);
    }

    /// <summary>
    /// Create an LORVARENField from a 2-dimensional array of 32 bit integers
    /// </summary>
    /// <param name="arr">2-dimensional array of 32 bit integers</param>
    public LORVARENField(int[][] arr)
	{
        int nRows = arr.Length;
        // An empty outer array returns with data left null; a null arr throws.
        if (nRows == 0)
        {
            return;
        }

        // Column count comes from row 0; every row must hold at least that many ints.
        int nColumns = arr[0].Length;

        int offset = 0;
        this.data = new byte[nRows * nColumns * 4];
        for (int i = 0; i < nRows; i++)
        {
            // With 3 columns per row, row 2 begins at byte 2*3*4 = 24.
            offset = i * nColumns * 4;

            Buffer.BlockCopy(arr[i], 0, this.data, offset, 4 * nColumns);
        }
    }

    /// <summary>
    /// Create an LORVARENField from a 3-dimensional array of 32 bit integers
    /// </summary>
    /// <param name="arr">3-dimensional array of 32 bit integers</param>
    public LORVARENField(int[][][] arr)
	{
        int nRows = arr.Length;
        if (nRows == 0)
        {
            return;
        }

        // No columns also returns with data left null.
        int nColumns = arr[0].Length;
        if (nColumns == 0)
        {
            return;
        }

        // Floor count comes from arr[0][0] only.
        int nFloors = arr[0][0].Length;

        int offset = 0;
        this.data = new byte[nRows * nColumns * nFloors * 4];
        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < nColumns; j++)
            {
                // Element [1][0] with 2 columns of 3 floors begins at 4*(1*3*2 + 0) = 24 bytes.
                offset = 4 * (i * nFloors * nColumns + j * nFloors);

                Buffer.BlockCopy(arr[i][j], 0, this.data, offset, 4 * nFloors);
            }
        }
    }

    /// <summary>
    /// Convert an Int32 to an LORVARENField
    /// </summary>
    /// <param name="n">Int32 to convert</param>
    public LORVARENField(int n)
	{
		this.data = BitConverter.GetBytes(n);
        // BitConverter gives host order; reversing stores the value big-endian on a little-endian
        // host, the order GetInt undoes. 258 becomes 00 00 01 02.
        Array.Reverse(data);
	}

    /// <summary>
    /// Convert an Int64 to an LORVARENField
    /// </summary>
    /// <param name="l">Int64 to convert</param>
    public LORVARENField(long l)
	{
		this.data = BitConverter.GetBytes(l);
		// Same as the int constructor over 8 bytes; GetLong reads it back.
		Array.Reverse(this.data);
	}
    
    /// <summary>
    /// Make a copy of this field's data content.
    /// </summary>
    /// <returns>byte-buffer copy of this field's data.</returns>
    public byte[] GetDataCopy()
	{
        // Null data gives null, not an empty array.
        if (this.data != null)
        {
            byte[] tmp = new byte[this.data.Length];

            this.data.CopyTo(tmp, 0);
            return tmp;
        }

        return null;
    }

    /**
     * @return 2d byte array
     * */
    public byte[][] GetByteArray2d(int nRows, int nColumns)
    {
        // Null data throws here. Rows are taken from consecutive runs of nColumns bytes, and extra
        // trailing bytes are ignored.
        if (this.data.Length < nRows * nColumns)
        {
            Debug.LogError("LORVARENField.GetByteArray2d - wrong input array dimensions, not enough bytes in packet.");
            return null;
        }
        
        byte[][] retVal = new byte[nRows][];
        for (int i = 0; i < nRows; i++)
        {
        	retVal[i] = new byte[nColumns];
        	Array.Copy(this.data, i * nColumns, retVal[i], 0, nColumns);
        }

        return retVal;
    }

    /**
     * @return 3d byte array
     * */
    public byte[][][] GetByteArray3d(int nRows, int nColumns, int nFloors)
    {
        if (this.data.Length < nRows * nColumns * nFloors)
        {
            Debug.LogError("LORVARENField.GetByteArray3d - wrong input array dimensions, not enough bytes in packet.");
            return null;
        }

        byte[][][] retVal = new byte[nRows][][];
        for (int i = 0; i < nRows; i++)
        {
        	retVal[i] = new byte[nColumns][];
	        for (int j = 0; j < nColumns; j++)
	        {
	        	retVal[i][j] = new byte[nFloors];	        	
	        	// The offset mirrors the 3-D constructor layout, so the same dimensions
	        	// round-trip.
	        	Array.Copy(this.data, i*nColumns*nFloors + j*nFloors, retVal[i][j], 0, nFloors);
	        }
        }

        return retVal;
    }

    /**
     * @return sbyte[] of data
     **/
    public sbyte[] GetSByteArray()
    {
        if (this.data != null)
        {
            // Each byte keeps its bit pattern: 255 reads as -1.
            return Array.ConvertAll<byte, sbyte>(this.data, delegate(byte b) { return (sbyte)b; });
        }

        return null;
    }

    /// <summary>
    /// Return 2d array of SIGNED bytes
    /// </summary>
    /// <param name="nRows">Number of rows</param>
    /// <param name="nColumns">Number of columns</param>
    /// <returns>2d byte array</returns>
    public sbyte[][] GetSByteArray2d(int nRows, int nColumns)
    {
        if (this.data.Length < nRows * nColumns)
        {
            Debug.LogError("LORVARENField.GetByteArray2d - wrong input array dimensions, not enough bytes in packet.");
            return null;
        }

        sbyte[][] retVal = new sbyte[nRows][];
        for (int i = 0; i < nRows; i++)
        {
            retVal[i] = new sbyte[nColumns];
            for (int j = 0; j < nColumns; j++)
            {
                retVal[i][j] = (sbyte)this.data[nColumns * i + j];
            }
        }

        return retVal;
    }
    
    /// <summary>
    /// Return 3d array of SIGNED bytes
    /// </summary>
    /// <param name="nRows">Number of rows</param>
    /// <param name="nColumns">Number of columns</param>
    /// <param name="nFloors">Number of floors</param>
    /// <returns>3d byte array</returns>
    public sbyte[][][] GetSByteArray3d(int nRows, int nColumns, int nFloors)
    {
        if (this.data.Length < nRows * nColumns * nFloors)
        {
            Debug.LogError("LORVARENField.GetByteArray3d - wrong input array dimensions, not enough bytes in packet.");
            return null;
        }

        sbyte[][][] retVal = new sbyte[nRows][][];
        for (int i = 0; i < nRows; i++)
        {
            retVal[i] = new sbyte[nColumns][];
            for (int j = 0; j < nColumns; j++)
            {
                retVal[i][j] = new sbyte[nFloors];
                for (int k = 0; k < nFloors; k++)
                {
                    retVal[i][j][k] = (sbyte)this.data[nColumns * nFloors * i + nFloors * j + k];
                }
            }
        }

        return retVal;
    }

    /// <summary>
    /// Retreive the byte-buffer of this field instance.
    /// </summary>
    /// <returns>The content of this field.</returns>
    public byte[] Data() { return this.data; }

    /// <summary>
    /// Retreive the value of this field as a byte.
    /// </summary>
    /// <returns>The value as a byte.</returns>
    public byte GetByte()
	{
        if (this.data != null)
        {
            // An empty array throws here; only null is handled.
            return this.data[0];
        }

        Debug.Log("Networker>LORVARENField: buffer null when trying to get single byte");
        // 255 for a null buffer cannot be told apart from a stored 255.
        return 255;
    }

    /// <summary>
    /// Retreive the value of this field as a SIGNED byte.
    /// </summary>
    /// <returns>The value as a SIGNED byte.</returns>
    public sbyte GetSByte()
    {
        if (this.data != null)
        {
            return (sbyte)this.data[0];
        }

        Debug.Log("Networker>LORVARENField: buffer null when trying to get single byte");
        // -1 for a null buffer cannot be told apart from a stored -1.
        return -1;
    }

    /// <summary>
    /// Retreive the value of this field as an int array.
    /// </summary>
    /// <returns>The value as an int array.</returns>
    public int[] GetIntArray()
	{
        // Integer division drops 1 to 3 trailing bytes. Fewer than 4 bytes yields null, and null
        // data throws.
        int nArrayLength = this.data.Length / 4;
        if (nArrayLength == 0)
		{
            Debug.Log("Networker>LORVARENField: buffer too short to read int array");
            return null;
        }
        int[] tmp = new int[nArrayLength];

        for (int i = 0; i < nArrayLength; i++)
        {
            // Host-order read, pairing with the int[] constructors; values written by the int
            // constructor would come back with their bytes reversed.
            tmp[i] = this.GetIntUnflipped(i);
        }

        return tmp;
    }

    /**
     * @return 2d array formed from this field
     * */
    public int[][] GetIntArray2d(int nRows, int nColumns)
    {
        // Needs 4 bytes per element. Element (i, j) is read from int slot i*nColumns + j.
        if (this.data.Length < 4 * nRows * nColumns)
        {
            Debug.Log("Networker>reading 2d array failed - buffer too small");
            return null;
        }

        int[][] tmp = new int[nRows][];
        for (int i = 0; i < nRows; i++)
        {
            tmp[i] = new int[nColumns];

            for (int j = 0; j < nColumns; j++)
            {
                int count = i * nColumns + j;
                tmp[i][j] = this.GetIntUnflipped(count);
            }
        }

        return tmp;
    }
    
    /**
     * @return 3d array formed from this field
     * */
    public int[][][] GetIntArray3d(int nRows, int nColumns, int nFloors)
    {
        if (this.data.Length < 4 * nRows * nColumns * nFloors)
        {
            Debug.Log("Networker>reading 3d array failed - buffer too small");
            return null;
        }

        int[][][] tmp = new int[nRows][][];
        for (int i = 0; i < nRows; i++)
        {
            tmp[i] = new int[nColumns][];
            for (int j = 0; j < nColumns; j++)
            {
                tmp[i][j] = new int[nFloors];

                for (int k = 0; k < nFloors; k++)
                {
                    tmp[i][j][k] = this.GetIntUnflipped(i * nColumns * nFloors + j * nFloors + k);
                }
            }
        }
     
        return tmp;
    }

    /**
     * @return the 32-bit value at the given index (arrays)
     * */
    private int GetIntUnflipped(int index = 0)
	{
        // Slot index needs bytes 4*index to 4*index+3; index 2 needs at least 12 bytes.
        if ((this.data != null) && (this.data.Length >= (index + 1) * 4))
        {
            byte[] tmp = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                tmp[i] = this.data[i + 4 * index];
            }

            return BitConverter.ToInt32(tmp, 0);
        }
        else
        {
            Debug.Log("Networker>LORVARENField: problem parsing unflipped int32 at index " + index + " in buffer");
            // -1 on failure cannot be told apart from a stored -1.
            return -1;
        }
    }

    /// <summary>
    /// Retreive the value of this field as an int.
    /// </summary>
    /// <param name="index">index of integer</param>
    /// <returns>the 32-bit value at the given index.</returns>
    public int GetInt(int index = 0)
	{        
        if ((this.data != null) && (this.data.Length >= (index + 1) * 4))
        {
            byte[] tmp = new byte[4];
			for (int i = 0; i < 4; i++)
			{
                // Reads the slot back to front, undoing the reversal in the int constructor: for
                // index 1, bytes 7, 6, 5, 4 fill tmp[0..3]. Bytes 00 00 01 02 read as 258.
                tmp[i] = this.data[4 * (index + 1) - i - 1];
            }

            return BitConverter.ToInt32(tmp, 0);
        }

        Debug.Log("Networker>LORVARENField: problem parsing int32 at index " + index + " in buffer");
        return -1;
    }

    /// <summary>
    /// Retreive the value of this field as a long.
    /// </summary>
    /// <param name="index">index of long</param>
    /// <returns>the 64-bit value at the given index.</returns>
    public long GetLong(int index = 0)
    {
        if ((this.data != null) && (this.data.Length >= (index + 1) * 8))
        {
            byte[] tmp = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                // Same as GetInt over 8-byte slots: index 1 reads bytes 15 down to 8.
                tmp[i] = this.data[8 * (index + 1) - i - 1];
            }

            return BitConverter.ToInt64(tmp, 0);
        }

        Debug.Log("Networker>LORVARENField: problem parsing int64 at index " + index + " in buffer");
        // -1 on failure cannot be told apart from a stored -1.
        return -1;
    }

    /// <summary>
    /// Retreive the value of this field as a string.
    /// </summary>
    /// <returns>The value as a string.</returns>
    public string GetString()
	{
        if (this.data != null)
        {
            // Invalid UTF-8 sequences are replaced by the decoder rather than throwing.
            return System.Text.Encoding.UTF8.GetString(this.data);
        }
        else
        {
            // A null buffer and an empty buffer both give an empty string.
            return string.Empty;
        }
    }

    /// <summary>
    /// Retreive the length of this field's data-buffer.
    /// </summary>
    /// <returns>The length of the data-buffer in this field.</returns>
    public int GetLength()
	{
        if (this.data != null)
        {
            return this.data.Length;
        }

        Debug.Log("Networker>LORVARENField: buffer null when trying to get length");
        // A null buffer and an empty buffer both report 0.
        return 0;
    }
}
