/*
 * Parses JSON by recursive descent over one index passed by reference. Parse starts Read at 0, and
 * Read skips whitespace and picks object, array, string or bare value by the first character.
 * ReadString decodes a quoted string and leaves the index just past its closing quote. Objects and
 * arrays keep their whole source slice as text.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Small JSON reader. Parse gives a tree of nodes; a node's ToString() is the value's text
/// (a string unescaped and without quotes, a number, true, false or null as written, an object or
/// array as its source text).
/// </summary>
public static class MyJson
{
	public class JsonNode
	{
		public string text;
		public override string ToString(){ return text; }
	}

	public class JsonNode_Value : JsonNode
	{
	}

	public class JsonNode_Array : JsonNode
	{
		public List<JsonNode> items = new List<JsonNode>();
	}

	public class JsonNode_Object : JsonNode
	{
		public Dictionary<string, JsonNode> dict = new Dictionary<string, JsonNode>();
		public int Count { get { return dict.Count; } }
		public JsonNode this[string key] { get { return dict[key]; } }
		public bool HaveDictItem(string key){ return dict.ContainsKey(key); }
	}

	public static JsonNode Parse(string json)
	{
		int i = 0;
		return Read(json, ref i);
	}

	static void Skip(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
	}

	static JsonNode Read(string s, ref int i)
	{
		Skip(s, ref i);
		int start = i;
		JsonNode node;
		// An empty or whitespace-only string throws IndexOutOfRangeException here.
		if (s[i] == '{'){
			JsonNode_Object o = new JsonNode_Object();
			for (i++, Skip(s, ref i); s[i] != '}'; Skip(s, ref i)){
				if (s[i] == ',') { i++; Skip(s, ref i); }
				string key = ReadString(s, ref i);
				Skip(s, ref i);
				i++; // ':'
				// A repeated key keeps the value read last.
				o.dict[key] = Read(s, ref i);
			}
			node = o;
		}else if (s[i] == '['){
			JsonNode_Array a = new JsonNode_Array();
			for (i++, Skip(s, ref i); s[i] != ']'; Skip(s, ref i)){
				if (s[i] == ',') i++;
				a.items.Add(Read(s, ref i));
			}
			node = a;
		}else if (s[i] == '"'){
			return new JsonNode_Value { text = ReadString(s, ref i) };
		}else{
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			return new JsonNode_Value { text = s.Substring(start, i - start) };
		}
		// Stepping past the closing brace or bracket makes the stored text include it.
		i++;
		node.text = s.Substring(start, i - start);
		return node;
	}

	static string ReadString(string s, ref int i)
	{
		StringBuilder sb = new StringBuilder();
		for (i++; s[i] != '"'; i++){
			char c = s[i];
			if (c == '\\'){
				c = s[++i];
				if (c == 'u') { c = (char)System.Convert.ToInt32(s.Substring(i + 1, 4), 16); i += 4; }
				else { int k = "bfnrt".IndexOf(c); if (k >= 0) c = "\b\f\n\r\t"[k]; }
			}
			sb.Append(c);
		}
		i++;
		return sb.ToString();
	}
}
