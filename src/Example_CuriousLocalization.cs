/*
 * On start, reads the device language and its regional variant through an Android Java object,
 * keeps Spanish (US or Mexico) and Brazilian Portuguese variants as their own codes, and falls
 * back to English when no matching strings resource exists.
 */
using UnityEngine;


public class Example_CuriousLocalization : MonoBehaviour 
{
    string LANGUAGE;
    string DIALECT;
    void Start ()
    {
        LANGUAGE = Android_GetSystemLanguageShort ();
        DIALECT = Android_GetSystemLanguage ();
        switch(DIALECT)
        {
            case "es-US": 
            case "es-MX":
                LANGUAGE = "es-MX";
            break;
            case "pt-BR":
                LANGUAGE = "pt-BR";
            break;
        }
        print(LANGUAGE +"/"+DIALECT);
        // For example, "fr" looks up Localization/fr_strings; if that asset is missing, LANGUAGE
        // becomes "en".
        if (Resources.Load("Localization/"+LANGUAGE+"_strings") == null)
        {
            LANGUAGE = "en";
        }
    }
    string Android_GetSystemLanguageShort()
    {
        AndroidJavaObject CuriousLocalization = new AndroidJavaObject("com.minotia.curiouslocalization.CuriousLocalization");
        return CuriousLocalization.Call<string>("GetSystemLanguageShort"); 
    }

    string Android_GetSystemLanguage()
    {
        AndroidJavaObject CuriousLocalization = new AndroidJavaObject("com.minotia.curiouslocalization.CuriousLocalization");
        return CuriousLocalization.Call<string>("GetSystemLanguage");        
    }
}
