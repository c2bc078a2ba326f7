/*
 * Spawns star animations for star gains and drives a four-digit counter. The static RainingStar
 * and PopupStar create the StarRain prefab if no instance exists, then start a coroutine on the
 * singleton. Rain spawns stars for chunks of 100, 10 or 1 at scales 3, 2 and 1. Popup spawns one
 * star per step at a second anchor and updates the counter. Each star is given
 * GD.PlayerInfoData.Star minus the remaining cost. StopStarPopup cancels the popup, shows the
 * stored total and closes the inventory two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StarRain : SingleTon<StarRain> {
    GameObject objStar;
    GameObject objStar2;
    GameObject objStarY;

    Image imageNum1, imageNum2, imageNum3, imageNum4;
    public Sprite[] spriteNum;
    void Awake() {
        // The object persists across scene loads, so later calls reuse the same instance.
        DontDestroyOnLoad(transform.gameObject);
        objStar = transform.FindChild("StarX").gameObject;
        objStar2 = transform.FindChild("StarX2").gameObject;
        imageNum1 = transform.FindChild("Panel_Number/Image_Num1").GetComponent<Image>();
        imageNum2 = transform.FindChild("Panel_Number/Image_Num2").GetComponent<Image>();
        imageNum3 = transform.FindChild("Panel_Number/Image_Num3").GetComponent<Image>();
        imageNum4 = transform.FindChild("Panel_Number/Image_Num4").GetComponent<Image>();
    }

    void Start() {

    }

    void Update() {

    }

    internal static void RainingStar(int count)
    {
        if (!SingleTon<StarRain>.haveInstance())
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Common/StarRain"));
        }
        SingleTon<StarRain>.instance.ShowRain(count);
    }

    void ShowRain(int count) {
        ReSetNumberCount();
        StartCoroutine(ShowRainCoroutine(count));
    }

	static int cnt = 0;
    IEnumerator ShowRainCoroutine(int count) {
        

        int cost = count;
        while(cost > 0) {
            int scale;
            // The bounds are strict: 123 gives 100, 10, 10, 1, 1, 1 (six stars), while exactly 100
            // gives nine tens and ten ones.
            if(cost > 100) {
                scale = 3;
                cost -= 100;
            } else if(cost > 10) {
                scale = 2;
                cost -= 10;
            } else {
                scale = 1;
                cost -= 1;
            }
            yield return new WaitForSeconds(0.2f);

            // With Star 500 and count 123, the first star gets 500 - 23 = 477 and the last gets
            // 500.
            MakeStar(GD.PlayerInfoData.Star-cost, scale);
        }

        yield return new WaitForSeconds(2.5f);
        // This calls the class's own parameterless Destroy, whose body is empty, so the StarRain
        // object stays alive.
        Destroy();
    }
    void Destroy() {

    }

    void MakeStar(int count, int scale) {
        GameObject star = Instantiate(objStar);
        star.transform.position = star.transform.position;
        star.transform.SetParent(transform);
        star.GetComponent<StarAnimation>().StartAnimation(count, scale);

        SoundManager.PlaySound(SoundManager.SOUND_TYPE.CoinToss);
    }



    
	 internal static void PopupStar(int count)
    {
        if (!SingleTon<StarRain>.haveInstance())
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Common/StarRain"));
        }
       
        SingleTon<StarRain>.instance.ShowPopup(count);
    }

    void ShowPopup(int count)
    {
        ReSetNumberCount();
        StartCoroutine(ShowPopupCoroutine(count));
    }

    IEnumerator ShowPopupCoroutine(int count)
    {

		// Stored so StopStarPopup can show the full target count if the popup is cut short.
		cnt = count;
        int cost = count;
        while (cost > 0)
        {
            int scale = 1;
            cost -= 1;
            // scale is always 1 here, so each step waits 0.15 seconds.
            yield return new WaitForSeconds(0.1f + (0.05f * scale));

            MakePopupStar(GD.PlayerInfoData.Star-cost, scale);
            // Shows how many stars have been spawned so far; a count of 5 shows 1 through 5.
            SetNumberCount(count - cost);
        }
        yield return new WaitForSeconds(2f);
        SingleTon<ItemInventory>.instance.Close();
        ReSetNumberCount();
        Destroy();
    }

    void MakePopupStar(int count, int scale)
    {
        GameObject star = Instantiate(objStar);
        star.transform.position = objStar2.transform.position;
        star.transform.SetParent(transform);
        // Moves the new star one place earlier among its siblings, so the child that was last
        // stays drawn on top of it.
        star.transform.SetSiblingIndex(star.transform.GetSiblingIndex() -1 );
        star.GetComponent<StarAnimation>().StartAnimation2(count, scale,objStar2.transform.position);

        SoundManager.PlaySound(SoundManager.SOUND_TYPE.CoinToss);
    }

    

    #region CountNumberAnimation

    public void SetNumberCount(int num)
    {
        // Splits into digits, for example 2047 gives 7, 4, 0, 2; only the low four digits show,
        // and spriteNum needs at least ten entries.
        int ones = num % 10;
        int tens = (num / 10) % 10;
        int hundreds = (num / 100) % 10;
        int thousands = (num / 1000) % 10;


        imageNum4.sprite = spriteNum[thousands];
        imageNum3.sprite = spriteNum[hundreds];
        imageNum2.sprite = spriteNum[tens];
        imageNum1.sprite = spriteNum[ones];

        // Leading digit images are hidden by range, so 47 shows only the tens and ones images.
        if (num >= 1000)
        {
            imageNum4.enabled = true;
            imageNum3.enabled = true;
            imageNum2.enabled = true;
            imageNum1.enabled = true;
        }
        else if (num >= 100)
        {
            imageNum4.enabled = false;
            imageNum3.enabled = true;
            imageNum2.enabled = true;
            imageNum1.enabled = true;
        }
        else if (num >= 10)
        {
            imageNum4.enabled = false;
            imageNum3.enabled = false;
            imageNum2.enabled = true;
            imageNum1.enabled = true;
        }
        else
        {
            imageNum4.enabled = false;
            imageNum3.enabled = false;
            imageNum2.enabled = false;
            imageNum1.enabled = true;
        }
    }

    public void ReSetNumberCount()
    {
        imageNum4.enabled = false;
        imageNum3.enabled = false;
        imageNum2.enabled = false;
        imageNum1.enabled = false;
    }

	/// <summary>
	/// Stops the running popup, shows cnt at once and calls CloseItemInventory by name after two
	/// seconds.
	/// </summary>
	internal static void StopStarPopup() {
        SingleTon<StarRain>.instance.StopAllCoroutines();
		SingleTon<StarRain>.instance.SetNumberCount (cnt);
        SingleTon<StarRain>.instance.Invoke("CloseItemInventory", 2f);       
    }
    void CloseItemInventory()
    {
        SingleTon<ItemInventory>.instance.Close();
        ReSetNumberCount();
        Destroy();
    }

    #endregion CountNumberAnimation
}
