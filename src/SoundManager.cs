/*
 * Plays sound effects by spawning a SoundPlayer prefab for each call. Clips under Resources
 * "Common/Sound" are sorted once into static lists, one per SOUND_TYPE. PlaySound checks the
 * effect setting and instantiates the prefab, whose own SoundManager plays a random clip and
 * destroys itself after it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	public enum SOUND_TYPE
	{
		MenuButton,
		GameButton,
		IqUp,
		Correct,
		Wrong,
		StartCount,
		PopUp,
		CoinToss,
		LevelUp,
		Shutter,
		tick2,
		pp,
		shield,
		UnLock,
		JackPotWin,
		MAX,
	}

	AudioSource audioSource;
	static List<List<AudioClip>> audioList;
	
	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		init ();
	}

	static bool isInited = false;
	static void init()
	{
		if (isInited ) {
			return;
		}

		audioList = new List<List<AudioClip>>();
		for(SOUND_TYPE i = SOUND_TYPE.MenuButton ; i < SOUND_TYPE.MAX ; i++)
		{
			List<AudioClip> list = new List<AudioClip>();
			audioList.Add(list);
		}
		
		AudioClip[] comomClipList = Resources.LoadAll<AudioClip>("Common/Sound");
		for(int i = 0; i < comomClipList.Length ; i++)
		{	
			for(SOUND_TYPE j = SOUND_TYPE.MenuButton ; j < SOUND_TYPE.MAX ; j++)
			{
				// Each clip joins only the first type, in enum order, whose name appears within
				// the clip's name.
				if( comomClipList[i].name.Contains(j.ToString()) )
				{
					audioList[(int)j].Add(comomClipList[i]);
					break;
				}
			}
		}
		isInited = true;
	}

	public static void PlaySound(SOUND_TYPE type)
	{
		init ();

		if (!GD.Setting.SE) {
			return;
		}

		GameObject sountPlayer = (GameObject)Instantiate(Resources.Load("Prefabs/Common/SoundPlayer"));
		SoundManager soundSrc = sountPlayer.GetComponent<SoundManager>();
		soundSrc.PlayOneShot(type);
	}
	
	void PlayOneShot(SOUND_TYPE type)
	{
		List<AudioClip> clipList = audioList[(int)type];
		// Integer Random.Range excludes its upper bound, so any index of the list can be picked.
		AudioClip clip = clipList[ Random.Range(0, clipList.Count) ];

		audioSource.PlayOneShot( clip );
		StartCoroutine(DestroySelf(clip.length));
	}	
	
	IEnumerator DestroySelf(float length){
		// The extra second gives the clip time to finish before the object is removed.
		yield return new WaitForSeconds(length + 1f);
		Destroy(gameObject);
	}
}
