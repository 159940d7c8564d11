/*
 * Shared test helpers: they start the stub server once on the program's default address, make
 * fresh work folders, and produce spoken test audio with espeak-ng and ffmpeg.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using DRABEVIK.Stubs;
using Xunit;

// 测试共用静态的路径、令牌与设置，逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRABEVIK.Tests
{
    /// <summary>
    /// 本机的替身服务 (程序设置的默认地址) 与测试音频
    /// </summary>
    static class StandIn
    {
        /// <summary>
        /// Lazy runs the start once per process however many constructors call Start; a start that
        /// fails with HttpListenerException still yields true, so later calls do not retry it.
        /// </summary>
        static readonly Lazy<bool> server = new Lazy<bool>(() =>
        {
            try
            {
                StubServer.Start("http://127.0.0.1:8008/");
            }
            catch (HttpListenerException)
            {
                // 地址已被占用：替身服务已在运行 (README 的启动命令)
            }
            return true;
        });

        public static void Start()
        {
            _ = server.Value;
        }

        /// <summary>
        /// 新的空目录
        /// </summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "work", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// 用 espeak-ng 读出 text，之后补 silence 秒静音，由 ffmpeg 存为 file (格式看扩展名)
        /// </summary>
        public static string Speak(string text, int silence, string file)
        {
            string wav = file + ".speech.wav";
            Run("espeak-ng", "-v en-us -s 130 -w \"" + wav + "\" \"" + text + "\"");
            // apad=pad_dur appends silence seconds of quiet after the speech, and -ar 22050 sets a
            // sample rate other than the 16 kHz the stub recognizer accepts.
            Run("ffmpeg", "-y -loglevel error -i \"" + wav + "\" -af apad=pad_dur=" + silence + " -ar 22050 \"" + file + "\"");
            return file;
        }

        static void Run(string exe, string arguments)
        {
            // A non-zero exit code fails the calling test at once.
            using (Process process = Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
