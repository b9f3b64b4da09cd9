/*
 * Holds a set of named binary fields and converts them to and from a flat byte layout. In that
 * layout each field is its name, a semicolon, the decimal length of its data, CRLF, the raw data,
 * and a closing CRLF. Typed setters wrap values in LORVARENField and store them through SetField.
 * Typed getters look a field up through GetField and return a fixed default when the key is
 * absent. FormDataBuffer sizes its output with LengthTotal before writing, and FormFromBytes walks
 * a received buffer with a three-state parser that adds each decoded field to the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;

public class LORVARENPacket
{
	const string CRLF = "\r\n";
	const char SEPARATOR = ';';

	
	/// <summary>
	/// States of the FormFromBytes parser: reading the name up to the semicolon, reading the length
	/// digits up to CRLF, then consuming the data block.
	/// </summary>
	enum _parseStates
	{
		PS_FLDNAME = 0,
		PS_FLDLEN = 1,
		PS_FLDDATA = 2
	};

	/// <summary>
	/// Reset to PS_FLDNAME at the start of every FormFromBytes call, so one parse never starts in
	/// the state an earlier parse left behind.
	/// </summary>
	_parseStates parseState;
	
	// member fields
	Dictionary<string, LORVARENField> fields = new Dictionary<string, LORVARENField>();
	
	// member functions
	public LORVARENPacket()
	{
	}

	public LORVARENPacket Clone()
	{
		// Builds a new dictionary holding the same LORVARENField references. Adding or removing
		// keys on the clone leaves this packet alone, but the field objects themselves are shared
		// between both packets.
		return new LORVARENPacket
		{
			fields = fields.ToDictionary(entry => entry.Key, entry => entry.Value)
		};
	}

	public Dictionary<string, LORVARENField> GetDictionary()
	{
		// Returns the live dictionary, not a copy, so changes made through it change this packet.
		return fields;
	}

	public bool HasField(string key)
	{
			LORVARENField value = null;
			return fields.TryGetValue(key, out value);
	}
	
	public LORVARENField GetField(string key)
	{
		LORVARENField	field = null;
		
		// A missing key is logged and field stays null; every typed getter below turns that null
		// into its own default value.
		if (!fields.TryGetValue(key, out field))
		{
			Debug.Log("Networker>Packet>GetField: failed to get field " + key);
		}
		
		return field;
	}

	public int[] GetFieldIntArray(string key)
	{
	    LORVARENField	field = GetField(key);

	    return field != null ? field.GetIntArray() : null;
	}

	public int[][] GetFieldIntArray2d(string key, int nLines, int nColumns)
	{
	    LORVARENField	field = GetField(key);
	    
	    return field != null ? field.GetIntArray2d(nLines, nColumns) : null;
	}	
	
	public int[][][] GetFieldIntArray3d(string key, int nLines, int nColumns, int nFloors)
	{
	    LORVARENField	field = GetField(key);
	
	    return field != null ? field.GetIntArray3d(nLines, nColumns, nFloors) : null;
	}
	
	public int GetFieldInt(string key, int index = 0)
	{
	    LORVARENField	field = GetField(key);
		
		if(field != null)
			return field.GetInt(index);

		// A missing key yields 0, which cannot be told apart from a stored zero; call HasField
		// first when the difference matters.
		return 0;
	}
	
	public long GetFieldLong(string key, int index = 0)
	{
	    LORVARENField	field = GetField(key);
		
		if (field != null)
			return field.GetLong(index);

		return 0;
	}
	
	public string GetFieldString(string key)
	{
	    LORVARENField	field = GetField(key);
	
		if(field != null)
			return field.GetString();

		return null;
	}
	
	public byte GetFieldByte(string key)
	{
	    LORVARENField	field = GetField(key);
	
		if(field != null)
			return field.GetByte();

		// A missing key yields 0xff here and -1 in GetFieldSByte, rather than zero.
		return 0xff;
	}

	public sbyte GetFieldSByte(string key)
	{
		LORVARENField	field = GetField(key);
		
		if(field != null)
			return field.GetSByte();

		return -1;
	}

	public byte[] GetFieldByteArray(string key)
	{
		LORVARENField	field = GetField(key);
		
		if(field != null)
			return field.GetDataCopy();

		return null;
	}

	public byte[][] GetFieldByteArray2d(string key, int nLines, int nColumns)
	{
		LORVARENField	field = GetField(key);
		
		return field != null ? field.GetByteArray2d(nLines, nColumns) : null;
	}	
	
	public byte[][][] GetFieldByteArray3d(string key, int nLines, int nColumns, int nFloors)
	{
		LORVARENField	field = GetField(key);
		
		return field != null ? field.GetByteArray3d(nLines, nColumns, nFloors) : null;
	}

	public sbyte[] GetFieldSByteArray(string key)
	{
		LORVARENField	field = GetField(key);
		
		if(field != null)
			return field.GetSByteArray();

		return null;
	}

	public sbyte[][] GetFieldSByteArray2d(string key, int nLines, int nColumns)
	{
		LORVARENField	field = GetField(key);
		
		return field != null ? field.GetSByteArray2d(nLines, nColumns) : null;
	}

	public sbyte[][][] GetFieldSByteArray3d(string key, int nLines, int nColumns, int nFloors)
	{
		LORVARENField	field = GetField(key);
		
		return field != null ? field.GetSByteArray3d(nLines, nColumns, nFloors) : null;
	}

	// ****************************************************************************

	public void SetFieldIntArray(string key, int[] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}

	public void SetFieldIntArray2d(string key, int[][] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}	

	public void SetFieldIntArray3d(string key, int[][][] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}

	public void SetFieldInt(string key, int n)
	{
        LORVARENField	field = new LORVARENField(n);
        
        SetField(key, field);
	}

	public void SetFieldLong(string key, long l)
	{
        LORVARENField	field = new LORVARENField(l);
        
        SetField(key, field);
	}
	
	public void SetFieldByte(string key, byte c)
	{
        LORVARENField	field = new LORVARENField(c);
        
        SetField(key, field);
	}

	public void SetFieldSByte(string key, sbyte c)
	{
        LORVARENField	field = new LORVARENField(c);
        
        SetField(key, field);
	}
	
	public void SetFieldString(string key, string s)
	{
        LORVARENField	field = new LORVARENField(s);
        
        SetField(key, field);
	}

	public void SetFieldByteArray(string key, byte[] buf)
	{
        LORVARENField	field = new LORVARENField(buf);
        
        SetField(key, field);
	}

	public void SetFieldByteArray2d(string key, byte[][] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}	

	public void SetFieldByteArray3d(string key, byte[][][] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}

	public void SetFieldSByteArray(string key, sbyte[] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}

	public void SetFieldSByteArray2d(string key, sbyte[][] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}	

	public void SetFieldSByteArray3d(string key, sbyte[][][] arr)
	{
        LORVARENField	field = new LORVARENField(arr);
        
        SetField(key, field);
	}	
	
	public void Clear()
	{
		fields.Clear();
	}	

	// ****************************************************************************
	public void SetField(string key, LORVARENField value)
	{
		// Indexer assignment replaces any existing field with the same key instead of throwing, so
		// every typed setter overwrites silently.
		fields[key] = value;
	}
	
	public byte[] FormDataBuffer()
	{
		// make the buffer to accomodate all that
		byte[] buf;
	    // The buffer is allocated once at the size LengthTotal predicts, and the loop below writes
	    // field after field into it at bufPos.
	    int nLength = LengthTotal();
		buf = new byte[nLength];
		
		string fieldLen;
		int bufPos = 0;
		byte[] fieldName, fieldLenBytes;
		byte[] crlfBytes = Encoding.UTF8.GetBytes(CRLF);
		
		// Example: key "hp" with 4 data bytes is written as h, p, ';', '4', CR, LF, the 4 data
		// bytes, CR, LF, which is 12 bytes in total.
		foreach (KeyValuePair<string, LORVARENField> entry in fields)
		{
		    // field name
		    fieldName = Encoding.UTF8.GetBytes(entry.Key);
		    fieldName.CopyTo(buf, bufPos);
		    bufPos += fieldName.Length;
		    
		    // separator
		    buf[bufPos] = (int)SEPARATOR;
		    ++bufPos;
		    
	        // field length
		    fieldLen = entry.Value.Data().Length.ToString();
		    fieldLenBytes = Encoding.UTF8.GetBytes(fieldLen);
		    fieldLenBytes.CopyTo(buf, bufPos);
		    bufPos += fieldLenBytes.Length;
	
			// crlf
		    crlfBytes.CopyTo(buf, bufPos);
		    bufPos += crlfBytes.Length;
	
			// field data
		    entry.Value.Data().CopyTo(buf, bufPos);
		    bufPos += entry.Value.Data().Length;
	
			// crlf
		    crlfBytes.CopyTo(buf, bufPos);
		    bufPos += crlfBytes.Length;

		}

		return buf;
	}

	private int LengthTotal()
	{
		int len = 0;
		
		foreach (KeyValuePair<string, LORVARENField> entry in fields)
		{
		    // Worked example: key "hp" with 4 data bytes adds 2 + 4 + 1 digit + 5 = 12, the same
		    // count FormDataBuffer writes for that field.
		    len += entry.Key.Length;
		    len += entry.Value.Data().Length;
		    // Counts the digits of the length text, for example 3 for a 120-byte field.
		    len += entry.Value.Data().Length.ToString().Length;
		    
		    len += 5;       // separator, 2xCRLF
		}
		
		return len;
	}
	
	// Lower level helper functions
	public bool FormFromBytes(byte[] s)
	{
	    StringBuilder	nameField = new StringBuilder();
	    StringBuilder	lenField = new StringBuilder();
	    int				crtLength = 0;			// may not exceed int data type
	    
	    byte[]			dataField = null;
	    
	    int	len = s.Length;
	    
	    int	i;
	    int	j = 0;
	    byte c;
	    
	    // Parsed fields are added to the existing dictionary without clearing it, so keys already
	    // present are overwritten and all other keys are kept.
	    parseState = _parseStates.PS_FLDNAME;
	
	    for (i = 0; i < len; ++i)
	    {
	        c = s[i];
	        
	        switch (parseState)
	        {
	            case _parseStates.PS_FLDNAME:
	            if (c == SEPARATOR)
	            {
	                parseState = _parseStates.PS_FLDLEN;
	                j = 0;
	            }
	            else
	            {
		            // Each byte is taken as one character, so names and length digits are read
		            // byte by byte rather than decoded as UTF-8.
		            nameField.Append((char)c);
		            ++j;
		            
                    if (j >= len)
                    {
                        Debug.Log("Networker>LORVARENPacket: buffer overrun while reading field name. Partial string:" + nameField);
                        return false;
                    }
	            }
	            break;

	            case _parseStates.PS_FLDLEN:
	            if (c == CRLF[0] && s[i + 1] == CRLF[1])
	            {
	                j = 0;
	                
	                // Int32.Parse throws on empty or non-numeric length text instead of making
	                // this method return false.
	                crtLength = Int32.Parse(lenField.ToString());
	                
	                if (crtLength < 0)
	                {
	                    Debug.Log("Networker>LORVARENPacket: field length <= 0 on field " + nameField);
	                    return false;
	                }
	                
	                // Skips the LF so that the loop's own increment lands on the first data byte.
	                ++i;
	                parseState = _parseStates.PS_FLDDATA;
	                dataField = new byte[crtLength + 1];
	            }
	            else
	            {
		            lenField.Append((char)c);
		            ++j;
		            
                    if (j >= len)
                    {
                        Debug.Log("Networker>LORVARENPacket: buffer overrun while reading field length for " + nameField);
                        return false;
                    }
	            }
	            break;

	            case _parseStates.PS_FLDDATA:
			    // The whole data block plus its trailing CRLF must fit in the buffer: with i = 6
			    // and a length of 4, len must be at least 12.
			    if (len < i + crtLength + 2)
                {
                    Debug.Log("Networker>LORVARENPacket: buffer overrun while assessing field data length for " + nameField);
                    return false;
                }
                
                if (s[i + crtLength] != CRLF[0] || s[i + crtLength + 1] != CRLF[1])
                {
                    Debug.Log("Networker>LORVARENPacket: expected CRLF after field data for " + nameField);
                    return false;
                }
                
                if (crtLength > 0)
                {
                    dataField = new byte[crtLength];
					Buffer.BlockCopy(s, i, dataField, 0, crtLength);
                }
                else
                {
                    // A zero-length field is stored with null data rather than an empty array.
                    dataField = null;
                }

				LORVARENField	field = new LORVARENField(dataField);
                SetField(nameField.ToString(), field);
                j = 0;

	            parseState = _parseStates.PS_FLDNAME;
	            
	            // Fresh builders, so the next field's name and length text do not pile onto this
	            // field's text.
	            nameField = new StringBuilder();
	            lenField = new StringBuilder();
	            
	            // Jumps to the LF after the data, and the loop's ++i then moves to the start of
	            // the next name. Example: i = 6 with a length of 4 gives i = 11, then 12.
	            i += crtLength + 1;
	            break;
	        }
	        	        
	    }
	    Debug.Log("Listing field keys:");
		foreach (KeyValuePair<string, LORVARENField> entry in fields)
		{
		    Debug.Log(entry.Key);
		}
		
	    // Input that ends partway through a name or length leaves that partial text unstored and
	    // still reaches this return with true.
	    return true;
	}
	
	public string DumpField()
	{
		string dump = string.Empty;
		
	    foreach (KeyValuePair<string, LORVARENField> entry in fields)
	    {
	        // Shows each field's GetByte value, not its full data, one line per key.
	        dump += entry.Key + " - " + entry.Value.GetByte() + "\n";
	    }
	    
		return dump;
	}
}
