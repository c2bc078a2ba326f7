using UnityEngine;

/// <summary>
/// 게임 결과 화면 버튼: the codes a result button passes to G_Result.OnButtonEvent.
/// </summary>
public class G_CommonButton : MonoBehaviour {

	public enum E_Type {
		Exit_Result,
		Change_Phase,
		Rank,
		Boast,
		AndroidShare,
		Tweet,
		Kakao,
		Line,
		FriendInvite,
		MagnifyFriendInvite
	}
}
