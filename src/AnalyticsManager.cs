/*
 * Reports the current screen to Google Analytics. Start sends any queued hits and then opens a
 * session. SetSrceen builds a screen name from the current scene and logs it.
 */
using UnityEngine;

public class AnalyticsManager : SingleTon<AnalyticsManager>
{
    public GoogleAnalyticsV4 googleAnalytics;
    // Use this for initialization
    void Start()
    {
        googleAnalytics.DispatchHits();
        googleAnalytics.StartSession();
    }

    // Update is called once per frame
    void Update()
    {
    }

    internal void SetSrceen()
    {
        string screenName = string.Empty;
        switch (GD.currentScene)
        {
            case GD.E_Scene.Main:
                // An open store box takes priority over the state name in the Main scene: item
                // index 3 gives "Store_item:3".
                if (StoreBox.isEnable)
                {
                    screenName = "Store_item:" + StoreBox.ItemIndex;
                }
                else
                {
                    screenName = SingleTon<StateManager>.instance.GetStateString();
                }
                break;
            case GD.E_Scene.Game:
                // Appends the enum name of the game mode passed in from the previous scene.
                screenName = "GameMenu_" + GD.DeliveryToGameSceneData.mode.ToString();
                break;
            // Any other scene, such as Intro, logs the initial empty name.
            default:
                break;
        }

        googleAnalytics.LogScreen(screenName);
    }
}
