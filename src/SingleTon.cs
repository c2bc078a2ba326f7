/*
 * Gives a MonoBehaviour subclass one shared scene instance, found lazily. The first access
 * searches the scene with FindObjectOfType, and the result is cached in a static field, one per
 * closed type T.
 */
using UnityEngine;

public abstract class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	
	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				try
				{
					_instance = GameObject.FindObjectOfType(typeof(T)) as T;
				}
				catch (System.Exception e)
				{
					GD.E_Log (e.ToString ());
					return null;
				}

				// A failed search logs an error but still returns null, and the next access
				// searches again.
				if (_instance == null)
				{
					
					Debug.LogError ("싱글톤 에러 인스턴스가 존재하지 않음");
					
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Does the same lookup as instance but without the error log, so callers can test for presence
	/// first.
	/// </summary>
	public static bool haveInstance()
	{
		if (_instance == null) {
			try {
				_instance = GameObject.FindObjectOfType (typeof(T)) as T;
			} catch (System.Exception e) {
				GD.E_Log (e.ToString ());
				return false;
			}
		}
		return _instance != null;

	}
}
