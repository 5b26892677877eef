/*
 * Drives the second channel: each test saves the database settings, writes a serial file with a
 * balance of 12.5 and a card file, then sets a serial and password. The checks cover the balance
 * shown, a recharge, a password change and the logout, and read back ym_serials.txt, whose last
 * field turns from 0 to 1 on login.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static KmSendConfig.Tests.Ui;

namespace KmSendConfig.Tests
{
	/// <summary>通道二, through YM and the EUCPComm.dll stand-in, whose serials and cards are written first.</summary>
	public class ChannelTwoTests
	{
		/// <summary>
		/// StartSaved runs a save first, so the database and its tables exist; the serial and card
		/// files are written only after it.
		/// </summary>
		static Form1 StartChannelTwo(string serial, string password)
		{
			NewWorkDir();
			Form1 form = StartSaved("通道二");
			File.WriteAllText("ym_serials.txt", "6SDK-0001 secret 12.5 0\n");
			File.WriteAllText("ym_cards.txt", "9001 cardpw 20 0\n");
			Set(form, "TjlId", serial);
			Set(form, "tPassword", password);
			return form;
		}

		static Form1 StartLoggedIn()
		{
			Form1 form = StartChannelTwo("6SDK-0001", "secret");
			Assert.Equal(new[] { "成功" }, Click(form, "btn_Login"));
			return form;
		}

		static string AccountInfo(Form1 form)
		{
			Click(form, "btn_AccountInfo");
			return Get<TextBox>(form, "edt_AccountInfo").Text;
		}

		[Fact]
		public void Login_FirstOffersToClearQueuedMessages_ThenRegisters()
		{
			using (Form1 form = StartChannelTwo("6SDK-0001", "secret"))
			{
				Set(form, "edt_Tel", "13800000000");
				Click(form, "btn_Send");
				// The queued row from the send makes login first ask to clear it; the Yes answer
				// empties Msg_To_Temp before the login succeeds.
				Assert.Equal(new[] { "现有1条短信待发送，是否现在清除待发送的短信？", "成功" }, Click(form, "btn_Login", DialogResult.Yes));
			}
			Assert.Equal(0L, Sql("select count(1) from Msg_To_Temp"));
			Assert.Equal("6SDK-0001 secret 12.5 1", File.ReadAllText("ym_serials.txt").Trim());
		}

		[Theory]
		[InlineData("6SDK-9999", "secret", "序列号码为空或无效")]
		[InlineData("6SDK-0001", "wrong", "失败")]
		public void Login_IsRefused(string serial, string password, string message)
		{
			using (Form1 form = StartChannelTwo(serial, password))
				Assert.Equal(new[] { message }, Click(form, "btn_Login"));
		}

		[Fact]
		public void AccountInfo_ShowsTheBalanceTimesTen_OnceLoggedIn()
		{
			using (Form1 form = StartChannelTwo("6SDK-0001", "secret"))
			{
				// Before login the balance reads 0; after it, 12.5 from the serial file shows as
				// 125, ten times the stored value.
				Assert.Equal("帐户余额：0条短信\r\n", AccountInfo(form));
				Click(form, "btn_Login");
				Assert.Equal("帐户余额：125条短信\r\n", AccountInfo(form));
			}
		}

		[Fact]
		public void Recharge_AddsTheCardOnlyOnce()
		{
			using (Form1 form = StartLoggedIn())
			{
				Set(form, "cardID", "9001");
				Set(form, "cardPsw", "cardpw");
				Assert.Equal(new[] { "充值成功！" }, Click(form, "btn_ChargeUp"));
				// The card adds 20 to 12.5, giving 32.5, shown as 325; a second click shows no
				// message and leaves it there.
				Assert.Equal("帐户余额：325条短信\r\n", AccountInfo(form));
				Assert.Empty(Click(form, "btn_ChargeUp"));
				Assert.Equal("帐户余额：325条短信\r\n", AccountInfo(form));
			}
		}

		[Fact]
		public void ChangePassword_TheGatewayStoresIt_AndTheSettingsAreSaved()
		{
			using (Form1 form = StartLoggedIn())
			{
				Set(form, "toldpass", "secret");
				Set(form, "edt_Pass", "newpw");
				Set(form, "edt_Pass1", "newpw");
				string[] messages = Click(form, "btn_Modify").ToArray();
				Assert.Equal("密码修改成功，请您记作这个新密码", messages.First());
				Assert.Equal("配置保存成功，短信服务已重新启动！", messages.Last());
			}
			Assert.Equal("6SDK-0001 newpw 12.5 1", File.ReadAllText("ym_serials.txt").Trim());
			using (Form1 form = Start())
				Assert.Equal("newpw", Get<TextBox>(form, "tPassword").Text);
		}

		[Fact]
		public void ChangePassword_RefusedByTheGateway_ChangesNothing()
		{
			// The form holds stale while the serial file holds secret, and no login happens; the
			// modify click shows no message, and neither the field nor the file changes.
			using (Form1 form = StartChannelTwo("6SDK-0001", "stale"))
			{
				Set(form, "toldpass", "stale");
				Set(form, "edt_Pass", "newpw");
				Set(form, "edt_Pass1", "newpw");
				Assert.Empty(Click(form, "btn_Modify"));
				Assert.Equal("stale", Get<TextBox>(form, "tPassword").Text);
			}
			Assert.Equal("6SDK-0001 secret 12.5 0", File.ReadAllText("ym_serials.txt").Trim());
		}

		[Fact]
		public void Logout_Unregisters()
		{
			using (Form1 form = StartLoggedIn())
			{
				Assert.Equal(new[] { "您已经退出了短信服务，你将不能发送短信，欢迎使用示例短信软件,谢谢!" }, Click(form, "btn_Exit"));
				// After logout the balance reads 0 again, as before a login.
				Assert.Equal("帐户余额：0条短信\r\n", AccountInfo(form));
				Assert.Equal(1, new YM().YM_UnRegister("6SDK-0001"));
			}
		}
	}
}
