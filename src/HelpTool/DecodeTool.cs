/*
 * Decides from the extension and the first twelve bytes whether a file is a WAV, MP3 or PCM
 * recording; any other extension is rejected.
 */
using System;
using System.IO;

namespace DRABEVIK.HelpTool
{
    public class DecodeTool
    {
        /// <summary>
        /// 判断是否为录音笔文件：WAV 以 RIFF…WAVE 开头，MP3 以 ID3 标签或帧同步开头，PCM 不为空
        /// </summary>
        public static bool isRecorderFile(string path)
        {
            byte[] head = new byte[12];
            int count;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // A single read may return fewer bytes for a short file, so every check below
                // first tests count.
                count = fs.Read(head, 0, head.Length);
            }
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".wav":
                    return count == 12 && head[0] == 'R' && head[1] == 'I' && head[2] == 'F' && head[3] == 'F'
                        && head[8] == 'W' && head[9] == 'A' && head[10] == 'V' && head[11] == 'E';
                case ".mp3":
                    return (count >= 3 && head[0] == 'I' && head[1] == 'D' && head[2] == '3')
                        || (count >= 2 && head[0] == 0xFF && (head[1] & 0xE0) == 0xE0);
                case ".pcm":
                    return count > 0;
                default:
                    return false;
            }
        }
    }
}
