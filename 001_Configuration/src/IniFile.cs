using System.Runtime.InteropServices;
using System.Text;


namespace Configuration
{
	/// <summary>
	/// Create a New INI file to store or load data
	/// </summary>
	public class IniFile
	{
		[DllImport("kernel32")]
		static extern long WritePrivateProfileString(string section,string key, string val,string filePath);

		[DllImport("kernel32")]
		static extern int GetPrivateProfileString(string section,string key,string def,StringBuilder retVal,int size,string filePath);

		#region Public Procedures
		/// <summary>
		/// Write Data to the INI File
		/// </summary>
		/// <param name="Section"></param>
		/// Section name
		/// <param name="Key"></param>
		/// Key Name
		/// <param name="Value"></param>
		/// Value Name
		public static void IniWriteString(string fileName, string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, fileName);
		}		

		/// <summary>
		/// Reads data from the INI File
		/// </summary>
		/// <param name="Section"></param>
		/// Section Name
		/// <param name="Key"></param>
		/// Key Name
		/// <param name="Default"></param>
		/// when not found default value
		public static string IniReadString(string fileName, string Section, string Key, string Default)
		{
			StringBuilder retVal = new StringBuilder(255);
			GetPrivateProfileString(Section, Key, Default, retVal, 255, fileName);
			return retVal.ToString();
		}
		#endregion	

	}
}
