/*
 * Static values that persist across scene loads, such as the game mode PanelHome picks and the
 * thumbnail flag AndroidUnityInteraction sets.
 */
using UnityEngine;
using System.Collections.Generic;
using Act;

public class StaticValue {
	
	public static GAME_TYPE gameType;
	public static int playerCount= 0;
	
	public static List<KeyValuePair<string,int>> questionList = new List<KeyValuePair<string, int>>();
	
	public static string URLHost = string.Empty;
	
	public static string videoName = string.Empty;
	public static bool isSaveThumb=false;
}
