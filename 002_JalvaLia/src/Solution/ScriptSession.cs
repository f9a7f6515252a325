/*
 * Wraps the ASP.NET session state as string reads and writes, turning a missing session or key
 * into an empty string and ignoring writes when there is no session.
 */
using System.Web;
using System.Web.SessionState;

namespace Solution {
	/**
	 * session操作类
	 */
	public class ScriptSession {
		public HttpSessionState session = null;

		public ScriptSession(HttpSessionState session) {
			this.session = session;
		}

		public string get(string key){
			if(session == null)
				return "";
            object obj = session[key];
			if(obj == null)
				return "";
			else
	            return obj.ToString();
		}

		public void set(string key, string value){
			if(session == null)
				return;
            session[key] = value;
		}
	}
}
