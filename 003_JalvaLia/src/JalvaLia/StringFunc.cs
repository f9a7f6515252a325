/*
 * String helpers, chiefly StringParamAnalyzer, which parses rawString text of name=value pairs
 * into an ordered item list in buff and writes that list back with encode. Inside a value a
 * doubled separator stands for one literal separator, unless urlEncoding switches both directions
 * to the GBK percent form of httpEncode and httpDecode. Name lookups ignore case unless
 * caseSensitive is set, and can pick the first, second or later item sharing a name. The static
 * members give clamped substrings, single-character padding and trimming, token scanning, an MD5
 * hex digest and full percent-encoding.
 */
namespace JalvaLia {
	using System;
	using System.Text;
	using System.Security.Cryptography;

	public class StringFunc {
		public class StringParamAnalyzerItem { 
			public string					name ;
			public string					value ;
		}

		/// <summary>
		/// The settings below are read by analyze and encode, so set them first; the constructor
		/// defaults to ';' as separator, no paramSpace, case-insensitive names, trimming on and
		/// urlEncoding off.
		/// </summary>
		public class StringParamAnalyzer { 
			public string						paramSpace;
			public char							separator;
			public string						rawString;
			public bool							caseSensitive;
			public bool							autoTrimParamName;
			public bool							autoTrimParamValue;
			public bool							urlEncoding;

			System.Collections.ArrayList		buff = new System.Collections.ArrayList();

			public StringParamAnalyzer () {
				this.count		= 0;
				this.rawString	= "";
				this.separator	= ';';
				this.paramSpace				= "";
				this.caseSensitive			= false;
				this.autoTrimParamName		= true;
				this.autoTrimParamValue		= true;
				this.urlEncoding			= false;
			}

			// 解析参数串
			public void analyze () {
				this.analyze(
					false			// 不合并
					, true			// 合并相同的
					);
			}

			// 解析参数串
			public void analyze (bool merge				// 是否为合并
				, bool mergeSameName					// 是否合并相同的
				) {
				// Without merge the list is emptied first, so a second analyze replaces the
				// earlier items instead of adding to them.
				if (!merge)
					this.count		= 0;

				// i is a 1-based position in rawString, so the character at i is read as
				// rawString[i - 1].
				int i = 1;
				int max;
				string paramName;
				string paramValue;
				
				paramName	= "";
				paramValue	= "";

				max = this.rawString.Length;
				if (max == 0)
					return ;
				while (true) {
					if (i > max)
						return ;

					paramName = DelphiString.getToken(
												   this.rawString
												   , ref i
												   , "=");
					i++;

					paramValue = "";
					// Collects the value up to a single separator, turning each doubled separator
					// into one; for the value text "x;;y;b=2" this yields "x;y" and leaves i on b,
					// where the next name starts.
					while (true) {
						if (i > max)
							break;
						if (this.rawString[i - 1] == this.separator) {
							i++;
							if (i > max)
								break;
							if (this.rawString[i - 1] == this.separator) {
								i++;
								paramValue += this.separator;
							}
							else { 
								break;
							}
						}
						else { 
							paramValue += this.rawString[i - 1];
							i++;
						}
					}
					if (this.autoTrimParamName)
						paramName = paramName.Trim();
					if (this.autoTrimParamValue)
						paramValue = paramValue.Trim();
					if (this.urlEncoding)
						paramValue = StringFunc.httpDecode(paramValue);
					// With merge and mergeSameName the first existing item of that name takes the
					// new value; otherwise every parsed pair is appended, duplicates included.
					if (merge) { 
						if (mergeSameName) { 
							if (!this.setValueByName(paramName, paramValue, true))
								this.appendParam(paramName, paramValue);
						}
						else 
							this.appendParam(paramName, paramValue);
					}
					else {
						this.appendParam(paramName, paramValue);
					}
				}
			}

			// 编码
			public void encode () {
				this.rawString		= "";
				for (int i = 0; i < this.count; i++) {
					string v;
					if (this.urlEncoding)
						v = StringFunc.httpEncode(this[i].value);
					else 
						v = this.encodeValue(this[i].value);
					// Each pair ends with the separator and paramSpace goes before every pair but
					// the first, so items a=1 and b=x;y with separator ';' and paramSpace " " give
					// "a=1; b=x;;y;". Names are written unescaped.
					if (i == 0)
						this.rawString = this.rawString + this[i].name 
							+ "=" 
							+ v
							+ this.separator;
					else 
						this.rawString = this.rawString
							+ this.paramSpace
							+ this[i].name 
							+ "=" 
							+ v
							+ this.separator;
				}
			}

			// 值编码 
			public string encodeValue (string value) { 
				return value.Replace(this.separator.ToString(), (this.separator.ToString() + this.separator.ToString()));
			}

			public StringParamAnalyzerItem this[int index] {
				get { 
					if (index < 0 || index >= this.count)
						return null;
					return this.buff[index] as StringParamAnalyzerItem;
				}
			}

			// 项数
			public int count {
				get { 
					return this.buff.Count;
				}
				// Growing adds items whose name and value are null; shrinking drops items from the
				// end.
				set {
					while (this.buff.Count < value) { 
						this.buff.Add(new StringParamAnalyzerItem());
					}
					while (this.buff.Count > value) { 
						this.buff.RemoveAt(this.buff.Count - 1);
					}
				}
			}

			// 用名称搜索序号
			public int indexByName (string paramName) {
				return this.indexByName(paramName, 1);
			}

			// 用名称搜索序号
			public int indexByName (string paramName			// 参数名
				, int sameCount									// 相同的位置，例如sameCount = 1为第一个相同的，sameCount = 2为第二个相同的
				) {
				// sameCount is counted down at each matching name and the loop stops when it
				// reaches zero, so sameCount 2 returns the index of the second match; a sameCount
				// of 0 or less returns 0 for any non-empty list.
				int index;
				
				if (!caseSensitive)
					paramName = paramName.ToUpper();

				for (index = 0; index < this.count; index++) {
					if (this.caseSensitive) { 
						if (this[index].name == paramName)
							sameCount--;
					}
					else { 
						if (this[index].name.ToUpper() == paramName)
							sameCount--;
					}
					if (sameCount <= 0)
						break;
				}
				if (index >= this.count)
					return -1;
				return index;
			}

			// 用参数名获得其值
			public string valueByName (string paramName) {
				return this.valueByName(paramName, 1);
			}

			// 用参数名获得其值
			public string valueByName (string paramName			// 参数名
				, int sameCount									// 相同的位置，例如sameCount = 1为第一个相同的，sameCount = 2为第二个相同的
				) {
				int i = this.indexByName(paramName, sameCount);
				// A missing name gives "", the same as a present item with an empty value.
				if (i < 0)
					return "";
				return this[i].value;
			}

			// 用参数名获得其整数值
			public int intValueByName (string paramName) {
				return this.intValueByName(paramName, 1);
			}

			// 用参数名获得其整数值
			public int intValueByName (string paramName			// 参数名
				, int sameCount									// 相同的位置，例如sameCount = 1为第一个相同的，sameCount = 2为第二个相同的
				) {
				string s = this.valueByName(paramName, sameCount);
				int i;
				try {
					// An empty or non-numeric value makes Convert.ToInt32 throw and yields 0, as
					// does a missing name.
					i = Convert.ToInt32(s);
				}
				catch { 
					i = 0;
				}
				return i;
			}

			// 用参数名设定参数值
			public bool setValueByName (string paramName		// 参数名
				, string paramValue								// 参数值
				) { 
				return this.setValueByName(paramName, paramValue, true);
			}

			// 用参数名设定参数值
			public bool setValueByName (string paramName		// 参数名
				, string paramValue								// 参数值
				, bool autoAppend								// 自动添加
				) { 
				// Only the first item with this name is changed; later duplicates keep their
				// values.
				int i = this.indexByName(paramName);
				if (!autoAppend && i < 0)
					return false;
				if (i < 0) { 
					this.appendParam(paramName, paramValue);
					return true;
				}
				else {
					this[i].value = paramValue;
					return true;
				}
			}

			// 添加一个参数
			public void appendParam (string paramName
				, string paramValue) { 
				StringParamAnalyzerItem item = new StringParamAnalyzerItem();
				item.name = paramName;
				item.value = paramValue;
				this.buff.Add(item);
			}

			// 删除某个序号的项
			public bool deleteItemByIndex (int index) {
				if (index < 0 || index >= this.count)
					return false;
				this.buff.RemoveAt(index);
				return true;
			}

			// 删除某个名字的项
			public bool deleteItemByName (string paramName) {
				return this.deleteItemByName(
											 paramName
											 , int.MaxValue);
			}

			// 删除某个名字的项
			public bool deleteItemByName (string paramName
				, int deleteCount) { 
				int index;
				bool bResult = false;
				// Each pass removes the first remaining match, so the default deleteCount of
				// int.MaxValue clears every item of that name.
				while (deleteCount > 0) { 
					index = this.indexByName(paramName);
					if (index < 0)
						break;
					this.deleteItemByIndex(index);
					deleteCount--;
					bResult = true;
				}
				return bResult;
			}

			// 删除值相同的项
			public bool combineSame () {
				int item1;
				int item2;
				string name;
				bool bResult = false;

				// For each item, later items with an equal name under the current case rule and an
				// identical value are removed, keeping the earliest; item2 steps back after a
				// removal so the item that shifted into its slot is still checked.
				for (item1 = 0; item1 < this.count - 1; item1++) {
					name = this[item1].name;
					if (!this.caseSensitive)
						name = name.ToUpper();
					for (item2 = item1 + 1; item2 < this.count; item2++) {
						if (!this.caseSensitive) { 
							if (this[item2].name.ToUpper() != name)
								continue;
						}
						else { 
							if (this[item2].name != name)
								continue;
						}
						if (this[item2].value != this[item1].value)
							continue;
						this.deleteItemByIndex(item2);
						item2--;
						bResult = true;
					}
				}
				return bResult;
			}
		}

		// 取 s 串的第 start 起 len 个字符串
		public static string copy (string value, int start, int len) {
			// Out-of-range parts are clipped instead of throwing: copy("abcdef", -2, 4) becomes
			// start 0, len 2 and returns "ab", and copy("abc", 2, 5) cuts len to 1 and returns
			// "c".
			if (start < 0) {
				len = len + start;
				start = 0;
			}

			if (start + len > value.Length) { 
				len = len - (start + len - value.Length);
			}

			if (len <= 0) { 
				return "";
			}

			return value.Substring(start, len);
		}

		// 添加后部字符
		public static string addRearChar (string value, char ch) { 
			// Null stays null and an empty string becomes just ch, so ch is added only when it is
			// not already last.
			if (value == null)
				return null;
			if ((value.Length > 0)) { 
				if (value.Substring(value.Length - 1, 1) == ch.ToString()) { 
					return value;
				}
				else { 
					return value + ch;
				}
			}
			else {
				return ch.ToString();
			}
		}

		// 删除后部字符
		public static string deleteRearChar (string value, char ch) {
			// Removes one trailing ch only, not a run of them.
			if (value == null)
				return null;
			
			if (value.Length > 0) { 
				if (value.Substring(value.Length - 1, 1) == ch.ToString()) { 
					return value.Substring(0, value.Length - 1);
				}
				else { 
					return value;
				}
			}
			else { 
				return "";
			}
		}

		// 添加前部字符
		public static string addFrontChar (string value, char ch) {
			if (value == null)
				return null;
			if ((value.Length > 0)) { 
				if (value.Substring(0, 1) == ch.ToString()) { 
					return value;
				}
				else { 
					return ch + value;
				}
			}
			else {
				return ch.ToString();
			}
		}

		// 删除前部字符
		public static string deleteFrontChar (string value, char ch) {
			if (value == null)
				return null;
			
			if (value.Length > 0) { 
				if (value.Substring(0, 1) == ch.ToString()) { 
					return value.Substring(1, value.Length - 1);
				}
				else { 
					return value;
				}
			}
			else { 
				return "";
			}
		}

		// http编码 
		public static string httpEncode (string value) {
			int i;
			string result = "";
			// Works on GBK bytes, keeping ASCII letters and digits, writing a space as + and every
			// other byte as % with two uppercase hex digits, so "a b;" becomes "a+b%3B" and a
			// two-byte character becomes two escapes.
			byte[] bytes = System.Text.Encoding.GetEncoding("GBK")
				.GetBytes(value);
			for (i = 0; i < bytes.Length; i++) {
				if (bytes[i] >= 'a' && bytes[i] <= 'z') {
					result = result + Convert.ToChar(bytes[i]);
				}
				else if (bytes[i] >= 'A' && bytes[i] <= 'Z') {
					result = result + Convert.ToChar(bytes[i]);
				}
				else if (bytes[i] >= '0' && bytes[i] <= '9') {
					result = result + Convert.ToChar(bytes[i]);
				}
				else if (bytes[i] == ' ') {
					result = result + "+";
				}
				else { 
					result = result + "%" + bytes[i].ToString("X2");
				}
			}
			return result;
		}

		/// <summary>
		/// position is 0-based; characters are gathered until one listed in breakValueList, and
		/// position is left on that break character, or on the string length if none, so a caller
		/// must step past it.
		/// </summary>
		public static string getToken (string destString, ref int position, string breakValueList) {
			int i;
			string result = "";
			for (i = position; i < destString.Length; i++) {
				if (breakValueList.IndexOf(destString[i]) >= 0)
					break;
				result = result + destString[i];
			}
			position = i;
			return result;
		}

		public static bool isLetter (char ch) { 
			if (ch >= 'a' && ch <= 'z')
				return true;
			if (ch >= 'A' && ch <= 'Z')
				return true;
			return false;
		}

		// http解码
		public static string httpDecode (string value) {
			int i;
			int j;
			byte[] v = new byte[value.Length * 2]; // 未编码的汉字占两个GBK字节
			i = 0;
			j = 0;
			while (i < value.Length) {
				// The two characters after % are read as hex; text that does not parse, such as a
				// % at the very end, stores a 0 byte, and i still moves on by two.
				if (value[i] == '%') {
					i++;
					try {
						v[j] = Convert.ToByte(copy(value, i, 2), 16);
					}
					catch {
						v[j] = 0;
					}
					i = i + 2;
				}
				else if (value[i] == '+') { 
					v[j] = Convert.ToByte(' ');
					i++;
				}
				else if (value[i] > 0x7f) { // 未编码的非ASCII字符按GBK写入
					foreach (byte b in System.Text.Encoding.GetEncoding("GBK").GetBytes(value[i].ToString()))
						v[j++] = b;
					i++;
					continue;
				}
				else {
					v[j] = Convert.ToByte(Convert.ToInt32(value[i]) & 0xff);
					i++;
				}
				j++;
			}

			// Only the j bytes actually written are decoded, so "a%3Bb+c" comes back as "a;b c".
			byte[] result = new byte[j];
			for (i = 0; i < j; i++) {
				result[i] = v[i];
			}

			return System.Text.Encoding.GetEncoding("GBK")
				.GetString(result);
		}

		// md5加密
		public static string md5Encrypt (string strPwd) { 
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			// Hashes the Encoding.Default bytes of strPwd, so the result follows the platform's
			// default encoding, and returns the 16-byte digest as 32 lowercase hex characters.
			byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(strPwd));
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < data.Length; i++) {
				sb.Append(data[i].ToString("x2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Unlike httpEncode, every byte is escaped, letters and digits included, in lowercase hex,
		/// so "A" becomes "%41"; an empty codePage means Encoding.Default.
		/// </summary>
		public static string urlEncode (string str, string codePage) {
			StringBuilder builder = new StringBuilder();
			byte[] bytes;
			if (codePage == "") { 
				bytes = Encoding.Default.GetBytes(str);
			}
			else {
				bytes = Encoding.GetEncoding(codePage).GetBytes(str);
			}
			for (int i = 0; i < bytes.Length; i++) {
				builder.Append("%" + bytes[i].ToString("x2"));
			}
			return builder.ToString();
		}
	}
}
