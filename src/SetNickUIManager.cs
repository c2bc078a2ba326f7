/*
 * Checks a nickname typed into an input field, sends it to the server and reacts to the reply.
 * OnClickConfirm rejects lengths outside 1 to 8 and any listed special character or space, showing
 * a localized message. Otherwise it posts the name with CallBackSetName as the callback. A reply
 * with flag "0" completes login and moves the state to LOADING, and any other flag picks an error
 * message from ReturnValue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;

public class SetNickUIManager : SingleTon<SetNickUIManager>
{
    Text textNick;


    void Awake()
    {
        textNick = transform.FindChild("Panel/InputField/Text").GetComponent<Text>();
    }

    static Dictionary<string,int> ow;
    public void OnClickConfirm()
    {
        GD.Log("OnClickConfirm : " + textNick.text);
        // Length is counted in chars, so "abcdefghi" (9) is rejected, and so is an empty field.
        if (textNick.text.Length < 1 || textNick.text.Length > 8)
        {
            MessageBox.ShowMessage(LocalizeString.Get("닉네임설정"), new[] { "확인" }, MessageBox.ShowAnimationType.SCAILING);
            return;
        }

        if (CheckSpecialLetters(textNick.text))
        {
            MessageBox.ShowMessage(LocalizeString.Get("특수문자는 입력불가"), new[] { "확인" }, MessageBox.ShowAnimationType.SCAILING);
            return;
        }
        SingleTon<NetworkManager>.instance.PostSetNick(textNick.text, CallBackSetName);
    }

    bool CheckSpecialLetters(string str)
    {
        // The list includes a space, so "ab cd" is rejected; letters, digits and any character not
        // listed here pass.
        char[] specialLetter = { '~', '`', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '_', '-', '+', '=', '|', '\\', '{', '[', '}', ']', ':', ';', '\"', '\'', '<', ',', '>', '.', '?', '/', ' ' };

        foreach(char c in specialLetter)
        {
            if (str.Contains(c.ToString()))
                return true;
        }
        return false;
        
    }

    /// <summary>
    /// 닉네임 설정 CallBack
    /// </summary>
    /// <param name="returnData"></param>
    public void CallBackSetName(JsonData returnData)
    {
        GD.Log("SetNameFinished");
        if (returnData["flag"].ToString().Equals("0"))
        {
            SingleTon<LoadingUIManager>.instance.LoginOk();
            SingleTon<StateManager>.instance.SetState(StateManager.MAJOR_STATE.LOADING);
        }
        else // 문제 있을 시
        {
            string result = returnData["ReturnValue"].ToString();
            // Only "4" (save failed) and "5" (duplicate) get their own message; any other
            // ReturnValue gets the generic restart-and-retry message.
            switch (result)
            {
                case "4":
                    MessageBox.ShowMessage(LocalizeString.Get("닉네임 저장 실패 , 앱을 완전히 종료후 다시 시도해주세요."));
                    break;
                case "5":
                    MessageBox.ShowMessage(LocalizeString.Get("닉네임 중복 , 이미 사용하고 있는 닉네임 입니다."));
                    break;
                default:
                    MessageBox.ShowMessage(LocalizeString.Get("앱을 완전히 종료후 다시 시도해주세요."));
                    break;
            }

        }

    }

}
