/*
 * Checks what the save button writes and what a test send queues: Setting reads a key from the
 * program's settings file, and Sql reads the SQLite file kept for dbhost and sms. Each test starts
 * in a fresh directory, and KMSmgSend.service shows line by line how saves stopped and started the
 * service.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using static KmSendConfig.Tests.Ui;

namespace KmSendConfig.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// The key goes into the XPath as is; if no add element has it, SelectSingleNode returns
		/// null and reading Value throws.
		/// </summary>
		static string Setting(string key)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load("TestSendSMS.exe.config");
			return doc.SelectSingleNode("//add[@key='" + key + "']/@value").Value;
		}

		[Fact]
		public void Save_WritesTheSettingsEncrypted_CreatesTheTables_StartsTheService_AndTheNextStartShowsThem()
		{
			NewWorkDir();
			using (Form1 form = Start())
			{
				FillDatabase(form, "通道二");
				Set(form, "TjlId", "6SDK-0001");
				Set(form, "tPassword", "secret");
				Assert.Equal("配置保存成功，短信服务已重新启动！", Click(form, "but_Config").Last());
			}
			Assert.Equal("dbhost", Setting("DatabaseServer"));
			// Only the server name is kept as typed; user, password, serial and its password must
			// differ from every typed value and from empty.
			foreach (string key in new[] { "DatabaseUser", "DatabasePsss", "strUserName", "strPassword" })
				Assert.DoesNotContain(Setting(key), new[] { "", "sa", "dbpw", "6SDK-0001", "secret" });
			Assert.Equal(2L, Sql("select count(1) from sqlite_master where name in ('Msg_From', 'Msg_To_Temp')"));
			// A single Running line: the service was stopped, so this first save only started it.
			Assert.Equal(new[] { "Running" }, File.ReadAllLines("KMSmgSend.service"));

			using (Form1 form = Start())
			{
				Assert.Equal("通道二", Get<ComboBox>(form, "cbConnect").Text);
				Assert.Equal("SQL_SERVER", Get<ComboBox>(form, "cbDBtype").Text);
				// A new start shows the typed values again, so the stored keys are read back as
				// typed.
				Assert.Equal(new[] { "dbhost", "sms", "sa", "dbpw", "5", "6SDK-0001", "secret" },
					new[] { "DatabaseServer", "DatabaseName", "DatabaseUser", "DatabasePsss", "IntervalMinutes", "TjlId", "tPassword" }
						.Select(name => Get<TextBox>(form, name).Text));
			}
		}

		[Fact]
		public void Save_AgainstAnExistingDatabase_KeepsIt_AndRestartsTheRunningService()
		{
			NewWorkDir();
			using (Form1 form = StartSaved("通道二"))
			{
				Sql("insert into Msg_From (Msg_ID) values (7)");
				Assert.Equal("配置保存成功，短信服务已重新启动！", Click(form, "but_Config").Last());
			}
			Assert.Equal(1L, Sql("select count(1) from Msg_From where Msg_ID = 7"));
			// StartSaved's save started the service; the second save stopped it and started it
			// again.
			Assert.Equal(new[] { "Running", "Stopped", "Running" }, File.ReadAllLines("KMSmgSend.service"));
		}

		[Fact]
		public void Save_WithNoDatabaseServer_SaysTheConnectionFailed_AndStillRestartsTheService()
		{
			NewWorkDir();
			using (Form1 form = Start())
			{
				FillDatabase(form, "通道二");
				Set(form, "DatabaseServer", "");
				// An empty server makes the connection's Open throw, giving the failure message
				// twice; the settings are saved and the service started anyway.
				Assert.Equal(new[] { "示例数据库连接失败,请确认参数是否正确", "示例数据库连接失败,请确认参数是否正确", "配置保存成功，短信服务已重新启动！" },
					Click(form, "but_Config"));
			}
			Assert.Equal("sms", Setting("DatabaseName"));
			Assert.Equal(new[] { "Running" }, File.ReadAllLines("KMSmgSend.service"));
		}

		[Fact]
		public void MissingSettingsFile_LeavesTheFieldsEmpty_AndTheSaveIsRefused()
		{
			string dir = NewWorkDir();
			File.Delete("TestSendSMS.exe.config");
			using (Form1 form = Start())
			{
				Assert.Equal("", Get<ComboBox>(form, "cbConnect").Text);
				FillDatabase(form, "通道二");
				// Without the file the save stops with its full path and never reaches the
				// service, so no state file appears.
				Assert.Equal("没有找到配置文件！ " + Path.Combine(dir, "TestSendSMS.exe.config"), Click(form, "but_Config").Last());
			}
			Assert.False(File.Exists("KMSmgSend.service"));
		}

		[Fact]
		public void TestSend_QueuesTheNumbersAndTheMessage()
		{
			NewWorkDir();
			using (Form1 form = StartSaved("通道二"))
			{
				Set(form, "edt_Tel", "13800000000,13900000000");
				Set(form, "edt_SMContent", "测试短信");
				Assert.Equal(new[] { "短信已成功提交到发送队列,请稍等..." }, Click(form, "btn_Send"));
			}
			Assert.Equal(1L, Sql("select count(1) from Msg_To_Temp"));
			// Two numbers joined by a comma become one row holding the whole list, with the
			// content as title.
			Assert.Equal("13800000000,13900000000|测试短信|管理员", Sql("select Msg_To || '|' || Msg_Title || '|' || Msg_User_no from Msg_To_Temp"));
		}

		[Fact]
		public void TestSend_AfterTheDatabaseFieldsAreEdited_UsesTheEditedDatabase()
		{
			NewWorkDir();
			using (Form1 form = Start())
			{
				FillDatabase(form, "通道二");
				Click(form, "but_Config");
				Set(form, "edt_Tel", "13800000000");
				Assert.Equal(new[] { "短信已成功提交到发送队列,请稍等..." }, Click(form, "btn_Send"));
			}
			Assert.Equal(1L, Sql("select count(1) from Msg_To_Temp"));
		}

		[Fact]
		public void TestSend_RefusesABadNumberList()
		{
			NewWorkDir();
			using (Form1 form = StartSaved("通道二"))
			{
				// One four-digit number spoils the whole list, and nothing is queued.
				Set(form, "edt_Tel", "13800000000,1234");
				Set(form, "edt_SMContent", "测试短信");
				Assert.Equal(new[] { "发送号码的输入格式有误！" }, Click(form, "btn_Send"));
			}
			Assert.Equal(0L, Sql("select count(1) from Msg_To_Temp"));
		}

		[Fact]
		public void QueuedMessages_AreClearedOnlyWhenTheUserSaysYes()
		{
			NewWorkDir();
			using (Form1 form = StartSaved("通道二"))
			{
				Set(form, "edt_Tel", "13800000000");
				Click(form, "btn_Send");
				// The first box asks about the one queued row; No keeps it, and Yes on the next
				// save deletes it.
				Assert.Equal("现有1条短信待发送，是否现在清除待发送的短信？", Click(form, "but_Config", DialogResult.No).First());
				Assert.Equal(1L, Sql("select count(1) from Msg_To_Temp"));
				Click(form, "but_Config", DialogResult.Yes);
				Assert.Equal(0L, Sql("select count(1) from Msg_To_Temp"));
			}
		}
	}
}
