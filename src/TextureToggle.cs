using UnityEngine;
using System;
using System.Collections.Generic;

public class TextureToggle : MonoBehaviour
{
	[Serializable]
	public class TextureInstance
	{
		public TextureInstance(Texture2D texture, string path)
		{
			this.texture = texture;
			this.path = path;
		}
		
		public Texture2D texture;
		public string path;
		
		public Texture2D textureHD;
		public IntPtr textureSDPtr;
	}
	// List of all textures that are in scene at any point.
	// This includes persistent data such as displays or player which live
	// over the course of the game.
	//
	// This property doesn't account for scene-specific changes.
	// Textures must ensure that the offsets and transformations stay the same.
	[SerializeField]
	TextureInstance[] m_TexturesInScene;

	TextureToggleDimension m_CurrentDimension;

	public TextureInstance[] TexturesInScene { get { return m_TexturesInScene; } }

	/// <summary>
	/// Gets the preffered texture dimension
	/// </summary>
	public static TextureToggleDimension PreferredDimension
	{
		get
		{
			// Landscape only
			int screenWidth = Mathf.Max(Screen.width, Screen.height);
			int screenHeight = Mathf.Min(Screen.width, Screen.height);
			
			// Either side at 1920 or 1080 or above selects the doubled textures.
			if (screenWidth >= 1920 || screenHeight >= 1080)
			{
				return TextureToggleDimension.X2;
			}
			return TextureToggleDimension.X1;
		}
	}

	void	            Awake                  ()
	{
		Apply();
	}

	void                Apply()
	{
		// Only pro licences supported at the moment
		if (!Application.HasProLicense())
			return;
		
		if (m_TexturesInScene == null)
			return;
		
		int texturesCount = 0;
		
		TextureToggleDimension dimension = PreferredDimension;
		
		// Skips reloading when the screen already maps to the applied dimension.
		if (dimension == m_CurrentDimension)
			return;
		
		// Toggle textures to preferred dimensions
		// Cache any previously loaded textures
	
	    foreach (TextureInstance textureItem in m_TexturesInScene)
		{
            Texture2D tex = textureItem.texture;
			// Example: X2 with path "ui" and texture "icon" loads "3x/ui/icon" when X2 is enum
			// value 2.
			string texPath = (((int)dimension) + 1).ToString() + "x/" + textureItem.path + '/' + tex.name;
			
			Texture2D newTex = Resources.Load<Texture2D>(texPath);
			
			// Textures missing at the target size keep their current image.
			if (newTex == null)
			{
				texturesCount++;	
				continue;
			}
			
			// Swaps only when the size differs, keeping the old pointer so OnDestroy can restore
			// it.
			if (tex.width != newTex.width || tex.height != newTex.height)
			{
				textureItem.textureHD = newTex;
				textureItem.textureSDPtr = tex.GetNativeTexturePtr();

                tex.UpdateExternalTexture(newTex.GetNativeTexturePtr());
			}
		}

		m_CurrentDimension = dimension;

		Resources.UnloadUnusedAssets();	
	}
	
	void	            OnDestroy              ()
	{
		// Unload currently active textures
		foreach (TextureInstance texture in m_TexturesInScene)
		{
			// Puts back the original native texture before the loaded one is unloaded.
			if (texture.texture != null && texture.textureSDPtr != IntPtr.Zero)
			{
				texture.texture.UpdateExternalTexture(texture.textureSDPtr);
			}
			if (texture.textureHD != null)
				Resources.UnloadAsset(texture.textureHD);
			
			texture.texture = null;
			texture.textureHD = null;
			texture.textureSDPtr = IntPtr.Zero;
		}	
		
		Resources.UnloadUnusedAssets();
	}
}
