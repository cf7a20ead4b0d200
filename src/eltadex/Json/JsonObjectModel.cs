/*
 * Splits raw key-value text and list text into pieces for the models that derive from this class.
 * _GetKey and _GetValue each trim the input and split it on colons: one keeps the part before the
 * first colon, the other rejoins everything after it. _GetCollection walks the characters of a
 * bracketed list and cuts it only at top-level commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace eltadex.Json
{
	public class JsonObjectModel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected string _GetKey(string rawjson)
		{
			if (string.IsNullOrEmpty(rawjson))
			{
				return rawjson;
			}
			rawjson = rawjson.Trim();
			string[] array = rawjson.Split(new char[]
			{
				':'
			});
			// With no colon, the whole trimmed text is returned unchanged, as it also is in
			// _GetValue.
			if (array.Length < 2)
			{
				return rawjson;
			}
			// The key is the first piece, with a decoded substring removed and then trimmed.
			return array[0].Replace(Encoding.UTF8.GetString(Convert.FromBase64String("XGI=")), "").Trim();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected string _GetValue(string rawjson)
		{
			if (string.IsNullOrEmpty(rawjson))
			{
				return rawjson;
			}
			rawjson = rawjson.Trim();
			string[] array = rawjson.Split(new char[]
			{
				':'
			});
			if (array.Length < 2)
			{
				return rawjson;
			}
			StringBuilder stringBuilder = new StringBuilder();
			// Pieces after the first are rejoined with a decoded string after each one, and then
			// one trailing character is cut.
			for (int i = 1; i < array.Length; i++)
			{
				stringBuilder.Append(array[i]);
				stringBuilder.Append(Encoding.UTF8.GetString(Convert.FromBase64String("Og==")));
			}
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
			string text = stringBuilder.ToString();
			// One decoded leading character and one trailing character are stripped if present.
			if (text.StartsWith(Encoding.UTF8.GetString(Convert.FromBase64String("bA=="))))
			{
				text = text.Substring(1);
			}
			if (text.EndsWith(Encoding.UTF8.GetString(Convert.FromBase64String("Ig=="))))
			{
				text = text.Substring(0, text.Length - 1);
			}
			return text;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected List<string> _GetCollection(string rawjson)
		{
			List<string> list = new List<string>();
			if (string.IsNullOrEmpty(rawjson))
			{
				return list;
			}
			rawjson = rawjson.Trim();
			StringBuilder stringBuilder = new StringBuilder();
			// Depth counters start at -1 because the outer opening character is never counted, so
			// -1 means top level; braces and brackets inside a quoted string are not counted. For
			// example, "[1,{a,b},2]" yields "1", "{a,b}" and "2".
			int braceDepth = -1;
			int bracketDepth = -1;
			bool inQuotes = false;
			for (int i = 0; i < rawjson.Length; i++)
			{
				char c = rawjson[i];
				// Skips the first character, and the last one when it closes a brace or bracket.
				if (i != 0 && (i != rawjson.Length - 1 || (c != '}' && c != ']')))
				{
					if (c == '{' && !inQuotes)
					{
						braceDepth++;
					}
					if (c == '}' && !inQuotes)
					{
						braceDepth--;
					}
					if (c == '[' && !inQuotes)
					{
						bracketDepth++;
					}
					if (c == ']' && !inQuotes)
					{
						bracketDepth--;
					}
					if (c == '"')
					{
						inQuotes = !inQuotes;
					}
					if (c == ',' && braceDepth == -1 && bracketDepth == -1 && !inQuotes)
					{
						list.Add(stringBuilder.ToString());
						stringBuilder = new StringBuilder();
					}
					else
					{
						stringBuilder.Append(c);
					}
				}
			}
			// The final piece is kept only if it is non-empty, so "[]" yields an empty list.
			if (stringBuilder.Length > 0)
			{
				list.Add(stringBuilder.ToString());
			}
			return list;
		}
	}
}
