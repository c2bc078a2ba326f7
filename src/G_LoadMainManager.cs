/*
 * Drives scene navigation from a menu: button events and the Escape key either load a main scene
 * at once or first ask for confirmation through MessageBox, which passes the chosen index back to
 * one of the CallBack methods. Each callback acts only on index 1, showing LoadingBox before
 * GD.LoadMainScene so the loading overlay is up while the scene changes.
 */
using UnityEngine;

public class G_LoadMainManager : SingleTon<G_LoadMainManager> 
{
	void Start ()
	{		
	}

	void Update () 
	{
		// Escape is checked every frame, and each press opens a new prompt; its answer goes to
		// CallBackEscape, which loads the None main type.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			MessageBox.ShowMessage(LocalizeString.Get("메인 화면으로 이동 하겠습니까?"), 
			                       new string [] {LocalizeString.Get("확인"), LocalizeString.Get("취소")}, 
			                       MessageBox.ShowAnimationType.SCAILING, this.CallBackEscape);
		}
	}
	
	public void OnButtonEvent(int _type)
	{
		// _type picks the destination: 1 and 8 prompt first, 2 to 7 pass 1 to their callback so
		// the scene loads at once, 9 loads the None type directly, and 10 hands off to G_Command;
		// any other value does nothing.
		switch(_type)
		{
			case 1 :
				MessageBox.ShowMessage(LocalizeString.Get("메인 화면으로 이동 하겠습니까?"), 
				                       new string [] {LocalizeString.Get("확인"), LocalizeString.Get("취소")}, 
				                       MessageBox.ShowAnimationType.SCAILING, this.CallBackHomeBtn);
				break;

			case 2 :
				CallBackTrainingBtn(1);
				break;

			case 3 :
				CallBackMatchBtn(1);
				break;

			case 4 :
				CallBackRecordBtn(1);
				break;
			
			case 5 :
				CallBackRankBtn(1);
				break;

			case 6 :
				CallBackFriendBtn(1);
				break;

			case 7 :
				CallBackHelpBtn(1);
				break;

			case 8 :
				MessageBox.ShowMessage(LocalizeString.Get("메인 화면으로 이동 하겠습니까?"), 
				                       new string [] {LocalizeString.Get("확인"), LocalizeString.Get("취소")}, 
				                       MessageBox.ShowAnimationType.SCAILING, this.CallBackSettingBtn);
				break;

			case 9 :
				LoadingBox.Show();
				GD.LoadMainScene(GD.E_MainType.None);
				break;

			case 10 :
				// This case changes no scene; it only sets the G_Command status.
				SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isChangeGame);
				break;
		}
	}

	public void CallBackEscape(int _idx)
	{
		// Indices 2 and 0 fall into empty branches, so the current scene stays.
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.None);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}
	
	public void CallBackSettingBtn(int _idx)
	{
		// Follows the same pattern as CallBackEscape but targets Setting; within this class it is
		// reached from the case 8 prompt.
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Setting);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}

	public void CallBackHomeBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Home);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}

	public void CallBackTrainingBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Training);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}
	
	public void CallBackRecordBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Record);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}

	public void CallBackRankBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();			
			GD.LoadMainScene(GD.E_MainType.Rank);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}

	public void CallBackFriendBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Friend);
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}
	
	public void CallBackHelpBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Help);	
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}

	public void CallBackMatchBtn(int _idx)
	{
		if(_idx == 1)
		{
			LoadingBox.Show();
			GD.LoadMainScene(GD.E_MainType.Match);	
		}
		else if(_idx == 2)
		{
		}
		else if(_idx == 0)
		{
		}
	}
}
