/*
 * Drives the first channel end to end: each test writes an account line into jl_accounts.txt in a
 * fresh working directory, starts the form, picks the channel and logs in, then checks the message
 * boxes, the account text and the files. StartLoggedIn fails at once if the login answer differs.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static KmSendConfig.Tests.Ui;

namespace KmSendConfig.Tests
{
	/// <summary>通道一, through JL and the JL_ISP.dll stand-in, whose accounts are written first.</summary>
	public class ChannelOneTests
	{
		/// <summary>
		/// The file must exist before the form is made, so it is written after NewWorkDir and
		/// before Start; the line holds the id, the user admin, the password secret and the given
		/// fields.
		/// </summary>
		static Form1 StartAndLogin(string account, string password, out string[] answer)
		{
			NewWorkDir();
			File.WriteAllText("jl_accounts.txt", "1001:admin secret " + account + "\n");
			Form1 form = Start();
			Set(form, "cbConnect", "通道一");
			Set(form, "TjlId", "1001");
			Set(form, "tUsername", "admin");
			Set(form, "tPassword", password);
			answer = Click(form, "btn_Login").ToArray();
			return form;
		}

		static Form1 StartLoggedIn()
		{
			string[] answer;
			Form1 form = StartAndLogin("50 0.1 1 2026-01-01 2099-12-31", "secret", out answer);
			Assert.Equal(new[] { "HTTP方式登录. " }, answer);
			return form;
		}

		[Fact]
		public void Login_WithAKnownAccount()
		{
			StartLoggedIn().Dispose();
		}

		/// <summary>
		/// Each case breaks one check: a password other than secret, a type of 2 instead of 1, or a
		/// date range that has ended; send and account info must still refuse afterwards.
		/// </summary>
		[Theory]
		[InlineData("wrong", "1 2026-01-01 2099-12-31", "无该用户. ")]
		[InlineData("secret", "2 2026-01-01 2099-12-31", "用户被停用. ")]
		[InlineData("secret", "1 2020-01-01 2020-12-31", "超出使用日期")]
		public void Login_IsRefused_AndLaterActionsNeedALogin(string password, string typeAndDates, string message)
		{
			string[] answer;
			using (Form1 form = StartAndLogin("50 0.1 " + typeAndDates, password, out answer))
			{
				Assert.Equal(new[] { message }, answer);
				Set(form, "edt_Tel", "13800000000");
				Assert.Equal(new[] { "短信服务器没有登录正常，不能进行这个操作" }, Click(form, "btn_Send"));
				Assert.Equal(new[] { "查询账户前必须先登录短信服务器，请登录短信服务器后再查询" }, Click(form, "btn_AccountInfo"));
			}
		}

		[Fact]
		public void AccountInfo_ShowsTheBalanceAsMessages_TheTypeAndTheDates()
		{
			using (Form1 form = StartLoggedIn())
			{
				Click(form, "btn_AccountInfo");
				// The fields 50 and 0.1 of the account line come back as a balance of 500
				// messages, and the two dates unchanged.
				Assert.Equal("帐户余额：500 条\r\n用户类型：正式用户\r\n注册时间：2026-01-01\r\n截止时间：2099-12-31",
					Get<TextBox>(form, "edt_AccountInfo").Text);
			}
		}

		[Fact]
		public void ChangePassword_ChecksTheFields_ThenTheGatewayStoresIt_AndTheSettingsAreSaved()
		{
			using (Form1 form = StartLoggedIn())
			{
				// Nothing has been saved in this directory yet, so the database fields are filled;
				// a good modify click ends with the save confirmation.
				FillDatabase(form, "通道一");
				Set(form, "toldpass", "wrong");
				Assert.Equal(new[] { "原始密码输入不正确，请重新输入" }, Click(form, "btn_Modify"));
				Set(form, "toldpass", "secret");
				Assert.Equal(new[] { "密码不能为空，请重新输入，谢谢!" }, Click(form, "btn_Modify"));
				Set(form, "edt_Pass", "newpw");
				Set(form, "edt_Pass1", "other");
				Assert.Equal(new[] { "两次输入的密码不一致，请重新输入，谢谢!" }, Click(form, "btn_Modify"));
				Set(form, "edt_Pass1", "newpw");
				string[] messages = Click(form, "btn_Modify").ToArray();
				Assert.Equal("密码修改成功，请您记作这个新密码", messages.First());
				Assert.Equal("配置保存成功，短信服务已重新启动！", messages.Last());
			}
			Assert.StartsWith("1001:admin newpw ", File.ReadAllText("jl_accounts.txt"));
			// Start without NewWorkDir reuses this directory, so the saved settings bring the new
			// password back and a login with it succeeds.
			using (Form1 form = Start())
			{
				Assert.Equal("newpw", Get<TextBox>(form, "tPassword").Text);
				Assert.Equal(new[] { "HTTP方式登录. " }, Click(form, "btn_Login"));
			}
		}

		[Fact]
		public void Logout_EndsTheLogin()
		{
			using (Form1 form = StartLoggedIn())
			{
				Assert.Equal(new[] { "您已经退出了短信服务，欢迎使用示例短信软件,谢谢!" }, Click(form, "btn_Exit"));
				Set(form, "edt_Tel", "13800000000");
				Assert.Equal(new[] { "短信服务器没有登录正常，不能进行这个操作" }, Click(form, "btn_Send"));
			}
		}
	}
}
