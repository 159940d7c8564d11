/*
 * Holds the paths the program shares through static fields. Temp and Text sit under the program's
 * base directory, and the static constructor creates both before any field is first used.
 */
using System;
using System.IO;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 程序用到的路径
    /// </summary>
    public static class FilePath
    {
        //临时音频目录
        public static string TempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
        //保存文本的目录
        public static string TextPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Text");
        //用户选择的音频文件
        public static string FilePath1;
        //广告图片地址
        public static string UrlPath;
        //缓存的广告图片
        public static string PhotoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ad.img");

        /// <summary>
        /// Directory.CreateDirectory does nothing when a folder already exists, so every run can
        /// call it safely. The field initializers above run before this constructor.
        /// </summary>
        static FilePath()
        {
            Directory.CreateDirectory(TempPath);
            Directory.CreateDirectory(TextPath);
        }
    }
}
