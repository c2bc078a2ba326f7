/*
 * Each time the object is enabled, it waits preWaitTime, fades to transparent over fadeTime, and
 * fadeWait seconds later deactivates itself, so enabling it again replays the fade.
 */
using UnityEngine;
using System.Collections;

public class G2_4DummyFade : MonoBehaviour
{
	public float preWaitTime;
	public float fadeTime;
	public float fadeWait;

    private void OnEnable()
    {
		StartCoroutine("Fade");
    }
    // Update is called once per frame
    void Update()
	{
	
	}

	IEnumerator Fade()
	{
		yield return new WaitForSeconds(preWaitTime);


		Hashtable ht_01 = iTween2.Hash("alpha", 0.0f, "time", fadeTime);

		iTween2.FadeTo(this.gameObject, ht_01);


		yield return new WaitForSeconds(fadeWait);

		this.transform.gameObject.SetActive(false);
	}
}
