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
	}
}
