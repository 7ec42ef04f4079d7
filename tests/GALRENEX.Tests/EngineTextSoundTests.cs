// Engine text layout, music and sound effect tests (audio needs ALSOFT_DRIVERS=null on machines without a sound device)
using System.IO;
using System.Text;
using JaldaFen;
using Xunit;

namespace GALRENEX.Tests
{
    public class EngineTextSoundTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test in the class;
        /// it makes legacy code-page encodings available to Encoding.GetEncoding, which .NET Core
        /// does not include by default.
        /// </summary>
        public EngineTextSoundTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        [Fact]
        public void TextLaysOutOnRowsAndCells()
        {
            // "\n" breaks, the 4th character of a line wraps (3 per line), half-width advances 8 px
            var g = DdOrgTextDraw.Layout("あA\n漢字ab", 3, 20, false);
            // Seven characters give six glyphs, because the line break itself produces no glyph.
            Assert.Equal(6, g.Count);
            // The expected cells fit (row - 1) * 94 + (point - 1) for the codes in the trailing
            // comments: (4 - 1) * 94 + (2 - 1) = 283, and for 漢 (20 - 1) * 94 + (33 - 1) = 1818.
            Assert.Equal((0, 283, 0, 0), (g[0].Tex, g[0].Cell, g[0].X, g[0].Y));     // あ = 4区2点
            // Half-width characters come from texture 2, with the character code as the cell. A
            // sits at x 16 because the full-width あ before it advanced 16 px.
            Assert.Equal((2, (int)'A', 16, 0), (g[1].Tex, g[1].Cell, g[1].X, g[1].Y));
            Assert.Equal((0, 1818, 0, 20), (g[2].Tex, g[2].Cell, g[2].X, g[2].Y));   // 漢 = 20区33点
            // 漢 and 字 each advance 16 px on the second row, at y 20 (the row height), so a lands
            // at x 32.
            Assert.Equal((2, (int)'a', 32, 20), (g[4].Tex, g[4].Cell, g[4].X, g[4].Y));
            // b would be the fourth character on its line, past the limit of 3, so it wraps to x 0
            // on the third row, at y 2 * 20 = 40.
            Assert.Equal((2, (int)'b', 0, 40), (g[5].Tex, g[5].Cell, g[5].X, g[5].Y));
        }

        [Fact]
        public void MusicKeepsPlayingTrackAndReplacesWithNewOne()
        {
            // ゲームの MusicController から、実際の data/music の曲で
            GameHost.Start();
            GameHost.Do(() =>
            {
                CL17G.MusicCtrl.Play(GALRENEX.MusicController.TYPE.OPENING_MUSIC, false);
                // Cur holds the player object of the opening track; the asserts below compare
                // object identity against it.
                var first = GV.P_Music.Cur;
                Assert.NotNull(first);
                // The same object must still be current after this request, so asking for a track
                // that is already playing does not replace it.
                GV.P_Music.SetDataAndPlay("kanashimi.mp3", false);
                Assert.Same(first, GV.P_Music.Cur);
                // Switching to the field track makes Cur a new object whose file is makuragi.mp3,
                // and the previous object moves to Old.
                CL17G.MusicCtrl.Play(GALRENEX.MusicController.TYPE.FIELD_MUSIC, true);
                Assert.Equal("makuragi.mp3", GV.P_Music.CurFilePath);
                Assert.NotSame(first, GV.P_Music.Cur);
                Assert.Same(first, GV.P_Music.Old);   // フェードアウト中
            });
        }

        [Fact]
        public void SoundFromWavPlays()
        {
            GameHost.Start();
            GameHost.Do(() =>
            {
                // The relative path resolves against the working directory that GameHost.Start
                // set; a non-null Se shows the wav was loaded.
                var s = new Sound("data/sound/button58.wav", "sound/button58", 0.5f, 0);
                Assert.NotNull(s.Se);
                s.Play();
                s.End();
            });
        }

        [Fact]
        public void TimerAnimationScriptAndPartListKeepWorking()
        {
            GameHost.Start();
            GameHost.Do(() =>
            {
                // FPS は 1 秒あたりのフレーム数
                var timer = new DdTimeController(null);
                // Sleeping 20 ms makes the measured frame time nonzero, so 1 / delta is finite.
                // With a delta near 0.02 s, both sides of the check come to about 50 once
                // truncated to int.
                System.Threading.Thread.Sleep(20);
                timer.CalcTime();
                Assert.Equal((int)(1.0 / timer.GetDeltaTime(false)), (int)timer.GetFPS());
                // 回数を決めた繰り返しは 2 周して最初の値で止まる
                var f = new DdFloat();
                f.SetData(new[] { 0.0001f, 0.0001f }, new[] { 3f, 10f });
                f.SetRepeatNum(1);
                // The six Calc calls are meant to run past the end of both passes. After that the
                // value must rest on the first key, 3, not on the last, 10.
                for (int i = 0; i < 6; i++) f.Calc();
                Assert.Equal(3f, f.GetValue());
                // Reset の後も読み込める
                var script = new JaldaFen_SECOND.DsScript();
                script.Load("int a = 1\nDRAW---");
                script.Reset();
                script.Load("int b = 2\nDRAW---");
                // ValueName is private and is read by reflection. If it holds only b, Reset
                // cleared the a from the first script and the second Load still registered its own
                // variable.
                Assert.Equal(new[] { "b" }, (System.Collections.Generic.List<string>)GameHost.Priv(script, "ValueName"));
                // 一覧の部品を作れる
                var list = new Tex2DList(9, 1, 16, 16);
                // The test does not keep the part; constructing it with the list is enough to add
                // it to TexPartsList.
                new Tex2DList.TexPart(list);
                Assert.Single(list.TexPartsList);
            });
        }
    }
}
