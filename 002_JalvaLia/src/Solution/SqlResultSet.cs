/*
 * Keeps named queries in insertion order; add records only the name, connection name and SQL text,
 * leaving the ODBC connection, command and reader null.
 */
using System.Collections.Generic;
using System.Data.Odbc;

namespace ScriptEngine {
	/**
	 * 查询结果集列表，ScriptDatabase按名称取用
	 */
	public class SqlResultSet {
		public List<SqlResult> items = new List<SqlResult>();

		/// <summary>
		/// null when no result has that name.
		/// </summary>
		public SqlResult getItemByName(string name) {
			for (int i = 0; i < items.Count; i++) {
				// Case-sensitive linear search; add does not reject duplicates, so the first item
				// added with a name wins.
				if (items[i].name.Equals(name)) return items[i];
			}
			return null;
		}

		public void add(string name, string dbConnectionName, string sqlString) {
			SqlResult item = new SqlResult();
			item.name = name;
			item.dbConnectionName = dbConnectionName;
			item.sqlString = sqlString;
			items.Add(item);
		}
	}

	/**
	 * 一条查询及其连接、命令和结果
	 */
	public class SqlResult {
		public string name = "";
		public string dbConnectionName = "";
		public string sqlString = "";
		public OdbcConnection odbcConnection = null;
		public OdbcCommand odbcCommand = null;
		public OdbcDataReader sqlResult = null;
	}
}
