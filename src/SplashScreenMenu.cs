/*
 * Plays the splash screens in order: each fades in, waits, fades out, and stays black before the
 * next one. After the last one, the scene checks the Android expansion file before loading the
 * main menu. Invoke chains ShowSplashScreen and HideSplashScreen, with m_Counter marking the
 * current screen. A tap skips ahead by cancelling the pending Invoke and running the next step
 * now.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenMenu : MonoBehaviour
{
    public Transform[] m_SplashScreens;
    public float m_FadeInTime;
    public float m_FadeOutTime;
    public float m_WaitTime;
    public float m_BlackTime;

    private bool m_IsFadingOut;
    private SplashScreen m_CurrentSplashScreen;
    private int m_Counter;
    private bool m_IsWaitingForOBB;
    private bool m_DownloadFailed;
    
    void Awake()
    {
        m_IsFadingOut = false;
        m_CurrentSplashScreen = null;
        m_Counter = 0;
    }

    void Start()
    {
        ShowSplashScreen();
        // Product data is requested early, while the splash screens play.
        Singleton<IAPManager>.Instance.RequestProductsData();
    }

    void ShowSplashScreen()
    {
        m_IsFadingOut = false;
        if (m_Counter < m_SplashScreens.Length)
        {
            m_CurrentSplashScreen = m_SplashScreens[m_Counter].GetComponent<SplashScreen>();
            // The last screen fades in five times faster and moves on with no wait. For example,
            // m_FadeInTime 2 gives 0.4 seconds.
            if (m_Counter == m_SplashScreens.Length - 1)
            {
                m_CurrentSplashScreen.FadeIn(m_FadeInTime * 0.2f);
                Invoke("HideSplashScreen", m_FadeInTime * 0.2f);
            }
            else
            {
                m_CurrentSplashScreen.FadeIn(m_FadeInTime);
                Invoke("HideSplashScreen", m_FadeInTime + m_WaitTime);
            }
        }
    }

    void HideSplashScreen()
    {
        m_Counter++;
        // After the last screen the menu loads directly, with no fade-out.
        if (m_Counter == m_SplashScreens.Length)
        {
            GotoMainMenu();
        }
        else
        {
            m_CurrentSplashScreen.FadeOut(m_FadeOutTime);
            m_IsFadingOut = true;
            Invoke("ShowSplashScreen", m_FadeOutTime + m_BlackTime);
        }
    }

    void GotoMainMenu()
    {
        m_CurrentSplashScreen.StopSound();
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
	    // Without an expansion path the scene stays on the last splash screen.
	    if (expPath == null) {
	        return;
	    }
	    else {
		    string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		    string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			// A missing main OBB is fetched first, and the coroutine loads the menu once the file
			// is in place.
			if (mainPath == null) {
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(WaitForOBB(expPath));
				
			}else{
				LoadingMenu.LoadLevel("mainMenu");
			}
	    }
    }

	IEnumerator WaitForOBB(string expansionPath){
		m_IsWaitingForOBB = true;
		string mainPath = null;
        // Polls every 0.5 seconds until the main OBB path exists.
        do {
            mainPath = GooglePlayDownloader.GetMainOBBPath(expansionPath);
            yield return new WaitForSeconds(0.5f);
        } while (mainPath == null);
		string uri = "file://" + mainPath;
		WWW www = WWW.LoadFromCacheOrDownload (uri,0);
		yield return www;
		
		if (www.error != null) {
            // A failed load sets a flag that makes taps do nothing, and the main menu is not
            // loaded.
            m_DownloadFailed = true;
        }else{
			LoadingMenu.LoadLevel("mainMenu");
		}
		m_IsWaitingForOBB = false;
	}

    void OnMouseUpAsButton()
    {
        // Taps are ignored while the OBB is awaited or after it failed.
        if (m_IsWaitingForOBB || m_DownloadFailed)
        {
            return;
        }

        // During a fade-out, the tap hides this screen and shows the next one at once. Otherwise
        // it completes the fade-in and moves straight to hiding.
        if (m_IsFadingOut)
        {
            m_CurrentSplashScreen.CancelFadeAndHide();
            CancelInvoke("ShowSplashScreen");
            ShowSplashScreen();
        }
        else
        {
            m_CurrentSplashScreen.CancelFadeAndShow();
            CancelInvoke("HideSplashScreen");
            HideSplashScreen();
        }
    }
}
