/*
 * Wraps the Windows profile API to read and write one INI file whose path the constructor fixes,
 * creating the file if it is missing. The typed reads build on ReadString: integers and booleans
 * are read as text, with the default passed in as text, and fall back to the default when
 * conversion fails. Key and section listings ask the API for a null-separated list of names and
 * split it with GetStringsFromBuffer; ReadSectionValues then reads each key's value. Two methods
 * take their own file path instead of the stored one.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DRABEVIK.Tool
{
    public class IniFileUtils
    {
        /// <summary>
        /// A null, empty or all-whitespace directory means the process's current directory.
        /// </summary>
        public IniFileUtils(string inifileDir, string inifileName)
        {
            if (inifileDir == null || inifileDir.Trim().Equals("")) inifileDir = Directory.GetCurrentDirectory();
            inifilePath = Path.Combine(inifileDir, inifileName);
            if (!File.Exists(inifilePath))
            {
                // Close releases the handle that File.Create returns, leaving an empty file for
                // the profile API to fill.
                File.Create(inifilePath).Close();
            }
        }



        /// <summary>
        /// 写Ini格式文件函数
        /// </summary>
        /// <param name="section">节点名</param>
        /// <param name="key">键名</param>
        /// <param name="val">值</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool WritePrivateProfileSection(string lpAppName, string lpString, string lpFileName);
        /// <summary>
        /// 读Ini格式文件函数
        /// </summary>
        /// <param name="section">节点名</param>
        /// <param name="key">键名</param>
        /// <param name="defVal">无值时取的默认值</param>
        /// <param name="retVal">返回值</param>
        /// <param name="size">缓冲区大小</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, StringBuilder retVal,
         int size, string filePath);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileString(
        string lpAppName,
        string lpKeyName,
        string lpDefault,
        StringBuilder lpReturnedString,
        uint nSize,
        string lpFileName
        );
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileString(
        string lpAppName,
        string lpKeyName,
        string lpDefault,
        String lpReturnedString,
        uint nSize,
        String lpFileName);
        /// <summary>
        /// With no CharSet this binds to the ANSI function, so the buffer receives bytes in the
        /// system code page; the return value counts the bytes copied, without the final null.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, Byte[] retVal, int size, string filePath);


        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);




        /// <summary>
        /// 清除ini文件中指定Section的内容
        /// </summary>
        public void EraseSection(string Section)
        {
            // A null key removes the whole section with all its keys; a false result is thrown as
            // an exception.
            if (!WritePrivateProfileString(Section, null, null, inifilePath))
            {
                throw (new ApplicationException("无法清除Ini文件中的Section"));
            }
        }

        /// <summary>
        /// 删除ini文件中指定Section下的指定Ident
        /// </summary>
        public void DeleteKey(string Section, string Ident)
        {
            // A null value removes just this key, and the API's result is ignored.
            WritePrivateProfileString(Section, Ident, null, inifilePath);
        }
        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Ident"></param>
        /// <param name="Value"></param>
        public void WriteString(string Section, string Ident, string Value)
        {
            // Fails by throwing instead of returning false.
            if (!WritePrivateProfileString(Section, Ident, Value, inifilePath))
            {
                throw (new ApplicationException("写Ini文件出错"));
            }
        }

        /// <summary>
        /// 读取Ini格式文件取值
        /// </summary>
        /// <param name="section">节点名</param>
        /// <param name="key">键名</param>
        /// <param name="def">读取失败时的默认值</param>
        /// <param name="filePath">文件路径</param>
        public string ReadValueFromIniFile(string Section, string Key, string def, string filePath)
        {
            StringBuilder temp = new StringBuilder(4096);
            // Reads from the filePath argument, not the stored path; when the key is missing, the
            // API copies def into the 4096-character buffer.
            int i = GetPrivateProfileString(Section, Key, def, temp, 4096, filePath);
            return temp.ToString();
        }


        /// <summary>
        /// 写Ini格式文件
        /// </summary>
        /// <param name="section">节点名</param>
        /// <param name="key">键名</param>
        /// <param name="Value">值</param>
        /// <param name="filePath">文件路径</param>
        public void WriteValueFromIniFile(string Section, string Key, string Value, string filePath)
        {
            WritePrivateProfileString(Section, Key, Value, filePath);
        }



        /// <summary>
        /// 读INI文件
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Ident"></param>
        /// <param name="Default"></param>
        /// <returns></returns>
        public string ReadString(string Section, string Ident, string Default)
        {
            // GetUpperBound(0) is 65534, so the API writes at most that many bytes including its
            // terminating null, and bufLen marks where the text ends.
            Byte[] Buffer = new Byte[65535];
            int bufLen = GetPrivateProfileString(Section, Ident, Default, Buffer, Buffer.GetUpperBound(0), inifilePath);
            //必须设定0（系统默认的代码页）的编码方式，否则无法支持中文
            string s = Encoding.GetEncoding(0).GetString(Buffer, 0, bufLen);
            // Leading and trailing spaces are removed from the value, and from the default when
            // the key is missing.
            return s.Trim();
        }



        public string IniReadValue(string Section, string Key)
        {
            // Holds at most 254 characters plus the null; a missing key gives an empty string.
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, inifilePath);
            return temp.ToString();
        }

        /// <summary>
        /// 读取指定的Section的所有Ident到列表中
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Idents"></param>
        public void ReadSection(string Section, StringCollection Idents)
        {
            Byte[] Buffer = new Byte[16384];

            // A null key makes the API return every key name in the section, each followed by a
            // zero byte.
            int bufLen = GetPrivateProfileString(Section, null, null, Buffer, Buffer.GetUpperBound(0),
             inifilePath);
            //对Section进行解析
            GetStringsFromBuffer(Buffer, bufLen, Idents);
        }

        /// <summary>
        /// Clears the collection, then splits the first bufLen bytes at zero bytes into strings
        /// decoded with the system code page. Example: "ab\0cd\0" with bufLen 6 gives "ab" and
        /// "cd"; bufLen 0 leaves the collection empty.
        /// </summary>
        private void GetStringsFromBuffer(Byte[] Buffer, int bufLen, StringCollection Strings)
        {
            Strings.Clear();
            if (bufLen != 0)
            {
                int start = 0;
                for (int i = 0; i < bufLen; i++)
                {
                    // A zero byte that comes right after the previous split point adds no empty
                    // string.
                    if ((Buffer[i] == 0) && ((i - start) > 0))
                    {
                        String s = Encoding.GetEncoding(0).GetString(Buffer, start, i - start);
                        Strings.Add(s);
                        start = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// 从Ini文件中，将所有Section名称添加到列表中
        /// </summary>
        public void ReadSections(StringCollection SectionList)
        {
            //Note:必须得用Bytes来实现，StringBuilder只能取到第一个Section
            byte[] Buffer = new byte[65535];
            int bufLen = 0;
            // A null section and a null key make the API return all section names in the same
            // null-separated form.
            bufLen = GetPrivateProfileString(null, null, null, Buffer, Buffer.GetUpperBound(0), inifilePath);
            GetStringsFromBuffer(Buffer, bufLen, SectionList);
        }

        /// <summary>
        /// 读取指定的Section的所有Value到列表中，
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Values"></param>
        public void ReadSectionValues(string Section, NameValueCollection Values)
        {
            StringCollection KeyList = new StringCollection();
            ReadSection(Section, KeyList);
            // Values is cleared only after the key list has been read; each value is read with an
            // empty default.
            Values.Clear();
            foreach (string key in KeyList)
            {
                Values.Add(key, ReadString(Section, key, ""));
            }
        }


        /// <summary>
        /// 检查某个Section下的某个键值是否存在
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Ident"></param>
        /// <returns></returns>
        public bool ValueExists(string Section, string Ident)
        {
            StringCollection Idents = new StringCollection();
            ReadSection(Section, Idents);
            // The match is exact and case-sensitive against the key names as they are stored in
            // the file.
            return Idents.IndexOf(Ident) > -1;
        }

        public int ReadInteger(string Section, string Ident, int Default)
        {
            // The default goes in as text, so a missing key returns it unchanged; a value such as
            // "abc", or an empty one, makes Convert.ToInt32 throw and Default is returned.
            string intStr = ReadString(Section, Ident, Convert.ToString(Default));
            try
            {
                return Convert.ToInt32(intStr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return Default;
            }
        }

        public void WriteInteger(string Section, string Ident, int Value)
        {
            WriteString(Section, Ident, Value.ToString());
        }

        public bool ReadBool(string Section, string Ident, bool Default)
        {
            try
            {
                // Convert.ToBoolean accepts "True" or "False" in any case; values such as "1" or
                // "yes" throw and give Default.
                return Convert.ToBoolean(ReadString(Section, Ident, Convert.ToString(Default)));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return Default;
            }
        }

        public void WriteBool(string Section, string Ident, Boolean Value)
        {
            // Writes "True" or "False", which ReadBool reads back.
            WriteString(Section, Ident, Convert.ToString(Value));
        }

        /// <summary>
        /// Set once by the constructor and used by every method except ReadValueFromIniFile and
        /// WriteValueFromIniFile.
        /// </summary>
        private string inifilePath;
    }
}
