/*
 * Loops a sprite animation on an Image with a random tint. Each cycle picks a color from a fixed
 * list and holds the current sprite for a random 0 to 5 seconds. It then steps through the sprites
 * at flamePerSec until the last one shows, and starts a new cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class SignalImage : MonoBehaviour {
    public Sprite[] sprites;

    Image image;

    public int flamePerSec;
    float flameTime;

    static Color[] colors = { Color.black
                            , Color.blue
                            , Color.cyan
                            , Color.gray
                            , Color.green
                            , Color.grey
                            , Color.magenta
                            , Color.red
                            , Color.yellow
                            };

    void Awake() {
        image = GetComponent<Image>();
        // Seconds per frame; for example, flamePerSec 10 gives 0.1.
        flameTime = 1f / flamePerSec;
    }

    void Start() {
        Play();
    }

    public void Play() {
        StopAllCoroutines();
        // Starts on the last sprite, which is what shows during each random wait.
        image.sprite = sprites[sprites.Length - 1];
        StartCoroutine(PlaySignal());
    }

    IEnumerator PlaySignal() {
        float time = 0;

        SetRandomColor();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 5f));

        while(true) {
            yield return null;

            time += Time.deltaTime;
            // Frame from elapsed time, for example time 0.35 with flameTime 0.1 gives index 3; a
            // slow frame can skip indices, and the cycle ends as soon as the last index is
            // reached.
            int index = (int)(time / flameTime) % sprites.Length;
            image.sprite = sprites[index];
            if(index == sprites.Length - 1) break;
        }
        yield return null;
        // Each cycle starts a fresh coroutine rather than looping inside this one, and Play's
        // StopAllCoroutines stops the chain.
        StartCoroutine(PlaySignal()); // loop
    }

    void SetRandomColor() {
        image.color = colors[UnityEngine.Random.Range(0, colors.Length)];
    }
}
