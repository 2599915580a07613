/*
 * Reads format fields from a WAV header and runs ffmpeg to turn an input into the 16 kHz, 16-bit
 * mono WAV that recognition expects, written to the temp folder under the current directory.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace DRABEVIK.tool
{
    /// <summary>
    /// WAV 头中的格式信息
    /// </summary>
    public struct WavInfo
    {
        public ushort wchannels;
        public uint dwsamplespersec;
        public ushort wbitspersample;
    }

    public class ClassUtils
    {
        /// <summary>
        /// 读取 44 字节的 WAV 头：声道数在 22，采样率在 24，位深在 34
        /// </summary>
        public static WavInfo getWavInfo(string path)
        {
            byte[] head = new byte[44];
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The offsets are fixed, so they are right only for a canonical 44-byte header; a
                // file shorter than 44 bytes leaves the missing fields zero.
                fs.Read(head, 0, head.Length);
            }
            WavInfo info = new WavInfo();
            info.wchannels = BitConverter.ToUInt16(head, 22);
            info.dwsamplespersec = BitConverter.ToUInt32(head, 24);
            info.wbitspersample = BitConverter.ToUInt16(head, 34);
            return info;
        }

        /// <summary>
        /// 用 ffmpeg 转成 16000 Hz、16 位、单声道、44 字节文件头的 wav，放在当前目录的 temp 文件夹；失败时抛出异常
        /// </summary>
        public static void ConvertAudio(string path)
        {
            // The output keeps the input's base name, so a.mp3 and a.pcm both write a.wav, and
            // with -y the later run replaces the earlier.
            string output = Path.Combine(Environment.CurrentDirectory, "temp", Path.GetFileNameWithoutExtension(path) + ".wav");
            // PCM 文件没有文件头，需告诉 ffmpeg 它的格式
            string input = path.EndsWith(".pcm", StringComparison.OrdinalIgnoreCase) ? "-f s16le -ar 16000 -ac 1 " : "";
            ProcessStartInfo psi = new ProcessStartInfo("ffmpeg",
                "-nostdin -y -loglevel error " + input + "-i \"" + path + "\" -ar 16000 -ac 1 -acodec pcm_s16le -bitexact \"" + output + "\"");
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            using (Process process = Process.Start(psi))
            {
                process.WaitForExit();
                // A nonzero exit, such as when the temp folder is missing or the input holds no
                // audio, becomes an exception.
                if (process.ExitCode != 0)
                {
                    throw new Exception("ffmpeg 转换失败：" + path);
                }
            }
        }
    }
}
