/*
 * Runs a single-instance Windows Forms tool that edits the appSettings of an XML config file for
 * the KMSmgSend Windows service, works with that service's message queue table, and drives two
 * login channels chosen in cbConnect ("通道一" or "通道二"). The constructor builds the controls, then
 * ReadConfig fills them from the file named in TPath, decrypting the account fields with Kmdes and
 * sKey. Saving in but_Config_Click writes those fields back encrypted, runs embedded SQL scripts
 * when Msg_From cannot be queried on a reachable database, and restarts the service. Channel one
 * keeps a login handle in pHandle, and most actions refuse to run while it is zero or negative;
 * channel two passes TjlId on each call. Form1_Load doubles as a refresh step: CheckMsgCount and
 * btn_Send_Click call it to rebuild connectionString from the current database fields before
 * opening conData.
 */
namespace KmSendConfig
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Configuration;
	using System.Windows.Forms;
	using System.Threading;
	using System.Xml;
	using System.IO;
	using System.Security;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.ServiceProcess;
	using System.Text;

	using System.Text.RegularExpressions;

	/// <summary>
	/// All state lives in fields, and the text of cbConnect decides whether a button calls JL or
	/// YM, so the strings "通道一" and "通道二" compared below must match the combo items exactly.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox edt_SMContent;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox edt_Tel;
		private System.Windows.Forms.Button btn_Send;
		private System.Windows.Forms.Button btn_Login;
		private System.Windows.Forms.Button btn_Exit;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button btn_AccountInfo;
		private System.Windows.Forms.TextBox edt_AccountInfo;
		private System.Windows.Forms.TextBox edt_Pass;
		private System.Windows.Forms.Button btn_Modify;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox tPassword;
		private System.Windows.Forms.TextBox tUsername;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.TextBox edt_Pass1;
		private System.Windows.Forms.TextBox IntervalMinutes;
		private System.Windows.Forms.TextBox TjlId;
		private System.Windows.Forms.TextBox DatabaseServer;
		private System.Windows.Forms.TextBox DatabaseName;
		private System.Windows.Forms.TextBox DatabaseUser;
		private System.Windows.Forms.TextBox DatabasePsss;
		private System.Windows.Forms.TextBox TPath;
		private System.Windows.Forms.Button but_Config;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox toldpass;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label22;
		/// <summary>
		/// Filled by the channel-one login through a ref argument; the code treats zero or negative
		/// as not logged in, and resets it to IntPtr.Zero before each login and after logout.
		/// </summary>
		private IntPtr pHandle;
		private System.Windows.Forms.ComboBox cbConnect;
		private System.Windows.Forms.Label label23;
		/// <summary>
		/// Channel-two identifier, copied from TjlId at login and at logout, then cleared to empty
		/// after logout.
		/// </summary>
		private string strSN;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.ComboBox cbDBtype;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Button btn_ChargeUp;
		private System.Windows.Forms.TextBox cardID;
		private System.Windows.Forms.TextBox cardPsw;
		private string strEntname;
		private string strLinkMan;
		private string strPhone;
		private string strFax;
		/// <summary>
		/// Rebuilt by Form1_Load; CheckMsgCount and btn_Send_Click each replace conData with a new
		/// connection built from it and close that connection themselves.
		/// </summary>
		public string connectionString;
		public OleDbConnection conData;
		/// <summary>
		/// Number of embedded scripts CreateTable runs per database type: with 2 it reads Sql1.dat
		/// and Sql2.dat, or Ora1.dat and Ora2.dat.
		/// </summary>
		private const int MaxFileName = 2;
		// The save encrypts and the constructor decrypts the settings with this key.
		private const string sKey = "<CONFIG_ENCRYPTION_KEY>";


		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Form1()
		{
			InitializeComponent();
			// ReadConfig must follow InitializeComponent, because it writes into the controls that
			// method creates and takes the config path from TPath's designer default.
			ReadConfig();
		}

		protected override void Dispose( bool disposing )
		{
			// The container holding the tray icon is released only on an explicit dispose, not on
			// the finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.btn_Login = new System.Windows.Forms.Button();
			this.btn_Exit = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.edt_Tel = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btn_Send = new System.Windows.Forms.Button();
			this.edt_SMContent = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.edt_AccountInfo = new System.Windows.Forms.TextBox();
			this.btn_AccountInfo = new System.Windows.Forms.Button();
			this.btn_Modify = new System.Windows.Forms.Button();
			this.edt_Pass = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.TPath = new System.Windows.Forms.TextBox();
			this.IntervalMinutes = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.TjlId = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tUsername = new System.Windows.Forms.TextBox();
			this.tPassword = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbConnect = new System.Windows.Forms.ComboBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label23 = new System.Windows.Forms.Label();
			this.DatabasePsss = new System.Windows.Forms.TextBox();
			this.DatabaseUser = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.DatabaseName = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.DatabaseServer = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label24 = new System.Windows.Forms.Label();
			this.cbDBtype = new System.Windows.Forms.ComboBox();
			this.edt_Pass1 = new System.Windows.Forms.TextBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.toldpass = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.but_Config = new System.Windows.Forms.Button();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.cardPsw = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.cardID = new System.Windows.Forms.TextBox();
			this.label25 = new System.Windows.Forms.Label();
			this.btn_ChargeUp = new System.Windows.Forms.Button();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.SuspendLayout();
			// 
			// btn_Login
			// 
			this.btn_Login.Location = new System.Drawing.Point(40, 240);
			this.btn_Login.Name = "btn_Login";
			this.btn_Login.Size = new System.Drawing.Size(152, 23);
			this.btn_Login.TabIndex = 20;
			this.btn_Login.Text = "登入（注册）短信服务器";
			this.btn_Login.Click += new System.EventHandler(this.btn_Login_Click);
			// 
			// btn_Exit
			// 
			this.btn_Exit.Location = new System.Drawing.Point(480, 240);
			this.btn_Exit.Name = "btn_Exit";
			this.btn_Exit.Size = new System.Drawing.Size(154, 23);
			this.btn_Exit.TabIndex = 6;
			this.btn_Exit.Text = "退出(注销)短信服务器";
			this.btn_Exit.Click += new System.EventHandler(this.btn_Exit_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.edt_Tel);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.btn_Send);
			this.groupBox2.Controls.Add(this.edt_SMContent);
			this.groupBox2.Location = new System.Drawing.Point(8, 280);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(392, 136);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "测试发送短信";
			// 
			// edt_Tel
			// 
			this.edt_Tel.Location = new System.Drawing.Point(8, 88);
			this.edt_Tel.Name = "edt_Tel";
			this.edt_Tel.Size = new System.Drawing.Size(320, 21);
			this.edt_Tel.TabIndex = 7;
			this.edt_Tel.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(352, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "发送号码 (多个号码以\",\"分隔)";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(328, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "发送内容  (最大字符数量70个中文字符或140个英文字符)";
			// 
			// btn_Send
			// 
			this.btn_Send.Location = new System.Drawing.Point(336, 88);
			this.btn_Send.Name = "btn_Send";
			this.btn_Send.Size = new System.Drawing.Size(48, 23);
			this.btn_Send.TabIndex = 14;
			this.btn_Send.Text = "发送";
			this.btn_Send.Click += new System.EventHandler(this.btn_Send_Click);
			// 
			// edt_SMContent
			// 
			this.edt_SMContent.Location = new System.Drawing.Point(8, 40);
			this.edt_SMContent.MaxLength = 70;
			this.edt_SMContent.Name = "edt_SMContent";
			this.edt_SMContent.Size = new System.Drawing.Size(376, 21);
			this.edt_SMContent.TabIndex = 3;
			this.edt_SMContent.Text = "";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.edt_AccountInfo);
			this.groupBox3.Controls.Add(this.btn_AccountInfo);
			this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBox3.Location = new System.Drawing.Point(442, 280);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(216, 136);
			this.groupBox3.TabIndex = 5;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "查询帐户信息";
			this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
			// 
			// edt_AccountInfo
			// 
			this.edt_AccountInfo.Location = new System.Drawing.Point(8, 24);
			this.edt_AccountInfo.Multiline = true;
			this.edt_AccountInfo.Name = "edt_AccountInfo";
			this.edt_AccountInfo.Size = new System.Drawing.Size(200, 72);
			this.edt_AccountInfo.TabIndex = 1;
			this.edt_AccountInfo.Text = "";
			// 
			// btn_AccountInfo
			// 
			this.btn_AccountInfo.Location = new System.Drawing.Point(56, 104);
			this.btn_AccountInfo.Name = "btn_AccountInfo";
			this.btn_AccountInfo.Size = new System.Drawing.Size(115, 24);
			this.btn_AccountInfo.TabIndex = 0;
			this.btn_AccountInfo.Text = "查询帐户信息";
			this.btn_AccountInfo.Click += new System.EventHandler(this.btn_AccountInfo_Click);
			// 
			// btn_Modify
			// 
			this.btn_Modify.Location = new System.Drawing.Point(38, 152);
			this.btn_Modify.Name = "btn_Modify";
			this.btn_Modify.Size = new System.Drawing.Size(154, 24);
			this.btn_Modify.TabIndex = 36;
			this.btn_Modify.Text = "确认修改短信密码";
			this.btn_Modify.Click += new System.EventHandler(this.btn_Modify_Click);
			// 
			// edt_Pass
			// 
			this.edt_Pass.Location = new System.Drawing.Point(106, 64);
			this.edt_Pass.MaxLength = 8;
			this.edt_Pass.Name = "edt_Pass";
			this.edt_Pass.PasswordChar = '*';
			this.edt_Pass.Size = new System.Drawing.Size(96, 21);
			this.edt_Pass.TabIndex = 34;
			this.edt_Pass.Text = "";
			this.edt_Pass.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.edt_Pass.TextChanged += new System.EventHandler(this.edt_Pass_TextChanged);
			// 
			// label5
			// 
			this.label5.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label5.Location = new System.Drawing.Point(32, 72);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 23);
			this.label5.TabIndex = 9;
			this.label5.Text = "服务运行:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 584);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 10;
			this.label1.Text = "配置文件路径:";
			this.label1.Visible = false;
			this.label1.Click += new System.EventHandler(this.label1_Click_1);
			// 
			// TPath
			// 
			this.TPath.Location = new System.Drawing.Point(104, 584);
			this.TPath.Name = "TPath";
			this.TPath.Size = new System.Drawing.Size(520, 21);
			this.TPath.TabIndex = 11;
			this.TPath.Text = "TestSendSMS.exe.config";
			this.TPath.Visible = false;
			this.TPath.TextChanged += new System.EventHandler(this.TPath_TextChanged);
			// 
			// IntervalMinutes
			// 
			this.IntervalMinutes.Location = new System.Drawing.Point(106, 72);
			this.IntervalMinutes.Name = "IntervalMinutes";
			this.IntervalMinutes.Size = new System.Drawing.Size(24, 21);
			this.IntervalMinutes.TabIndex = 12;
			this.IntervalMinutes.Text = "";
			this.IntervalMinutes.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label6
			// 
			this.label6.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label6.Location = new System.Drawing.Point(134, 69);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(58, 23);
			this.label6.TabIndex = 13;
			this.label6.Text = "分钟/次";
			this.label6.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label7
			// 
			this.label7.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label7.Location = new System.Drawing.Point(24, 104);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(72, 23);
			this.label7.TabIndex = 14;
			this.label7.Text = "短 信 号:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label8
			// 
			this.label8.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label8.Location = new System.Drawing.Point(24, 168);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(72, 23);
			this.label8.TabIndex = 15;
			this.label8.Text = "登录密码:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// TjlId
			// 
			this.TjlId.Location = new System.Drawing.Point(104, 104);
			this.TjlId.Name = "TjlId";
			this.TjlId.Size = new System.Drawing.Size(88, 21);
			this.TjlId.TabIndex = 16;
			this.TjlId.Text = "";
			this.TjlId.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label9
			// 
			this.label9.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label9.Location = new System.Drawing.Point(24, 136);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(72, 23);
			this.label9.TabIndex = 17;
			this.label9.Text = "用 户 名:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// tUsername
			// 
			this.tUsername.Location = new System.Drawing.Point(104, 136);
			this.tUsername.Name = "tUsername";
			this.tUsername.Size = new System.Drawing.Size(88, 21);
			this.tUsername.TabIndex = 18;
			this.tUsername.Text = "";
			this.tUsername.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// tPassword
			// 
			this.tPassword.Location = new System.Drawing.Point(104, 168);
			this.tPassword.Name = "tPassword";
			this.tPassword.PasswordChar = '*';
			this.tPassword.Size = new System.Drawing.Size(88, 21);
			this.tPassword.TabIndex = 19;
			this.tPassword.Text = "";
			this.tPassword.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbConnect);
			this.groupBox1.Controls.Add(this.groupBox4);
			this.groupBox1.Controls.Add(this.label23);
			this.groupBox1.Location = new System.Drawing.Point(8, 48);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(213, 184);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "短信服务登录信息";
			// 
			// cbConnect
			// 
			this.cbConnect.Items.AddRange(new object[] {
            "通道一",
            "通道二"});
			this.cbConnect.Location = new System.Drawing.Point(96, 152);
			this.cbConnect.Name = "cbConnect";
			this.cbConnect.Size = new System.Drawing.Size(88, 20);
			this.cbConnect.TabIndex = 22;
			this.cbConnect.SelectedIndexChanged += new System.EventHandler(this.cbConnect_SelectedIndexChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Location = new System.Drawing.Point(464, 56);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(296, 168);
			this.groupBox4.TabIndex = 21;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "\\";
			// 
			// label23
			// 
			this.label23.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label23.Location = new System.Drawing.Point(16, 152);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(72, 24);
			this.label23.TabIndex = 37;
			this.label23.Text = "选择通道:";
			this.label23.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// DatabasePsss
			// 
			this.DatabasePsss.Location = new System.Drawing.Point(326, 168);
			this.DatabasePsss.Name = "DatabasePsss";
			this.DatabasePsss.PasswordChar = '*';
			this.DatabasePsss.Size = new System.Drawing.Size(89, 21);
			this.DatabasePsss.TabIndex = 25;
			this.DatabasePsss.Text = "";
			this.DatabasePsss.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// DatabaseUser
			// 
			this.DatabaseUser.Location = new System.Drawing.Point(326, 136);
			this.DatabaseUser.Name = "DatabaseUser";
			this.DatabaseUser.Size = new System.Drawing.Size(89, 21);
			this.DatabaseUser.TabIndex = 24;
			this.DatabaseUser.Text = "";
			this.DatabaseUser.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label2
			// 
			this.label2.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label2.Location = new System.Drawing.Point(240, 136);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 23);
			this.label2.TabIndex = 26;
			this.label2.Text = "登录账户:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// DatabaseName
			// 
			this.DatabaseName.Location = new System.Drawing.Point(326, 104);
			this.DatabaseName.Name = "DatabaseName";
			this.DatabaseName.Size = new System.Drawing.Size(89, 21);
			this.DatabaseName.TabIndex = 23;
			this.DatabaseName.Text = "";
			this.DatabaseName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label10
			// 
			this.label10.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label10.Location = new System.Drawing.Point(240, 168);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(77, 23);
			this.label10.TabIndex = 24;
			this.label10.Text = "登录密码:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label11
			// 
			this.label11.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label11.Location = new System.Drawing.Point(240, 104);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(77, 23);
			this.label11.TabIndex = 23;
			this.label11.Text = "数据库名:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// DatabaseServer
			// 
			this.DatabaseServer.Location = new System.Drawing.Point(326, 72);
			this.DatabaseServer.Name = "DatabaseServer";
			this.DatabaseServer.Size = new System.Drawing.Size(89, 21);
			this.DatabaseServer.TabIndex = 22;
			this.DatabaseServer.Text = "";
			this.DatabaseServer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label12
			// 
			this.label12.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label12.Location = new System.Drawing.Point(240, 69);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(77, 23);
			this.label12.TabIndex = 21;
			this.label12.Text = "服务器名:";
			this.label12.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label24);
			this.groupBox5.Controls.Add(this.cbDBtype);
			this.groupBox5.Location = new System.Drawing.Point(230, 48);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(202, 184);
			this.groupBox5.TabIndex = 29;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "数据库登入信息";
			this.groupBox5.Enter += new System.EventHandler(this.groupBox5_Enter);
			// 
			// label24
			// 
			this.label24.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label24.Location = new System.Drawing.Point(16, 152);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(72, 24);
			this.label24.TabIndex = 38;
			this.label24.Text = "数据库类型:";
			this.label24.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// cbDBtype
			// 
			this.cbDBtype.Items.AddRange(new object[] {
            "SQL_SERVER",
            "ORACLE"});
			this.cbDBtype.Location = new System.Drawing.Point(96, 152);
			this.cbDBtype.Name = "cbDBtype";
			this.cbDBtype.Size = new System.Drawing.Size(88, 20);
			this.cbDBtype.TabIndex = 38;
			this.cbDBtype.SelectedIndexChanged += new System.EventHandler(this.cbDBtype_SelectedIndexChanged);
			// 
			// edt_Pass1
			// 
			this.edt_Pass1.Location = new System.Drawing.Point(106, 96);
			this.edt_Pass1.MaxLength = 8;
			this.edt_Pass1.Name = "edt_Pass1";
			this.edt_Pass1.PasswordChar = '*';
			this.edt_Pass1.Size = new System.Drawing.Size(96, 21);
			this.edt_Pass1.TabIndex = 35;
			this.edt_Pass1.Text = "";
			this.edt_Pass1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.label15);
			this.groupBox6.Controls.Add(this.label14);
			this.groupBox6.Controls.Add(this.btn_Modify);
			this.groupBox6.Controls.Add(this.edt_Pass1);
			this.groupBox6.Controls.Add(this.edt_Pass);
			this.groupBox6.Controls.Add(this.toldpass);
			this.groupBox6.Controls.Add(this.label13);
			this.groupBox6.Location = new System.Drawing.Point(442, 48);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(216, 184);
			this.groupBox6.TabIndex = 31;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "修改登录短信服务密码";
			this.groupBox6.Enter += new System.EventHandler(this.groupBox6_Enter);
			// 
			// label15
			// 
			this.label15.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label15.Location = new System.Drawing.Point(10, 96);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(87, 22);
			this.label15.TabIndex = 35;
			this.label15.Text = "确认新密码:";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label14
			// 
			this.label14.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label14.Location = new System.Drawing.Point(29, 64);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(72, 23);
			this.label14.TabIndex = 34;
			this.label14.Text = "新密码:";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// toldpass
			// 
			this.toldpass.Location = new System.Drawing.Point(106, 32);
			this.toldpass.MaxLength = 8;
			this.toldpass.Name = "toldpass";
			this.toldpass.PasswordChar = '*';
			this.toldpass.Size = new System.Drawing.Size(96, 21);
			this.toldpass.TabIndex = 33;
			this.toldpass.Text = "";
			this.toldpass.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label13
			// 
			this.label13.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label13.Location = new System.Drawing.Point(29, 32);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(72, 23);
			this.label13.TabIndex = 33;
			this.label13.Text = "原密码:";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label16
			// 
			this.label16.Font = new System.Drawing.Font("宋体", 11F);
			this.label16.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label16.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.label16.Location = new System.Drawing.Point(16, 16);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(600, 24);
			this.label16.TabIndex = 36;
			this.label16.Text = "注意:所有的操作必须在用户登录短信服务器成功后才能生效";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// but_Config
			// 
			this.but_Config.Location = new System.Drawing.Point(278, 240);
			this.but_Config.Name = "but_Config";
			this.but_Config.Size = new System.Drawing.Size(99, 23);
			this.but_Config.TabIndex = 32;
			this.but_Config.Text = "保存修改";
			this.but_Config.Click += new System.EventHandler(this.but_Config_Click);
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "示例短信管理";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDown);
			this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
			// 
			// label17
			// 
			this.label17.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label17.Location = new System.Drawing.Point(24, 80);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(80, 23);
			this.label17.TabIndex = 9;
			this.label17.Text = "服务运行间隔";
			this.label17.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label18
			// 
			this.label18.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label18.Location = new System.Drawing.Point(240, 144);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(64, 23);
			this.label18.TabIndex = 26;
			this.label18.Text = "登录账户:";
			this.label18.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label19
			// 
			this.label19.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label19.Location = new System.Drawing.Point(24, 112);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(72, 23);
			this.label19.TabIndex = 14;
			this.label19.Text = "机 构 号:";
			this.label19.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label20
			// 
			this.label20.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label20.Location = new System.Drawing.Point(240, 112);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(64, 23);
			this.label20.TabIndex = 23;
			this.label20.Text = "数据库名:";
			this.label20.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label21
			// 
			this.label21.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label21.Location = new System.Drawing.Point(24, 144);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(72, 23);
			this.label21.TabIndex = 17;
			this.label21.Text = "登录账户:";
			this.label21.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// label22
			// 
			this.label22.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label22.Location = new System.Drawing.Point(240, 80);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(64, 23);
			this.label22.TabIndex = 21;
			this.label22.Text = "服务器名:";
			this.label22.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.cardPsw);
			this.groupBox7.Controls.Add(this.label26);
			this.groupBox7.Controls.Add(this.cardID);
			this.groupBox7.Controls.Add(this.label25);
			this.groupBox7.Controls.Add(this.btn_ChargeUp);
			this.groupBox7.Location = new System.Drawing.Point(8, 424);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(648, 64);
			this.groupBox7.TabIndex = 37;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "充值";
			// 
			// cardPsw
			// 
			this.cardPsw.Location = new System.Drawing.Point(336, 24);
			this.cardPsw.Name = "cardPsw";
			this.cardPsw.Size = new System.Drawing.Size(176, 21);
			this.cardPsw.TabIndex = 40;
			this.cardPsw.Text = "";
			// 
			// label26
			// 
			this.label26.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label26.Location = new System.Drawing.Point(288, 32);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(40, 16);
			this.label26.TabIndex = 39;
			this.label26.Text = "密码:";
			this.label26.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// cardID
			// 
			this.cardID.Location = new System.Drawing.Point(96, 24);
			this.cardID.Name = "cardID";
			this.cardID.Size = new System.Drawing.Size(192, 21);
			this.cardID.TabIndex = 0;
			this.cardID.Text = "";
			// 
			// label25
			// 
			this.label25.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label25.Location = new System.Drawing.Point(24, 32);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(64, 16);
			this.label25.TabIndex = 38;
			this.label25.Text = "充 值 号:";
			this.label25.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// btn_ChargeUp
			// 
			this.btn_ChargeUp.Location = new System.Drawing.Point(544, 24);
			this.btn_ChargeUp.Name = "btn_ChargeUp";
			this.btn_ChargeUp.Size = new System.Drawing.Size(72, 23);
			this.btn_ChargeUp.TabIndex = 15;
			this.btn_ChargeUp.Text = "充 值";
			this.btn_ChargeUp.Click += new System.EventHandler(this.btn_ChargeUp_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(672, 493);
			this.Controls.Add(this.groupBox7);
			this.Controls.Add(this.but_Config);
			this.Controls.Add(this.DatabasePsss);
			this.Controls.Add(this.DatabaseUser);
			this.Controls.Add(this.DatabaseName);
			this.Controls.Add(this.DatabaseServer);
			this.Controls.Add(this.tPassword);
			this.Controls.Add(this.tUsername);
			this.Controls.Add(this.TjlId);
			this.Controls.Add(this.IntervalMinutes);
			this.Controls.Add(this.TPath);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btn_Login);
			this.Controls.Add(this.btn_Exit);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox6);
			this.Controls.Add(this.label16);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.label19);
			this.Controls.Add(this.label21);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.label18);
			this.Controls.Add(this.label20);
			this.Controls.Add(this.label22);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "示例短信服务管理";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			bool blnAskNewInstance;
			Mutex m=new Mutex(false,"KmSendConfig",out blnAskNewInstance);  //建立一个命名Mutex，用于阻止多实例
			// createdNew is true only for the first process to create the named mutex, so a second
			// launch skips Application.Run and only shows the warning.
			if (blnAskNewInstance)
			{
				Application.Run(new Form1());
				// Referencing the mutex after Run keeps it from being collected while the form is
				// open, which would release the name and let another instance start.
				GC.KeepAlive(m);
				return;
			}
			MessageBox.Show("示例短信服务管理程序同时只能运行一个程序，请您检查是否最小化程序,谢谢");            
		}   

		private void btn_Exit_Click(object sender, System.EventArgs e)
		{
			if (cbConnect.Text == "通道一")
			{
				// After logout the handle goes back to zero, so later channel-one actions see the
				// user as logged out.
				if (pHandle.ToInt32() <= 0)
				{
					MessageBox.Show("短信服务器没有登录正常，不能进行这个操作");
					return;
				}
				JL jl = new JL();
				jl.Logout(pHandle);
				MessageBox.Show("您已经退出了短信服务，欢迎使用示例短信软件,谢谢!");
				pHandle = IntPtr.Zero;
			}
			else if (cbConnect.Text == "通道二")
			{
				// Channel two has no login check here and unregisters whatever TjlId currently
				// holds.
				strSN = TjlId.Text.ToString();
				YM ym = new YM();
				ym.YM_UnRegister(strSN);
				MessageBox.Show("您已经退出了短信服务，你将不能发送短信，欢迎使用示例短信软件,谢谢!");
				strSN = "";
			}
		}
		private void btn_Login_Click(object sender, System.EventArgs e)
		{
			if (cbConnect.Text == "通道一")
			{
				// Cleared first, so a value left from an earlier session is dropped before this
				// attempt fills it through the ref argument.
				pHandle = IntPtr.Zero;
				string strUserName;
				// Channel one logs in as "TjlId:username"; for example TjlId 1001 and user admin
				// give "1001:admin", the same joined form the save writes to strUserName.
				strUserName = TjlId.Text.ToString() + ":" + tUsername.Text.ToString();
				JL jl = new JL();
				// The host comes from this program's own appSettings through ConfigurationManager,
				// not from the file in TPath; the return code is passed to JL's Message and the
				// result is shown.
				int intRet = jl.HTTPLogin(ConfigurationManager.AppSettings["JLHost"], 80, strUserName, tPassword.Text.ToString(), "88888888", ref pHandle);
				MessageBox.Show(jl.Message(intRet));
			}
			else if (cbConnect.Text == "通道二")
			{
				//检查一下缓存的短信息，询问是否清除
				CheckMsgCount();
				// The queue check above only shows a message when the database cannot be reached,
				// and registration still goes on; strSN keeps the TjlId used here for the logout.
				strSN = TjlId.Text.ToString();
				YM ym = new YM();
				int rel = ym.YM_register(strSN, tPassword.Text.ToString(), strEntname, strLinkMan, strPhone, strFax);
				MessageBox.Show(ym.Message(rel));
			}
		}

		//检查一下缓存的短信息，询问是否清除
		private void CheckMsgCount()
		{
			//检查是否有短信未发
			try
			{
				// Called for its side effect of rebuilding connectionString from the current
				// database fields; it also reapplies the channel layout.
				Form1_Load(this, EventArgs.Empty);
				// conData is replaced here and kept open for the delete below, then closed.
				conData = new OleDbConnection(connectionString);
				conData.Open();
			}
			catch
			{
				MessageBox.Show("示例数据库连接失败,请确认参数是否正确");
				return;
			}

			// count(1) always returns one row, even on an empty table, so ExecuteScalar yields 0
			// there rather than nothing.
			string strCmd = "select isnull(count(1),0) from Msg_To_Temp";

			OleDbCommand cmd = new OleDbCommand(strCmd, conData);
			int countOfMsg = 0;
			try
			{
				countOfMsg = Convert.ToInt32(cmd.ExecuteScalar());
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message);
				conData.Close();
				return;
			}
			if (countOfMsg > 0)
			{
				// Only a Yes answer deletes every row of Msg_To_Temp; No, or a zero count, leaves
				// the queue as it is. Each path after the Open closes conData before leaving.
				if (MessageBox.Show("现有" + countOfMsg.ToString() + "条短信待发送，是否现在清除待发送的短信？", "温馨提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					strCmd = "delete from Msg_To_Temp";
					cmd = new OleDbCommand(strCmd, conData);
					try
					{
						cmd.ExecuteNonQuery();
					}
					catch (Exception err)
					{
						MessageBox.Show(err.Message);
						conData.Close();
						return;
					}
				}
			}
			conData.Close();
		}
		private void btn_Send_Click(object sender, System.EventArgs e)
		{
			//验证输入的发送手机号码格式
			string Pattern = @"^((13[0-9]|15[0-9]|18[0-9]|0[1-9]([0-9]){1,2})\d{8})(,((13[0-9]|15[0-9]|18[0-9]|0[1-9]([0-9]){1,2})\d{8}))*,?$";
			// Each number is 13, 15 or 18 plus one digit, or 0, then 1 to 9, then one or two
			// digits, followed by eight digits; numbers are comma-separated and a trailing comma
			// is allowed. "13912345678,13812345678," matches, while a ten-digit "1391234567" does
			// not.
			Regex r=new Regex(Pattern);
			if (!r.IsMatch(edt_Tel.Text.ToString().Trim()))
			{
				MessageBox.Show("发送号码的输入格式有误！");
				return;
			}
			// Only channel one is gated on login here; channel two queues the message without a
			// check.
			if (cbConnect.Text == "通道一" && pHandle.ToInt32() <= 0)
			{
				MessageBox.Show("短信服务器没有登录正常，不能进行这个操作");
				return;
			}

			try
			{
				Form1_Load(sender, e);
				conData = new OleDbConnection(connectionString);
				conData.Open();
			}
			catch
			{
				MessageBox.Show("示例数据库连接失败,请确认参数是否正确");
				return;
			}
			// The command text is set below; the message is not sent from here, it is only
			// inserted as a row into Msg_To_Temp.
			OleDbCommand cmd = new OleDbCommand("", conData);

			string strTel = "";
			string strContent = "";
			string strUser = "管理员";
			//手机号码
			strTel = edt_Tel.Text.ToString().Trim();
			//短信内容
			strContent = edt_SMContent.Text.ToString().Trim();

			//发短信
			cmd.CommandText = "insert into Msg_To_Temp(Msg_To,Msg_Title,Msg_time,Msg_User_no) "
				+ "values(?,?,?,?)";
			// OleDb binds ? placeholders by position, so these four calls must stay in the column
			// order of the insert; the @ names are not matched.
			cmd.Parameters.AddWithValue("@Msg_To", strTel);
			cmd.Parameters.AddWithValue("@Msg_Title", strContent);
			// The time is stored as the current culture's text form of DateTime.Now, not as a date
			// parameter.
			cmd.Parameters.AddWithValue("@Msg_time", DateTime.Now.ToString());
			cmd.Parameters.AddWithValue("@Msg_User_no", strUser);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (Exception er)
			{
				MessageBox.Show(er.Message);
				return;
			}
			finally
			{
				conData.Close();
			}
			// Reached only when the insert did not throw, so this message means a queued row, not
			// a delivered one.
			MessageBox.Show("短信已成功提交到发送队列,请稍等...");
		}

		private void btn_Resive_Click(object sender, System.EventArgs e)
		{
		}

		private void btn_AccountInfo_Click(object sender, System.EventArgs e)
		{
			
			if (cbConnect.Text == "通道一")
			{
				//检查pHandle的值是否正确，如果不正确不能进行这个操作
				if (pHandle.ToInt32() <= 0)
				{
					MessageBox.Show("查询账户前必须先登录短信服务器，请登录短信服务器后再查询");
					return;
				}
			
				float balance, price;
				int type;
				string strInfo;
				StringBuilder sbRegTime, sbDenyTime;
				// Each output starts at -1, so any value JL does not write keeps that starting
				// value.
				balance = -1;
				price = -1;
				type = -1;
				strInfo = "";
				sbRegTime = new StringBuilder(20);
				sbDenyTime = new StringBuilder(20);
				// This gives the buffers 20 characters of room before JL writes the dates into
				// them; the capacity is set first, for Mono copies the dates back only into a
				// builder that holds them in one piece.
				sbRegTime.Length = 20;
				sbDenyTime.Length = 20;

				JL jl = new JL();
				jl.GetAccountBalance(pHandle, ref balance);
				jl.GetAccountPrice(pHandle, ref price);
				jl.GetAccountType(pHandle, ref type);
				jl.GetAccountRegTime(pHandle, sbRegTime);
				jl.GetAccountDenyTime(pHandle, sbDenyTime);

				// The count is balance divided by price, rounded by the "0" format; for example
				// balance 12.5 and price 0.1 give 125 条. (char)13 and (char)10 make the line
				// breaks in the multiline box.
				strInfo = "帐户余额：" + (balance / price).ToString("0") + " 条" + (char)13 + (char)10;
				// Codes 1 to 4 get a named label; any other value, including the starting -1,
				// falls to the unknown type.
				switch (type)
				{
					case 1:
						strInfo = strInfo + "用户类型：正式用户" + (char)13 + (char)10;
						break;
					case 2:
						strInfo = strInfo + "用户类型：用户停用" + (char)13 + (char)10;
						break;
					case 3:
						strInfo = strInfo + "用户类型：测试用户" + (char)13 + (char)10;
						break;
					case 4:
						strInfo = strInfo + "用户类型：模拟测试用户" + (char)13 + (char)10;
						break;
					default:
						strInfo = strInfo + "用户类型：未知类型用户" + (char)13 + (char)10;
						break;
				}
				strInfo = strInfo + "注册时间：" + sbRegTime.ToString() + (char)13 + (char)10;
				strInfo = strInfo + "截止时间：" + sbDenyTime.ToString();
				edt_AccountInfo.Text = strInfo;
			}
			else if (cbConnect.Text == "通道二")
			{
				string strinfo;
				strinfo = "";
				YM ym = new YM();
				strinfo = ym.YM_GetBalance(TjlId.Text.ToString());
				// A null or empty reply is shown as zero messages without parsing.
				if (strinfo == null || strinfo == "")
				{
					edt_AccountInfo.Text = "帐户余额：0条短信" + (char)13 + (char)10;
					return;
				}
				double dbbalance = 0;
				try
				{
					strinfo = strinfo.Replace("K", "");
					dbbalance = Convert.ToDouble(strinfo) * 10;
				}
				catch
				{
				}
				edt_AccountInfo.Text = "帐户余额：" + dbbalance.ToString() + "条短信" + (char)13 + (char)10;
			}
		}
		private void btn_SendInfo_Click(object sender, System.EventArgs e)
		{
		}

		private void btn_Modify_Click(object sender, System.EventArgs e)
		{
			// The checks run in this order: channel-one login, old password, non-empty new
			// password, both new entries equal; the first failing check shows its message and
			// stops.
			if (cbConnect.Text == "通道一" && pHandle.ToInt32() <= 0)
			{
				MessageBox.Show("短信服务器没有登录正常，不能进行这个操作");
				return;
			}
			// The original password must match the login password before anything is sent.
			if (toldpass.Text.ToString() != tPassword.Text.ToString())
			{
				MessageBox.Show("原始密码输入不正确，请重新输入");
				return;
			}
			if (edt_Pass.Text.ToString().Length == 0)
			{
				MessageBox.Show("密码不能为空，请重新输入，谢谢!");
				return;
			}
			if (edt_Pass.Text.ToString() != edt_Pass1.Text.ToString())
			{
				MessageBox.Show("两次输入的密码不一致，请重新输入，谢谢!");
				return;
			}
			if (cbConnect.Text == "通道一")
			{
				JL jl = new JL();
				int rel = jl.ModifyPassword(pHandle, edt_Pass.Text.ToString());
				// Channel one treats any non-negative return as success, channel two only 1; on
				// other codes nothing is shown and tPassword keeps its old value.
				if (rel >= 0)
				{
					MessageBox.Show("密码修改成功，请您记作这个新密码");
					tPassword.Text = edt_Pass.Text.ToString();
					// The save handler writes the new password, encrypted, to the config and
					// restarts the service, and it also runs the queue check again.
					but_Config_Click(sender, e);
				}
			}
			else if (cbConnect.Text == "通道二")
			{
				YM ym = new YM();
				int rel = ym.YM_RegistryPwdUpd(TjlId.Text.ToString(), toldpass.Text.ToString(), edt_Pass.Text.ToString());
				if (rel == 1)
				{
					MessageBox.Show("密码修改成功，请您记作这个新密码");
					tPassword.Text = edt_Pass.Text.ToString();
					but_Config_Click(sender, e);
				}
			}
		}

		private void edt_Pass_TextChanged(object sender, System.EventArgs e)
		{

		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

		private void but_Config_Click(object sender, System.EventArgs e)
		{

			//检查一下缓存的短信息，询问是否清除
			CheckMsgCount();

			//检查pHandle的值是否正确，如果不正确不能进行这个操作
			if (cbConnect.Text == "通道一" && pHandle.ToInt32() <= 0)
			{
				MessageBox.Show("短信服务器没有登录正常，建议登录正常再进行保存");
				return;
			}
			// TPath holds a relative name by default, which FileInfo resolves against the current
			// directory.
			FileInfo configFile = new FileInfo(TPath.Text);
			if (!configFile.Exists)
			{
				MessageBox.Show("没有找到配置文件！ " + configFile.FullName);
				return;
			}
			XmlDocument doc = new XmlDocument();
			// With no resolver, Load fetches no external DTDs or entities that the file refers to.
			doc.XmlResolver = null;
			doc.Load(configFile.FullName);
			XmlElement root = doc.DocumentElement;
			XmlNodeList appSettingNode;
			appSettingNode = root.GetElementsByTagName("appSettings");

			// Only the first appSettings element is edited, and only its direct children are
			// walked; a file without appSettings makes Item(0) null, and the save throws before
			// writing.
			IEnumerator enumerator = appSettingNode.Item(0).GetEnumerator();

			XmlNode appnode;
			while (enumerator.MoveNext())
			{
				appnode = (XmlNode)enumerator.Current;
				if (appnode.Name == "add")
				{
					// Each add node is tested against every key in turn rather than with else-if;
					// an add node lacking a key or value attribute makes GetNamedItem return null,
					// and the loop throws.
					if (appnode.Attributes.GetNamedItem("key").Value == "DatabaseServer")
					{
						appnode.Attributes.GetNamedItem("value").Value = DatabaseServer.Text.ToString();
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "DatabaseUser")
					{
						// The database user and password, strUserName and strPassword go through
						// km_encrypt with sKey, the same four keys ReadConfig decrypts; the other
						// keys stay plain text.
						appnode.Attributes.GetNamedItem("value").Value = ((new Kmdes()).km_encrypt(DatabaseUser.Text.ToString(), sKey)).ToString();
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "DatabasePsss")
					{
						appnode.Attributes.GetNamedItem("value").Value = ((new Kmdes()).km_encrypt(DatabasePsss.Text.ToString(), sKey)).ToString();
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "DatabaseName")
					{
						appnode.Attributes.GetNamedItem("value").Value = DatabaseName.Text.ToString();
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "IntervalMinutes")
					{
						appnode.Attributes.GetNamedItem("value").Value = IntervalMinutes.Text.ToString();
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "strUserName")
					{
						//短信登录名
						if (cbConnect.Text == "通道一")
						{
							// The joined form on channel one and bare TjlId on channel two are
							// what ReadConfig's split expects; with neither channel selected, this
							// key keeps its old value.
							appnode.Attributes.GetNamedItem("value").Value = (new Kmdes()).km_encrypt(TjlId.Text.ToString() + ":" + tUsername.Text.ToString(), sKey).ToString();
						}
						else if (cbConnect.Text == "通道二")
						{
							appnode.Attributes.GetNamedItem("value").Value = (new Kmdes()).km_encrypt(TjlId.Text.ToString(), sKey).ToString();
						}
					}
					// An empty password box leaves the stored password untouched rather than
					// overwriting it with an encrypted empty string.
					if (appnode.Attributes.GetNamedItem("key").Value == "strPassword" && tPassword.Text.Length > 0)
					{
						//密码
						appnode.Attributes.GetNamedItem("value").Value = (new Kmdes()).km_encrypt(tPassword.Text.ToString(), sKey).ToString();
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "RouteWay")
					{
						appnode.Attributes.GetNamedItem("value").Value = cbConnect.Text;
					}
					if (appnode.Attributes.GetNamedItem("key").Value == "DatabaseType")
					{
						appnode.Attributes.GetNamedItem("value").Value = cbDBtype.Text;
					}
				}
			}//while end
			// The file is saved before the database step, so a failure in ModifyDataBase or in the
			// service restart does not undo the written settings.
			doc.Save(configFile.FullName);
			//初始化业务数据库
			ModifyDataBase(DatabaseServer.Text.ToString(), DatabaseName.Text.ToString(), DatabaseUser.Text.ToString(), DatabasePsss.Text.ToString());
			//重启服务
			string serviceName = "KMSmgSend"; //服务名称
			ServiceController myController = new ServiceController(serviceName);
			// Status is read once, so a service in a pending state is not stopped and goes
			// straight to Start.
			if (myController.Status.Equals(ServiceControllerStatus.Running))
			{ //如果服务正在运行，则停止服务，然后再启动
				myController.Stop();
				// Start is called once the service has stopped; a stopped service is only started.
				myController.WaitForStatus(ServiceControllerStatus.Stopped);
			}
			myController.Start();

			// Start does not wait for the Running state, so the service may still be starting when
			// this message appears.
			MessageBox.Show("配置保存成功，短信服务已重新启动！");
		}

		/// <summary>
		/// 读取配置文件中的设置到界面
		/// </summary>
		private void ReadConfig()
		{
			FileInfo configFile = new FileInfo(TPath.Text);
			if (!configFile.Exists)
			{
				// A missing file leaves every control at its designer default, with no message.
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(configFile.FullName);
			Kmdes kmdes = new Kmdes();
			// GetElementsByTagName searches the whole document, so add elements outside
			// appSettings are read too; keys not listed in the switch are ignored.
			foreach (XmlNode appnode in doc.DocumentElement.GetElementsByTagName("add"))
			{
				string value = appnode.Attributes.GetNamedItem("value").Value;
				switch (appnode.Attributes.GetNamedItem("key").Value)
				{
					case "DatabaseServer":
						DatabaseServer.Text = value;
						break;
					case "DatabaseUser":
						DatabaseUser.Text = kmdes.km_decrypt(value, sKey);
						break;
					case "DatabasePsss":
						DatabasePsss.Text = kmdes.km_decrypt(value, sKey);
						break;
					case "DatabaseName":
						DatabaseName.Text = value;
						break;
					case "IntervalMinutes":
						IntervalMinutes.Text = value;
						break;
					case "strUserName":
						//通道一为"TjlId:username"，通道二只有TjlId
						string[] names = kmdes.km_decrypt(value, sKey).Split(new char[] { ':' }, 2);
						// The split limit of 2 keeps further colons in the user name:
						// "1001:ad:min" gives TjlId 1001 and user "ad:min", while "1001" alone
						// gives an empty user.
						TjlId.Text = names[0];
						tUsername.Text = names.Length > 1 ? names[1] : "";
						break;
					case "strPassword":
						tPassword.Text = kmdes.km_decrypt(value, sKey);
						break;
					case "RouteWay":
						// This runs before the form loads, where Form1_Load reads the combo texts
						// to pick the layout and the connection string.
						cbConnect.Text = value;
						break;
					case "DatabaseType":
						cbDBtype.Text = value;
						break;
				}
			}
		}

		/// <summary>
		/// 修改数据库配置
		/// </summary>
		/// <param name="dbServer">新数据源名称</param>
		/// <param name="dbName">新数据库名称</param>
		/// <param name="user">登录用户</param>
		/// <param name="passWord">登录密码</param>
		private void ModifyDataBase(string dbServer, string dbName, string user, string passWord)
		{
			//根据传入参数创建连接字符串
			string conStr = string.Empty;

			// Any type other than SQL_SERVER takes the Oracle-provider branch here, and that
			// string has no catalog, so dbName is used only for SQL Server.
			if (cbDBtype.Text == "SQL_SERVER")
			{
				conStr = "Provider=SQLOLEDB.1;Persist Security Info=False;User ID="
					+ user + ";Password=" + passWord
					+ ";Initial Catalog=" + dbName + ";Data Source=" + dbServer;
			}
			else
			{
				conStr = "Provider=MSDAORA.1;User ID=" + user + ";Data Source=" + dbServer
					+ ";Persist Security Info=False;Password=" + passWord;

			}
			OleDbConnection conn = new OleDbConnection(conStr);
			OleDbCommand command = new OleDbCommand();
			command.Connection = conn;
			string strSql = "select distinct Msg_ID from Msg_From";
			bool isNewDataBase = false;
			bool isConnected = false;
			//测试连接有效性 
			try
			{
				conn.Open();
				isConnected = true;
				// The select is run through ExecuteNonQuery only to learn whether Msg_From can be
				// queried; no rows are read.
				command.CommandText = strSql;
				//测试选择数据表是否存在
				command.ExecuteNonQuery();
				// This is set only when Msg_From can be queried. Then the scripts are skipped; a
				// failed query on an open connection runs CreateTable, a failed connection is shown.
				isNewDataBase = true;
			}
			catch
			{
				if (!isConnected)
				{
					MessageBox.Show("示例数据库连接失败,请确认参数是否正确");
					return;
				}
			}
			finally
			{
				// Closes the test connection on every path, including the early return, before
				// CreateTable opens its own.
				conn.Close();
			}
			//表不存在，表示为新数据库，初始化表及存储过程
			if (!isNewDataBase)
			{
				CreateTable(conStr);
			}
		}
		/// <summary>
		/// 初始化数据库
		/// </summary>
		/// <param name="conString"></param>
		private void CreateTable(string conString)
		{
			string fileName = "";
			try
			{
				// One connection object serves all the scripts; ExecuteSql opens and closes it
				// around each one, so it is closed between scripts.
				OleDbConnection conData = new OleDbConnection(conString);
				// The type is read from the combo box, not from a parameter, and anything but
				// SQL_SERVER loads the Ora scripts.
				if (cbDBtype.Text == "SQL_SERVER")
				{
					// The scripts run in order, Sql1.dat through Sql2.dat, one batch each. The
					// first script that throws stops the rest.
					for (int i = 1; i <= MaxFileName; i++)
					{
						fileName = "Sql" + i + ".dat";
						this.ExecuteSql(this.GetSql(fileName), conData);
					}
				}
				else
				{
					for (int i = 1; i <= MaxFileName; i++)
					{
						fileName = "Ora" + i + ".dat";
						this.ExecuteSql(this.GetSql(fileName), conData);
					}
				}
			}
			catch (Exception ex)
			{
				// Rethrown to ModifyDataBase and on out of but_Config_Click, after the config file
				// was already saved; throw ex restarts the stack trace here.
				throw ex;
			}
		}

		/// <summary>
		/// 执行SQL
		/// </summary>
		/// <param name="sqlString">SQL语句</param>
		/// <param name="cnData">操作连接对象的对象</param>
		private void ExecuteSql(string sqlString, OleDbConnection cnData)
		{
			OleDbCommand aCommand = new OleDbCommand(sqlString, cnData);
			// The connection must be closed on entry, since Open on an already open
			// OleDbConnection throws; the finally closes it so the next script can open it again.
			aCommand.Connection.Open();
			try
			{
				aCommand.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				aCommand.Connection.Close();
			}
		}
		/// <summary>
		/// 获得SQL语句
		/// </summary>
		/// <param name="name">文件名</param>
		/// <returns>SQL语句</returns>
		private string GetSql(string name)
		{
			System.Reflection.Assembly aCurAssembly;
			Stream curSr;
			StreamReader sr;
			string fileConString;
			try
			{
				aCurAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				// The resource name is the assembly name plus ".SqlData." plus the file, e.g.
				// "<assembly>.SqlData.Sql1.dat". A missing resource makes the reader throw, and
				// the file name is added to the message.
				curSr = aCurAssembly.GetManifestResourceStream(aCurAssembly.GetName().Name + ".SqlData." + name);
				// StreamReader reads the resource as UTF-8 unless a byte-order mark says
				// otherwise.
				sr = new StreamReader(curSr);
				fileConString = sr.ReadToEnd();
				sr.Close();
				return fileConString;
			}
			catch (Exception e)
			{
				// The new exception keeps only the message text plus the file name on a second
				// line; the inner exception is not attached.
				Exception err = new Exception(e.Message + "\n" + name);
				throw err;
			}
		}

		private void groupBox6_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void label1_Click_1(object sender, System.EventArgs e)
		{
		
		}

		private void TPath_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void Form1_SizeChanged(object sender, System.EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized)
			{
				// Minimizing hides the window; with ShowInTaskbar false, the tray icon click
				// handler below is what shows it again.
				this.Hide();
				notifyIcon1.Visible = true;
			}
		}

		private void notifyIcon1_Click(object sender, System.EventArgs e)
		{
			// Showing the window and setting Normal undo both the Hide and the minimize from
			// Form1_SizeChanged; Activate then brings it to the front.
			this.Visible = true;
			this.WindowState = FormWindowState.Normal;
			notifyIcon1.Visible = true;
			Activate();
		}

		private void groupBox5_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void cbConnect_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Form1_Load repeats these rules: channel one uses a user name and no top-up, channel
			// two the reverse. Height 448 leaves the top-up group, placed at y 424, below the
			// visible area, while 520 shows it.
			if (cbConnect.Text == "通道一")
			{
				tUsername.Enabled = true;
				cardID.Enabled = false;
				cardPsw.Enabled = false;
				btn_ChargeUp.Enabled = false;
				this.Height = 448;
			}
			else if (cbConnect.Text == "通道二")
			{
				tUsername.Enabled = false;
				cardID.Enabled = true;
				cardPsw.Enabled = true;
				btn_ChargeUp.Enabled = true;
				this.Height = 520;
			}
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Runs at load and again each time CheckMsgCount or btn_Send_Click calls it, so this
			// layout is reapplied then as well.
			if (cbConnect.Text == "通道一")
			{
				tUsername.Enabled = true;
				cardID.Enabled = false;
				cardPsw.Enabled = false;
				btn_ChargeUp.Enabled = false;
				this.Height = 448;
			}
			else if (cbConnect.Text == "通道二")
			{
				tUsername.Enabled = false;
				cardID.Enabled = true;
				cardPsw.Enabled = true;
				btn_ChargeUp.Enabled = true;
				this.Height = 520;
			}

			if (cbDBtype.Text == "SQL_SERVER")
			{
				// The connection string is built at load and again before each use, from the
				// database fields as they are then; for any other type it is left as it was.
				this.connectionString = "Provider=SQLOLEDB.1;Persist Security Info=False;User ID="
					+ this.DatabaseUser.Text.ToString() + ";Password=" + this.DatabasePsss.Text.ToString()
					+ ";Initial Catalog=" + this.DatabaseName.Text.ToString() + ";Data Source=" + this.DatabaseServer.Text.ToString();

			}
			else if (cbDBtype.Text == "ORACLE")
			{
				this.connectionString = "Provider=MSDAORA.1;User ID="
					+ this.DatabaseUser.Text.ToString() + ";Data Source=" + this.DatabaseServer.Text.ToString()
					+ ";Persist Security Info=False;Password=" + this.DatabasePsss.Text.ToString();
			}
		}

		private void cbDBtype_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void btn_ChargeUp_Click(object sender, System.EventArgs e)
		{
			//充值
			if (cbConnect.Text == "通道二")
			{
				YM ym = new YM();
				int rel = ym.YM_ChargeUp(TjlId.Text.ToString(), cardID.Text.ToString(), cardPsw.Text.ToString());
				// Only channel two can top up; 1 is the only code that shows success, and any
				// other code ends without a message.
				if (rel == 1)
				{
					MessageBox.Show("充值成功！");
				}
			}
		}

		private void notifyIcon1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		
		}

		/// <summary>
		/// Leaves e.Cancel untouched, so closing the window ends Application.Run and with it the
		/// program.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}

		private void groupBox3_Enter(object sender, System.EventArgs e)
		{
		
		}

	}
}
