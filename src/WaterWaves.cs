/*
 * Stretches a tiled water sprite over the main orthographic camera view and scrolls its texture.
 * Awake sizes the object first, then takes blend colour, tile size, pan speed and animation speed
 * from the current level, or from the inspector custom values when no level is loaded, and writes
 * scale and colour to the material. LateUpdate then derives the pan offset from time since level
 * load and passes it to the shader.
 */
using UnityEngine;

public class WaterWaves : MonoBehaviour
{
    public bool m_CustomEnabled = false;
    public Color m_CustomWaterBlend = Color.white;
    public Vector2 m_CustomTileSize = Vector2.one;
    public Vector2 m_CustomPanSpeed = Vector2.zero;

    Vector2 m_vTexTileSize = Vector2.one;
    Vector2 m_vNumTexTiles = Vector2.one;
    Color m_cBlendColor = Color.white;
    Vector2 m_vPanSpeed = Vector2.zero;
    Vector2 m_vPanCurrent = Vector2.zero;
    Vector2 m_vTileScale = Vector2.one;

    void Awake()
    {
        // Must run first, because it sets m_vTexTileSize and m_vNumTexTiles, which every division
        // below uses.
        UpdateSize();

        LevelManager.LevelData d = Singleton<LevelManager>.Instance.CurrentLevel;
        if (d == null )
        {
            // With no level data, the component stays enabled only when custom water is enabled.
            enabled = m_CustomEnabled;
            if (m_CustomEnabled)
            {
                CustomWaterCreation();
            }
        }
        else
        {
            //Disable generated water function
            if ( d.HasWater == false )
            {
                // Disabling stops the panning in LateUpdate, but the material settings below are
                // still written.
                enabled = false;
            }
            
            //Set generation water parameters
            if ( !string.IsNullOrEmpty(d.WaterBlend) )
            {
                m_cBlendColor = Utils.ToColor(d.WaterBlend);
            }
            if (!string.IsNullOrEmpty(d.WaterTileSize))
            {
                Vector2 v2 = Utils.ToVector2(d.WaterTileSize);
                // Tile scale is the wanted tile size over the sprite's pixel size, so 128 wanted
                // over a 256 sprite gives 0.5.
                m_vTileScale.x = v2.x / m_vTexTileSize.x;
                m_vTileScale.y = v2.y / m_vTexTileSize.y;

            }
            if (!string.IsNullOrEmpty(d.WaterPan))
            {
                Vector2 v2 = Utils.ToVector2(d.WaterPan);
                // Pan speed is converted into sprite tiles and scaled by the tile scale, and y is
                // negated.
                m_vPanSpeed.x = v2.x / m_vTexTileSize.x * m_vTileScale.x;
                m_vPanSpeed.y = v2.y / m_vTexTileSize.y * m_vTileScale.y;
                m_vPanSpeed.y = -m_vPanSpeed.y;
            }
            if (!string.IsNullOrEmpty(d.WaterAnimationSpeed))
            {
                float v2f = Utils.ToFloat(d.WaterAnimationSpeed);
                Animator a = GetComponent<Animator>();
                AnimationInfo[] ia = a.GetCurrentAnimationClipState(0);

                if (ia.Length > 0 && ia[0].clip != null)
                {
                    AnimationClip c = ia[0].clip;

                    // Sets the animator speed so one clip cycle lasts the given seconds: a 1.5
                    // second clip with value 3 plays at 0.5.
                    float speedratio = c.length / v2f;

                    a.speed = speedratio;
                }
            }

            // x and y hold how many tiles span the object; z and w hold the fraction of the
            // texture that one sprite tile covers.
            renderer.material.SetVector("_ScaleAndTileSize", new Vector4(
                transform.localScale.x / m_vTileScale.x,
                transform.localScale.y / m_vTileScale.y,
                1.0f / (float)m_vNumTexTiles.x,
                1.0f / (float)m_vNumTexTiles.y));
            renderer.material.SetColor("_BlendColor", m_cBlendColor);
        }
    }

    void Start()
    {
    }

    void LateUpdate()
    {
        if (enabled)
        {
            UpdatePan();

            renderer.material.SetFloat("_PanX", m_vPanCurrent.x);
            renderer.material.SetFloat("_PanY", m_vPanCurrent.y);
        }
    }

    void UpdateSize()
    {
        //Get default size
        float fRequiredHeight = Camera.main.orthographicSize * 2.0f;
        float fRequiredWidth = fRequiredHeight * Camera.main.aspect;

        SpriteRenderer v = GetComponent<SpriteRenderer>();
        m_vTexTileSize = new Vector2(v.sprite.rect.width, v.sprite.rect.height);
        Vector2 v2MaterialSize = new Vector2(v.material.mainTexture.width, v.material.mainTexture.height);
        m_vNumTexTiles = new Vector2(v2MaterialSize.x / m_vTexTileSize.x, v2MaterialSize.y / m_vTexTileSize.y);

        transform.position = Vector3.zero;
        transform.localScale = new Vector3(fRequiredWidth / m_vTexTileSize.x, fRequiredHeight / m_vTexTileSize.y, 1);


    }

    void UpdatePan()
    {
        // Computed from total time rather than accumulated, then wrapped to a fraction; a negative
        // value such as -0.25 becomes 0.75.
        m_vPanCurrent = m_vPanSpeed * Time.timeSinceLevelLoad;

        if (m_vPanCurrent.x < 0.0f)
        {
            m_vPanCurrent.x = 1.0f - ((-m_vPanCurrent.x) % 1.0f);
        }
        else
        {
            m_vPanCurrent.x = m_vPanCurrent.x % 1.0f;
        }
        if (m_vPanCurrent.y < 0.0f)
        {
            m_vPanCurrent.y = 1.0f - ((-m_vPanCurrent.y) % 1.0f);
        }
        else
        {
            m_vPanCurrent.y = m_vPanCurrent.y % 1.0f;
        }
    }

    void CustomWaterCreation()
    {
        m_cBlendColor = m_CustomWaterBlend;
        m_vTileScale.x = m_CustomTileSize.x / m_vTexTileSize.x;
        m_vTileScale.y = m_CustomTileSize.y / m_vTexTileSize.y;
        m_vPanSpeed.x = m_CustomPanSpeed.x / m_vTexTileSize.x * m_vTileScale.x;
        m_vPanSpeed.y = m_CustomPanSpeed.y / m_vTexTileSize.y * m_vTileScale.y;
        m_vPanSpeed.y = -m_vPanSpeed.y;


        // Custom water uses a fixed three-second animation cycle.
        float animChangeTime = 3;
        Animator a = GetComponent<Animator>();
        AnimationInfo[] ia = a.GetCurrentAnimationClipState(0);

        if (ia.Length > 0 && ia[0].clip != null)
        {
            AnimationClip c = ia[0].clip;

            float speedratio = c.length / animChangeTime;

            a.speed = speedratio;
        }


        renderer.material.SetVector("_ScaleAndTileSize", new Vector4(
            transform.localScale.x / m_vTileScale.x,
            transform.localScale.y / m_vTileScale.y,
            1.0f / (float)m_vNumTexTiles.x,
            1.0f / (float)m_vNumTexTiles.y));

        renderer.material.SetColor("_BlendColor", m_cBlendColor);
    }
}
