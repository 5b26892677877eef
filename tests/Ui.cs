using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using KmSendConfig;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KmSendConfig.Tests
{
	/// <summary>
	/// Drives Form1 as a person does: each test works in a new working directory (where the
	/// program keeps its settings file and the stand-ins their state), fills the fields, clicks
	/// the buttons and answers the message boxes, whose texts it collects.
	/// </summary>
	public static class Ui
	{
		static readonly string exeFolder = Path.GetDirectoryName(typeof(Form1).Assembly.Location);

		public static string NewWorkDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "KmSendConfig.Tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.Copy(Path.Combine(exeFolder, "TestSendSMS.exe.config"), Path.Combine(dir, "TestSendSMS.exe.config"));
			Environment.CurrentDirectory = dir;
			return dir;
		}

		/// <summary>Creates Form1 as Main does, shows it (it hides itself in the tray) and clicks the tray icon.</summary>
		public static Form1 Start()
		{
			Form1 form = new Form1();
			form.Show();
			Application.DoEvents();
			Call(Get<NotifyIcon>(form, "notifyIcon1"), "OnClick", EventArgs.Empty);
			Application.DoEvents();
			return form;
		}

		/// <summary>Fills the database fields (SQL Server "dbhost", database "sms") and chooses the channel.</summary>
		public static void FillDatabase(Form1 form, string channel)
		{
			Set(form, "cbConnect", channel);
			Set(form, "cbDBtype", "SQL_SERVER");
			Set(form, "DatabaseServer", "dbhost");
			Set(form, "DatabaseName", "sms");
			Set(form, "DatabaseUser", "sa");
			Set(form, "DatabasePsss", "dbpw");
			Set(form, "IntervalMinutes", "5");
		}

		/// <summary>Saves the database settings once (creating its tables), then starts the program again.</summary>
		public static Form1 StartSaved(string channel)
		{
			using (Form1 form = Start())
			{
				FillDatabase(form, channel);
				Click(form, "but_Config");
			}
			return Start();
		}

		/// <summary>Runs SQL on the database the stand-in keeps for "dbhost" / "sms".</summary>
		public static object Sql(string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=dbhost.sms.db"))
			{
				connection.Open();
				return new SqliteCommand(sql, connection).ExecuteScalar();
			}
		}

		/// <summary>Clicks the button and answers each message box in turn (OK where no answer is given).</summary>
		public static List<string> Click(Form1 form, string button, params DialogResult[] answers)
		{
			List<string> messages = new List<string>();
			Form answered = null;
			Timer timer = new Timer { Interval = 30 };
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open.GetType().Name != "MessageBoxForm" || !open.Visible || open == answered)
						continue;
					answered = open;
					messages.Add(Get<string>(open, "msgbox_text"));
					DialogResult answer = messages.Count <= answers.Length ? answers[messages.Count - 1] : DialogResult.OK;
					Call(open, answer == DialogResult.Yes ? "YesClick" : answer == DialogResult.No ? "NoClick" : "OkClick", null, EventArgs.Empty);
					break;
				}
			};
			timer.Start();
			try
			{
				Get<Button>(form, button).PerformClick();
			}
			finally
			{
				timer.Dispose();
			}
			return messages;
		}

		public static void Set(Form1 form, string control, string text)
		{
			Get<Control>(form, control).Text = text;
		}

		public static T Get<T>(object target, string field)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (info != null)
					return (T)info.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		static void Call(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}
	}
}
