/*
 * Loops a small idle animation chosen by the type field. Start records the object's starting world
 * position and local scale and then calls RunAction. Each looping case tweens away from those
 * recorded values and back, and a final sleep's Remind callback calls RunAction again. Only isTest
 * plays once.
 */
using UnityEngine;
using UnityEngine.UI;

public class G_ObjectActions : MonoBehaviour
{
    [System.Serializable]
    public enum Type
    {
        isAir = 1,
        isBreath = 2,
        isShake = 3,
        isTest = 4,
        isBreath2 = 5
    }
    public Type type = Type.isAir;


    /// <summary>
    /// These values are captured once, so every loop returns exactly to the start instead of
    /// drifting.
    /// </summary>
    public class ObjectInfo
    {
        public Vector3 position;
        public Vector3 scale;
        public void Init(GameObject _target)
        {
            this.position = _target.GetComponent<RectTransform>().position;
            this.scale = _target.GetComponent<RectTransform>().localScale;
        }
    }

    public ObjectInfo objectInfo = new ObjectInfo();
    void Start()
    {
        objectInfo.Init(this.gameObject);
        RunAction(type);
    }

    /// <summary>
    /// The repeat calls RunAction with the type field, not _type. Changing the field therefore
    /// switches the animation at the next loop.
    /// </summary>
    public void RunAction(Type _type)
    {
        switch (_type)
        {
            // The object rises 3 units, then 5, then returns, taking 3.8 seconds in all, then
            // pauses 0.3 seconds.
            case Type.isAir:
                FFani.Serial(
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "position", new Vector3(objectInfo.position.x, objectInfo.position.y + 3f, objectInfo.position.z), null, 1.3f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "position", new Vector3(objectInfo.position.x, objectInfo.position.y + 5f, objectInfo.position.z), null, 1f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "position", new Vector3(objectInfo.position.x, objectInfo.position.y, objectInfo.position.z), null, 1.5f, 0f, null),
                    FFani.Sleep(0.3f).Remind(() => { RunAction(type); })
                ).Start();
                break;
            // Scale grows by 0.01, then 0.02, then returns over 3.8 seconds, followed by a 0.6
            // second pause.
            case Type.isBreath:
                FFani.Serial(
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "localScale", new Vector3(objectInfo.scale.x + 0.01f, objectInfo.scale.y + 0.01f, objectInfo.scale.z), null, 1.3f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "localScale", new Vector3(objectInfo.scale.x + 0.02f, objectInfo.scale.y + 0.02f, objectInfo.scale.z), null, 1f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "localScale", new Vector3(objectInfo.scale.x, objectInfo.scale.y, objectInfo.scale.z), null, 1.5f, 0f, null),
                    FFani.Sleep(0.6f).Remind(() => { RunAction(type); })
                ).Start();
                break;
            // This is a quicker pulse: scale grows by 0.1, eases to 0.02, then returns over 1.4
            // seconds, followed by a 0.6 second pause.
            case Type.isBreath2:
                FFani.Serial(
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "localScale", new Vector3(objectInfo.scale.x + 0.1f, objectInfo.scale.y + 0.1f, objectInfo.scale.z), null, 0.6f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "localScale", new Vector3(objectInfo.scale.x + 0.02f, objectInfo.scale.y + 0.02f, objectInfo.scale.z), null, 0.3f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "localScale", new Vector3(objectInfo.scale.x, objectInfo.scale.y, objectInfo.scale.z), null, 0.5f, 0f, null),
                    FFani.Sleep(0.6f).Remind(() => { RunAction(type); })
                ).Start();
                break;
            // The z rotation swings 0, 0.7, -0.7, 0.7 and back to 0 in 0.2 second steps, then
            // rests for 2 seconds.
            case Type.isShake:
                FFani.Serial(
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "rotation.eulerAngles.z", 0.7f, 0f, 0.2f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "rotation.eulerAngles.z", -0.7f, 0.7f, 0.2f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "rotation.eulerAngles.z", 0.7f, -0.7f, 0.2f, 0f, null),
                    FFani.Tween(this.gameObject.GetComponent<RectTransform>(), "rotation.eulerAngles.z", 0f, 0.7f, 0.2f, 0f, null),
                    FFani.Sleep(2f).Remind(() => { RunAction(type); })
                ).Start();
                break;
            // This moves the object 50 units right over 2 seconds with a bounce ease and does not
            // repeat.
            case Type.isTest:
                iTween2.MoveTo(this.gameObject, iTween2.Hash("position", new Vector3(objectInfo.position.x + 50, objectInfo.position.y, objectInfo.position.z), "EaseType", "easeInBounce", "time", 2f));
                break;
            // Enum values without a case start no animation, so the loop ends.
            default:
                break;
        }


    }
}
