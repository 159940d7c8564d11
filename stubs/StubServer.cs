/*
 * Stand-in (替身服务) for the servers the program calls, all on one local address:
 * - licence server (RecrodHandler.ashx, Handler.ashx): always refuses;
 * - ad server (/ad, /ad.bmp): names and serves a blank placeholder picture;
 * - speech service (/oauth/2.0/token, /server_api): client-credentials tokens, and recognition of
 *   16 kHz mono WAV handed on to Debian's pocketsphinx (pocketsphinx_continuous, en-us model,
 *   whatever dev_pid asks for);
 * - translation server (/Translate/Handler.ashx) and summary server (/login/account2,
 *   /AI/VIPSumUpLg): replies computed from the input.
 * Start: dotnet run --project stubs [prefix, default http://127.0.0.1:8008/]
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace DRABEVIK.Stubs
{
    public static class StubServer
    {
        static readonly ConcurrentDictionary<string, bool> speechTokens = new ConcurrentDictionary<string, bool>();
        static readonly ConcurrentDictionary<string, bool> summaryTokens = new ConcurrentDictionary<string, bool>();

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8008/");
            Console.WriteLine("stand-in listening");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    _ = Task.Run(() => Handle(context));
                }
            });
            return listener;
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                if (path == "/ad.bmp")
                {
                    Send(response, "image/bmp", BlankBitmap());
                    return;
                }
                object reply = path switch
                {
                    "/RecrodHandler.ashx" or "/Handler.ashx" => new { Code = "1", Msg = "设备未授权" },
                    "/ad" => new { pic = "http://" + context.Request.Url.Authority + "/ad.bmp", url = "https://mall.example/index.html" },
                    "/oauth/2.0/token" => Token(context),
                    "/server_api" => Recognize(JsonNode.Parse(body)),
                    "/Translate/Handler.ashx" => Translate(context, body),
                    "/login/account2" => Login(context),
                    "/AI/VIPSumUpLg" => Summary(context, body),
                    _ => null
                };
                if (reply == null)
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                Send(response, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(reply));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                response.StatusCode = 500;
                response.Close();
            }
        }

        static void Send(HttpListenerResponse response, string type, byte[] data)
        {
            response.ContentType = type;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        static object Token(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            // Any non-empty client_id and client_secret earn a token here; unlike the real OAuth
            // service, which turns away a pair it has not registered, the stub keeps no client
            // list.
            if (query["grant_type"] != "client_credentials" || string.IsNullOrEmpty(query["client_id"]) || string.IsNullOrEmpty(query["client_secret"]))
            {
                context.Response.StatusCode = 401;
                return new { error = "invalid_client", error_description = "unknown client id" };
            }
            string token = "24." + Guid.NewGuid().ToString("N");
            // Tokens are never taken out of speechTokens, so one stays accepted for the whole run
            // whatever expires_in says, whereas the real service stops honouring it once that many
            // seconds have passed.
            speechTokens[token] = true;
            return new { access_token = token, expires_in = 2592000 };
        }

        static object Recognize(JsonNode request)
        {
            if (!speechTokens.ContainsKey((string)request["token"] ?? ""))
            {
                return new { err_no = 3302, err_msg = "authentication failed." };
            }
            byte[] wav = Convert.FromBase64String((string)request["speech"]);
            // 读 RIFF 块：fmt 给出采样率、声道、位数，data 给出长度
            int rate = 0, channels = 0, bits = 0, data = -1;
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
            {
                string id = Encoding.ASCII.GetString(wav, at, 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, at + 10);
                    rate = BitConverter.ToInt32(wav, at + 12);
                    bits = BitConverter.ToInt16(wav, at + 22);
                }
                else if (id == "data")
                {
                    data = BitConverter.ToInt32(wav, at + 4);
                    break;
                }
            }
            if (rate != 16000 || channels != 1 || bits != 16 || data < 0)
            {
                return new { err_no = 3300, err_msg = "speech format error." };
            }
            if (data > 60 * 16000 * 2)
            {
                return new { err_no = 3308, err_msg = "speech too long." };
            }
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllBytes(file, wav);
            string text;
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("pocketsphinx_continuous", "-infile " + file + " -logfn /dev/null");
                info.RedirectStandardOutput = true;
                using (Process process = Process.Start(info))
                {
                    text = string.Join(" ", process.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                    process.WaitForExit();
                }
            }
            finally
            {
                File.Delete(file);
            }
            if (text == "")
            {
                return new { err_no = 3301, err_msg = "speech quality error." };
            }
            return new { err_no = 0, err_msg = "success.", result = new[] { text } };
        }

        static object Translate(HttpListenerContext context, string body)
        {
            string text = HttpUtility.ParseQueryString(body)["text"];
            if (string.IsNullOrEmpty(text))
            {
                return new { code = "1", msg = "text is empty" };
            }
            return new { code = "0", Msg = "[" + context.Request.QueryString["alang"] + "] " + text };
        }

        static object Login(HttpListenerContext context)
        {
            if (string.IsNullOrEmpty(context.Request.QueryString["account"]))
            {
                return new { code = 400, msg = "account is required" };
            }
            string token = Guid.NewGuid().ToString("N");
            summaryTokens[token] = true;
            return new { code = 200, data = new { token } };
        }

        static object Summary(HttpListenerContext context, string body)
        {
            if (!summaryTokens.ContainsKey(context.Request.Headers["token"] ?? ""))
            {
                return new { code = 401, msg = "token is invalid" };
            }
            // 摘要：第一句话，至多 100 个字符
            string content = ((string)JsonNode.Parse(body)["content"] ?? "").Trim();
            string first = content.Split('.', '!', '?', '。', '！', '？').FirstOrDefault(s => s.Trim() != "") ?? "";
            first = first.Trim();
            return new { code = 200, data = new { data = first.Length > 100 ? first.Substring(0, 100) : first } };
        }

        /// <summary>
        /// 白色空白占位图，320x180 的 24 位 BMP
        /// </summary>
        static byte[] BlankBitmap()
        {
            const int width = 320, height = 180, size = 54 + width * 3 * height;
            byte[] bmp = new byte[size];
            Array.Fill(bmp, (byte)255, 54, size - 54);
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            BitConverter.GetBytes(size).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            return bmp;
        }
    }
}
