/*
 * On Android, forwards each received Parse push notification to a Java helper, along with the
 * current Unity activity and the payload text.
 */
using UnityEngine;
using Parse;
public class ParsePushManager : MonoBehaviour {

    private static System.EventHandler<ParsePushNotificationEventArgs> pushHandler;

    void Awake()
    {
        // The handler field is static, so removing the previous handler first keeps a second Awake
        // from registering the forwarding twice.
        ParsePush.ParsePushNotificationReceived -= pushHandler;
        ParsePush.ParsePushNotificationReceived += pushHandler = (sender, args) =>
        {
            AndroidJavaClass parseUnityClass = new AndroidJavaClass("com.parse.ParseUnityHelper");
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");

            parseUnityClass.CallStatic("handleParsePushNotificationReceived", activity, args.StringPayload);
        };
    }
    /// <summary>
    /// Sends a fixed payload whose title is temp through the same Java call, then writes a marker
    /// line with Debug.Log.
    /// </summary>
    void temp()
    {
        string payload = "{ \"title\" : \"temp\" }";

        AndroidJavaClass parseUnityClass = new AndroidJavaClass("com.parse.ParseUnityHelper");
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        parseUnityClass.CallStatic("handleParsePushNotificationReceived", activity, payload);
        Debug.Log("====ParsePushNotificationReceived====");
    }
}
