/*
 * Sends one audio piece to the speech service and turns the reply into display text. Recognize
 * reads the wav, base64-encodes it together with its byte length and the shared token, and posts
 * it as JSON. ToText maps a null reply, a nonzero err_no or a success to text. GetStrText chains
 * both steps, and other classes call the two steps separately.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 语音识别：一段 16k 单声道 wav (不超过 60 秒)
    /// </summary>
    public static class SttCN
    {
        /// <summary>
        /// 以 InitialLanguage.Dev_pid 识别一段；成功为结果数组的 JSON 文本，
        /// 连不上为 Networkexception 的文本，服务出错为错误号加 Unknownerror2 的文本
        /// </summary>
        public static string GetStrText(string path)
        {
            return ToText(Recognize(path, InitialLanguage.Dev_pid), "Networkexception");
        }

        /// <summary>
        /// 把识别服务的回复转成调用方要的文本；reply 为 null 表示连不上，取 failKey 的文本
        /// </summary>
        internal static string ToText(JObject reply, string failKey)
        {
            if (reply == null)
            {
                return ResourseUtils.FindResourceKey(failKey);
            }
            // The check is done on text, so a numeric 0 and the string "0" both count as success.
            // For example, err_no 3301 gives "3301" followed by the Unknownerror2 text.
            if (reply["err_no"].ToString() != "0")
            {
                return reply["err_no"].ToString() + ResourseUtils.FindResourceKey("Unknownerror2");
            }
            return reply["result"].ToString();
        }

        /// <summary>
        /// 把一段音频发给识别服务，返回回复；连不上时返回 null
        /// </summary>
        internal static JObject Recognize(string path, string devPid)
        {
            byte[] speech = File.ReadAllBytes(path);
            JObject body = new JObject();
            body["format"] = "wav";
            body["rate"] = 16000;
            body["channel"] = 1;
            body["cuid"] = Environment.MachineName;
            body["token"] = BaiduParam.APIAccessToken;
            body["dev_pid"] = Convert.ToInt32(devPid);
            body["speech"] = Convert.ToBase64String(speech);
            // len is the byte count of the raw file, not of the base64 text.
            body["len"] = speech.Length;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return JObject.Parse(client.UploadString(Properties.Settings.Default.SpeechServer + "/server_api", body.ToString()));
                }
            }
            catch (WebException ex)
            {
                Console.WriteLine(ex.Message);
                // Only a WebException becomes null here, and callers read null as a failed
                // connection.
                return null;
            }
        }
    }
}
