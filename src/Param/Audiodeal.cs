using System;
using System.Diagnostics;
using System.IO;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 音频处理：复制、转码、切分 (ffmpeg)
    /// </summary>
    public static class Audiodeal
    {
        /// <summary>
        /// 当前时间的 Unix 秒数
        /// </summary>
        public static int CurrentTimeToSecond()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// 把选中的文件复制到临时目录，命名为 tempt.mp3
        /// </summary>
        public static void CopyFile(string src)
        {
            File.Copy(src, Path.Combine(FilePath.TempPath, "tempt.mp3"), true);
        }

        /// <summary>
        /// 转成 16k 单声道 16 位 wav：临时目录下的 tempt.wav
        /// </summary>
        public static void ConvertVideo(string path)
        {
            Ffmpeg("-i \"" + path + "\" -ar 16000 -ac 1 -acodec pcm_s16le \"" + Path.Combine(FilePath.TempPath, "tempt.wav") + "\"");
        }

        /// <summary>
        /// 把 tempt.wav 切成 60 秒一段：audio000.wav、audio001.wav …
        /// </summary>
        public static void CutFile()
        {
            // 每帧 1600 个采样 (0.1 秒)，切点正好落在 60 秒
            Ffmpeg("-i \"" + Path.Combine(FilePath.TempPath, "tempt.wav") + "\" -af asetnsamples=n=1600 -acodec pcm_s16le -f segment -segment_time 60 \""
                + Path.Combine(FilePath.TempPath, "audio%03d.wav") + "\"");
        }

        /// <summary>
        /// 运行 ffmpeg：程序目录下的 ffmpeg.exe，否则 PATH 上的 ffmpeg
        /// </summary>
        private static void Ffmpeg(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
            ProcessStartInfo info = new ProcessStartInfo(File.Exists(exe) ? exe : "ffmpeg", "-y -loglevel error " + arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
            }
        }
    }
}
