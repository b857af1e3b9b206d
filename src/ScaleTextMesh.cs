/*
 * On Awake, adjusts this object's TextMesh and position once, using the first property entry whose
 * language matches the current one.
 */
using UnityEngine;

//makes 3d Texts easier to set up and scale with language.
public class ScaleTextMesh : MonoBehaviour {

	[System.Serializable]
	public class Property
	{
		public SystemLanguage Language;
		public Font Font;
		public float FontScale;
		public Vector2 Offset;
	}


	public Property[] m_Properties;

	void Awake()
	{
		if( m_Properties == null ) { return; }

		LangManager LM = LangManager.Instance;
		Property prop = System.Linq.Enumerable.FirstOrDefault(m_Properties, x => x.Language == LM.Language); 
		if( prop == null ) { return; }

		TextMesh text = (TextMesh)GetComponent( typeof( TextMesh ) );
		if( text != null )
		{
			if( prop.Font != null ) 
			{ 
				text.font = prop.Font;
				text.renderer.material = prop.Font.material;
			}
			// The cast truncates, e.g. size 30 at scale 1.25 becomes 37.
			text.fontSize = (int)(text.fontSize * prop.FontScale);
			text.characterSize = text.characterSize * prop.FontScale;
		}

		// Translate moves along the object's local axes.
		transform.Translate( prop.Offset );
	}
}
