using UnityEngine;
using WebSocketSharp;
using WebSocketSharp.Net;

public class GameObjectEventHandler {

	public GameObject listenerGameObject;
	public string functionNameToCall;

	public GameObjectEventHandler( GameObject _go, string _fname ) {
		listenerGameObject = _go;
		functionNameToCall = _fname;
	}
}

public class Decoder : System.Object
{
	public Decoder () {	}
	
	/// <summary>
	/// Drops an optional "/name," prefix and the leading digits, then parses what is left after
	/// trimming the first and last characters. Example: 42["a",1] gives "a",1. Input of two
	/// characters or fewer yields an empty object.
	/// </summary>
	public static JSONObject json(MessageEventArgs e)
	{
		try {

			string temp = "" ;
			string data = e.Data;
			int n = 0;
			JSONObject j = new JSONObject();
			
			if (data.Length > 2) {
				if(data[n+1] == '/')
				{
					var temps = new System.Text.StringBuilder();
					while(n < data.Length-1 && data[++n] != ',')
					{
						temps.Append(data[n]);	
					}	
				}
				
				if(data[n+1] != ' ' && char.IsNumber(data[n+1])) {

					var temps = new System.Text.StringBuilder();
					while(n < data.Length-1) {
						char temp3 = data[++n];
						if(char.IsNumber(temp3)) {
							temps.Append(temp3);
						} else {
							n--;
							break;
						}
					}
				}
				
				if(++n < data.Length-1) {
					try {
						temp = data.Substring(n+1,data.Length-n-2);
						j = new JSONObject(temp);
					}
					catch (System.Exception ex) {
						Debug.LogException(ex);
					}
				}
			}
			return j;
		} catch ( System.Exception ex ) {
			// A failed decode returns an object built from the exception text, not null.
			return new JSONObject( ex.ToString() );
		}
		
	} //End decoder
}
