/*
 * Translates Text components by using their current text as a key into a table loaded from
 * Resources. Init reads "Common/Json/Strings" once into terms, where each entry has a key and
 * Korean, English, Chinese, Japanese and Spanish strings. Components that start before Init queue
 * themselves in instanceList, and Init translates them all and empties the queue. Components that
 * start afterwards translate themselves right away. Get returns the string for the system language
 * and falls back to the key itself.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class LocalizeString : MonoBehaviour {
	private const string TAG = "LocalizeString";
	
	private static Dictionary<string, Term> terms;
	public  static bool isInited = false;
	private static List<LocalizeString> instanceList;


	void Awake(){
		// Created in both Awake and Start because whichever runs first on any component has to
		// create the shared queue.
		if(instanceList == null){
			instanceList =  new List<LocalizeString>();
		}
	}
	void Start () {
		if(instanceList == null){
			instanceList =  new List<LocalizeString>();
		}
		if(isInited){
			LoadString();	
		}
		else{
			instanceList.Add(this);

		}

	}

	internal static string Get(string key, bool errCheck = true)
	{
		if(terms == null){
			GD.E_Log(key + " : 문구데이타가 준비 되지 않았습니다.");
			// The key is returned unchanged when the table is not loaded yet, so a caller shows
			// the raw key text.
			return key;
		}
		Term term = new Term();
		
		if (terms.ContainsKey(key))
		{
			terms.TryGetValue(key,out term);

			return term.getString();
		}
		else
		{
			// errCheck only controls whether a missing key is logged; the key is returned either
			// way.
			if(errCheck){
				GD.E_Log(key + " : 의 문구는 없습니다");
			}
			return key;
		}
	}

	internal static void Init(){
		if(isInited)
			return;

		terms = new Dictionary<string, Term>();
		GD.Log("ServerInfoLoader Init");

		LoadJson();
		// isInited is set before ReLoadLocalize, so components that start while the queue is
		// replayed translate themselves and are not queued again.
		isInited = true;
		ReLoadLocalize();

	}

	private static void ReLoadLocalize(){


		if(instanceList == null)	return;

		foreach(LocalizeString instance in instanceList){
			instance.LoadString();
		}
		instanceList.Clear();

	}
	private void LoadString(){
		Text textComponent = transform.GetComponent<Text>();
		// The text currently in the component is the lookup key, so translating the same component
		// twice looks up the already translated text.
		textComponent.text = LocalizeString.Get(textComponent.text);


	}
	private static void LoadJson(){ //텍스트 문구를 준다
		TextAsset infoData = Resources.Load<TextAsset>("Common/Json/Strings");
		GD.Log(infoData.text);
		JsonData jsonData = JsonMapper.ToObject(infoData.text);

		for(int i = 0; i < jsonData.Count; i++)
		{
			JsonData j_item = JsonMapper.ToObject(jsonData[i].ToJson());

			Term term = new Term(j_item["key"].ToString());

			term.StrKorean = j_item["KR"].ToString();


			term.StrEnglish = j_item["US"].ToString();


			term.StrChinese = j_item["CN"].ToString();


			term.StrJapanese = j_item["JP"].ToString();


			term.StrSpanish = j_item["ES"].ToString();


			// Dictionary.Add throws on a duplicate key, so a key repeated in the JSON stops
			// loading at that entry.
			terms.Add(term.Key, term);

			GD.Log(term.infoString());
		}
	}//LoadJson()

	private class Term
	{
		public Term(string key){
			Key = key;
		}

		public Term(){
		}

		internal string Key;

		/// <summary>
		/// 문장들
		/// </summary>

		internal string StrKorean;

		internal string StrEnglish;

		internal string StrChinese;

		internal string StrJapanese;

		internal string StrSpanish;

		/// <summary>
		/// Chinese variants share one string, and any language without its own case gets the
		/// English text.
		/// </summary>
		internal string getString()
		{
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Korean:
				return StrKorean;
				
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				return StrChinese;

			case SystemLanguage.Japanese:
				return StrJapanese;

			case SystemLanguage.Spanish:
				return StrSpanish;
				
			case SystemLanguage.English:
			default:
				return StrEnglish;
			}

		}

		internal string infoString()
		{
			return "Key:" + Key + "\nStrKorean:" + StrKorean + "\nStrEnglish:" + StrEnglish + "\nStrChinese:" + StrChinese + "\nStrJapanese:" + StrJapanese + "\nStrSpanish:" + StrSpanish;
		}

	} //Term 




}
