/*
 * Declares the entry points of EUCPComm.dll as public static imports and wraps some of them in
 * instance methods that do little more than make the call. These cover registration,
 * unregistration, sending, balance, charge-up and password change. There is no session handle:
 * each call names the account by the serial-number string sn. Incoming messages and status reports
 * are delivered through delegate callbacks of the declared delegate types, which the native side
 * invokes. The class keeps delegate instances of those types as fields. Message turns return codes
 * into text and falls back to showing the number itself.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace KmSendConfig
{
	/// <summary>
	/// 亿美接口调用类
	/// </summary>
	public class YM
	{
		#region 接口调用方法声明

		//发送短信函数
		[DllImport("EUCPComm.dll")]
		public static extern int SendSMS(string sn,string mn,string ct,string priority);
		
		//发送带扩展短信函数
		[DllImport("EUCPComm.dll")]
		public static extern int SendSMSEx(string sn,string mn,string ct,string addi,string priority);
		
		//定时发送短信函数
		[DllImport("EUCPComm.dll")]
		public static extern int SendScheSMS(string sn,string mn,string ct,string ti,string priority);

		//定时发送带扩展短信函数
		[DllImport("EUCPComm.dll")]
		public static extern int SendScheSMSEx(string sn,string mn,string ct,string ti,string addi,string priority);

		//接收短信函数
		[DllImport("EUCPComm.dll")]
		public static extern int ReceiveSMS(string sn,deleSQF mySmsContent);

		//接收带扩展短信函数
		[DllImport("EUCPComm.dll")]
		public static extern int ReceiveSMSEx(string sn,deleSQF mySmsContent);

		//接收状态报告函数
		[DllImport("EUCPComm.dll")]
		public static extern int ReceiveStatusReport(string sn,delegSMSReport mySmsReport);

		//接收带扩展的状态报告函数
		[DllImport("EUCPComm.dll")]
		public static extern int ReceiveStatusReportEx(string sn,delegSMSReportEx mySmsReportEx);

		//用户注册
		[DllImport("EUCPComm.dll")]
		public static extern int Register(string sn,string pwd,string EntName,string LinkMan
			,string Phone,string Mobile,string Email,string Fax,string sAddress,string Postcode);

		//余额查询函数
		[DllImport("EUCPComm.dll")]
		public static extern int GetBalance(string m,System.Text.StringBuilder balance);

		//充值函数
		[DllImport("EUCPComm.dll")]
		public static extern int ChargeUp(string sn,string acco,string pass);
		
		//获取资费
		[DllImport("EUCPComm.dll")]
		public static extern int GetPrice(string m,System.Text.StringBuilder balance);

		//转赠
		[DllImport("EUCPComm.dll")]
		public static extern int RegistryTransfer(string sn,string mn);

		//取消转赠
		[DllImport("EUCPComm.dll")]
		public static extern int CancelTransfer(string sn);

		//注销
		[DllImport("EUCPComm.dll")]
		public static extern int UnRegister(string sn);

		//设置网络代理函数
		[DllImport("EUCPComm.dll")]
		public static extern int SetProxy(string IP,string Port,string UserName,string PWD);

		//修改密码
		[DllImport("EUCPComm.dll")]		
		public static extern int RegistryPwdUpd(string sn,string oldPWD,string newPWD);

		#endregion

		[DllImport("User32.dll")]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("user32.dll")]
		private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);  
		
		[DllImport("User32.dll")]
		private static extern int SendMessage(IntPtr hWnd,Int32 Msg,IntPtr wParam,string lParam);

		//接收短信回调函数类
		public delegate void deleSQF(string mobile,string senderaddi,string recvaddi,string ct,string sd,ref int flag);
		//接收短信回调函数实例
		private deleSQF mySmsContent = new deleSQF(getSMSContent);
		//接收短信回调函数实现
		private static void getSMSContent(string mobile,string senderaddi,string recvaddi,string ct,string sd,ref int flag)
		{
			// The callback joins the sender number and the content with "----" and shows them in a
			// modal MessageBox. That blocks the calling thread until the box is dismissed. The
			// other fields and flag are not used.
			string sendNumber = mobile;
			string message = ct;
			MessageBox.Show(sendNumber+"----"+message);
		}

		//接收状态报告的回调函数类
		public delegate void delegSMSReport(string mobile,string errorCode,string serviceCodeAdd,string reportType,ref int flag);
		//接收状态报告的回调函数实例
		private delegSMSReport mySmsReport = new delegSMSReport(getSMSReport);
		//接收状态报告回调函数实现
		private static void getSMSReport(string mobile,string errorCode,string serviceCodeAdd,string reportType,ref int flag)
		{
		}

		//接收带扩展的状态报告的回调函数类
		public delegate void delegSMSReportEx(ref long seq,string mobile,string errorCode,string serviceCodeAdd,string reportType,ref int flag);
		//接收带扩展的状态报告的回调函数实例
		private delegSMSReportEx mySmsReportEx = new delegSMSReportEx(getSMSReportEx);
		//接收带扩展的状态报告的回调函数的实现
		private static void getSMSReportEx(ref long seq,string mobile,string errorCode,string serviceCodeAdd,string reportType,ref int flag)
		{
		}

		/// <summary>
		/// 注册企业基本信息
		/// </summary>
		/// <param name="strSN">序列号</param>
		/// <param name="strPassWord">密码</param>
		/// <param name="strEntname">企业名称</param>
		/// <param name="strLinkMan">联系人</param>
		/// <param name="strPhone">联系电话</param>
		/// <param name="strFax">传真</param>
		/// <returns>返回值</returns>
		public int YM_register(string strSN,string strPassWord,string strEntname,string strLinkMan,
			string strPhone,string strFax)
		{
			// Register takes ten strings. Phone and Fax come from the caller, while Mobile, Email,
			// sAddress and Postcode are always filled with the literal "1".
			int nRtn=Register(strSN,strPassWord,strEntname,strLinkMan,strPhone,"1","1",strFax,"1","1");
			return nRtn;
		}

		/// <summary>
		/// 注销
		/// </summary>
		/// <param name="strSN">序列号</param>
		/// <returns>返回值</returns>
		public int YM_UnRegister(string strSN)
		{
			int nRtn=UnRegister(strSN);
			return nRtn;
		}

		/// <summary>
		/// 发送短信函数
		/// </summary>
		/// <param name="strSN">序列号</param>
		/// <param name="strTel">手机号码[指接收的号码] 多个号码用分号隔开</param>
		/// <param name="strMsg">短信内容</param>
		/// <param name="priority">优先级</param>
		/// <returns>返回值</returns>
		public int YM_SendSMS(string strSN,string strTel,string strMsg,string priority)
		{
			// strTel may hold several numbers. The Message table gives codes 107, 108 and 109 for
			// too many or empty numbers, wrong separators and partly invalid numbers.
			int nRtn=SendSMS(strSN,strTel,strMsg,priority);
			return nRtn;
		}

		/// <summary>
		/// 余额查询函数
		/// </summary>
		/// <param name="strSN">序列号</param>
		/// <returns>返回值</returns>
		public string YM_GetBalance(string strSN)
		{
			// The native call writes the balance text into a buffer sized from this capacity of
			// 10, so the text must fit in it.
			System.Text.StringBuilder strptrBalance=new System.Text.StringBuilder(10);			
			//调用函数
			string strBalance="";
			// Any exception thrown by the native call, such as a missing DLL or entry point, is
			// caught here. The method then returns an empty string instead of throwing.
			try
			{
				int nRtn=GetBalance(strSN,strptrBalance);
				// Only return code 1, which Message maps to success, copies the buffer. Any other
				// code, for example 105, leaves strBalance empty.
				if(nRtn==1) strBalance=strptrBalance.ToString();
			}
			catch
			{
			}
			// An empty string therefore means either a non-1 return code or an exception. The
			// caller cannot tell which one happened.
			return strBalance;
		}

		/// <summary>
		/// 充值函数
		/// </summary>
		/// <param name="strSN">序列号</param>
		/// <param name="strCardSN">卡号</param>
		/// <param name="strPassword">密码</param>
		/// <returns>返回值</returns>
		public int YM_ChargeUp(string strSN,string strCardSN,string strPassword)
		{
			// The card number and its password are forwarded in that order after the serial
			// number.
			int nRtn=ChargeUp(strSN,strCardSN,strPassword);
			return nRtn;
        }


		/// <summary>
		/// 密码修改
		/// </summary>
		/// <param name="strSN">序列号</param>
		/// <param name="strPassWord1">原密码</param>
		/// <param name="strPassWord2">新密码</param>
		/// <returns></returns>
		public int YM_RegistryPwdUpd(string strSN,string strPassWord1,string strPassWord2)
		{
			// The old password is passed first and the new one second, matching RegistryPwdUpd's
			// parameter order.
			int nRtn=RegistryPwdUpd(strSN,strPassWord1,strPassWord2);
			return nRtn;
        }

		/// <summary>
		/// 参数调用返回值信息
		/// </summary>
		/// <param name="bRtn">函数调用返回值</param>
		/// <returns>提示信息</returns>
		public string Message(int bRtn)
		{
			// Unlike JL.Message, here 1 means success and 0 means failure, and most errors are
			// positive numbers. Codes 101 and 115 return the same text, and the case order does
			// not affect matching.
			switch (bRtn)
			{
				case -1:
					return "未知故障";
				case 0:
					return "失败";
				case 1:
					return "成功";
				case 2:
					return "连接过多";
				case 3:
					return "发送超时";
				case 4:
					return "参数格式错";
				case 7:
					return "消息ID错";
				case 8:
					return "信息长度错";
				case 9:
					return "指令操作失败错";
				case 17:
				{
						return "发送信息失败";
	
				}
				case 78:
				{
						return "余额不足";
	
				}
				case 98:
				{
						return "重复登录";
	
				}
				case 99:
				{
						return "非法登录";
	
				}
				case 100:
				{
					return "序列号码为空或无效";
				}
				case 101:
				{
					return "网络故障";
				}
				case 102:
				{
					return "其它故障";
				}
				case 103:
				{
					return "注册企业基本信息失败，当软件注册号码注册成功,但整体还是失败，要重新注册";
				}
				case 104:
				{
					return "注册信息填写不完整";
				}
				case 105:
				{
					return "参数balance指针为空 ";
				}
				case 106:
				{
					return "卡号或密码为空或无效 ";
				}
				case 107:
				{
					return "手机号码为空或者超过1000个";
				}
				case 108:
				{
					return "手机号码分割符号不正确";
				}
				case 109:
				{
					return "部分手机号码不正确，已删除，其余手机号码被发送";
				}
				case 110:
				{
					return "短信内容为空或超长";
				}
				case 111:
				{
					return "附加号码过长（8位）";
				}
				case 112:
				{
					return "定时时间为空或格式不正确";
				}
				case 113:
				{
					 return "旧密码或新密码为空,接口调用异常";
				}
				case 114:
				{
					 return "得到标识错误";
				}
				case 115:
				{
					 return "网络故障";
				}
				case 122:
				{
					 return "接口调用异常";
				}
				case 201:
				{
					 return "计费失败";
				}
				//收上行短信错误代码
				case 70:
				{
					return "服务器端队列满，数据未进入业务队列（不扣费）";
				}
				case 72:
				{
					return "服务器数据格式校验失败";
				}
				case 73:
				{
					return "服务器数据完整性校验失败";	
				}
				default:
				{
					// Unlisted codes keep their number in the text. For example, 5 returns "5:"
					// followed by the unknown-error text.
					return bRtn.ToString()+":未知错误.";
				}
			}
		}
    }
}
