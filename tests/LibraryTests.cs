/*
 * Checks the shared helper classes directly, without driving scenes: LZMA file packing, MyTool's
 * text filters, encoders and wrapping, screen scaling, button animation timing, the JSON parser
 * and the Messenger event hub. Only the Messenger test loads a scene, to show that listeners do
 * not outlast it.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	public LibraryTests() { Game.Boot(); }

	[Fact]
	public void MyZipCompressesAndDecompressesAFile()
	{
		// Two hundred copies of one line give text that packs to under a quarter of its size; the
		// 8 bytes after the 5-byte LZMA property block hold the unpacked length.
		string dir = Directory.CreateTempSubdirectory().FullName;
		byte[] text = Encoding.UTF8.GetBytes(new StringBuilder().Insert(0, "renwu\t{\"answer\":\"答案\"}\n", 200).ToString());
		File.WriteAllBytes(dir + "/in", text);
		MyZip.CompressFileLZMA(dir + "/in", dir + "/packed");
		byte[] packed = File.ReadAllBytes(dir + "/packed");
		Assert.True(packed.Length < text.Length / 4);
		Assert.Equal(text.Length, System.BitConverter.ToInt64(packed, 5));
		MyZip.DecompressFileLZMA(dir + "/packed", dir + "/out");
		Assert.Equal(text, File.ReadAllBytes(dir + "/out"));
	}

	[Fact]
	public void MyToolFiltersEncodesAndWraps()
	{
		Assert.Equal("2016", MyTool.getNumberByRegex("a2b0,1中6"));
		Assert.Equal("中文", MyTool.getChineseByRegex("中a，文1"));
		Assert.Equal("ab", MyTool.getLetterByRegex("a1-b中"));
		Assert.Equal("a1b", MyTool.getLetterAndNumberByRegex("a1 -b中"));
		Assert.Equal("a%20b%2Fc", MyTool.getDataEncode("a b/c"));
		Assert.Equal("a b/c", MyTool.getDataDecode("a%20b%2Fc"));
		Assert.Equal("a%20b/c", MyTool.getUrlEncode("a b/c"));
		// Wrapping breaks after every width characters and keeps existing newlines, so "ab" at
		// width 2 gets its own break before the kept newline and yields an empty line.
		Assert.Equal("abcd\nef", MyTool.getWrapByRegex("abcdef", 4));
		Assert.Equal("abc\ndef", MyTool.getWrapByRegex("abcdef", 3));
		Assert.Equal("", MyTool.getWrapByRegex("", 3));
		Assert.Equal("ab\ncd", MyTool.getWrapByRegex("ab\ncd", 5));
		Assert.Equal("ab\n\ncd\nef", MyTool.getWrapByRegex("ab\ncdef", 2));
	}

	[Fact]
	public void UIadaptationScalesTheShorterSideOnLandscapeAndPortrait()
	{
		// At 1920×1080, the width factor is 1 and getOnly returns the smaller factor; in portrait
		// the factors swap, and at 768×512 both are 1.
		Assert.Equal(new Vector2(1f, 0.84375f), UIadaptation.getXY());
		Assert.Equal(0.84375f, UIadaptation.getOnly());
		// The finally restores the 1920×1080 size that the other tests read.
		Screen.width = 1080; Screen.height = 1920;
		try
		{
			Assert.Equal(new Vector2(0.375f, 1f), UIadaptation.getXY());
			Assert.Equal(0.375f, UIadaptation.getOnly());
			Screen.width = 768; Screen.height = 512;
			Assert.Equal(new Vector2(1f, 1f), UIadaptation.getXY());
		}
		finally { Screen.width = 1920; Screen.height = 1080; }
	}

	[Fact]
	public void ButtonAnimationStaggersByATenth()
	{
		// Delays step by a tenth per index: 0.5 at index 3 gives 0.7, and with no index given it
		// gives 0.4.
		Assert.Equal(0.7f, ButtonAnimationSys.getInstance().getTime(0.5f, 3), 5);
		Assert.Equal(0.4f, ButtonAnimationSys.getInstance().getTime(0.5f), 5);
	}

	[Fact]
	public void MyJsonReadsWhatPanelDoneWritesAndTheDatabaseItems()
	{
		var score = MyJson.Parse("{\"allNum\":\"30\",\"right\":\"12\",\"overtime\":\"15\",\"skip\":\"3\"}") as MyJson.JsonNode_Object;
		Assert.Equal(4, score.Count);
		Assert.Equal("12", score["right"].ToString());
		var item = MyJson.Parse("{ \"id\" : 7, \"image\":\"local:rw01\", \"answer\":\"\\u7b54\\\"a\\\\b\", \"tags\":[1, true, null] }") as MyJson.JsonNode_Object;
		Assert.True(item.HaveDictItem("image"));
		Assert.False(item.HaveDictItem("question"));
		Assert.Equal("答\"a\\b", item["answer"].ToString());
		Assert.Equal("7", item["id"].ToString());
	}

	[Fact]
	public void MessengerCallsListenersInOrderUntilTheNextSceneLoad()
	{
		var heard = new StringBuilder();
		Messenger.AddListener("t1", () => heard.Append("a"));
		Messenger.AddListener("t1", () => heard.Append("b"));
		Messenger.AddListener<int>("t2", n => heard.Append(n));
		Messenger.Broadcast("t1");
		Messenger.Broadcast("t2", 5);
		// A broadcast with no listeners does nothing.
		Messenger.Broadcast("nobody");
		Assert.Equal("ab5", heard.ToString());
		// Loading a scene drops every listener, so the later broadcast adds nothing.
		Game.Run("load start", "wait 0.1");
		Messenger.Broadcast("t1");
		Assert.Equal("ab5", heard.ToString());
	}
}
