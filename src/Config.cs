/*
 * Holds a client's start settings: a display name, download address, asset server address and
 * port, game ID and market ID. The constructor replaces every default.
 */
using System;
using UnityEngine;


//需要全面重构，原来设计是为启动动态网站提供配置
[System.Serializable]
public class Config {
	internal string name="测试";
	internal string DefaultURL="http://192.168.3.2/downloads/3dbuyv/";
	
	internal string AssetsServerIP="192.168.3.2";
	internal int AssetsServerPort=8688;
	internal int GameID=119;
	internal int Market=10000;
	
	public Config(string _name,string _DefaultURL,string _AssetsServerIP,int _AssetsServerPort,int _GameID,int _Market){
		name=_name;
		DefaultURL=_DefaultURL;
		
		AssetsServerIP=_AssetsServerIP;
		AssetsServerPort=_AssetsServerPort;
		GameID=_GameID;
		Market=_Market;
	}
}
