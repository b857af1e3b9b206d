/*
 * Static extension helpers for renderer state, string parsing, text layout and time formatting,
 * plus a reader for XML spreadsheet resources. ToColor, the vector parsers and ReadSpreadsheet
 * build on ToFloat and ToInt, which return 0 instead of throwing. SetLayer touches only the
 * object's own renderer. SetVisible and SetOpacity also reach its direct children, and
 * SetVisibleRecursively walks the whole hierarchy.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public static class Utils
{	
	public static void			SetLayer		(this GameObject obj, string name)
	{
		if (obj.renderer != null)
			obj.renderer.sortingLayerName = name;
	}
	
	/// <summary>
	/// Grandchildren keep their current visibility.
	/// </summary>
	public static void			SetVisible		(this GameObject obj, bool visible)
	{
		if (obj.renderer != null)
			obj.renderer.enabled = visible;

		foreach (Transform child in obj.transform)
		{
			if (child.renderer != null)
				child.renderer.enabled = visible;
		}
	}

    public static void          SetVisibleRecursively(this GameObject obj, bool visible)
    {
        if (obj.renderer != null)
            obj.renderer.enabled = visible;

        foreach (Transform child in obj.transform)
            SetVisibleRecursively(child.gameObject, visible);
    }

	/// <summary>
	/// Only SpriteRenderers on the object and its direct children get the alpha, and other renderer
	/// types are skipped. Text meshes at any depth change too, but only active ones, as
	/// GetComponentsInChildren is called without includeInactive.
	/// </summary>
	public static void			SetOpacity		(this GameObject obj, float opacity)
	{
		var renderer = obj.renderer as SpriteRenderer;
		if (renderer != null)
		{
			var color = renderer.color;
			color.a = opacity;
			renderer.color = color;
		}

		foreach (Transform child in obj.transform)
		{
			renderer = child.renderer as SpriteRenderer;
			if (renderer != null)
			{
				var color = renderer.color;
				color.a = opacity;
				renderer.color = color;
			}
		}
		
		TextMesh[] text = obj.GetComponentsInChildren<TextMesh>();
		foreach(TextMesh textMesh in text)
		{
			Color color = textMesh.color;
			color.a = opacity;
			textMesh.color = color;
		}
	}
	
	/// <summary>
	/// Returns the renderer's world-space bounds width and height.
	/// </summary>
	public static Vector2 		GetPixelSize	(this TextMesh instance)
	{
		var bounds = instance.renderer.bounds;
		return new Vector2(bounds.size.x, bounds.size.y);
	}
	
	public static Vector2		ToVector2		(this string instance)
	{
		var result = new Vector2();
		if (instance == String.Empty)
			return result;
		// Parts are split on single spaces, and missing parts stay 0. "3 4" gives (3, 4), but "3
		// 4" gives (3, 0) because the empty middle part parses to 0. Null input throws at Split.
		var split = instance.Split(' ');
		if (split.Length > 0)
			result.x = ToFloat(split[0]);
		if (split.Length > 1)
			result.y = ToFloat(split[1]);
		return result;
	}
	
	public static Vector3		ToVector3		(this string instance)
	{
		var result = new Vector3();
		if (instance == String.Empty)
			return result;
		var split = instance.Split(' ');
		if (split.Length > 0)
			result.x = ToFloat(split[0]);
		if (split.Length > 1)
			result.y = ToFloat(split[1]);
		if (split.Length > 2)
			result.z = ToFloat(split[2]);
		return result;
	}
	
	public static Vector4		ToVector4		(this string instance)
	{
		var result = new Vector4();
		if (instance == String.Empty)
			return result;
		var split = instance.Split(' ');
		if (split.Length > 0)
			result.x = ToFloat(split[0]);
		if (split.Length > 1)
			result.y = ToFloat(split[1]);
		if (split.Length > 2)
			result.z = ToFloat(split[2]);
		if (split.Length > 3)
			result.w = ToFloat(split[3]);
		return result;
	}
	
	/// <summary>
	/// Any parse failure (null, empty, non-numeric or overflowing input) yields 0, so a stored 0
	/// can't be told apart from a bad value.
	/// </summary>
	public static int			ToInt			(this string instance)
	{
		int result = 0;
		try
		{
			result = int.Parse(instance);
		}
		catch (Exception e)
		{
			result = 0;
		}
		return result;
	}
	
	public static float			ToFloat			(this string instance)
	{
		float result = 0;
		try
		{
			// Data strings use a dot whatever the device's culture; a value that culture wrote (a
			// worker's saved position) is read with it.
			if (!float.TryParse(instance, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
				result = float.Parse(instance);
		}
		catch (Exception e)
		{
			// Reached when both parses fail, including for null or empty input.
			result = 0.0f;
		}
		return result;
	}
	
	public static bool			ToBool			(this string instance)
	{
		// Only "1", "true" or "yes" in any letter case are true, so "0", "on" and empty are false.
		// Null throws at ToLowerInvariant.
		if (instance == "1") return true;
		string instanceLower = instance.ToLowerInvariant();
		return instanceLower == "true" || instanceLower == "yes";
	}
	
	public static Color			ToColor			(this string instance)
	{
		if (string.IsNullOrEmpty(instance))
			return Color.white;
		
		// Repeated spaces are dropped, and a fifth part or more is ignored. For example, "1 0 0
		// 0.5" gives half-transparent red, while "1 0 0" has too few parts and gives white.
		string[] parts = instance.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length < 4)
			return Color.white;

		return new Color(parts[0].ToFloat(), parts[1].ToFloat(), parts[2].ToFloat(), parts[3].ToFloat());
	}
	
	/// <summary>
	/// Evaluated lazily: the object list is taken when enumeration starts. Bounds.Contains tests
	/// all three axes, so pos.z must also lie within the renderer's depth extent.
	/// </summary>
	public static IEnumerable<T> FindObjectsOnPosition<T>(Vector3 pos)
		where T : MonoBehaviour
	{
		T[] all  = GameObject.FindObjectsOfType<T>();
		foreach (var obj in all)
		{
			if (obj.renderer)
			{
				if (obj.renderer.bounds.Contains(pos))
					yield return obj;
			}
		}
	}
	
	public static T FindObjectOnPosition<T>(Vector3 pos)
		where T : MonoBehaviour
	{
        // Returns the first match in FindObjectsOfType order, or null when no renderer's bounds
        // contain pos.
        T[] all = GameObject.FindObjectsOfType<T>();
        foreach (var obj in all)
        {
            if (obj.renderer)
            {
                if (obj.renderer.bounds.Contains(pos))
                    return obj;
            }
        }
		
		return null;
	}
	
	public static List<List<List<string>>> ReadSpreadsheet(string filename)
	{
		List<List<List<string>>> spreadsheet = new List<List<List<string>>>();
		
		TextAsset textAsset = Resources.Load(filename) as TextAsset;
		
		// Elements are looked up in the XML Spreadsheet namespace. The result is a list of
		// worksheets, each holding rows of cell strings.
		var namespaceName = (XNamespace)"urn:schemas-microsoft-com:office:spreadsheet";
		var document = XDocument.Load(new System.IO.MemoryStream(textAsset.bytes));
		
		// Read Worksheets
		foreach (var worksheet in document.Root.Elements(namespaceName + "Worksheet"))
		{
			List<List<string>> worksheetList = new List<List<string>>();
			
			var table = worksheet.Element(namespaceName + "Table");
			
			foreach(var row in table.Elements(namespaceName + "Row"))
			{
				List<string> rowList = new List<string>();
				
				foreach (var cell in row.Elements())
				{
					int index = 0;
					
					// Index is a 1-based column number that lets a row skip empty cells, so blanks
					// are inserted until the cell lands there. A row with cell A and then a cell
					// with Index 4 yields A, empty, empty, value.
					var attIndex = cell.Attribute(namespaceName + "Index");
					if (attIndex != null)
					{
						index = attIndex.Value.ToInt();
					}
					
					while(rowList.Count + 1 < index)
					{
						rowList.Add(String.Empty);
					}
					// A self-closing cell element becomes an empty string; otherwise Value joins
					// all nested text.
					if (cell.IsEmpty)
						rowList.Add(String.Empty);
					else	
						rowList.Add(cell.Value);
				}
				
				worksheetList.Add(rowList);
			}
			
			spreadsheet.Add(worksheetList);
		}
		
		// Insert 'empty' rows & columns to fill in gaps
		foreach (var worksheet in spreadsheet)
		{
			// Pads every row of a worksheet to its longest row's length, so rows of 2 and 4 cells
			// both end up with 4.
			int maxCount = 0;
			
			// determine maximum columns
			foreach (var row in worksheet)
			{
				if (row.Count  > maxCount) maxCount = row.Count;
			}
			
			// fill in gaps
			foreach (var row in worksheet)
			{
				while(row.Count < maxCount)
				{
					row.Add(string.Empty);
				}
			}
		}
		
		// return the worksheets
		return spreadsheet;
	}

	/// <summary>
	/// Sets the text and automatically splits the text by spaces (' ') at the specified 'length'.
	/// </summary>
	/// <param name="instance">Instance.</param>
	/// <param name="text">Text.</param>
	/// <param name="length">Length.</param>
	/// <returns>returns count of lines</returns>
	public static int SetText(this TextMesh instance, string text, float length)
	{
		// Words are appended one at a time. When the rendered width passes the limit, the last
		// word is moved onto a new line and the count rises by one.
		string[] parts = text.Split(" "[0]);
		
		string message = String.Empty;
		
		instance.text = String.Empty;

		// Bounds are in world units, so the length is scaled by the object's world x-scale to
		// compare in the same space.
		float lossScaleX = instance.transform.lossyScale.x;
		
		int	count = 1;
		
		foreach (var part in parts)
		{
			var prevText = instance.text;
			
			instance.text += " " + part;
			
			// nachricht zu lang
			if (instance.renderer.bounds.size.x > length * lossScaleX)
			{
				instance.text = prevText + "\n" + part;
				count++;
			}
		}
		
		// Trim removes the leading space added before the first word.
		message = instance.text.Trim();
		
		instance.text = message;
		
		return count;
	}
	
	public static string		TimeToString		(float time)
	{
		// Rounds up to whole seconds and shows minutes and seconds, wrapping minutes at 60. 61.2
		// gives 62, shown as 1:02, and 3725 shows 2:05. -5.5 rounds up to -5 and shows -0:05.
		int iTime = Mathf.CeilToInt(time);
		
		bool	isNegative = false;
		
		if (iTime < 0) 
		{
			isNegative = true;
			iTime = -iTime;
		}
			
		
		int seconds = iTime % 60;
		int	minutes	= (int)Mathf.Floor(iTime / 60) % 60;

		if (isNegative == false)
			return minutes + ((seconds < 10) ? ":0" : ":") + seconds;
		else
			return "-" + minutes + ((seconds < 10) ? ":0" : ":") + seconds;
	}
	
	public static Plant			ByID (this List<Plant> plants, int index)
	{
		// Index is 1-based: ByID(1) returns the first plant, while 0 or a value past Count throws
		// ArgumentOutOfRangeException.
		return plants [index - 1];
	}
	
	/// <summary>
	/// Runs only when iterated, for example by StartCoroutine. It plays the effect, waits one
	/// duration of the system, stops it, and destroys its GameObject when kill is true.
	/// </summary>
	public static IEnumerator PlayEffect (ParticleSystem effect, bool kill = false)
	{
		effect.Play ();
		yield return new WaitForSeconds (effect.duration);
		effect.Stop ();
		if (kill)
			GameObject.Destroy (effect.gameObject);
	}
}
