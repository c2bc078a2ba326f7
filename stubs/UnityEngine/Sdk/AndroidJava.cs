// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass) and Handheld: Java calls are recorded, nothing runs,
// except that the default java.util.Locale's country is the setting DEVICE_COUNTRY and the game's SNS plugin signs in to Naver.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public class CallRecord
		{
			public string ClassName;
			public string Method;
		}

		/// <summary>Every Call and CallStatic made, in order, so that what was sent (a share, a push) can be read back.</summary>
		public static readonly List<CallRecord> Calls = new List<CallRecord>();

		/// <summary>The device's country (java.util.Locale.getDefault().getCountry()): the setting DEVICE_COUNTRY, empty when unset.</summary>
		public static string DeviceCountry = Environment.GetEnvironmentVariable("DEVICE_COUNTRY") ?? string.Empty;

		public readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { Record(methodName); }
		public T Call<T>(string methodName, params object[] args) { Record(methodName); return Make<T>(className + "." + methodName); }
		public void CallStatic(string methodName, params object[] args)
		{
			Record(methodName);
			if (className == "com.brain.plugin.SNSPlugin" && methodName == "Login_Naver") LoginNaver((string)args[0], (string)args[1]);
		}
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName); return Make<T>(className + "." + methodName); }

		/// <summary>A new AndroidJavaObject for an object type, else the type's default.</summary>
		public T GetStatic<T>(string fieldName) { return Make<T>(className + "." + fieldName); }

		public void Dispose() { }

		void Record(string methodName)
		{
			Calls.Add(new CallRecord { ClassName = className, Method = methodName });
		}

		/// <summary>Signs in the local profile (SIGNIN_PROFILE) and sends its id to the object's method, as UnitySendMessage does; refuses when none is set.</summary>
		static void LoginNaver(string objectName, string methodName)
		{
			string id = Soomla.Profile.SoomlaProfile.LocalProfileId;
			if (string.IsNullOrEmpty(id))
			{
				Debug.Log("Naver login: refused, no local profile (SIGNIN_PROFILE)");
				return;
			}
			GameObject.Find(objectName).SendMessage(methodName, id);
		}

		static T Make<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(name);
			if (name == "java.util.Locale.getDefault.getCountry") return (T)(object)DeviceCountry;
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
