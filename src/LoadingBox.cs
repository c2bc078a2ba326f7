/*
 * A loading overlay shared across scenes: Show creates it from a prefab on first use and
 * reactivates it afterwards, and Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBox : SingleTon<LoadingBox>
{
    private Image brain;
    void Awake()
    {
        // DontDestroyOnLoad keeps the overlay alive across scene loads, so later Show calls reuse
        // it.
        DontDestroyOnLoad(transform.gameObject);
        brain = transform.FindChild("Panel_BG").FindChild("Panel_Box").FindChild("Image_Brain").GetComponent<Image>();
    }

    internal static bool Show()
    {
        if (!haveInstance())
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Common/LoadingBox"));
            Vector3 addScale = new Vector3(0.2f, 0.2f, 0.2f);
            // The brain image pulses by scaling up by 0.2 on each axis and back every 0.3 seconds
            // in a ping-pong loop.
            iTween2.ScaleAdd(instance.brain.gameObject, iTween2.Hash("amount",addScale,
                                                                     "time",0.3f,
                                                                     "looptype",iTween2.LoopType.pingPong));
            go.SetActive(true);
            // Returns true only when this call created the overlay, and false when an existing one
            // was reactivated.
            return true;
        }
        else
        {
            instance.gameObject.SetActive(true);
            return false;
        }
        
    }

    internal static bool Hide()
    {
        if (haveInstance())
        {
            if (instance.gameObject.active)
            {
                instance.gameObject.SetActive(false);
                return true;
            }
            
        }
        
        // Returns true only when a visible overlay was hidden.
        return false;
    }
}
