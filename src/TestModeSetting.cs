/*
 * Copies the inspector's showLog flag into GD.isShowLog on Awake.
 */
using UnityEngine;

public class TestModeSetting : SingleTon<TestModeSetting> {

	public bool showLog = false;

	void Awake() {
		GD.isShowLog = showLog;
	}
	
}
