/*
 * Startup step that loads settings and localization, reads the device country through the Android
 * Locale class, then opens the main scene.
 */
using UnityEngine;

public class intro : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GD.Setting.LoadData ();
		LocalizeString.Init ();
		using (AndroidJavaClass locale = new AndroidJavaClass ("java.util.Locale")) {
			GD.countryCode = locale.CallStatic<AndroidJavaObject> ("getDefault").Call<string> ("getCountry");
		}
		GD.LoadMainScene (GD.E_MainType.None);
	}
}
