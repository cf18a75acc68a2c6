/*
 * Holds game-wide values in static fields, so every scene and script reads and writes the same
 * copies for as long as the application runs.
 */
using UnityEngine;

namespace Act{
	public class Exchange {
		public static string MapName = "map1";
		
		public static string CanvasName = "Canvas10";
		public static string CanvasDone = "Canvas0";
		public static GameObject visibleGO;

		public static int bgSound = 1;
		
		public static int effectSound = 1;

		public static string all2ToB = "Exchange";

		public static bool isFirst = true;
		//播放完成产品图标
		public static bool isShowProductIcon = false;
		//播放无声绘本，播放动画
		public static bool isPlayMovie = false;
		public static bool isShowAll = false;
	}
}
