namespace StringTable {
	using System.Collections.Generic;
	/// <summary>
	/// Ids are arbitrary keys. The SQL strings use named parameters that Dapper fills from
	/// anonymous objects with matching property names.
	/// </summary>
	internal static class Lookup {
		/// <summary>
		/// String 1576 omits H, Q and R so the fixed menu keys can't collide with numbered ones.
		/// </summary>
		private static readonly Dictionary<int, string> Strings = new Dictionary<int, string> {
			{1576, "1234567890ABCDEFGIJKLMNOPSTUVWXYZ"},
			{1646, "{0} HR Q"},
			{1666, "{0}. {1}"},
			{1686, "请选择要执行的操作： "},
			{1712, "打开帮助文件"},
			{1728, "找不到帮助文件"},
			{1746, "打开工作目录"},
			{1762, "在文件管理器中打开程序工作目录"},
			{1796, "简单邮件发送工具"},
			{1816, "1.0.0"},
			{1830, "Logs"},
			{1842, "Mail"},
			{1854, "Email.db"},
			{1926, "已发送{0}封，日期{1}"},
			{1956, "d"},
			{1962, "Address"},
			{1980, "EmailParams"},
			{2006, "WorkStatus"},
			{2030, "LastMessage"},
			{2056, "LastUpTime"},
			{2080, "EmailDatas"},
			{2104, "退出"},
			{3164, "\t\t\t\t{0}"},
			{3182, "SELECT COUNT(*) FROM EmailDatas WHERE WorkStatus <> @Status AND LastUpTime >= @Date1 AND LastUpTime < @Date2"},
			{3424, "SELECT COUNT(*) FROM EmailDatas WHERE WorkStatus = @Status"},
			{3566, "SELECT COUNT(*) FROM EmailDatas"},
			{3646, "SELECT * FROM EmailDatas WHERE WorkStatus = @Status LIMIT 1"},
			{3778, "SELECT rowid FROM EmailDatas"},
			{3838, "SELECT * FROM EmailDatas WHERE rowid = @Id"},
			{3934, "INSERT OR IGNORE INTO EmailDatas (Address, EmailParams, WorkStatus, LastMessage, LastUpTime) VALUES (@Address, @EmailParams, @Status, @LastMessage, @LastUpTime)"},
			{4280, "SELECT * FROM EmailDatas WHERE WorkStatus = @Status"},
			{4398, "SELECT * FROM EmailDatas"},
			{4454, "UPDATE EmailDatas SET WorkStatus = @Status, LastMessage = @Message, LastUpTime = @LastUpTime WHERE Address = @Address"},
		};
		/// <summary>
		/// An unknown id throws KeyNotFoundException.
		/// </summary>
		internal static string GetString(int id) {
			return Strings[id];
		}
	}
}
