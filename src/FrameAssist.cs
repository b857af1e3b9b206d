/*
 * Swaps a SpriteRenderer between a set of sprites and updates a matching PolygonCollider2D outline
 * for each frame, also in edit mode. The current frame index is not stored. It is recovered by
 * matching the shown sprite's name against Frames.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FrameAssist : MonoBehaviour 
{
    [System.Serializable]
    public class ColliderPolygons
    {
        public Vector2[] Verts;

        public ColliderPolygons(Vector2[] verts)
        {
            Verts = verts;
        }
    }


	public Sprite[] Frames;
    public ColliderPolygons[] Points;

	public void Awake()
	{
        ApplyNewColliosnPoints();
	}

	public int Frame
	{
		get
		{
			if( Frames != null )
			{
				SpriteRenderer sr = renderer as SpriteRenderer;
				if( sr == null || sr.sprite == null )
				{
					// Also returns 0 when the sprite's name matches no entry in Frames.
					return 0;
				}
				
				string name = sr.sprite.name;
				for( int n = 0 ; n < Frames.Length ; n++ )
				{
					if( Frames[n].name == name )
					{
						return n;
					}
				}
			}
	
			return 0;
		}
		set
		{
			if( value < 0 ||
				value >= Length )
			{
				// Out-of-range values are ignored, and the sprite and collider stay as they were.
				return;
			}

			(renderer as SpriteRenderer).sprite = Frames[value];
            ApplyNewColliosnPoints();
		}
	}
	
	public int Length
	{
		get
		{
			if( Frames != null )
			{
				return Frames.Length;
			}
			return 0;
		}
	}

    private void ApplyNewColliosnPoints()
    {
        PolygonCollider2D collider = GetComponent<PolygonCollider2D>();

        // Uses Points at the index of the currently shown frame and leaves the collider unchanged
        // when there is no entry for it.
        if (Points != null && collider != null && Points.Length > Frame)
            collider.points = Points[Frame].Verts;
    }

	public void ReplaceFrames( Sprite[] sprites )
	{
		Frames = sprites;
		// Re-reads the index by sprite name against the new array, which falls to 0 if no sprite
		// matches, and then applies that sprite and its collider points.
		Frame = Frame;
	}
}
