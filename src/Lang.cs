/*
 * Returns localized strings from a "lang" JSON resource, indexed first by label and then by
 * language suffix. The resource is loaded on first use. The same lookup relabels UI Text
 * components whose object names match labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lang {

	private static JSONObject langJson;
    public static string suffix = "en";

    public static string getText(string _label, object arg0=null)
    {
        if (langJson == null)
        {
            TextAsset jsonText = (TextAsset)Resources.Load("lang", typeof(TextAsset));
            langJson = JSONObject.Create(jsonText.text);
        }

		if (langJson.GetField(_label)!=null){
            if (arg0==null){
                // Stored "/n" sequences become real newlines; when arg0 is given, it first fills
                // {0} through string.Format.
                return langJson.GetField(_label).GetField(suffix).str.Replace("/n", "\n");
            }else{
                return string.Format(langJson.GetField(_label).GetField(suffix).str, arg0).Replace("/n", "\n");
            }
		}else{
			// An unknown label yields an empty string, which executeHierarchy treats as "leave
			// this Text unchanged".
			return string.Empty;
		}
	}

    public static void executeHierarchy(Transform _sender){
        Text[] texts = _sender.root.gameObject.GetComponentsInChildren<Text>(true);
		foreach (Text txt in texts){
            string label = getText(txt.name);
            if (label!=string.Empty){
                txt.text = label.Replace("/n", "\n");
            }
		}
	}
}
