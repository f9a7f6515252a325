/*
 * Gives background scripts one object for encoding and hashing text, HTTP GET/POST, web.config
 * appSettings, SOAP web-service calls, logging and file checks, with every byte conversion going
 * through the encoding chosen by setEncoding. Failing operations catch the exception, record its
 * message in lastError through setLastError (which also logs a warning) and return "" or false, so
 * callers check getLastError. A web-service call takes two steps: wsExecuteQuery stores the return
 * value in wsResult, and the wsGet* methods read it afterwards. Proxy types built from WSDL are
 * cached per URL in a static dictionary shared by all instances and filled under a lock.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using JalvaLia;

namespace Solution {
	/**
	 * es操作类：后台脚本常用的功能（编码、加密、http、web.config、webService、日志、文件）
	 */
	public class ScriptEs {
		/// <summary>
		/// Default UTF-8; hashing, getBase64, the HTTP bodies and the URL encode/decode methods all
		/// use it, so changing it changes their output for non-ASCII text.
		/// </summary>
		private Encoding encoding = Encoding.UTF8;
		/// <summary>
		/// Reset to null at the start of each wsExecuteQuery, so after a failed call the wsGet*
		/// methods give "", 0, false or null.
		/// </summary>
		private object wsResult = null;
		private string lastError = "";
		//按webService地址缓存由WSDL生成并编译的代理类
		private static Dictionary<string, Type> wsProxies = new Dictionary<string, Type>();

		/**
		 * 设置编码或者解码的形式，如：utf-8、gbk
		 */
		public void setEncoding(string encoding) {
			this.encoding = Encoding.GetEncoding(encoding);
		}

		public string getMd5(string text) {
			// MD5 gives 16 bytes, so the result is 32 lowercase hex characters; SHA-1 below gives
			// 40.
			return hash(MD5.Create(), text);
		}

		public string getSha1(string text) {
			return hash(SHA1.Create(), text);
		}

		//小写十六进制的摘要
		private string hash(HashAlgorithm algorithm, string text) {
			StringBuilder sb = new StringBuilder();
			foreach (byte b in algorithm.ComputeHash(encoding.GetBytes(text))) {
				// "x2" pads each byte to two lowercase digits, e.g. 10 becomes "0a", so every byte
				// contributes exactly two characters.
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		public string getBase64(string text) {
			return Convert.ToBase64String(encoding.GetBytes(text));
		}

		/**
		 * get到url，返回回复的内容；失败返回""，错误原因见getLastError
		 */
		public string get(string url) {
			return http(url, null);
		}

		/**
		 * 把data（如：a=1&b=2）post到url，返回回复的内容；失败返回""
		 */
		public string post(string url, string data) {
			return http(url, data);
		}

		/// <summary>
		/// A null data means GET; any other value, even "", means POST.
		/// </summary>
		private string http(string url, string data) {
			lastError = "";
			try {
				WebClient client = new WebClient();
				// Also used to encode the POST data and to decode the reply.
				client.Encoding = encoding;
				if (data == null) {
					return client.DownloadString(url);
				}
				// The body is sent as given, so data must already be URL-encoded, e.g. with
				// urlEncode.
				client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
				return client.UploadString(url, data);
			}
			catch (Exception e) {
				setLastError("es.http(" + url + ")", e);
				// An empty reply also gives "", so only getLastError tells a failure from an empty
				// page.
				return "";
			}
		}

		private void setLastError(string what, Exception e) {
			// Prefers the inner exception's message, since reflection calls such as method.Invoke
			// wrap the real error in a TargetInvocationException whose own message is generic.
			lastError = (e.InnerException ?? e).Message;
			Etc.Pub.log.writeWarning(what + "执行错误,error=" + lastError);
		}

		/**
		 * web.config的appSettings中key的值，没有返回""。每次重新打开web.config：
		 * ConfigurationManager.AppSettings是缓存，setAppSetting写入的值要等网站重启才看得到
		 */
		public string getAppSetting(string key) {
			System.Configuration.KeyValueConfigurationElement item = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~").AppSettings.Settings[key];
			return item == null ? "" : item.Value;
		}

		/**
		 * 把key和value写入web.config的appSettings（替换或者新建）；失败返回false
		 */
		public bool setAppSetting(string key, string value) {
			try {
				System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
				// Removing first makes this a plain replace: a missing key is simply not removed,
				// and adding to an existing key would otherwise join the old and new values with a
				// comma.
				config.AppSettings.Settings.Remove(key);
				config.AppSettings.Settings.Add(key, value);
				// Modified saves only the changed settings; any failure to write web.config lands
				// in the catch and returns false.
				config.Save(System.Configuration.ConfigurationSaveMode.Modified);
			}
			catch (Exception e) {
				setLastError("es.setAppSetting(" + key + ")", e);
				return false;
			}
			return true;
		}

		/**
		 * 调用url上webService的函数functionName，param为参数数组，如：["abcde",123,true]。
		 * 成功返回true，结果由wsGet***取得；失败返回false，错误原因见getLastError
		 */
		public bool wsExecuteQuery(string url, string functionName, object[] param) {
			wsResult = null;
			lastError = "";
			try {
				// The first call for a URL downloads the WSDL and compiles the proxy; later calls
				// reuse the cached type.
				Type type = getWsProxy(url);
				MethodInfo method = type.GetMethod(functionName);
				// GetMethod gives null for an unknown name; throwing sends that case down the same
				// lastError/false path as other failures.
				if (method == null) {
					throw new MissingMethodException(type.Name, functionName);
				}
				ParameterInfo[] ps = method.GetParameters();
				object[] args = new object[ps.Length];
				// Each script value is converted to the declared parameter type, e.g.
				// ["abcde",123,true] for (string,int,bool), where a double 123.0 would become int
				// 123. A param shorter than the parameter list throws IndexOutOfRangeException,
				// extra entries are ignored, and values that cannot convert throw; all of these
				// end in the catch.
				for (int i = 0; i < ps.Length; i++) {
					args[i] = Convert.ChangeType(param[i], ps[i].ParameterType);
				}
				SoapHttpClientProtocol proxy = (SoapHttpClientProtocol)Activator.CreateInstance(type);
				// Sends the call to the given URL rather than to the address written in the WSDL.
				proxy.Url = url;
				wsResult = method.Invoke(proxy, args);
			}
			catch (Exception e) {
				setLastError("es.wsExecuteQuery(" + url + "," + functionName + ")", e);
				return false;
			}
			return true;
		}

		/**
		 * 读url?WSDL生成webService的代理类并在内存中编译
		 */
		private static Type getWsProxy(string url) {
			// The whole download and compile runs under the lock, so two threads asking for the
			// same new URL compile it once, while calls for other URLs wait meanwhile.
			lock (wsProxies) {
				Type type;
				if (wsProxies.TryGetValue(url, out type)) {
					return type;
				}
				ServiceDescriptionImporter importer = new ServiceDescriptionImporter();
				// "?WSDL" is appended directly, so url must not already carry a query string.
				using (System.IO.Stream s = new WebClient().OpenRead(url + "?WSDL")) {
					importer.AddServiceDescription(ServiceDescription.Read(s), "", "");
				}
				CodeNamespace ns = new CodeNamespace();
				CodeCompileUnit unit = new CodeCompileUnit();
				unit.Namespaces.Add(ns);
				importer.Import(ns, unit);
				CompilerParameters cp = new CompilerParameters(new string[] { "System.dll", "System.Xml.dll", "System.Data.dll", "System.Web.Services.dll" });
				cp.GenerateInMemory = true;
				CompilerResults cr = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromDom(cp, unit);
				if (cr.Errors.HasErrors) {
					throw new Exception("无法编译webService代理：" + cr.Errors[0].ErrorText);
				}
				// If the WSDL yields several client classes, the last one found is used.
				foreach (Type t in cr.CompiledAssembly.GetTypes()) {
					if (t.IsSubclassOf(typeof(SoapHttpClientProtocol))) {
						type = t;
					}
				}
				// Cached only after a successful build; a failed download or compile throws before
				// this line, so the next call for that URL tries again.
				wsProxies[url] = type;
				return type;
			}
		}

		public object wsGetObject() {
			return wsResult;
		}

		public string wsGetString() {
			return Convert.ToString(wsResult);
		}

		/**
		 * 不是整数返回0
		 */
		public int wsGetInt() {
			try {
				// Convert.ToInt32 accepts numeric strings and rounds doubles to even, e.g. 2.5
				// gives 2 and 3.5 gives 4; null gives 0.
				return Convert.ToInt32(wsResult);
			}
			catch {
				return 0;
			}
		}

		/**
		 * 不是布尔值返回false
		 */
		public bool wsGetBool() {
			try {
				// Accepts "true" or "false" in any case, and numbers, where non-zero is true; null
				// gives false.
				return Convert.ToBoolean(wsResult);
			}
			catch {
				return false;
			}
		}

		public object[] wsGetObjectArray() {
			// Array covariance lets a string[] or other reference-type array through; an int[] or
			// a non-array gives null.
			return wsResult as object[];
		}

		/**
		 * 把DataSet结果打包成eio格式（eio.appendWsDataSet可读）：table数量，每张表字段数量、记录数量、
		 * 字段名、表格数据（readString16）。结果不是DataSet返回""
		 */
		public string wsGetDataSet() {
			DataSet ds = wsResult as DataSet;
			if (ds == null) {
				return "";
			}
			StringData2 buff = new StringData2();
			// Counts are written as 16-bit words; a count above 65535 makes Convert.ToUInt16 throw
			// OverflowException, which is not caught here.
			buff.appendWord(Convert.ToUInt16(ds.Tables.Count));
			foreach (DataTable table in ds.Tables) {
				buff.appendWord(Convert.ToUInt16(table.Columns.Count));
				buff.appendWord(Convert.ToUInt16(table.Rows.Count));
				foreach (DataColumn column in table.Columns) {
					buff.appendString16(column.ColumnName);
				}
				foreach (DataRow row in table.Rows) {
					foreach (object value in row.ItemArray) {
						// Cells go row by row, each as a string, with DBNull becoming "". For one
						// table of 2 columns and 3 rows the stream is 1, 2, 3, two names, then six
						// cells.
						buff.appendString16(Convert.ToString(value));
					}
				}
			}
			return buff.buff;
		}

		/**
		 * webService（以及get、post、setAppSetting）出错的详细信息，成功后为""
		 */
		public string getLastError() {
			return lastError;
		}

		public void logCommon(string logText) {
			Etc.Pub.log.writeCommon(logText);
		}

		public void logWarning(string logText) {
			Etc.Pub.log.writeWarning(logText);
		}

		public void logError(string logText) {
			Etc.Pub.log.writeError(logText);
		}

		/**
		 * 按设置的编码，每个字节都编成百分号形式
		 */
		public string urlEncode(string url) {
			return StringFunc.urlEncode(url, encoding.WebName);
		}

		/**
		 * 只把汉字（非ASCII字符）编成百分号形式
		 */
		public string urlEncodeHz(string url) {
			// The pattern matches each run of non-ASCII characters, so ASCII, including spaces,
			// '&' and '=', stays as it is.
			return System.Text.RegularExpressions.Regex.Replace(url, "[^\\x00-\\x7f]+", new System.Text.RegularExpressions.MatchEvaluator(urlEncodeMatch));
		}

		private string urlEncodeMatch(System.Text.RegularExpressions.Match m) {
			return StringFunc.urlEncode(m.Value, encoding.WebName);
		}

		public string urlDecode(string url) {
			// Decodes with the same encoding; HttpUtility.UrlDecode also turns '+' into a space.
			return HttpUtility.UrlDecode(url, encoding);
		}

		public bool fileExists(string filePathName) {
			return System.IO.File.Exists(filePathName);
		}

		/**
		 * 文件不存在或者删除成功返回true；异常返回false并写入日志
		 */
		public bool fileDelete(string filePathName) {
			try {
				if (System.IO.File.Exists(filePathName)) {
					System.IO.File.Delete(filePathName);
				}
			}
			catch (Exception e) {
				Etc.Pub.log.writeWarning("es.fileDelete()无法删除文件：" + filePathName + ",error=" + e.Message);
				return false;
			}
			return true;
		}
	}
}
