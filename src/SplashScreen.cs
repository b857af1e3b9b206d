/*
 * Shows one splash image by fading its material alpha, with an optional sound that plays on
 * fade-in and stops on fade-out or cancel. The CancelFade methods stop any running tween and snap
 * the alpha fully on or off.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public string m_AudioName;
    // Use this for initialization
    void Awake()
    {
        // Starts fully transparent so FadeIn has something to fade from.
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    public void FadeIn(float time)
    {
        iTween.FadeTo(gameObject, 1.0f, time);
        if (!string.IsNullOrEmpty(m_AudioName))
        {
            AudioManager.Instance.PlayFX(m_AudioName);
        }
    }
    public void FadeOut(float time)
    {
        iTween.FadeTo(gameObject, 0.0f, time);
        if (!string.IsNullOrEmpty(m_AudioName) && AudioManager.Instance.IsPlayingFX(m_AudioName))
        {
            AudioManager.Instance.StopFX(m_AudioName);
        }
    }
    public void StopSound()
    {
        if (!string.IsNullOrEmpty(m_AudioName) && AudioManager.Instance.IsPlayingFX(m_AudioName))
        {
            AudioManager.Instance.StopFX(m_AudioName);
        }
    }
    public void CancelFadeAndShow()
    {
        // Stops the tween first so it cannot overwrite the snapped alpha.
        iTween.Stop(gameObject);
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
    public void CancelFadeAndHide()
    {
        iTween.Stop(gameObject);
        StopSound();
        // Alpha 0 hides the image immediately.
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }
}
