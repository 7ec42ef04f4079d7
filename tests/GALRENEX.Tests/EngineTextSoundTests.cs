// Engine text layout, music and sound effect tests (audio needs ALSOFT_DRIVERS=null on machines without a sound device)
using System.IO;
using System.Text;
using JaldaFen;
using Xunit;

namespace GALRENEX.Tests
{
    public class EngineTextSoundTests
    {
        public EngineTextSoundTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        [Fact]
        public void TextLaysOutOnRowsAndCells()
        {
            // "\n" breaks, the 4th character of a line wraps (3 per line), half-width advances 8 px
            var g = DdOrgTextDraw.Layout("あA\n漢字ab", 3, 20, false);
            Assert.Equal(6, g.Count);
            Assert.Equal((0, 283, 0, 0), (g[0].Tex, g[0].Cell, g[0].X, g[0].Y));     // あ = 4区2点
            Assert.Equal((2, (int)'A', 16, 0), (g[1].Tex, g[1].Cell, g[1].X, g[1].Y));
            Assert.Equal((0, 1818, 0, 20), (g[2].Tex, g[2].Cell, g[2].X, g[2].Y));   // 漢 = 20区33点
            Assert.Equal((2, (int)'a', 32, 20), (g[4].Tex, g[4].Cell, g[4].X, g[4].Y));
            Assert.Equal((2, (int)'b', 0, 40), (g[5].Tex, g[5].Cell, g[5].X, g[5].Y));
        }

        [Fact]
        public void MusicKeepsPlayingTrackAndReplacesWithNewOne()
        {
            Directory.CreateDirectory("data/music");
            File.WriteAllBytes("data/music/test_a.mp3", SilentMp3(40));
            File.WriteAllBytes("data/music/test_b.mp3", SilentMp3(40));
            GV.P_Timer = new DdTimeController(null);
            var m = new MusicController();
            m.SetDataAndPlay("test_a.mp3", true);
            var first = m.Cur;
            Assert.NotNull(first);
            m.FadeOutCalc();
            m.SetDataAndPlay("test_a.mp3", false);
            Assert.Same(first, m.Cur);
            m.SetDataAndPlay("test_b.mp3", false);
            Assert.Equal("test_b.mp3", m.CurFilePath);
            Assert.NotSame(first, m.Cur);
            Assert.Same(first, m.Old);   // fading out
            m.End();
            File.Delete("data/music/test_a.mp3");
            File.Delete("data/music/test_b.mp3");
        }

        [Fact]
        public void SoundFromWavPlays()
        {
            string path = Path.Combine(Path.GetTempPath(), "galrenex_test.wav");
            File.WriteAllBytes(path, SilentWav(4410));
            GV.ContentUseType = GV.CONTENT_USE_TYPE.RAW_DATA;
            var s = new Sound(path, "sound/none", 0.5f, 0);
            Assert.NotNull(s.Se);
            s.Play();
            s.End();
            File.Delete(path);
        }

        // MPEG-1 Layer III, 128 kbps, 44.1 kHz, mono: 417-byte frames whose zero side info decodes to silence
        static byte[] SilentMp3(int frames)
        {
            var b = new byte[417 * frames];
            for (int f = 0; f < frames; f++)
            {
                b[f * 417] = 0xFF; b[f * 417 + 1] = 0xFB; b[f * 417 + 2] = 0x90; b[f * 417 + 3] = 0xC0;
            }
            return b;
        }

        // 16-bit mono 44.1 kHz PCM
        static byte[] SilentWav(int samples)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2); w.Write(new byte[samples * 2]);
            return ms.ToArray();
        }
    }
}
