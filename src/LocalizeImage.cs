/*
 * Replaces the sprites of an Image and of a Button's pressed state with same-named sprites from a
 * per-language Resources folder. Korean systems keep the sprites as assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour {
	
	private string imagePass = "LocalizeImage";

	void Start () {
		imagePass = GetImagePass();
		LoadLocalizeImage();
	}//Start()

	private string GetImagePass(){
		string lang = string.Empty;
		
		// Chinese variants, Japanese and Spanish have their own folders, and every other language
		// uses English.
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			lang = "Chinese";
			break;
		
		case SystemLanguage.Japanese:
			lang = "Japanese";
			break;
		
		case SystemLanguage.Spanish:
			lang = "Spanish";
			break;
		case SystemLanguage.English:
		default:
			lang = "English";
			break;
		}
		
		return "LocalizeImage/" + lang +"/";
	}

	private void LoadLocalizeImage(){

		// Korean returns before any loading, so the sprites already assigned are treated as the
		// Korean ones.
		if(Application.systemLanguage.Equals(SystemLanguage.Korean))	return;

		if(GetComponent<Image>()){
			Image image = GetComponent<Image> ();
			// The lookup uses the current sprite's name, so a localized copy must exist under the
			// same name in each language folder.
			image.sprite = Resources.Load<Sprite>(imagePass + image.sprite.name);
		}//이미지 변경

		if(GetComponent<Button>()){
			Button button = GetComponent<Button>();
			// The new SpriteState sets only pressedSprite, so any other state sprites on the
			// button are cleared.
			SpriteState state = new SpriteState();
			state.pressedSprite = Resources.Load<Sprite>(imagePass + button.spriteState.pressedSprite.name);
			button.spriteState = state;
		}
	}
}
