/*
 * Keeps an inspector-editable list of string key/value pairs and looks them up by linear search on
 * Key, where the first match wins. AddField keeps the existing entry when the key is already
 * present, and Remove by key deletes only the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicFields : MonoBehaviour
{
	[System.Serializable]
	public class Field
	{
		public string Key;
		public string Value;
		public Field( string key, string value )
		{
			Key = key;
			Value = value;
		}
	}

	[SerializeField]
	public List<Field> _fields = new List<Field>();
	
	public string GetValue( string key )
	{
		Field f = Find( key );
		
		// A missing key returns null, which cannot be told apart from a stored null value;
		// HasField makes that distinction.
		if( f != null )
		{
			return f.Value;
		}
		
		return null;
	}
	
	public bool HasField( string key )
	{
		Field f = Find( key );
		
		return f != null;
	}
	
	public void   AddField(Field field)
	{
		foreach (var f in _fields )
		{
			if (f.Key == field.Key)
			{
				return;
			}
		}
		
		_fields.Add(field);
	}
	
	public Field Find( string key )
	{
		for( int n = 0 ; n < _fields.Count ; n++ )
		{
			if( _fields[n].Key == key  )
			{
				return _fields[n];
			}
		}
		
		return null;
	}
	
	public Field this[int i]
	{
		get
		{
			return _fields[i];
		}
	}
	
	public void Remove( string key )
	{
		for( int n = 0 ; n < _fields.Count ; n++ )
		{
			if( _fields[n].Key == key  )
			{
				_fields.RemoveAt( n );
				break;
			}
		}
	}
	
	/// <summary>
	/// Like the indexer, this throws on an out-of-range index.
	/// </summary>
	public void Remove( int index )
	{
		_fields.RemoveAt( index );
	}
	
	public int Count
	{
		get
		{
			return _fields.Count;
		}
	}
}
