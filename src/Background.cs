/*
 * Drives a tiled, panning, frame-animated water material on this object's renderer. Start reads
 * the current level's water settings and falls back to inspector values or material properties
 * when they are missing. It then pushes the blend color and tile counts to the material once.
 * After that, LateUpdate writes a wrapped pan offset and an animation frame index to the material
 * every frame, both derived from Time.time.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
	public Color m_BlendColor = Color.white;
	public Vector2 m_WaterTileSize = new Vector2(128.0F, 96.0F);
	public float m_AnimTime = 1.0f;
	private float m_fNumFrames = 1.0f;
	private Vector2 m_vNumTiles = Vector2.one;
	public Vector2 m_PanSpeed = Vector2.zero;
	private Vector2 m_vPanCurrent = Vector2.zero;
	// Use this for initialization
	void Start()
	{
		LevelManager.LevelData level = LevelManager.Instance.CurrentLevel;
		if( level != null )
		{
			if( !level.HasWater )
			{
				// Disabling the component stops LateUpdate from animating, but the rest of Start
				// still runs and sets the static material properties.
				enabled = false;
			}
			if( !string.IsNullOrEmpty( level.WaterBlend ) )
			{
				m_BlendColor = Utils.ToColor( level.WaterBlend );
			}
			
		}
		
		renderer.material.SetColor("_BlendColor", m_BlendColor);
		
		if( level != null && 
		    !string.IsNullOrEmpty( level.WaterTileSize ) )
		{
			m_WaterTileSize = Utils.ToVector2( level.WaterTileSize );
		}
		else if( m_WaterTileSize.x <= 0.0f ||
		    	 m_WaterTileSize.y <= 0.0f )
		{
			// With no configured size, the tile size comes from the water texture split into the
			// material's tile grid, e.g. a 512 by 384 texture with 4 by 4 tiles gives 128 by 96.
			Texture tex = renderer.material.GetTexture( "_WaterTex" );
			m_WaterTileSize = new Vector2( tex.width / renderer.material.GetFloat( "_WaterTilesX" ),
										   tex.height / renderer.material.GetFloat( "_WaterTilesY" ) );
		}
		// Tiles spanned by the object, e.g. a renderer 512 units wide over 128-unit tiles gives 4.
		m_vNumTiles = new Vector2( renderer.bounds.extents.x * 2.0f / m_WaterTileSize.x, 
								   renderer.bounds.extents.y * 2.0f / m_WaterTileSize.y );
		
		renderer.material.SetFloat( "_ObjNumTilesX", m_vNumTiles.x );
		renderer.material.SetFloat( "_ObjNumTilesY", m_vNumTiles.y );
		
		if( level != null && 
		    !string.IsNullOrEmpty( level.WaterPan ) )
		{
			m_PanSpeed = Utils.ToVector2( level.WaterPan );
			m_PanSpeed.y = -m_PanSpeed.y; // inverting in UV space
		}
		// Converts pan speed from world units per second to tiles per second, so one unit of pan
		// offset moves the water by one tile.
		m_PanSpeed.x = m_PanSpeed.x / m_WaterTileSize.x;
		m_PanSpeed.y = m_PanSpeed.y / m_WaterTileSize.y;
		
		if( level != null && 
		    !string.IsNullOrEmpty( level.WaterAnimationSpeed ) )
		{
			m_AnimTime = Utils.ToFloat( level.WaterAnimationSpeed );
			if( m_AnimTime <= 0.0f ) { m_AnimTime = 1.0f; }
		}
		m_fNumFrames = renderer.material.GetFloat( "_WaterFrames" );
		if( m_fNumFrames < 1.0f ){ m_fNumFrames = 1.0f; }
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
		UpdateWaterPan();
		
		renderer.material.SetFloat( "_WaterPanX", m_vPanCurrent.x );
		renderer.material.SetFloat( "_WaterPanY", m_vPanCurrent.y );
		// Frame index from the position within the current cycle, e.g. time 3, cycle 2 and 4
		// frames give floor(0.5 * 4) = 2.
		renderer.material.SetFloat( "_AnimFrame", Mathf. Floor( ( Time.time % m_AnimTime / m_AnimTime ) * m_fNumFrames ) );
	}
	
	private void UpdateWaterPan()
	{
		m_vPanCurrent = m_PanSpeed * Time.time;
		// Wraps the offset into the 0 to 1 range, with negative values counted back from 1, e.g.
		// -0.25 becomes 0.75.
		m_vPanCurrent.x = ( m_vPanCurrent.x < 0.0f ) ? 1.0f - (-m_vPanCurrent.x % 1.0f) : m_vPanCurrent.x % 1.0f;
		m_vPanCurrent.y = ( m_vPanCurrent.y < 0.0f ) ? 1.0f - (-m_vPanCurrent.y % 1.0f) : m_vPanCurrent.y % 1.0f;
	}
}
