/*
 * Decides once, on first access to IsTablet, whether the device is a tablet. It reads Android
 * display metrics through JNI and computes the screen diagonal in inches. A diagonal of 6.5 inches
 * or more counts as a tablet. Any exception during the query, such as running off Android, leaves
 * the device classed as a tablet.
 */
using UnityEngine;

public static class MobileUtils
{
	static bool s_IsTablet = false;
	static bool s_Initialized = false;

	public static bool IsTablet
	{
		get 
		{
			if( !s_Initialized )
				CheckMobileDevice();
			return s_IsTablet; 
		}
		private set { s_IsTablet = value; }
	}

	public static void CheckMobileDevice()
	{

		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaClass DisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics");
			AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
			{
				AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager");
				AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
				display.Call("getMetrics", metrics);
				
				int heightPixels = metrics.Get<int>("heightPixels");
				int widthPixels = metrics.Get<int>("widthPixels");
				float xdpi = metrics.Get<float>("xdpi");
				float ydpi = metrics.Get<float>("ydpi");
				
				// Pixels divided by dots per inch give inches, e.g. 1280 / 213 ≈ 6.0 and 800 / 213
				// ≈ 3.76, a diagonal of about 7.1, which counts as a tablet.
				float widthInches = (float)widthPixels / xdpi;
				float heightInches = (float)heightPixels / ydpi;
				
				float diagonalInches = Mathf.Sqrt(widthInches*widthInches + 
			                                  heightInches * heightInches);

				if(diagonalInches >= 6.5)
				{
					IsTablet = true;
				}
				else
				{
					IsTablet = false;
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.Log("Android mobile util exception! " + e);
			IsTablet = true;
		}

		// Set even after an exception, so the query is never repeated.
		s_Initialized = true;
	}

	public static bool IsAppleIPad
	{
		get 
		{
			// Always reports false.
			return false;
		}
	}
}
