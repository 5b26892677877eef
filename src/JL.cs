/*
 * Wraps the functions exported by JL_ISP.dll: each public method passes its arguments straight to
 * the matching native import and returns the native integer code unchanged. A session starts with
 * HTTPLogin or TCPLogin, which write a handle into the caller's IntPtr. Every other call takes
 * that handle, and Logout hands it back to the library. Values other than the status code come
 * back through ref parameters or through StringBuilder buffers that the caller creates and the
 * native side fills. The class holds no state of its own, so the caller owns the handle and its
 * lifetime. Message turns a status code into display text.
 */
using System;
using System.Runtime.InteropServices;

namespace KmSendConfig
{
	public class JL
	{
		/// <summary>
		/// These imports use the DllImport defaults, so strings are marshalled as ANSI text and the
		/// platform's default calling convention applies. JL_ISP.dll is loaded on the first call
		/// that needs it, so a missing DLL shows up as an exception at that call, not when a JL
		/// object is created.
		/// </summary>
		[DllImport("JL_ISP.dll")]
		private static extern int JL_HTTPLogin(string strHost, int nPort, string strUserId, string strPassword, string strRegCode, ref IntPtr pHandle);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_TCPLogin(string strHost, int nPort, string strUserId, string strPassword, int nType, ref IntPtr pHandle);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_SendMsg(IntPtr pHandle, string strFromPhone, string strToPhone, string strContent, string strSendTime);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_Logout(IntPtr pHandle);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_ReceiveSM(IntPtr pHandle, int nLastMsgId);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetOneSM(IntPtr pHandle, ref int pnMsgID, System.Text.StringBuilder strFrom, System.Text.StringBuilder strCreateTime, System.Text.StringBuilder strContent);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetAccountBalance(IntPtr pHandle, ref float fBalance);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetAccountPrice(IntPtr pHandle, ref float fPrice);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetAccountType(IntPtr pHandle, ref int nType);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetAccountRegTime(IntPtr pHandle, System.Text.StringBuilder strDate);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetAccountDenyTime(IntPtr pHandle, System.Text.StringBuilder strDate);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_GetSendCount(IntPtr pHandle, string strStartDate, string strEndDate, ref int nCountWaitSend, ref int nCountTestSend);
		[DllImport("JL_ISP.dll")]
		private static extern int JL_ModifyPassword(IntPtr pHandle, string strNewPassword);
		
		[DllImport("User32.dll")]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("user32.dll")]
		private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
		
		[DllImport("User32.dll")]
		private static extern int SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, string lParam);
		/// <summary>
		/// [双向]HTTP方式登录
		/// </summary>
		/// <param name="strHost">服务器IP地址</param>
		/// <param name="nPort">端口</param>
		/// <param name="strUserId">登录账户</param>
		/// <param name="strPassword">登录密码</param>
		/// <param name="strRegCode">注册码(数据加密以后的字符串)</param>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <returns>返回值</returns>
		public int HTTPLogin(string strHost, int nPort, string strUserId, string strPassword, string strRegCode, ref IntPtr pHandle)
		{
			// The method adds nothing to the native call. Pass the returned code to Message to get
			// its text; in that table the negative values are error texts.
			int nRtn = JL_HTTPLogin(strHost, nPort, strUserId, strPassword, strRegCode, ref pHandle);
			return nRtn;
		}
		/// <summary>
		/// [双向]TCP方式登录
		/// </summary>
		/// <param name="strHost">服务器IP地址</param>
		/// <param name="nPort">端口</param>
		/// <param name="strUserId">登录账户</param>
		/// <param name="strPassword">登录密码</param>
		/// <param name="nType">自动收短信标志</param>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <returns>返回值</returns>
		public int TCPLogin(string strHost, int nPort, string strUserId, string strPassword, int nType, ref IntPtr pHandle)
		{
			// On return pHandle holds the new session handle. The caller should use it only after
			// checking the returned code.
			int nRtn = JL_TCPLogin(strHost, nPort, strUserId, strPassword, nType, ref pHandle);
			return nRtn;
		}
		/// <summary>
		/// [TCP方式拆除函数]
		/// </summary>
		/// <returns>返回值</returns>
		public int Logout(IntPtr pHandle)
		{
			// pHandle is passed by value here, so the caller's variable still holds the old handle
			// after logout. The caller must stop using that value itself, because this method
			// cannot reset it.
			int nRtn = JL_Logout(pHandle);
			return nRtn;
		}
		/// <summary>
		/// [双向] 收上行短信,将模块中的上行短信存入本地库中
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="nLastMsgId">本次收到数据的编号,可以为零</param>
		/// <returns>返回值</returns>
		public int ReceiveSM(IntPtr pHandle, int nLastMsgId)
		{
			// The native return code is the only result of this call. Individual messages are read
			// separately through GetOneSM.
			int nRtn = JL_ReceiveSM(pHandle, nLastMsgId);
			return nRtn;
		}
		/// <summary>
		/// [双向] 获取账户余额
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="fBalance">获取的余额</param>
		/// <returns>返回值</returns>
		public int GetAccountBalance(IntPtr pHandle, ref float fBalance)
		{
			// The balance arrives through fBalance, not through the return value. Check the
			// returned code before trusting the float.
			int nRtn = JL_GetAccountBalance(pHandle, ref fBalance);
			return nRtn;
		}
		/// <summary>
		/// [双向] 获取账户费率
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="fPrice">获取的费价</param>
		/// <returns>返回值</returns>
		public int GetAccountPrice(IntPtr pHandle, ref float fPrice)
		{
			int nRtn = JL_GetAccountPrice(pHandle, ref fPrice);
			return nRtn;
		}
		/// <summary>
		/// [双向] 获取账户类型
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="nType">获取的类型</param>
		/// <returns>返回值</returns>
		public int GetAccountType(IntPtr pHandle, ref int nType)
		{
			int nRtn = JL_GetAccountType(pHandle, ref nType);
			return nRtn;
		}
		/// <summary>
		/// [双向] 获取账户的注册时间
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="strDate">获取的时间</param>
		/// <returns>返回值</returns>
		public int GetAccountRegTime(IntPtr pHandle, System.Text.StringBuilder strDate)
		{
			// strDate is filled by the native side, so its capacity has to fit the date text the
			// library writes. GetAccountDenyTime below follows the same rule.
			int nRtn = JL_GetAccountRegTime(pHandle, strDate);
			return nRtn;
		}
		/// <summary>
		/// [双向] 获取账户使用截止时间
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="strDate">获取的截止时间</param>
		/// <returns>返回值</returns>
		public int GetAccountDenyTime(IntPtr pHandle, System.Text.StringBuilder strDate)
		{
			int nRtn = JL_GetAccountDenyTime(pHandle,  strDate);
			return nRtn;
		}
		/// <summary>
		/// [发送短信函数]
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="fPhone">上行手机号码</param>
		/// <param name="tphone">下行手机号</param>
		/// <param name="content">短信息内容</param>
		/// <param name="stime">短信定时发送的时间</param>
		/// <returns>返回值</returns>
		public int SendMsg(IntPtr pHandle, string fPhone, string tphone, string content, string stime)
		{
			// All four strings are marshalled as ANSI, so the characters in content are converted
			// with the system code page before they reach the library. stime is passed through
			// unchanged for the library to interpret.
			int nRtn = JL_SendMsg(pHandle, fPhone, tphone, content, stime);
			return nRtn;
		}
		/// <summary>
		/// 获取状态报告数
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="strStartDate">开始日期</param>
		/// <param name="strEndDate">结束日期</param>
		/// <param name="nCountWaitSend">未发送数量</param>
		/// <param name="nCountTestSend">已发送的数量</param>
		/// <returns>返回值</returns>
		public int GetSendCount(IntPtr pHandle, string strStartDate, string strEndDate, ref int nCountWaitSend, ref int nCountTestSend)
		{
			// Both counts are written into the caller's variables by reference. Only the status
			// code is returned.
			int nRtn = JL_GetSendCount(pHandle, strStartDate, strEndDate, ref nCountWaitSend, ref nCountTestSend);
			return nRtn;
		}
		/// <summary>
		///  修改密码 
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="strNewPassword">新密码</param>
		/// <returns>返回值</returns>
		public int ModifyPassword(IntPtr pHandle, string strNewPassword)
		{
			int nRtn = JL_ModifyPassword(pHandle, strNewPassword);
			return nRtn;
		}
		/// <summary>
		/// [双向]  取一条上行短信
		/// </summary>
		/// <param name="pHandle">通过API获取得到的句柄</param>
		/// <param name="pnMsgID">短信编号</param>
		/// <param name="strFrom">短信的FROMPhone</param>
		/// <param name="strCreateTime">短信的创建时间</param>
		/// <param name="strContent">短信内容</param>
		/// <returns>返回值</returns>
		public int GetOneSM(IntPtr pHandle, ref int pnMsgID, System.Text.StringBuilder strFrom, System.Text.StringBuilder strCreateTime, System.Text.StringBuilder strContent)
		{
			// pnMsgID is passed by reference so the library can write the message number back.
			// strFrom, strCreateTime and strContent need enough capacity for the sender, creation
			// time and text.
			int nRtn = JL_GetOneSM(pHandle, ref pnMsgID, strFrom, strCreateTime, strContent);
			return nRtn;
		}
		/// <summary>
		/// [双向]  显示返回信息
		/// </summary>
		/// <param name="bRtn">错误编号</param>
		/// <returns>返回值</returns>
		public string Message(int bRtn)
		{
			// Maps the codes 0, 1 and 2 and the negative codes from -1 to -18, plus -20, to fixed
			// texts. Any other value, such as -19 or 3, falls through to default.
			switch (bRtn)
			{
				case 0:
					return "正常.";
				case 1:
					return "TCP方式登录. ";
				case 2:
					return "HTTP方式登录. ";
				case -1:
					return "EPID错误. ";
				case -2:
					return "无该用户. ";
				case -3:
					return "注册码错 ";
				case -4:
					return "用户被停用. ";
				case -5:
					return "未注册成功.";
				case -6:
					return "超出使用日期";
				case -7:
					return "费用不足";
				case -8:
					return "源手机错误. ";
				case -9:
					return "目的手机错误. ";
				case -10:
					return "信息内容错误. ";
				case -11:
					return "连接失败. ";
				case -12:
					return "系统内部错误或者无效的客户状态.";
				case -13:
					return "客户权限不对";
				case -14:
					return "不是从指定的IP处登录";
				case -15:
					return "帐号已经登录(TCP). ";
				case -16:
					return "内部通讯错误. ";
				case -17:
					return "无可用的MT通道. ";
				case -18:
					return "不支持该功能";
				// -20 and default give the same unknown-error text, which differs only by the
				// trailing space. Callers cannot tell an explicit -20 from an unlisted code by the
				// text.
				case -20:
					return "未知错误. ";
				default:
					return "未知错误.";
			}
		}
	}
}
