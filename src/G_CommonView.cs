/*
 * Shows a shield item's icon and count on the game screen and blinks them when a shield is used.
 * Start caches the Info, Game and Result panels. InitShieldItem loads an unexpired shield into the
 * play data and builds one blink animation each for the Shield icon, its number background and its
 * number text. RunShieldAction shows those nodes and restarts the animations, which hide them
 * again when they finish. Both shield methods read the cached game panel, so Start must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class G_CommonView : SingleTon<G_CommonView> {

	[System.NonSerialized]
	public GameObject info;
	[System.NonSerialized]
	public GameObject game;
	[System.NonSerialized]
	public GameObject result;


	List<FFaniMation> ShieldActions = new List<FFaniMation> ();

	/// <summary>
	/// The three panel fields stay null until this runs, and being NonSerialized they are never
	/// filled from the Inspector.
	/// </summary>
	void Start(){
		info = this.gameObject.transform.FindChild("Info").gameObject;
		game = this.gameObject.transform.FindChild("Game").gameObject;
		result = this.gameObject.transform.FindChild("Result").gameObject;
		SingleTon<G_SubCommand>.instance.InitItem ();
	}

	public void InitShieldItem(){
		GameItem item = ItemInventory.GetShieldItem();
		if(item != null){
			// The shield counts only while its DateTime is now or later, and only in match or
			// training mode; otherwise neither the shield count nor the animation list changes.
			if(item.DateTime.Ticks >= System.DateTime.Now.Ticks){
				if(GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.MATCH || GD.DeliveryToGameSceneData.mode == GD.DeliveryToGameSceneData.MODE.TRAINING){
					SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.shield = item.Count;
					GameObject icon = game.transform.FindChild("Shield").FindChild("ItemImg").gameObject;
					GameObject numBg = game.transform.FindChild("Shield").Find("NumBg").gameObject;
					GameObject num = game.transform.FindChild("Shield").Find("NumBg").FindChild("Text").gameObject;
					icon.GetComponent<Image>().sprite = item.ItemIcon;
					// Each call appends three more animations, so RunShieldAction restarts every
					// one added so far.
					ShieldActions.Add(GetShieldAction(icon.GetComponent<Image>() , icon));
					ShieldActions.Add(GetShieldAction(numBg.GetComponent<Image>(),numBg));
					ShieldActions.Add(GetShieldAction(num.GetComponent<Text>(),num));
				}
			}
		}
	}


	public void RunShieldAction(){
		GameObject shield = game.transform.FindChild("Shield").gameObject;
		GameObject icon = shield.transform.FindChild("ItemImg").gameObject;
		GameObject numBg = shield.transform.Find("NumBg").gameObject;
		GameObject num = shield.transform.Find("NumBg").FindChild("Text").gameObject;
		shield.SetActive(true);
		icon.SetActive(true);
		numBg.SetActive(true);
		num.SetActive(true);
		Image iconImage = icon.GetComponent<Image>();
		// The three-argument Color has alpha 1, so this adds 1 to both the blue and the alpha of
		// the current colour.
		iconImage.color += new Color(0f,0f,1f);	
		Image numBgImage = numBg.GetComponent<Image>();
		numBgImage.color += new Color(0f,0f,1f);	
		Text numText = num.GetComponent<Text>();
		numText.color += new Color(0f,0f,1f);	
		// When called from AddWrongQuestion, this shows the count after one charge has been spent.
		num.GetComponent<Text>().text = SingleTon<G_DAO>.instance.gamePlayData.gameItemAbility.shield.ToString();
		for(int inx = 0 ; inx < ShieldActions.Count ; inx++){
			FFaniMation action = ShieldActions[inx];
			// A running action is stopped first, so Start plays the blink from its beginning.
			if(action.state != "finished"){
				action.Stop();
			}
			action.Start();
		}
	}

	/// <summary>
	/// The sequence lasts 4.4 s: a 1 s pause, then five alpha tweens of 0.8, 0.5, 0.8, 0.5 and 0.8
	/// s. The callback then deactivates _target, which is why RunShieldAction reactivates each node
	/// before restarting.
	/// </summary>
	public FFaniMation GetShieldAction(Component _com , GameObject _target){
		FFaniMation action = FFani.Serial( // tween으로 자식 노드의 Color를 처리한다.
		                                  FFani.Sleep(1.0f),
		                                  FFani.Tween(_com, "color.a", 0.0f, 1.0f, 0.8f),
		                                  FFani.Tween(_com, "color.a", 1.0f, 0.0f, 0.5f),
		                                  FFani.Tween(_com, "color.a", 0.0f, 1.0f, 0.8f),
		                                  FFani.Tween(_com, "color.a", 1.0f, 0, 0.5f),
		                                  FFani.Tween(_com, "color.a", 0.0f, 1.0f, 0.8f)).Remind( // animation 처리가 끝나면 호출된다
		                                		                               delegate {
			_target.SetActive(false);
		}
		                                		                               );
		return action;
	}

    public void OnButtonEvent(int _type) {
        switch (_type) {
            // Only type 0 is handled; it requests isPlayGame unless play is already scheduled.
            case 0:
                if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
                    SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGame);
                break;
        }
    }
}
