/*
 * Runs SQL over ODBC connections looked up by name and keeps each open reader in a shared result
 * set under a generated name such as sqlResult1, which later calls pass back to move the cursor,
 * read typed field values or export the rows as CSV. A query must go through executeQuery first;
 * read then advances the reader and the get methods read the current row. Statements without
 * results close their connection and drop their entry at once. dispose closes the connections of
 * every entry still held.
 */
using System;
using ScriptEngine;

namespace Solution {
	/**
	 * 数据库操作类
	 */
	public class ScriptDatabase {
		private DBConnection dbConnection = null;
		private SqlResultSet sqlResultSet = new SqlResultSet();

		public ScriptDatabase(DBConnection dbConnection) {
			this.dbConnection = dbConnection;
		}

		/// <summary>
		/// Returns the generated result name, or null when the connection name is unknown or
		/// opening or running the statement fails.
		/// </summary>
		public string executeQuery(string dbConnectionName, string sqlString) {
			return execute(dbConnectionName, sqlString, true);
		}

		/// <summary>
		/// True only when the statement ran; its connection is closed and its result entry removed
		/// right after it ran.
		/// </summary>
		public bool executeNoneQuery(string dbConnectionName, string sqlString) {
			return execute(dbConnectionName, sqlString, false) != null;
		}

		/**
		 * 返回值：查询结果集名称
		 */
		private string execute(string dbConnectionName, string sqlString, bool hasResult) {
			DBConnection.Item dbConnectionItem = dbConnection.getItemByName(dbConnectionName);
			if (dbConnectionItem == null) {
				return null;
			}

			// 自动生成查询集名称
			string sqlResultName = "";
			// Takes the lowest free number: with sqlResult1 held and sqlResult2 freed by a
			// finished non-query, the next query gets sqlResult2 again.
			for (int i = 1; i < 10000; i++) {
				sqlResultName = "sqlResult" + i;
				if (sqlResultSet.getItemByName(sqlResultName) == null) {
					break;
				}
			}

			sqlResultSet.add(sqlResultName, dbConnectionItem.name, sqlString);
			// The entry just added is taken from the end of the list; both RemoveAt calls below
			// depend on it still being last.
			SqlResult sqlResult = sqlResultSet.items[sqlResultSet.items.Count - 1];

			try {
				sqlResult.odbcConnection = new System.Data.Odbc.OdbcConnection();
				sqlResult.odbcConnection.ConnectionString = dbConnectionItem.connectionString;
				sqlResult.odbcConnection.Open();
				sqlResult.odbcCommand = new System.Data.Odbc.OdbcCommand();
				sqlResult.odbcCommand.Connection = sqlResult.odbcConnection;
				sqlResult.odbcCommand.CommandText = sqlResult.sqlString;
				if (hasResult) {
					sqlResult.sqlResult = sqlResult.odbcCommand.ExecuteReader();
				}
				else {
					sqlResult.odbcCommand.ExecuteNonQuery();
					sqlResult.odbcConnection.Close();
					sqlResultSet.items.RemoveAt(sqlResultSet.items.Count - 1);
				}
			}
			catch(Exception e) {
				// 发生错误了，移除数据

				sqlResult.sqlResult = null;
				sqlResult.odbcCommand = null;
				sqlResult.odbcConnection.Close();
				sqlResult.odbcConnection = null;

				// Drops the failed entry so its name can be reused and no later call finds a
				// half-built result.
				sqlResultSet.items.RemoveAt(sqlResultSet.items.Count - 1);

				Etc.Pub.log.writeWarning("execute query error, errorString=" + e.Message);
				return null;
			}

			return sqlResultName;
		}

		/**
		 * 将查询结果转换成CSV格式，写入文件
		 * 
		 * 返回值：
		 *   true = 成功 false = 失败
		 */
		public bool generateCSV(string sqlResultName, string filePathName, bool title = true) {
			// Returns false for an unknown result name, a file that cannot be opened or a failed
			// write.
			SqlResult sqlResult = sqlResultSet.getItemByName(sqlResultName);
			if (sqlResult == null) {
				return false;
			}

			JalvaLia.FileOperation fileOper = new JalvaLia.FileOperation();
			// Append mode keeps earlier content, so calling again with the same file adds another
			// header and the remaining rows after it.
			if (!fileOper.openAppend(filePathName)) {
				Etc.Pub.log.writeWarning("db.generateCSV()无法创建或者打开文件：" + filePathName);
				return false;
			}

			// 写入文件头，字段名
			if (title) {
				string text;
				for (int j = 0; j < sqlResult.sqlResult.FieldCount; j++) {
					// Each column after the first is preceded by a comma, giving a header line
					// like "id","name".
					text = j > 0 ? "," : "";
					text += "\"" + sqlResult.sqlResult.GetName(j) + "\"";
					if (!(fileOper.writeWFixedString(text))) {
						fileOper.close();
						Etc.Pub.log.writeWarning("db.generateCSV()无法写入文件：" + filePathName);
						return false;
					}
				}

				// 字段名换行
				if (!(fileOper.writeWFixedString("\r\n"))) {
					fileOper.close();
					Etc.Pub.log.writeWarning("db.generateCSV()无法写入文件：" + filePathName);
					return false;
				}
			}

			// 写入数据
			try {
				// Rows are taken from the reader's current position, so rows already consumed by
				// read are not written, and afterwards the reader is at its end.
				while (sqlResult.sqlResult.Read()) {
					string text;
					for (int j = 0; j < sqlResult.sqlResult.VisibleFieldCount; j++) {
						text = j > 0 ? "," : "";
						// Doubling embedded quotes keeps the field intact inside its surrounding
						// quotes, e.g. a"b becomes "a""b". GetString gives the driver's text of any
						// column and throws on NULL, which is written as an empty field.
						string value;
						try {
							value = sqlResult.sqlResult.GetString(j);
						}
						catch(InvalidCastException) when (sqlResult.sqlResult.IsDBNull(j)) {
							value = "";
						}
						text += "\"" + value.Replace("\"", "\"\"") + "\"";
						if (!(fileOper.writeWFixedString(text))) {
							Etc.Pub.log.writeWarning("db.generateCSV()无法写入文件：" + filePathName);
							return false;
						}
					}

					// 一条记录写入完毕，换行
					if (!(fileOper.writeWFixedString("\r\n"))) {
						Etc.Pub.log.writeWarning("db.generateCSV()无法写入文件：" + filePathName);
						return false;
					}
				}
			}
			finally {
				// Closes the file whether the rows finished, a write failed or Read threw; the
				// result entry itself is kept.
				fileOper.close();
			}
			return true;
		}

		/// <summary>
		/// Errors per entry are swallowed so one failing connection does not stop the rest; the
		/// entries stay in the list.
		/// </summary>
		public void dispose() {
			for (int i = 0; i < sqlResultSet.items.Count; i++) {
				try {
					sqlResultSet.items[i].odbcConnection.Close();
					sqlResultSet.items[i].odbcConnection.Dispose();
				}
				catch {
				}
			}
		}


		/**
		 * 转义 ' 字符
		 */
		public string encode(string text) {
			// Doubles single quotes for use inside a quoted SQL literal, e.g. O'Brien becomes
			// O''Brien.
			return text.Replace("'", "''");
		}

		/**
		 * 游标下移一行
		 * 
		 * 返回值：
		 *   true = 读到数据 false = 没数据了
		 */
		public bool read(string sqlResultName) {
			// An unknown name also gives false, the same as reaching the last row.
			SqlResult sqlResult = sqlResultSet.getItemByName(sqlResultName);
			if (sqlResult == null) {
				return false;
			}
			return sqlResult.sqlResult.Read();
		}


		/**
		 * 返回字符串，如果失败则返回空字符串
		 */
		public string getString(string sqlResultName, string fieldName) {
			SqlResult sqlResult = sqlResultSet.getItemByName(sqlResultName);
			if (sqlResult == null) {
				return ""; 
			}

			string value;
			try {
				// GetOrdinal throws on an unknown field, which the catch turns into an empty
				// string; a NULL field converts to an empty string too.
				int ordinal = sqlResult.sqlResult.GetOrdinal(fieldName);
                value = Convert.ToString(sqlResult.sqlResult[fieldName]);
			}
			catch {
				return "";
			}

			return value;
		}

		/**
		 * 返回int，如果失败则返回0
		 */
		public int getInt32(string sqlResultName, string fieldName) {
			SqlResult sqlResult = sqlResultSet.getItemByName(sqlResultName);
			if (sqlResult == null) {
				return 0;
			}

			int value;
			try {
				int ordinal = sqlResult.sqlResult.GetOrdinal(fieldName);
				// NULL is checked first because GetInt32 throws on it; an unknown field, NULL or a
				// failed read all give 0, the same as a stored zero.
				if (sqlResult.sqlResult.IsDBNull(ordinal)) {
					return 0;
				}
				value = sqlResult.sqlResult.GetInt32(ordinal);
			}
			catch {
				return 0;
			}

			return value;
		}

		/**
		 * 返回double，如果失败则返回0
		 */
		public double getFloat(string sqlResultName, string fieldName) {
			SqlResult sqlResult = sqlResultSet.getItemByName(sqlResultName);
			if (sqlResult == null) {
				return 0;
			}

			double value;
			try {
				int ordinal = sqlResult.sqlResult.GetOrdinal(fieldName);
				if (sqlResult.sqlResult.IsDBNull(ordinal)) {
					return 0;
				}
				value = sqlResult.sqlResult.GetDouble(ordinal);
			}
			catch {
				return 0;
			}

			return value;
		}

		/**
		 * 返回decimal，如果失败则返回0
		 */
		public decimal getMoney(string sqlResultName, string fieldName) {
			SqlResult sqlResult = sqlResultSet.getItemByName(sqlResultName);
			if (sqlResult == null) {
				return 0;
			}

			decimal value;
			try {
				int ordinal = sqlResult.sqlResult.GetOrdinal(fieldName);
				if (sqlResult.sqlResult.IsDBNull(ordinal)) {
					return 0;
				}
				value = sqlResult.sqlResult.GetDecimal(ordinal);
			}
			catch {
				return 0;
			}

			return value;
		}
	}
}
