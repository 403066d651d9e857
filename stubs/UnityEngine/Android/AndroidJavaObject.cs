// Stand-in for UnityEngine.AndroidJavaObject (Unity 4.6 Android JNI bridge): answers the CuriousLocalization plugin's language calls from the machine's culture.
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			CultureInfo c = CultureInfo.CurrentCulture;
			if (c.Name == "") c = new CultureInfo("en-US");
			object r = null;
			if (methodName == "GetSystemLanguageShort") r = c.TwoLetterISOLanguageName;
			else if (methodName == "GetSystemLanguage") r = c.Name;
			else Debug.LogWarning("AndroidJavaObject: " + className + "." + methodName + " not available");
			return (T)r;
		}
	}
}
