/*
 * Wraps encrypt and decrypt from kmdes.dll: km_encrypt and km_decrypt pass code and key through
 * unchanged. The runtime reads the returned pointer as an ANSI string and frees it with
 * CoTaskMemFree.
 */
using System.Runtime.InteropServices;

namespace KmSendConfig
{
	public class Kmdes
	{
		//加密 
		[DllImport("kmdes.dll")]
		private static extern string encrypt(string strcode,string strkey);

		//解密
		[DllImport("kmdes.dll")]
		private static extern string decrypt(string strcode,string strkey);

		public Kmdes()
		{
		}

		//加密 
		public string km_encrypt(string strcode,string strkey)
		{
			string strtemp;
			strtemp = encrypt(strcode,strkey);
			return(strtemp);
		}

		//解密
		public string km_decrypt(string strcode,string strkey)
		{
			string strtemp;
			strtemp = decrypt(strcode,strkey);
			return strtemp;
		}	
	}
}
