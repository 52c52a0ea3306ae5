/*
 * Splits delimited text into rows of string fields and reads them back through a line cursor and a
 * field cursor. The static parser entry points either hand each line to a callback as its own
 * one-row CSV (parser), or load every line into one CSV and move its cursor row by row
 * (parserFast, parserBisect). Callers read a row with the typed pop methods: each returns the
 * field under the cursor, or a default when that field is missing or empty, and then advances the
 * field cursor. nextLine moves to the next row and resets the field cursor to 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CSV
{
	/// <summary>
	/// Each entry is one input line already split into fields. Null means nothing has been loaded;
	/// isValid checks for this, and the readers then treat the data as empty.
	/// </summary>
	List<string[]> m_params_list = null;

	/// <summary>
	/// Row index used by the getters that take no line argument. It may equal the row count, which
	/// is how isLineEnd signals the end.
	/// </summary>
	int m_line_pos = 0;
	public int line_pos { get { return m_line_pos; } }

	/// <summary>
	/// Field index within the current row. nextParam can move it one past the last field, so
	/// isParamEnd turns true and further pops return their defaults.
	/// </summary>
	int m_param_pos = 0;
	public int param_pos { get { return m_param_pos; } }


	public CSV()
	{
		
	}

	public static void parser( TextAsset text, Action<CSV> action, Char delimiter=',' )
	{
		parser( text.text, action, delimiter );
	}

	/// <summary>
	/// Splitting on '\n' keeps a trailing empty element, so "a\nb\n" yields three lines and the
	/// callback also runs for the final empty one.
	/// </summary>
	public static void parser( String text, Action<CSV> action, Char delimiter=',' )
	{
		String[] strs = text.Split( '\n' );
		parser( strs, action, delimiter );
	}

	/// <summary>
	/// The same CSV instance is cleared and refilled for every line, so the callback sees its line
	/// as row 0 and must not keep the object after returning. The caller's array is also
	/// overwritten with the '\r'-trimmed lines.
	/// </summary>
	public static void parser( String[] strs, Action<CSV> action, Char delimiter=',' )
	{
		CSV csv = new CSV();

		for( int i=0; i<strs.Length; i++ ){
			strs[i] = strs[i].TrimEnd( '\r' );
			csv.clear();
			// addData returns false only for null text, and Split never yields null elements, so
			// action runs once per line.
			bool is_valid = csv.addData( strs[i], delimiter );
			if( is_valid )
				action( csv );
		}
	}

	/// <summary>
	/// Here one shared CSV holds every row and the cursor walks them. The callback should consume
	/// the current row's fields; the loop then advances to the next row, whatever field position
	/// was left.
	/// </summary>
	public static void parserFast( String text, Action<CSV> action, Char delimiter=',' )
	{
		CSV csv = new CSV();
		if( csv.setData(text, delimiter) ){
			while( !csv.isLineEnd() ){
				action( csv );
				csv.nextLine();
			}
		}
	}

	public static void parserBisect( String text, Action<CSV> action, Char delimiter=',' )
	{
		CSV csv = new CSV();
		if( csv.setBisect( text, delimiter ) ){
			while( !csv.isLineEnd() ){
				action( csv );
				csv.nextLine();
			}
		}
	}

	/// <summary>
	/// Loads rows the same way as setData, except that each line is split by Global.bisectString
	/// with '"' as the quote character.
	/// </summary>
	bool setBisect( String text, Char delimiter=',' )
	{
		if( text == null ){ return false; }
		
		if( isValid() == false ) m_params_list = new List<string[]>();
		m_params_list.Clear();
		
		String[] strs = text.Split( '\n' );
		
		foreach( String str in strs ){
			m_params_list.Add( Global.bisectString( str.TrimEnd('\r'), delimiter, '"' ) );
		}
		
		resetPos();
		return true;
	}

	public bool setData( TextAsset text, Char delimiter=',')
	{
		return setData( text.text, delimiter );
	}

	public bool setData( String text, Char delimiter=',' )
	{
		if( text == null ){ return false; }

		// An existing list is reused and cleared, so earlier rows are discarded; after loading,
		// the cursor is reset to row 0, field 0.
		if( isValid() == false ) m_params_list = new List<string[]>();
		String[] strs = text.Split( '\n' );
		
		m_params_list.Clear();
		for( int i=0 ; i<strs.Length ; i++ ){
			strs[i] = strs[i].TrimEnd( '\r' );
			m_params_list.Add( Global.splitString(strs[i], delimiter, '\"') );
		}
		resetPos();
		
		return true;
	}

	/// <summary>
	/// Appends after the existing rows; with no data loaded yet, the list is created and insertion
	/// starts at 0. The cursor is not moved.
	/// </summary>
	public bool addData( String text, Char delimiter=',', int append_num=0 )
	{
		int pos = 0;
		if( isValid() == true ) pos = m_params_list.Count;
		return insertData( pos, text, delimiter, append_num );
	}

	public bool insertData( int pos, String text, Char delimiter=',', int append_num=0 )
	{
		if( text == null ){ return false; }

		if( isValid() == false ) m_params_list = new List<string[]>();
		String[] strs = text.Split( '\n' );

		for( int i=0 ; i<strs.Length ; i++ ){
			strs[i] = strs[i].TrimEnd( '\r' );
			
			// Each prepended empty string shifts the real fields right by one: if splitString
			// yields {"a","b"} and append_num is 2, the stored row is {"", "", "a", "b"}.
			List<string> tmp_list = new List<string>( Global.splitString(strs[i], delimiter, '\"') );
			
			for( int j=0; j<append_num; j++ ){
				tmp_list.Insert( 0, String.Empty );
			}
			
			// Inserting at pos+i keeps the lines of a multi-line text in their original order. A
			// pos larger than the row count makes List.Insert throw.
			m_params_list.Insert( pos+i, tmp_list.ToArray() );
		}

		return true;
	}

	/// <summary>
	/// The cursor is left as it is, so deleting a row at or before line_pos changes which row it
	/// points to.
	/// </summary>
	public void deleteLine( int pos )
	{
		if( !isValid() ) return;
		m_params_list.RemoveAt( pos );
		
		return;
	}
	
	public bool isValid()
	{
		return ( m_params_list != null && true );
	}

	public void clear()
	{
		m_params_list = null;
		resetPos();
	}

	public void resetPos()
	{
		m_line_pos = 0;
		resetParamPos();
	}

	public void resetParamPos()
	{
		m_param_pos = 0;
	}

	public void skip( int pos )
	{
		setParamPos( m_param_pos + pos );
	}

	/// <summary>
	/// The line is clamped to 0..count-1 before the field is clamped against that line's field
	/// count. With 3 rows, setPos(5, 2) lands on row 2; with no rows, the -1 from the first clamp
	/// is raised to 0.
	/// </summary>
	public void setPos( int line, int param )
	{
		m_line_pos = line;
		if( getLineCount() <= m_line_pos ){
			m_line_pos = getLineCount() - 1;
		}
		if( m_line_pos < 0 ){ m_line_pos = 0; }
		setParamPos( param );
	}
	
	/// <summary>
	/// Unlike nextParam, this clamps to the last field and never past it: on a 4-field row,
	/// skip(10) from field 1 stops at field 3.
	/// </summary>
	public void setParamPos( int param )
	{
		m_param_pos = param ;
		if( getParamCount() <= m_param_pos ){
			m_param_pos = getParamCount() - 1;
		}
		if( m_param_pos < 0 ){ m_param_pos = 0; }
	}

	/// <summary>
	/// Rows or fields beyond the stored data read as an empty string instead of throwing.
	/// </summary>
	public String getParam( int line, int param )
	{
		if( !isValid() ) return String.Empty;
		if( m_params_list.Count <= line ) return String.Empty;
		if( m_params_list[line].Length <= param ) return String.Empty;
		
		return m_params_list[line][param];
	}

	public String getParam( int param )
	{
		return getParam( line_pos, param );
	}
	
	public String getParam()
	{
		return getParam( line_pos, param_pos );
	}

	public void nextParam()
	{
		if( isParamEnd() ) return;
		m_param_pos ++;
	}
	
	public void nextLine()
	{
		if( isLineEnd() ) return;
		m_line_pos ++;
		m_param_pos = 0;
	}

	public int getLineCount()
	{
		if( !isValid() ) return 0;
		
		return m_params_list.Count;
	}

	/// <summary>
	/// Returns 0 once the line cursor has run past the last row, which makes isParamEnd true there
	/// as well.
	/// </summary>
	public int getParamCount()
	{
		if( !isValid() ){ return 0; }
		if( getLineCount() <= 0 ){ return 0; }
		if( getLineCount() <= line_pos ){ return 0; }
		
		return m_params_list[line_pos].Length;
	}

	public bool isParamEmpty()
	{
		if( !isValid() ){ return true; }
		// isParamEnd is checked first, so the row array is never indexed past its end or past the
		// last line.
		return ( isParamEnd()
		|| String.IsNullOrEmpty( m_params_list[line_pos][param_pos] )
		) && true;
	}
	
	public bool isParamEnd()
	{
		if( !isValid() ){ return true; }
		return ( param_pos>=getParamCount() ) && true;
	}
	
	public bool isLineEnd()
	{
		if( !isValid() ){ return true; }
		return ( line_pos>=getLineCount() ) && true;
	}

	public String getString( String default_value="" )
	{
		if( isParamEmpty() ){ return default_value; }
		return getParam();
	}

	/// <summary>
	/// An empty field never reaches the parser; a non-empty one is handed to Global.parseInt
	/// together with the default.
	/// </summary>
	public int getInt( int default_value=0 )
	{
		if( isParamEmpty() ){ return default_value; }
		return Global.parseInt( getParam(), default_value );
	}

	public uint getUInt( uint default_value=0 )
	{
		if( isParamEmpty() ){ return default_value; }
		return Global.parseUInt( getParam(), default_value );
	}

	public long getLong( long default_value=0 )
	{
		if( isParamEmpty() ){ return default_value; }
		return Global.parseLong( getParam(), default_value );
	}

	public float getFloat( float default_value=0 )
	{
		if( isParamEmpty() ){ return default_value; }
		return Global.parseFloat( getParam(), default_value );
	}

	public double getDouble( double default_value=0 )
	{
		if( isParamEmpty() ){ return default_value; }
		return Global.parseDouble( getParam(), default_value );
	}

	public T getEnum<T>( T default_value=default(T) ) where T : struct, IConvertible {
		if( isParamEmpty() ){ return default_value; }
		return Global.parseEnum( getParam(), default_value );
	}

	public Int32 getEnum2Int<T>( Int32 default_value=0 ) where T : struct, IConvertible {
		if( isParamEmpty() ){ return default_value; }
		return Global.parseEnum2Int<T>( getParam(), default_value );
	}


	public String popString( String default_value="" )
	{
		// The cursor also advances after an empty field, so later pops stay aligned with their
		// columns.
		String value = getString( default_value );
		nextParam();
		return value;
	}

	public int popInt( int default_value=0 )
	{
		int value = getInt( default_value );
		nextParam();
		return value;
	}
	
	public uint popUInt( uint default_value=0 )
	{
		uint value = getUInt( default_value );
		nextParam();
		return value;
	}
	
	public long popLong( long default_value=0 )
	{
		long value = getLong( default_value );
		nextParam();
		return value;
	}
	
	public float popFloat( float default_value=0 )
	{
		float value = getFloat( default_value );
		nextParam();
		return value;
	}
	
	public double popDouble( double default_value=0 )
	{
		double value = getDouble( default_value );
		nextParam();
		return value;
	}
	
	public bool popBool( bool default_value=true )
	{
		// The default is mapped to 1 or 0, so an empty field gives default_value; any non-zero
		// integer reads as true and "0" reads as false.
		bool value = ( getInt(default_value?1:0) != 0 ) && true;
		nextParam();
		return value;
	}

	public T popEnum<T>( T default_value=default(T) ) where T : struct, IConvertible {
		T value = getEnum( default_value );
		nextParam();
		return value;
	}

	public Int32 popEnum2Int<T>( Int32 default_value=0 ) where T : struct, IConvertible {
		Int32 value = getEnum2Int<T>( default_value );
		nextParam();
		return value;
	}

	/// <summary>
	/// Reads four 0-255 values in the order r, g, b, a and scales each to 0-1, clamping values out
	/// of range: 128 becomes about 0.502 and 300 becomes 1. A missing alpha field reads as 0, which
	/// gives a fully transparent color; popColorRGB sets alpha to 1 instead.
	/// </summary>
	public Color popColor()
	{
		float r = Mathf.Clamp(popFloat()/255, 0, 1);
		float g = Mathf.Clamp(popFloat()/255, 0, 1);
		float b = Mathf.Clamp(popFloat()/255, 0, 1);
		float a = Mathf.Clamp(popFloat()/255, 0, 1);
		return new Color(r, g, b, a);
	}

	public Color popColorRGB()
	{
		float r = Mathf.Clamp(popFloat()/255, 0, 1);
		float g = Mathf.Clamp(popFloat()/255, 0, 1);
		float b = Mathf.Clamp(popFloat()/255, 0, 1);
		return new Color(r, g, b, 1);
	}
}
