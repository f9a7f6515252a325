/*
 * Lets a background script read the current HTTP request: parameters by key, the raw form or body,
 * form and query keys by index, and client and server details, all taken from the HttpRequest
 * given to the constructor.
 */
using System.Web;

namespace Solution {
	/**
	 * request操作类：后台脚本读取调用者发向本页面的请求数据
	 */
	public class ScriptRequest {
		public HttpRequest request = null;

		public ScriptRequest(HttpRequest request) {
			this.request = request;
		}

		/// <summary>
		/// 请求中（url参数、form、cookie、服务器变量）key的值，没有返回长度为0的字符串
		/// </summary>
		public string get(string key) {
			// The indexer returns the first source that holds the key, in the listed order, so a
			// query parameter hides a form field of the same name.
			return request[key] ?? "";
		}

		public string getUrl() {
			return request.Url.ToString();
		}

		/**
		 * form的原始字串，如：a=1&b=2（urlencoded的form即post的原文，其余按解码后的值）
		 */
		public string getFormData() {
			// An urlencoded post returns the raw body with its original escaping; other types such
			// as multipart return the parsed fields re-encoded by Form.ToString.
			return request.ContentType.StartsWith("application/x-www-form-urlencoded") ? getPostData() : request.Form.ToString();
		}

		/**
		 * post stream中的原始数据（按请求的编码）
		 */
		public string getPostData() {
			// Rewinds first, because an earlier read of the stream, such as a previous call,
			// leaves it at its end and ReadToEnd would then return "".
			request.InputStream.Position = 0;
			return new System.IO.StreamReader(request.InputStream, request.ContentEncoding).ReadToEnd();
		}

		public int getFormCount() {
			return request.Form.Count;
		}

		public string getFormKey(int index) {
			return request.Form.GetKey(index);
		}

		public int getQueryStringCount() {
			return request.QueryString.Count;
		}

		public string getQueryStringKey(int index) {
			return request.QueryString.GetKey(index);
		}

		public string getRemoteAddr() {
			return request.UserHostAddress;
		}

		public string getRemoteHost() {
			return request.UserHostName;
		}

		public string getRemoteBrowser() {
			return request.Browser.Browser;
		}

		public int getRemoteMajorVersion() {
			return request.Browser.MajorVersion;
		}

		public string getRemotePlatform() {
			return request.Browser.Platform;
		}

		public string getLocalAddr() {
			return request.ServerVariables["LOCAL_ADDR"];
		}

		public string getLocalHost() {
			return request.ServerVariables["SERVER_NAME"];
		}
	}
}
