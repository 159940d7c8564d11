/*
 * Fetches the current ad description from the ad server as a plain string. An empty reply or a web
 * failure is reported as "0", so callers need only one check for "no ad".
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DRABEVIK.Tool
{
    /// <summary>
    /// 广告请求
    /// </summary>
    class ADrequesr
    {
        /// <summary>
        /// 取当前广告：{"pic": 图片地址, "url": 点击打开的网页}；没有广告或连不上时为 "0"
        /// </summary>
        public static string GetStrAccess()
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(Properties.Settings.Default.AdServer + "/ad") as HttpWebRequest;
                // The request waits at most three seconds before it throws a WebException.
                request.Timeout = 3000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string result = reader.ReadToEnd();
                    // A reply made only of whitespace is treated as no ad.
                    return string.IsNullOrWhiteSpace(result) ? "0" : result;
                }
            }
            catch (WebException ex)
            {
                Console.WriteLine(ex.Message);
                return "0";
            }
        }
    }
}
