/*
 * Shows one row of the country ranking and, when clicked, asks RankUIManager to replace the list
 * with that country's detailed ranking.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RankCountryItem : MonoBehaviour {

    // 데이타
    string country; // 국가

    Image imageCountry;      // 국가

    Text textRank;          // 순위
    Text textPoint;         // 포인트
    Text textCountryName;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Must run before Set, because Set writes to the components found here;
    /// RankUIManager.AddRankCountryItem calls them in that order.
    /// </summary>
    internal void Init()
    {
        textPoint = transform.FindChild("Panel_Point").FindChild("Text").GetComponent<Text>();
        textRank = transform.FindChild("Text_Rank").GetComponent<Text>();
        imageCountry = transform.FindChild("Panel_Country").FindChild("Image_Country").GetComponent<Image>();

        textCountryName = transform.FindChild("Text_Name").GetComponent<Text>();
    }

    internal void Set(int RankNo, string country, int RankPoint)
    {
        this.country = country;
        
        textRank.text = RankNo.ToString();
        textPoint.text = GD.Numberic(RankPoint);
        imageCountry.sprite = GD.GetCountrySprite(country);
        // The name text is always cleared, so only the flag image identifies the country.
        textCountryName.text = string.Empty;
    }


    public void OnClick()
    {
        SingleTon<RankUIManager>.instance.ContryDetail(country);
    }
}
