/*
 * Lists recorded videos as scrollable tiles. The Android object supplies the storage folder and a
 * JSON map of .mp4 names, and each tile shows the PNG of the same base name plus stats saved in
 * PlayerPrefs under that name. Tiles are built only on the first init; later inits just check
 * again that videos exist. Play sends the tile name to the Android side, while delete asks for a
 * confirmation dialog whose answer comes back to onDeleteResult, which removes the files and
 * closes the gap in the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Act;

public class PanelVideo : MonoBehaviour {
	public GameObject tileInstantiate;
	public GameObject content;
	
	public GameObject panel_scorll;
	
	/// <summary>
	/// False until tiles are built; it is reset when the last tile is deleted so the next init
	/// builds them again.
	/// </summary>
	private bool isCheck;
	private string storageDirectory = string.Empty;
	
	private GameObject caller;
	/// <summary>
	/// Vertical step between tiles, used both for placement and for the scroll content length.
	/// </summary>
	private float tileHeight = 2.28f;
	private float titleDownPosY = -0.1f;
	
	/// <summary>
	/// Tile waiting for the delete dialog's answer.
	/// </summary>
	private GameObject deleteVideo;
	
	private List<GameObject> list = new List<GameObject>();
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void onKeyCode(KeyCode kc){
		if(kc==KeyCode.Escape){
			onButtonHome();
		}
	}
	
	void init(GameObject caller){
		this.caller = caller;
		
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
		if(isCheck){
			storageDirectory=GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().getStorageDirectory();
			string videoName=GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().getFilesName(".mp4");
			// With no videos it shows a toast and goes home without building anything.
			if(videoName==string.Empty){
				GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().toast("无视频");
				onButtonHome();
				return;
			}
		}else{
			isCheck=true;
			storageDirectory=GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().getStorageDirectory();
			string videoName=GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().getFilesName(".mp4");
			if(videoName==string.Empty){
				GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().toast("无视频");
				onButtonHome();
				return;
			}
			
			// Entries are read by the keys "1" up to the count, so the map must be keyed that way.
			MyJson.JsonNode_Object jo=MyJson.Parse(videoName) as MyJson.JsonNode_Object;
			int toValue = jo.Count;
			string imageName=string.Empty;
			for(int i=1;i<=toValue;i++){
				GameObject tile = Instantiate(tileInstantiate) as GameObject;
				// Cycles four strip sprites: i=1 gives tiao01 and i=4 gives tiao00.
				tile.GetComponent<tk2dSlicedSprite>().SetSprite("tiao0"+i%4);
				tile.transform.parent=content.transform;
				// Stacks tiles downward: i=3 sits at y = -0.1 - 2*2.28 = -4.66 and z = -0.02, with
				// z dropping by 0.01 per tile.
				tile.transform.localPosition = new Vector3(0.15f,titleDownPosY-(i-1)*tileHeight,-(i-1)*0.01f);
				tile.transform.localScale = new Vector3(1,1,1);
				
				tile.transform.FindChild("buttonPlay").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonPlay;
				tile.transform.FindChild("buttonDelete").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonDelete;
				
				imageName=jo[i.ToString()].ToString();
				// Drops a four-character extension, so "local1.png" becomes "local1"; that name
				// then keys play, delete, stats and thumbnail.
				tile.name=imageName.Substring(0,imageName.Length-4);
				list.Add(tile);
				setInfo(tile,tile.name);
			}
			setScroll();
		}
	}
	
	/// <summary>
	/// The visible length is 7.68, scaled by getOnly() when x&gt;=y; the content length is tiles
	/// times 2.28 plus 0.5, so 3 tiles give 7.34.
	/// </summary>
	private void setScroll(){
		float visibleArea=0;
		if(UIadaptation.getXY().x>=UIadaptation.getXY().y){
			visibleArea = 7.68f;
			visibleArea *= UIadaptation.getOnly();
		}else{
			visibleArea = 7.68f;
		}
		panel_scorll.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleArea;
		panel_scorll.GetComponent<tk2dUIScrollableArea>().ContentLength = list.Count * tileHeight + 0.5f;
	}
	
	void setInfo(GameObject tile,string imageName){
		// Saved stats must hold allNum, right, skip and overtime; when none are saved, all four
		// fields stay blank.
		string rs = PlayerPrefs.GetString(tile.name,string.Empty);
		string all=string.Empty,right=string.Empty,skip=string.Empty,over=string.Empty;
		
		if(!rs.Equals(string.Empty)){
			MyJson.JsonNode_Object jo=MyJson.Parse(rs) as MyJson.JsonNode_Object;
			all=jo["allNum"].ToString();
			right=jo["right"].ToString();
			skip=jo["skip"].ToString();
			over=jo["overtime"].ToString();
		}
		tile.transform.FindChild("all/all").GetComponent<TextMesh>().text=all;
		tile.transform.FindChild("right/right").GetComponent<TextMesh>().text=right;
		tile.transform.FindChild("skip/skip").GetComponent<TextMesh>().text=skip;
		tile.transform.FindChild("over/over").GetComponent<TextMesh>().text=over;
		
		// The thumbnail is the PNG sharing the tile's base name in the storage folder.
		StartCoroutine(setImage(tile,"file://"+storageDirectory+"/"+imageName+".png"));
	}
	
	IEnumerator setImage(GameObject tile,string path){
		Debug.Log(path);
		WWW www = new WWW(path);
		while(!www.isDone)
			yield return www;
		if(www.error == null){
			Texture2D texture2d= www.texture;
			Sprite sp = Sprite.Create(texture2d,new Rect(0,0,texture2d.width,texture2d.height),new Vector2(0.5f,0.5f));
			tile.transform.FindChild("k/image").GetComponent<SpriteRenderer>().sprite=sp;
			
			GameObject kuang=tile.transform.FindChild("k").gameObject;
			float oldWidth=kuang.GetComponent<tk2dSlicedSprite>().dimensions.x;
			// Frames the texture with a 40x30 border, then scales the frame back to its old width.
			// An old width of 320 over a 600-wide texture (640 with the border) gives scale 0.5.
			kuang.GetComponent<tk2dSlicedSprite>().dimensions=new Vector2(texture2d.width+40,texture2d.height+30);
			kuang.transform.localScale=new Vector3(oldWidth/(texture2d.width+40),oldWidth/(texture2d.width+40),1);
			
		}else{
			Debug.Log(www.error);
		}
		www.Dispose();
	}
	
	void onButtonPlay(tk2dUIItem soucre){
		AudioManagerScript.getInstance().playButton();
		// The button's parent is the tile, whose name is the video's base name.
		string videoName=soucre.transform.parent.name;
		GameObject.FindGameObjectWithTag("Android").SendMessage("playVideo",videoName);
	}
	
	void onButtonDelete(tk2dUIItem soucre){
		AudioManagerScript.getInstance().playButton();
		deleteVideo=soucre.transform.parent.gameObject;
		// The host answers by calling onDeleteResult on this object, found by name.
		GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().showDialog(this.gameObject.name,"onDeleteResult");
	}
	
	void onDeleteResult(string rs){
		// Any answer other than "ok" leaves the files and the list unchanged.
		if(rs.Equals("ok")){
			string storageDirectory=GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().getStorageDirectory();
			string videoPath=storageDirectory+"/"+deleteVideo.name+".mp4";
			string imagePath=storageDirectory+"/"+deleteVideo.name+".png";
			
			if(System.IO.File.Exists(videoPath)){
				System.IO.File.Delete(videoPath);
			}
			if(System.IO.File.Exists(imagePath)){
				System.IO.File.Delete(imagePath);
			}
			if(list.Contains(deleteVideo)){
				int index=list.IndexOf(deleteVideo);
				int toValue=list.Count;
				// Deleting the last tile resets isCheck so the next init builds again, then closes
				// the panel.
				if(toValue==1) {
					list.Clear();
					Destroy(deleteVideo);
					isCheck=false;
					onButtonHome();
				}else{
					// Later tiles slide up one tileHeight over 0.3 s, and the deleted tile slides
					// 11.52 to the right over 0.2 s and is destroyed when it finishes; the list
					// and scroll length change at once. Deleting index 1 of 4 moves tiles 2 and 3
					// up and leaves a content length of 3*2.28+0.5=7.34.
					for(int i=0;i<=toValue-1;i++){
						if(i>index){
							list[i].transform.DOLocalMoveY(tileHeight, 0.3f).SetRelative();
						}else if(i==index){
							list[i].transform.DOLocalMoveX(11.52f, 0.2f).SetRelative().OnComplete(()=>{
								Destroy(deleteVideo);
								deleteVideo=null;
							});
						}
					}
					list.RemoveAt(index);
					setScroll();
				}
			}
		}
	}
	void onButtonHome(){
		AudioManagerScript.getInstance().playButton();
		// Hands key input back to the panel that opened this one, hides only this panel, reports
		// the home screen again and plays effect 5.
		keyMonitor.getInstance().CurrentReceiver = caller;
		gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen",Act.TableScreenEnum.ACT_HOME.ToString());
		AudioManagerScript.getInstance().playEffectCommon(5);
	}//返回
}
