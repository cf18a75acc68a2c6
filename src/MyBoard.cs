/*
 * Runs a quiz board: it answers messenger events, loads each question as JSON from the database,
 * shows its picture and text, and counts the outcomes for each player turn. Start sets up the
 * board, then the "start" event shows the first question. Each "result" event records an outcome
 * and then shows the next question, broadcasts "changePlayer", or broadcasts "gameOver" with the
 * counts; "changePlayerDone" resumes play. A picture comes from an XOR-decoded asset bundle in
 * Resources or from a PNG in persistent data, and the text is set only once the picture is in
 * place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static MyJson;
using UnityEngine;

public class MyBoard : MonoBehaviour
{
	public GameObject sprite;
	public GameObject question;
	public GameObject answer;
	public GameObject bgUP;
	public GameObject lightDown;
	public GameObject myTimer;
	/// <summary>
	/// Question counter for the whole game, used one-based as an index into
	/// StaticValue.questionList; it is not reset between players.
	/// </summary>
	public int currentNum;
	/// <summary>
	/// Questions shown in the current turn; changePlayerDone resets it to 0 and show increments it
	/// before loading.
	/// </summary>
	public int currentPlayerQuestion;
	public int right;
	public int overtime;
	public int skip;
	private string questionStr;
	private string answerStr;
	private GAME_TYPE gameType;
	private int timeOutCount;
	private int lineLength = 18;
	private int lineHeight = 6;
	/// <summary>
	/// Scale factors from UIAlignment, read by setPosition and setInfo; k2 is only assigned in
	/// portrait.
	/// </summary>
	private float kk;
	private bool isPause = true;
	private int playerCount = 2;
	private int currentPlayerNum = 1;
	private float k;
	private float k2;
	private int fontSize;
	/// <summary>
	/// Static so that one loaded picture bundle outlives this component and can be unloaded by the
	/// next instance or by the next local picture.
	/// </summary>
	public static AssetBundle bundlePng;

	private void Start()
	{
		// Frees a bundle left over from an earlier board, together with its loaded assets.
		if (MyBoard.bundlePng != null)
		{
			MyBoard.bundlePng.Unload(true);
		}
		// init must run before UIAlignment and setPosition, since it captures the font size and
		// game type those steps rely on.
		this.init();
		this.UIAlignment();
		this.setPosition();
		Messenger.AddListener<int>("result", this.result);
		Messenger.AddListener("start", this.start);
		Messenger.AddListener("timeOut", this.timeOut);
		Messenger.AddListener("changePlayerDone", this.changePlayerDone);
	}

	private void Update()
	{
	}

	private void init()
	{
		// The lights stay hidden until the "start" event, but their tweens begin now: each child
		// swings to its angle over a random 1 to 2.5 seconds and back, looping forever.
		this.lightDown.SetActive(false);
		this.lightDown.transform.FindChild("1").DORotate(new Vector3(0f, 0f, 35f), UnityEngine.Random.Range(1f, 2f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		this.lightDown.transform.FindChild("2").DORotate(new Vector3(0f, 0f, 55f), UnityEngine.Random.Range(1f, 2f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		this.lightDown.transform.FindChild("3").DORotate(new Vector3(0f, 0f, 65f), UnityEngine.Random.Range(1f, 2f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		this.lightDown.transform.FindChild("4").DORotate(new Vector3(0f, 0f, -40f), UnityEngine.Random.Range(1.5f, 2.5f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		this.lightDown.transform.FindChild("5").DORotate(new Vector3(0f, 0f, -45f), UnityEngine.Random.Range(1.5f, 2.5f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		this.lightDown.transform.FindChild("6").DORotate(new Vector3(0f, 0f, -60f), UnityEngine.Random.Range(1.5f, 2.5f), RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		this.gameType = StaticValue.gameType;
		this.playerCount = StaticValue.playerCount;
		this.fontSize = this.question.GetComponent<TextMesh>().fontSize;
	}

	private void UIAlignment()
	{
		// Landscape when width is at least height. With getOnly() = 0.8, landscape gives k = 1 -
		// 0.2 × 0.5 = 0.9 and lineHeight (int)(6 × 0.8) = 4, while portrait gives k = 0.95 and k2
		// = 0.9.
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
		{
			this.lineHeight = (int)(this.lineHeight * UIadaptation.getOnly());
			this.kk = UIadaptation.getOnly();
			this.k = 1f - (1f - UIadaptation.getOnly()) * 0.5f;
		}
		else
		{
			this.bgUP.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0f, 0f);
			this.kk = UIadaptation.getOnly();
			this.k = 1f - (1f - UIadaptation.getOnly()) * 0.25f;
			this.k2 = 1f - (1f - UIadaptation.getOnly()) * 0.5f;
		}
	}

	private void start()
	{
		this.lightDown.SetActive(true);
		this.show();
		this.isPause = false;
	}

	private void timeOut()
	{
		// A timeout ends the current turn at once. The first value of "gameOver" is the mode's
		// total less right and skipped answers (20, 30 or 45). For example, 20 - 12 right - 3
		// skipped gives 5.
		this.timeOutCount++;
		if (StaticValue.playerCount == 2)
		{
			Messenger.Broadcast<object[]>("gameOver", new object[]
			{
				20 - this.right - this.skip,
				this.right,
				this.skip
			});
		}
		else if (StaticValue.playerCount == 3)
		{
			if (this.currentPlayerNum == 1)
			{
				Messenger.Broadcast("changePlayer");
			}
			else if (this.currentPlayerNum == 2)
			{
				Messenger.Broadcast<object[]>("gameOver", new object[]
				{
					30 - this.right - this.skip,
					this.right,
					this.skip
				});
			}
		}
		else if (StaticValue.playerCount == 4)
		{
			if (this.currentPlayerNum == 1)
			{
				Messenger.Broadcast("changePlayer");
			}
			else if (this.currentPlayerNum == 2)
			{
				Messenger.Broadcast("changePlayer");
			}
			else if (this.currentPlayerNum == 3)
			{
				Messenger.Broadcast<object[]>("gameOver", new object[]
				{
					45 - this.right - this.skip,
					this.right,
					this.skip
				});
			}
		}
	}

	private void changePlayerDone()
	{
		this.isPause = false;
		this.currentPlayerNum++;
		this.currentPlayerQuestion = 0;
		this.show();
	}

	/// <summary>
	/// t is 0 for overtime, 1 for right, 2 for skip, and any other value counts nothing but still
	/// advances. Turn limits are 20 questions with two players, 15 per turn for two turns with
	/// three, and 15 per turn for three turns with four.
	/// </summary>
	private void result(int t)
	{
		if (t == 0)
		{
			this.overtime++;
		}
		else if (t == 1)
		{
			this.right++;
		}
		else if (t == 2)
		{
			this.skip++;
		}
		if (StaticValue.playerCount == 2)
		{
			// Compared after show has already counted the current question, so the 20th result
			// ends the game.
			if (this.currentPlayerQuestion == 20)
			{
				Messenger.Broadcast<object[]>("gameOver", new object[]
				{
					this.overtime,
					this.right,
					this.skip
				});
			}
			else
			{
				this.show();
			}
		}
		else if (StaticValue.playerCount == 3)
		{
			if (this.currentPlayerNum == 1)
			{
				if (this.currentPlayerQuestion == 15)
				{
					Messenger.Broadcast("changePlayer");
				}
				else
				{
					this.show();
				}
			}
			else if (this.currentPlayerNum == 2)
			{
				if (this.currentPlayerQuestion == 15)
				{
					Messenger.Broadcast<object[]>("gameOver", new object[]
					{
						this.overtime,
						this.right,
						this.skip
					});
				}
				else
				{
					this.show();
				}
			}
		}
		else if (StaticValue.playerCount == 4)
		{
			if (this.currentPlayerNum == 1)
			{
				if (this.currentPlayerQuestion == 15)
				{
					Messenger.Broadcast("changePlayer");
				}
				else
				{
					this.show();
				}
			}
			else if (this.currentPlayerNum == 2)
			{
				if (this.currentPlayerQuestion == 15)
				{
					Messenger.Broadcast("changePlayer");
				}
				else
				{
					this.show();
				}
			}
			else if (this.currentPlayerNum == 3)
			{
				if (this.currentPlayerQuestion == 15)
				{
					Messenger.Broadcast<object[]>("gameOver", new object[]
					{
						this.overtime,
						this.right,
						this.skip
					});
				}
				else
				{
					this.show();
				}
			}
		}
	}

	private void show()
	{
		// Both counters rise before loading, so on the first call currentNum becomes 1 and the
		// first entry of questionList is read.
		this.currentPlayerQuestion++;
		this.currentNum++;
		string item = DBControl.getItem(StaticValue.questionList[this.currentNum - 1]);
		string path = string.Empty;
		JsonNode_Object jsonNode_Object = MyJson.Parse(item) as JsonNode_Object;
		string image = null;
		if (jsonNode_Object.HaveDictItem("image"))
		{
			image = jsonNode_Object["image"].ToString();
		}
		// A missing "question" key keeps the previous questionStr; "answer" has no such check.
		if (jsonNode_Object.HaveDictItem("question"))
		{
			this.questionStr = jsonNode_Object["question"].ToString();
		}
		this.answerStr = jsonNode_Object["answer"].ToString();
		if (image != null)
		{
			if (image.StartsWith("local"))
			{
				// Only one picture bundle is kept at a time: the previous one is unloaded together
				// with its loaded assets before the next local picture is loaded, which also frees
				// the texture of the sprite shown before. A remote picture leaves it, so a failed
				// load keeps the old sprite.
				if (MyBoard.bundlePng != null)
				{
					MyBoard.bundlePng.Unload(true);
				}
				// Drops the first six characters of the value to get the asset name, which is both
				// the Resources file under "image/" and the texture name inside the bundle.
				image = image.Substring(6);
				path = "image/" + image;
				TextAsset textAsset = Resources.Load(path) as TextAsset;
				byte[] data = this.Decryption(textAsset.bytes);
				MyBoard.bundlePng = AssetBundle.LoadFromMemory(data);
				Texture2D texture2D = MyBoard.bundlePng.LoadAsset(image) as Texture2D;
				Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
				this.sprite.GetComponent<SpriteRenderer>().sprite = sprite;
				this.setInfo();
			}
			else
			{
				// Any other image value loads asynchronously; setInfo runs when the coroutine
				// ends, so the text updates a frame or more later.
				StartCoroutine(this.showImage(image));
			}
		}
		else
		{
			this.setInfo();
		}
	}

	private IEnumerator showImage(string image)
	{
		// Drops the first seven characters to get the file name of a PNG under
		// persistentDataPath/image.
		image = image.Substring(7);
		string filePath = Application.persistentDataPath + "/";
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			filePath = "file://" + Application.persistentDataPath + "/image/" + image + ".png";
		}
		else
		{
			filePath = "file:///" + Application.persistentDataPath + "/image/" + image + ".png";
		}
		WWW wwwMode = new WWW(filePath);
		while (!wwwMode.isDone)
		{
			yield return wwwMode;
		}
		// On a load error the text is still shown, with whatever sprite was set before.
		if (wwwMode.error != null)
		{
			this.setInfo();
		}
		else
		{
			Texture2D texture2D = wwwMode.texture;
			Sprite sp = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
			this.sprite.GetComponent<SpriteRenderer>().sprite = sp;
			this.setInfo();
		}
		wwwMode.Dispose();
	}

	private void setPosition()
	{
		// Each call multiplies the current local positions and scales, so it is meant to run once,
		// after UIAlignment has set kk, k and k2.
		if (this.gameType == GAME_TYPE.SOUND)
		{
			if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
			{
				this.answer.transform.localPosition = new Vector3(0f, this.answer.transform.localPosition.y * this.kk, 0f);
				this.sprite.transform.parent.localPosition = new Vector3(0f, this.sprite.transform.parent.localPosition.y * this.kk, 0f);
				this.sprite.transform.parent.localScale = new Vector3(this.sprite.transform.parent.localScale.x * this.kk, this.sprite.transform.parent.localScale.y * this.kk, 1f);
				this.myTimer.transform.localPosition = new Vector3(0f, this.myTimer.transform.localPosition.y * this.k, 0f);
			}
			else
			{
				this.answer.transform.localPosition = new Vector3(0f, this.answer.transform.localPosition.y * this.k, 0f);
				this.sprite.transform.parent.localPosition = new Vector3(0f, this.sprite.transform.parent.localPosition.y * this.k, 0f);
			}
		}
		else if (this.gameType == GAME_TYPE.UNSOUND)
		{
			// In this mode the picture parent is first moved to a fixed height, and the scaling
			// below is applied to that height.
			this.sprite.transform.parent.transform.localPosition = new Vector3(0f, -4.344f, 0f);
			if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
			{
				this.answer.transform.localPosition = new Vector3(0f, this.answer.transform.localPosition.y * this.kk, 0f);
				this.sprite.transform.parent.localPosition = new Vector3(0f, this.sprite.transform.parent.localPosition.y * this.kk, 0f);
				this.sprite.transform.parent.localScale = new Vector3(this.sprite.transform.parent.localScale.x * this.kk, this.sprite.transform.parent.localScale.y * this.kk, 1f);
			}
			else
			{
				this.answer.transform.localPosition = new Vector3(0f, this.answer.transform.localPosition.y * this.k2, 0f);
				this.sprite.transform.parent.localPosition = new Vector3(0f, this.sprite.transform.parent.localPosition.y * this.k, 0f);
			}
		}
		else if (this.gameType == GAME_TYPE.ANSWER)
		{
		}
	}

	private void setInfo()
	{
		if (this.gameType == GAME_TYPE.SOUND)
		{
			this.sprite.transform.parent.gameObject.SetActive(true);
			this.question.SetActive(false);
			this.answer.SetActive(true);
			this.answer.GetComponent<TextMesh>().text = MyTool.getWrapByRegex(this.answerStr, this.lineLength);
		}
		else if (this.gameType == GAME_TYPE.UNSOUND)
		{
			this.sprite.transform.parent.gameObject.SetActive(true);
			this.question.SetActive(false);
			this.answer.SetActive(true);
			this.answer.GetComponent<TextMesh>().text = MyTool.getWrapByRegex(this.answerStr, this.lineLength);
		}
		else if (this.gameType == GAME_TYPE.ANSWER)
		{
			this.sprite.transform.parent.gameObject.SetActive(false);
			this.question.SetActive(true);
			// The threshold is lineLength × lineHeight, 18 × 6 = 108 characters by default. A
			// longer question drops to font size 80 and wraps at (int)(18 / 0.8) = 22 characters;
			// otherwise the font size captured in init is restored.
			if (this.lineLength * this.lineHeight < this.questionStr.Length)
			{
				this.question.GetComponent<TextMesh>().fontSize = 80;
				this.question.GetComponent<TextMesh>().text = MyTool.getWrapByRegex(this.questionStr, (int)(this.lineLength / 0.8f));
			}
			else
			{
				this.question.GetComponent<TextMesh>().fontSize = this.fontSize;
				this.question.GetComponent<TextMesh>().text = MyTool.getWrapByRegex(this.questionStr, this.lineLength);
			}
			this.answer.SetActive(true);
			// The answer gets a label and a wrap width two characters wider, its first child is
			// hidden, and it is placed at a fixed height scaled by kk.
			this.answer.GetComponent<TextMesh>().text = MyTool.getWrapByRegex("答案：" + this.answerStr, this.lineLength + 2);
			this.answer.transform.GetChild(0).gameObject.SetActive(false);
			this.answer.transform.localPosition = new Vector3(0f, -6.64f * this.kk, 0f);
			this.answer.GetComponent<TextMesh>().color = this.question.GetComponent<TextMesh>().color;
		}
	}

	/// <summary>
	/// Works on a copy so that the TextAsset's bytes are left unchanged.
	/// </summary>
	private byte[] Decryption(byte[] data)
	{
		byte[] preData = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			preData[i] = data[i];
		}
		this.packXor(preData, preData.Length, Act.Exchange.all2ToB);
		return preData;
	}

	/// <summary>
	/// XORs each of the first _len bytes in place with the key's characters, cycling back to the
	/// key's start every _pstr.Length bytes, so running it again restores the input.
	/// </summary>
	private void packXor(byte[] _data, int _len, string _pstr)
	{
		int j = 0;
		for (int i = 0; i < _len; i++)
		{
			if (j >= _pstr.Length)
			{
				j = 0;
			}
			_data[i] ^= (byte)_pstr[j++];
		}
	}
}
