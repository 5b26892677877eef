/*
 * Checks the start in the tray and the channel switch.
 */
using System.Windows.Forms;
using Xunit;
using static KmSendConfig.Tests.Ui;

namespace KmSendConfig.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsInTheTray_AndTheTrayIconOpensTheWindow()
		{
			NewWorkDir();
			using (Form1 form = new Form1())
			{
				Assert.NotNull(form.Icon);
				Assert.NotNull(Get<NotifyIcon>(form, "notifyIcon1").Icon);
				// Shown without the tray click, the form hides itself; Start clicks the tray icon,
				// which shows it in normal state.
				form.Show();
				Application.DoEvents();
				Assert.False(form.Visible);
			}
			using (Form1 form = Start())
			{
				Assert.True(form.Visible);
				Assert.Equal(FormWindowState.Normal, form.WindowState);
			}
		}
	

		[Fact]
		public void ChoosingTheChannel_EnablesItsFields_AndResizesTheWindow()
		{
			NewWorkDir();
			using (Form1 form = Start())
			{
				// Channel one enables the user name, disables recharge and sets height 448;
				// channel two swaps these, enables the card field and sets 520.
				Set(form, "cbConnect", "通道一");
				Assert.True(Get<TextBox>(form, "tUsername").Enabled);
				Assert.False(Get<Button>(form, "btn_ChargeUp").Enabled);
				Assert.Equal(448, form.Height);
				Set(form, "cbConnect", "通道二");
				Assert.False(Get<TextBox>(form, "tUsername").Enabled);
				Assert.True(Get<TextBox>(form, "cardID").Enabled);
				Assert.True(Get<Button>(form, "btn_ChargeUp").Enabled);
				Assert.Equal(520, form.Height);
			}
		}
	}
}
