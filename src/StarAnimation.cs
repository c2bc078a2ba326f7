/*
 * Animates one star that falls, fades, credits its count to MainUIManager and destroys itself.
 * Horizontal motion runs on this object and vertical motion on its first child as separate tweens
 * with different easings. The horizontal tween's completion fades the child, and the fade's
 * completion calls PlusStar if a MainUIManager exists, then destroys the object. StartAnimation
 * drops from the top of the screen across a full screen height, and StartAnimation2 starts at a
 * given position and drops half a screen height.
 */
using UnityEngine;
using System;

public class StarAnimation : MonoBehaviour {

    GameObject starX, starY;

    int count;
    void Start() {

    }

    void Update() {

    }

	internal void StartAnimation(int count, int scale) {
        this.count = count;
        starX = gameObject;
        starY = transform.GetChild(0).gameObject;

        int width = Screen.width;
        int height = Screen.height;

        int randomInitX = UnityEngine.Random.Range(0, width);

        transform.position = new Vector3(randomInitX, height, 0);
        // scale multiplies x and y equally; z stays 1.
        transform.localScale = new Vector3(1 * scale, 1 * scale, 1);
        
        // The target lies in the half opposite the start; for example, width 1080 and start 800
        // give a target in [0, 540).
        int randomResultX = randomInitX > width / 2 ? UnityEngine.Random.Range(0, width / 2) : UnityEngine.Random.Range(width / 2, width);

        iTween2.MoveTo(starX, iTween2.Hash("x", randomResultX, "time", 1f, 
                "easetype",iTween2.EaseType.linear, 
				"oncompletetarget", gameObject,
                "oncomplete", "OnAnimationDone"
        )); //Y값 같이 움직이면 같이떨어져보이지 않ㄱ사서 따로 애니메이션한다.

        iTween2.MoveAdd(starY, iTween2.Hash("y", -height, "time", 1f,
                "easetype", iTween2.EaseType.easeOutBounce
                )); //Y값 같이 움직이면 같이떨어져보이지 않사서 따로 애니메이션한다.
    }

    public void OnAnimationDone() {
        iTween2.FadeTo(starY, iTween2.Hash("a", 0f, "delay", 0.3f, "time", 0.5f,
                "oncompletetarget", gameObject,
                "oncomplete", "OnRotateDone"
            )
        );
    }

    public void OnRotateDone() {
		// The instance check keeps a star that finishes after the main UI is gone from calling
		// into it.
		if(SingleTon<MainUIManager>.haveInstance ())
			SingleTon<MainUIManager>.instance.PlusStar(count);
        Destroy(gameObject);
    }


    internal void StartAnimation2(int count, int scale, Vector3 v3position)
    {
        this.count = count;
        starX = gameObject;
        starY = transform.GetChild(0).gameObject;

        int width = Screen.width;
        // Half the screen height, so this variant falls only half as far.
        int height = Screen.height / 2;

        int randomInitX = UnityEngine.Random.Range(0, width);

        transform.position = v3position;
        transform.localScale = new Vector3(1 * scale, 1 * scale, 1);

        // The target may land up to a third of the width off either edge; for example, width 900
        // gives [-300, 1200).
        int randomResultX = UnityEngine.Random.Range(0 - width / 3, width + width /3);

        iTween2.MoveTo(starX, iTween2.Hash("x", randomResultX, "time", 1f,
                "easetype", iTween2.EaseType.linear,
                "oncompletetarget", gameObject,
                "oncomplete", "OnAnimationDone2"
        )); //Y값 같이 움직이면 같이떨어져보이지 않ㄱ사서 따로 애니메이션한다.

        iTween2.MoveAdd(starY, iTween2.Hash("y", -height, "time", 1f,
                "easetype", iTween2.EaseType.easeInBack
                )); //Y값 같이 움직이면 같이떨어져보이지 않게하서 따로 애니메이션한다.
    }

    public void OnAnimationDone2()
    {
        iTween2.FadeTo(starY, iTween2.Hash("a", 0f, "delay", 0.3f, "time", 0.5f,
                "oncompletetarget", gameObject,
                "oncomplete", "OnRotateDone2"
            )
        );
    }

    public void OnRotateDone2()
    {
        if (SingleTon<MainUIManager>.haveInstance())
            SingleTon<MainUIManager>.instance.PlusStar(count);
        Destroy(gameObject);
    }
}
