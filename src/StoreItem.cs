/*
 * Holds one catalogue item, keeping each localized field as an array indexed by the Language enum,
 * so JSON rows in different languages fill different slots of the same object. The constructor and
 * Set map a language code string to an index and write that slot. icon and cash are single values
 * that the latest row overwrites, cash only when non-empty. GetLang picks the index for the device
 * language, which StoreBox uses to read the arrays.
 */
using UnityEngine;

public class StoreItem {
    /// <summary>
    /// Used only so that Set can log when a row with a different key is applied to this item.
    /// </summary>
    private int Key;

    /// <summary>
    /// The values double as array indexes; MAX is not a language but the array length, 5.
    /// </summary>
    public enum Language {
        KR = 0,
        US,
        CN,
        JP,
        ES,
        MAX
    }

    /// <summary>
    /// Every per-language array has MAX slots, and slots for languages absent from the JSON stay
    /// null.
    /// </summary>
    public string[] itemname = new string[(int)Language.MAX];
    public string[] itemDesc = new string[(int)Language.MAX];
    public string[] desc = new string[(int)Language.MAX];
    public string[] period = new string[(int)Language.MAX];
    public string[] useposition = new string[(int)Language.MAX];
    public string[] price = new string[(int)Language.MAX];
    /// <summary>
    /// cash and icon are shared by all languages. cash starts empty and is replaced only by a
    /// non-empty value.
    /// </summary>
    public string cash = string.Empty;
    public string[] star = new string[(int)Language.MAX];
    public string[] extrafeat1 = new string[(int)Language.MAX];
    public string[] extrafeat2 = new string[(int)Language.MAX];
    public string[] extrafeat3 = new string[(int)Language.MAX];
    public string[] extrafeat4 = new string[(int)Language.MAX];
    public string icon = string.Empty;
    public string[] extrafeatIcon1 = new string[(int)Language.MAX];
    public string[] extrafeatIcon2 = new string[(int)Language.MAX];
    public string[] extrafeatIcon3 = new string[(int)Language.MAX];
    public string[] extrafeatIcon4 = new string[(int)Language.MAX];

    /// <summary>
    /// The code must match an enum name exactly, so "JP" gives index 3. An unknown code such as
    /// "jp" or "EN" logs and returns, leaving every field unset, icon and cash included.
    /// </summary>
    public StoreItem(int Key, string language, string IconName, string ItemName, string ItemDesc, string Desc, string period, string useposition, string price, string Star, string ExtrafeatIcon1, string Extrafeat1, string ExtrafeatIcon2, string Extrafeat2, 
                     string ExtrafeatIcon3, string Extrafeat3, string ExtrafeatIcon4, string Extrafeat4, string cash) {

        this.Key = Key;
        
        int lang = 0;
        if(Language.KR.ToString().Equals(language)) {
            lang = (int)Language.KR;
        } 
        else if(Language.US.ToString().Equals(language)) {
            lang = (int)Language.US;
        } 
        else if(Language.CN.ToString().Equals(language)) {         
            lang = (int)Language.CN;
        } 
        else if(Language.JP.ToString().Equals(language)) {
            lang = (int)Language.JP;
        } 
        else if(Language.ES.ToString().Equals(language)) {
			lang = (int)Language.ES;
        } 
        else {
            GD.E_Log("잘못된 언어코드");
            return;
        }

        this.itemname[lang] = ItemName;
        this.itemDesc[lang] = ItemDesc;
        this.desc[lang] = Desc;
        this.period[lang] = period;
        this.useposition[lang] = useposition;
        this.price[lang] = price;
        this.star[lang] = Star;
        this.extrafeat1[lang] = Extrafeat1;
        this.extrafeat2[lang] = Extrafeat2;
        this.extrafeat3[lang] = Extrafeat3;
        this.extrafeat4[lang] = Extrafeat4;
        // Every row overwrites icon, so the last row read for a key decides the icon for all
        // languages.
        this.icon = IconName;
        this.extrafeatIcon1[lang] = ExtrafeatIcon1;
        this.extrafeatIcon2[lang] = ExtrafeatIcon2;
        this.extrafeatIcon3[lang] = ExtrafeatIcon3;
        this.extrafeatIcon4[lang] = ExtrafeatIcon4;
        if(!cash.Equals(string.Empty))
        {
            this.cash = cash;
        }
    }

    /// <summary>
    /// Applies the same mapping and writes as the constructor to an existing item. A key mismatch
    /// only logs, and the row is still written.
    /// </summary>
    internal void Set(int Key, string language, string IconName, string ItemName, string ItemDesc, string Desc, string period, string useposition, string price, string Star, string ExtrafeatIcon1, string Extrafeat1, string ExtrafeatIcon2, string Extrafeat2, 
                      string ExtrafeatIcon3, string Extrafeat3, string ExtrafeatIcon4, string Extrafeat4, string cash) {

        if(this.Key != Key) {
            GD.E_Log("키가 안맞음");
        }

        int lang = 0;
        if(Language.KR.ToString().Equals(language)) {
            lang = (int)Language.KR;
        } 
        else if(Language.US.ToString().Equals(language)) {
            lang = (int)Language.US;
        } 
        else if(Language.CN.ToString().Equals(language)) {         
            lang = (int)Language.CN;
        } 
        else if(Language.JP.ToString().Equals(language)) {
            lang = (int)Language.JP;
        }
        else if(Language.ES.ToString().Equals(language)) {
			lang = (int)Language.ES;
		}
        else {
            GD.E_Log("잘못된 언어코드");
            return;
        }

        this.itemname[lang] = ItemName;
        this.itemDesc[lang] = ItemDesc;
        this.desc[lang] = Desc;
        this.period[lang] = period;
        this.useposition[lang] = useposition;
        this.price[lang] = price;
        this.star[lang] = Star;
        this.extrafeat1[lang] = Extrafeat1;
        this.extrafeat2[lang] = Extrafeat2;
        this.extrafeat3[lang] = Extrafeat3;
        this.extrafeat4[lang] = Extrafeat4;
        this.icon = IconName;
        this.extrafeatIcon1[lang] = ExtrafeatIcon1;
        this.extrafeatIcon2[lang] = ExtrafeatIcon2;
        this.extrafeatIcon3[lang] = ExtrafeatIcon3;
        this.extrafeatIcon4[lang] = ExtrafeatIcon4;

        if(!cash.Equals(string.Empty))
        {
            this.cash = cash;
        }
    }

    /// <summary>
    /// Any Chinese variant gives CN, and every language not listed falls back to US; for example,
    /// French gives index 1.
    /// </summary>
    internal static Language GetLang() {
        switch(Application.systemLanguage) {
            case SystemLanguage.Korean: {                  
                return Language.KR;
            }
            case SystemLanguage.English: {
                return Language.US;
            }
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional: {                  
                return Language.CN;
            }
            case SystemLanguage.Japanese: {                  
                return Language.JP;
            }
            case SystemLanguage.Spanish: {                  
                return Language.ES;
            }
        }

        return Language.US;
    }
}
