/*
 * Tests the recording check and the conversion on files written to a temporary folder. Hand-built
 * WAVs and raw byte files are checked by extension and header, then converted through ffmpeg and
 * their output headers read back. The conversion test needs ffmpeg on the path.
 */
using System;
using System.IO;
using System.Text;
using DRABEVIK.HelpTool;
using DRABEVIK.tool;
using Xunit;

namespace DRABEVIK.Tests
{
    public class ConvertTests
    {
        /// <summary>
        /// Created once for the test class and shared by both tests, so file names must differ
        /// between them.
        /// </summary>
        private static readonly string dir = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// Writes a canonical 44-byte-header PCM WAV holding one second of a 440 Hz tone.
        /// </summary>
        private static string WriteWav(string name, int rate, short channels)
        {
            string path = Path.Combine(dir, name);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // Data bytes for one second of 16-bit samples, e.g. 16000 Hz mono gives 32000.
                int data = rate * channels * 2;
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write(channels); w.Write(rate); w.Write(rate * channels * 2);
                w.Write((short)(channels * 2)); w.Write((short)16); w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data);
                for (int i = 0; i < rate * channels; i++)
                {
                    // Integer division by channels gives every channel of a frame the same sample
                    // value.
                    w.Write((short)(8000 * Math.Sin(2 * Math.PI * 440 * (i / channels) / rate)));
                }
            }
            return path;
        }

        private static string WriteBytes(string name, params byte[] bytes)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void IsRecorderFileAcceptsOnlyRecordingsOfTheOfferedKinds()
        {
            Assert.True(DecodeTool.isRecorderFile(WriteWav("a.wav", 16000, 1)));
            Assert.True(DecodeTool.isRecorderFile(WriteBytes("id3.mp3", (byte)'I', (byte)'D', (byte)'3', 4, 0)));
            Assert.True(DecodeTool.isRecorderFile(WriteBytes("sync.MP3", 0xFF, 0xFB, 0x90, 0x64)));
            Assert.True(DecodeTool.isRecorderFile(WriteBytes("a.pcm", 1, 2)));

            Assert.False(DecodeTool.isRecorderFile(WriteBytes("text.wav", Encoding.ASCII.GetBytes("just some text, not a wave"))));
            Assert.False(DecodeTool.isRecorderFile(WriteBytes("text.mp3", Encoding.ASCII.GetBytes("text"))));
            Assert.False(DecodeTool.isRecorderFile(WriteBytes("empty.pcm")));
            // A valid WAV with a .txt extension fails, because the extension alone picks the
            // check.
            Assert.False(DecodeTool.isRecorderFile(WriteWav("a.txt", 16000, 1)));
        }

        [Fact]
        public void ConvertAudioLeaves16kMonoWavInTemp()
        {
            string wav = WriteWav("stereo.wav", 44100, 2);
            WavInfo info = ClassUtils.getWavInfo(wav);
            Assert.Equal((44100u, (ushort)16, (ushort)2), (info.dwsamplespersec, info.wbitspersample, info.wchannels));
            // Raw PCM has no header: ffmpeg must be told it is 16 kHz 16-bit mono.
            string pcm = WriteBytes("raw.pcm", File.ReadAllBytes(WriteWav("mono.wav", 16000, 1))[44..]);

            // ConvertAudio writes into temp under the current directory, so the test points the
            // current directory at a fresh folder that has temp in it and restores it afterwards.
            string work = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(work, "temp"));
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = work;
            try
            {
                ClassUtils.ConvertAudio(wav);
                ClassUtils.ConvertAudio(pcm);
                // An MP3 that passes the header check but holds no audio: ffmpeg fails, and so must the call.
                string broken = WriteBytes("broken.mp3", 0xFF, 0xFB, 0x90, 0x64, 1, 2, 3);
                // Passes the header check only because its first two bytes form a frame sync.
                Assert.True(DecodeTool.isRecorderFile(broken));
                Assert.ThrowsAny<Exception>(() => ClassUtils.ConvertAudio(broken));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            // raw.pcm converts to raw.wav, since the output keeps the base name.
            foreach (string name in new[] { "stereo.wav", "raw.wav" })
            {
                string output = Path.Combine(work, "temp", name);
                WavInfo converted = ClassUtils.getWavInfo(output);
                Assert.Equal((16000u, (ushort)16, (ushort)1), (converted.dwsamplespersec, converted.wbitspersample, converted.wchannels));
                byte[] bytes = File.ReadAllBytes(output);
                // Finding data at offset 36 shows the output header has no extra chunk and is 44
                // bytes long.
                Assert.Equal("data", Encoding.ASCII.GetString(bytes, 36, 4));
                // One second at 16 kHz 16-bit mono is 32000 data bytes, so this lower bound is
                // loose.
                Assert.True(bytes.Length > 44 + 16000);
            }
        }
    }
}
