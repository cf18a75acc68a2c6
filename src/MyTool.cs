/*
 * Helpers that filter strings with regular expressions, escape and unescape URI text, hard-wrap
 * text, and compress or decompress files with LZMA. Each filter keeps only the wanted characters
 * by deleting every match of a negated character class. The LZMA file starts with a 5-byte
 * property header, then an 8-byte uncompressed length, then the compressed stream, so only
 * DecompressFileLZMA reads what CompressFileLZMA writes.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using System.IO;
using Encoder = SevenZip.Compression.LZMA.Encoder;
using Decoder = SevenZip.Compression.LZMA.Decoder;

public class MyTool{

	/// <summary>
	/// Each pattern matches the characters its getter drops, so "a1b2" passed through D_number
	/// becomes "12".
	/// </summary>
	public static string D_number = "[^0-9]";
	/// <summary>
	/// The class excludes the range U+4E00 to U+9FA5, the common CJK unified ideographs, so only
	/// those characters remain.
	/// </summary>
	public static string D_chinese = "[^一-龥]";
	public static string D_letter = "[^a-zA-Z]";
	public static string D_letterAndNum = "[^a-zA-Z0-9]";

	public static string ENTER = "\n";

	//取出所有数字
	public static string getNumberByRegex(string str){

		str = Regex.Replace(str, D_number, string.Empty);

		return str;
	}
	//取出所有汉字
	public static string getChineseByRegex(string str) {

		str = Regex.Replace(str, D_chinese, string.Empty);
		
		return str;
	}
	//取出所有字母
	public static string getLetterByRegex(string str) {

		str = Regex.Replace(str, D_letter, string.Empty);
		
		return str;
	}

	public static string getLetterAndNumberByRegex(string str) {
		str = Regex.Replace(str, D_letterAndNum, string.Empty);
		
		return str;
	}

	public static string getUrlEncode(string str){
		// EscapeUriString leaves reserved characters such as '/' and '?' as they are, while
		// getDataEncode escapes them as well.
		str = Uri.EscapeUriString(str);
		return str;
	}

	public static string getDataEncode(string str){
		str = Uri.EscapeDataString(str);
		return str;
	}

	public static string getDataDecode(string str){
		str = Uri.UnescapeDataString(str);
		return str;
	}


	public static string getWrapByRegex(string str, int lineLength){
		// When the last line's length is an exact multiple, the regex also appends a newline after
		// the last group, which is removed below.
		bool flag = false;
		// This is the length of the text after the last newline. With no newline, LastIndexOf
		// returns -1 and the value is the whole length, so "abcdef" with lineLength 3 gives 6, a
		// multiple of 3.
		int lastLine = str.Length - str.LastIndexOf('\n') - 1;
		if (lastLine > 0 && (lastLine%lineLength) == 0){
			flag = true;
		}
		
		// A newline goes after each run of lineLength characters other than newline, so "abcdef"
		// becomes "abc\ndef\n" and the trailing newline is removed below.
		str = Regex.Replace(str, "(.{" +lineLength + "})", "$1\n");
		
		if (flag){
			str = str.Remove(str.Length-1);
		}
		return str;
	}
}

public class MyZip{

	public static void CompressFileLZMA(string  inFile, string outFile) {  
		SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();  
		using FileStream input = new FileStream(inFile, FileMode.Open);  
		using FileStream output = new FileStream(outFile, FileMode.Create);  
		
		// Write the encoder properties  
		coder.WriteCoderProperties(output);  
		
		// Write the decompressed file size.  
		output.Write(BitConverter.GetBytes(input.Length), 0, 8);  
		
		// Encode the file.  
		coder.Code(input, output, input.Length, -1, null);  
		output.Flush();  
		output.Close();  
		input.Close();  
	}  
	
	public static void DecompressFileLZMA(string inFile, string outFile) {  
		SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();  
		using FileStream input = new FileStream(inFile, FileMode.Open);  
		using FileStream output = new FileStream(outFile, FileMode.Create);  
		
		// Read the decoder properties  
		byte[] properties = new byte[5];  
		input.Read(properties, 0, 5);  
		
		// Read in the decompress file size.  
		byte[] fileLengthBytes = new byte[8];  
		input.Read(fileLengthBytes, 0, 8);  
		// BitConverter uses the machine's byte order, the same as when CompressFileLZMA wrote
		// these 8 bytes on a platform with the same byte order.
		long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);  
		
		// Decompress the file.  
		coder.SetDecoderProperties(properties);  
		// fileLength tells the decoder how many bytes to produce once the header has been read.
		coder.Code(input, output, input.Length, fileLength, null);  
		output.Flush();  
		output.Close();  
		input.Close();  
	} 
	
}
