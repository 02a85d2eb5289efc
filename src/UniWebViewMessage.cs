using UnityEngine;

public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage) : this()
	{
		this.rawMessage = rawMessage;
		
		string[] tmp = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
		if( tmp.Length >= 2 )
		{
			this.scheme = tmp[0];
			string tmpPath = string.Empty;
			for(int i=1; i<tmp.Length; i++)
			{
				tmpPath += tmp[i];
			}
			
			string[] path = tmpPath.Split(new char[]{'?'});
			this.path = path[0].TrimEnd(new char[]{'/'});
			
			this.args = new System.Collections.Generic.Dictionary<string, string>();
			if( path.Length > 1 )
			{
				string[] keyStringPairs = path[1].Split(new char[]{'&'});
				foreach (string pair in keyStringPairs)
				{
					string[] keyString = pair.Split(new char[]{'='});
					// Pairs without '=' are skipped; for "a=b=c" the value is "b", and a repeated
					// key keeps its last value.
					if( keyString.Length > 1 )
					{
						this.args[keyString[0]] = WWW.UnEscapeURL(keyString[1]);
					}
				}
			}
		}
		else
		{
			// On this branch scheme, path and args stay null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
	
	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
	public System.Collections.Generic.Dictionary<string, string> args { get; private set; }
}

public enum UniWebViewOrientation
{
	Portrait,
	LandScape,
}

public enum UniWebViewTransitionEdge
{
	None,
	Top,
	Left,
	Bottom,
	Right,
}
