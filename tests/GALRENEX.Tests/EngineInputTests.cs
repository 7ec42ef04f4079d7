// エンジン: マウス入力の状態、ボタンの状態遷移、数字描画、データセットの保存と読み込み
using System;
using System.Collections.Generic;
using System.IO;
using JaldaFen;
using Microsoft.Xna.Framework;
using JaldaFen_SECOND;
using GALRENEX;
using Xunit;

namespace GALRENEX.Tests
{
    /// <summary>
    /// Each test starts the game with GameHost.Start. Work that touches engine objects runs through
    /// GameHost.Do or Get, and time advances with GameHost.Frames.
    /// </summary>
    public class EngineInputTests
    {
        // press→hold→release の間、毎フレーム look() の値を記録する
        static List<T> RecordClick<T>(int button, Func<T> look, int x = 640, int y = 700)
        {
            // The cursor is placed before recording so every frame sees the same position.
            GameHost.MoveMouse(x, y);
            var seen = new List<T>();
            // A task registered to run each frame samples look() once per frame.
            Task rec = GameHost.EveryFrame(() => seen.Add(look()));
            // Two idle frames, four pressed and four released give every expected step at least
            // one frame.
            GameHost.Frames(2);
            GameHost.XDoTool("mousedown " + button);
            GameHost.Frames(4);
            GameHost.XDoTool("mouseup " + button);
            GameHost.Frames(4);
            // The recorder is removed before reading, and the list is copied inside Get so the
            // caller gets a snapshot.
            GameHost.Do(() => TaskManager.TargetKill(rec));
            return GameHost.Get(() => new List<T>(seen));
        }

        // 続けて同じ値をまとめる
        static List<T> Steps<T>(List<T> seen)
        {
            var steps = new List<T>();
            // Collapses runs. For example, [A,A,B,B,A] becomes [A,B,A].
            foreach (T v in seen) if (steps.Count == 0 || !Equals(steps[steps.Count - 1], v)) steps.Add(v);
            return steps;
        }

        [Fact]
        public void LeftClickGivesEachStateOnItsFrame()
        {
            GameHost.Start();
            // For xdotool, button 1 is the left button and 3 is the right.
            var seen = RecordClick(1, () => GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK));
            // ゲームの呼び名で: 離している → 押している間 DOWN → 離した1フレームだけ UP → 離している
            Assert.Equal(new[] { BUTTONSTATUS.NG, BUTTONSTATUS.DOWN, BUTTONSTATUS.UP, BUTTONSTATUS.NG }, Steps(seen));
            // TRG_DOWN_NOW has no step of its own in the list above, so it shares a value with one
            // of those names. This checks that the value is seen in exactly one frame.
            Assert.Single(seen, BUTTONSTATUS.TRG_DOWN_NOW);
            // A left click must never report ON for the right-button query.
            Assert.DoesNotContain(BUTTONSTATUS.ON, RecordClick(1, () => GV.P_Input.GetButtonData(BUTTONDATA.RIGHT_MOUSE)));
        }

        [Fact]
        public void AnyClickAnswersEitherButton()
        {
            GameHost.Start();
            // The right button (3) and the left button (1) must both give the same ANY_CLICK
            // sequence.
            foreach (int button in new[] { 3, 1 })
            {
                var seen = RecordClick(button, () => GV.P_Input.GetButtonData(BUTTONDATA.ANY_CLICK));
                // ANY_CLICK shows no change while held and reports only the release frame.
                Assert.Equal(new[] { BUTTONSTATUS.OFF, BUTTONSTATUS.RELEASE, BUTTONSTATUS.OFF }, Steps(seen));
                Assert.Single(seen, BUTTONSTATUS.RELEASE);
            }
        }

        [Fact]
        public void ButtonUnderCursorGoesNormalOnDownClick()
        {
            GameHost.Start();
            DdButton button = GameHost.Get(() => new DdButton(9, 900, 600, 128, 64, 128, 64));
            GameHost.MoveMouse(700, 600);
            // With the cursor at (700,600), away from the click point used below, the button is
            // not under it.
            Assert.Equal(DdButton.ButtonStatus.NOT_PRESSED, GameHost.Get(() => button.GetButtonStatusAndDraw()));
            var seen = RecordClick(1, () => button.GetButtonStatusAndDraw(), 950, 630);
            // Hovering over the button gives CURSOL, holding gives PUSHING, one frame of CLICKED
            // follows release, then MOUSE_MOUNT while the cursor stays over it.
            Assert.Equal(new[] { DdButton.ButtonStatus.CURSOL, DdButton.ButtonStatus.PUSHING, DdButton.ButtonStatus.CLICKED,
                DdButton.ButtonStatus.MOUSE_MOUNT }, Steps(seen));
            Assert.Single(seen, DdButton.ButtonStatus.CLICKED);
        }

        [Fact]
        public void SuujiDrawsNegativeNumberWithEachDigitsWidth()
        {
            GameHost.Start();
            GameHost.Do(() =>
            {
                Tex2D tex = new Tex2D(0, 10, 0, 0, 16, 16);
                DsSuuji suuji = new DsSuuji(tex, 10);
                int before = GV.G_Main.DrawCallList_2D.Count;
                suuji.Draw(500, 300, -120, 255, 2);   // 右揃え
                var calls = GV.G_Main.DrawCallList_2D.GetRange(before, 3);
                // Draws -120 right-aligned. The three recorded calls are the digits 1, 2 and 0,
                // 10px apart, so the last one ends at x=500.
                Assert.Equal(new[] { 1, 2, 0 }, calls.ConvertAll(c => c.Params.UseVertNum).ToArray());
                Assert.Equal(new[] { 470f, 480f, 490f }, calls.ConvertAll(c => c.Params.DrawStartPosi.X).ToArray());
                // The test's draw calls are removed from the shared list so they do not stay in
                // the frame's queue.
                GV.G_Main.DrawCallList_2D.RemoveRange(before, 3);
            });
        }

        // draw() が積んだ描画命令（積んだものは一覧から外す）。ゲームスレッドで呼ぶ
        static List<DdMain.DrawCall> Queued(Action draw)
        {
            // Everything appended after this count belongs to draw().
            int before = GV.G_Main.DrawCallList_2D.Count;
            draw();
            var calls = GV.G_Main.DrawCallList_2D.GetRange(before, GV.G_Main.DrawCallList_2D.Count - before);
            GV.G_Main.DrawCallList_2D.RemoveRange(before, calls.Count);
            return calls;
        }

        [Fact]
        public void SpritesCullByDrawPositionAndStayInTheirArea()
        {
            GameHost.Start();
            GameHost.Do(() =>
            {
                // 位置だけ動かした絵: 画面の外は積まず、画面の中は積む
                Assert.Empty(Queued(() => new Tex2D(9, 1, 0, 0, 64, 64).Draw(2000, 300)));
                // The 1400 given at construction does not cull the sprite when it is drawn at
                // (100,100).
                Assert.Single(Queued(() => new Tex2D(9, 1, 1400, 0, 64, 64).Draw(100, 100)));
                // 升の倍数でない 100×80 のタイル: 描く範囲も切り出す範囲 (192×192) も外へ出ない
                foreach (var c in Queued(() => new DsTileTex(9, 100, 80, 0, 0, 64, 64, 7).Draw(0, 0)))
                {
                    // Start plus width times scale is the right edge of each tile piece. It must
                    // end between one cell (64) and the tile's width (100).
                    Assert.InRange(c.Params.DrawStartPosi.X + c.Params.DrawArea.Width * c.Params.DrawSize.X, 64f, 100f);
                    Assert.InRange(c.Params.DrawStartPosi.Y + c.Params.DrawArea.Height * c.Params.DrawSize.Y, 64f, 80f);
                    // Priv reads the private Base_Tex2D field so the cut rectangle for the used
                    // cell can be checked.
                    var cut = ((Tex2D)GameHost.Priv(c, "Base_Tex2D")).BaseTexCutArea[c.Params.UseVertNum];
                    Assert.True(cut.Right <= 192 && cut.Bottom <= 192, cut.ToString());
                }
                // タイルのボタンは不透明で描く
                Assert.All(Queued(() => new DsTileButton(9, 128, 128, 64, 64, 7, null, 0, 0, 192, 0).GetButtonStatusAndDraw()),
                    c => Assert.Equal(255, c.Params.Alpha));
                // 幅 2048 のゲージは 1024 ずつ描く
                var gage = Queued(() => new DdGage(9, 1, 0, 0, 2048, 13, 100).Draw(0, 300, 100f));
                // A 2048-wide gauge is split into two calls starting at 0 and 1024.
                Assert.Equal(new[] { 0f, 1024f }, gage.ConvertAll(c => c.Params.DrawStartPosi.X).ToArray());
                // フェードイン (20) のあるエフェクトもフェードアウト (30→41) する
                var logo = new DsEffectGra("data/effect/logo");
                logo.DrawObj[0].Fadeout_Start_Frame = 30;
                // The integer result truncates, so 42.5 becomes 42 and, below, 33.3 becomes 33.
                // The fourth argument replaces 255 as the base alpha.
                Assert.Equal(42, Queued(() => logo.Draw(0, 0, 40))[0].Params.Alpha);         // 255 * 2/12
                Assert.Equal(33, Queued(() => logo.Draw(0, 0, 40, 200f))[0].Params.Alpha);   // 200 * 2/12
                logo.End();
            });
        }

        [Fact]
        public void FrameKeepsCameraAndDrawsToScreenAfterTextureRender()
        {
            GameHost.Start();
            // Adds 1 to x, so the check below implies the camera started at (0,10,8), which is
            // restored later.
            GameHost.Do(() => GV.G_Main.SetCameraParamPlus(CAMERADATA.POSITION, 1, 0, 0));
            GameHost.Frames(2);
            GameHost.Do(() =>
            {
                Assert.Equal(new Vector3(1, 10, 8), GV.G_Main.GetCameraParam(CAMERADATA.POSITION));
                GV.G_Main.SetCameraParam(Vector3.Zero, new Vector3(0, 0, 5));
                GV.G_Main.SetCameraAngleParam(MathHelper.PiOver2);
                // The angle change must keep the target 5 away from the origin, to three decimals.
                Assert.Equal(5f, GV.G_Main.GetCameraParam(CAMERADATA.TARGET).Length(), 3);
                GV.G_Main.SetCameraParam(new Vector3(0, 10, 8), Vector3.Zero);
                // 空の枠がある絵の一覧も読み直せる
                TexData[] texs = GV.G_Main.SystemTexture;
                // A one-slot array with an empty entry must reload without failing. The real list
                // is put back afterwards.
                GV.G_Main.SystemTexture = new TexData[1];
                GV.G_Main.ReloadTexture();
                GV.G_Main.SystemTexture = texs;
            });
            DdRenderTex rt = GameHost.Get(() =>
            {
                var r = new DdRenderTex(64, 64);
                r.StartRenderToTexture();
                new Tex2D(9, 1, 0, 0, 16, 16).Draw(0, 0);
                r.EndRenderToTexture();
                return r;
            });
            GameHost.Frames(1);
            // After rendering to a texture and one more frame, no render target is bound, so
            // drawing has returned to the screen.
            Assert.Empty(GameHost.Get(() => GV.G_Main.GraphicsDevice.GetRenderTargets()));
            GameHost.Do(() => rt.End());
        }

        [Fact]
        public void DataSetSavesAndLoadsBackTheSameValues()
        {
            GameHost.Start();
            // A temporary folder receives the saved copy. It is deleted at the end.
            string dir = Path.Combine(Path.GetTempPath(), "galrenex_cbd");
            Directory.CreateDirectory(dir);
            DdDataSet org = new DdDataSet();
            org.Load("data/cbd");
            // A "\n"-only line break that the round trip must keep.
            org.SetData_S((int)FORMAT.SEIRYOKU, 0, (int)DSEIRYOKU.SETUMEI, 0, "一行目\n二行目");   // エディタ (Mono) の改行
            // The new ITEM row keeps its default name, which contains a space, so name storage
            // with spaces is checked.
            org.ADdData_L((int)FORMAT.ITEM);   // 既定の名前 "No Name" (空白入り)
            org.SaveAS(dir);
            DdDataSet back = new DdDataSet();
            back.Load(dir);
            Assert.Equal(org.GetFormatNum(), back.GetFormatNum());
            for (int f = 0; f < org.GetFormatNum(); f++)
            {
                Assert.Equal(org.GetFormatName(f), back.GetFormatName(f));
                Assert.Equal(org.GetNumData_L(f), back.GetNumData_L(f));
                for (int l = 0; l < org.GetNumData_L(f); l++)
                {
                    Assert.Equal(org.GetData_L_Name(f, l), back.GetData_L_Name(f, l));
                    for (int p = 0; p < org.GetNumFormatParts(f); p++)
                        for (int s = 0; s < org.GetData_S_Num(f, l, p); s++)
                            Assert.Equal(org.GetData_S(f, l, p, s).Replace("\n", "\r\n"), back.GetData_S(f, l, p, s));
                }
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CsvExportImportsBackIncludingAnEmptyPage()
        {
            GameHost.Start();
            string csv = Path.Combine(Path.GetTempPath(), "galrenex_page.csv");
            DdDataSet ds = new DdDataSet();
            ds.Load("data/cbd");
            int unit = (int)FORMAT.UNIT, item = (int)FORMAT.ITEM;
            ds.ExportCVS(csv, unit, 0);
            ds.SetData_S(unit, 0, (int)DUNIT.ATTACK, 0, "99");
            ds.UpdateCSV(csv, unit, 0);
            // Importing the CSV exported before the edit restores ATTACK to the value the game
            // itself loaded.
            Assert.Equal(CL17D.GetString(FORMAT.UNIT, 0, DUNIT.ATTACK, 0), ds.GetData_S(unit, 0, (int)DUNIT.ATTACK, 0));
            // Commas and quotes must survive CSV quoting.
            ds.SetData_S(unit, 0, (int)DUNIT.NAME, 1, "剣,\"盾\"");   // カンマと引用符の入った文字列
            ds.ExportCVS(csv, unit, 0);
            ds.UpdateCSV(csv, unit, 0);
            Assert.Equal("剣,\"盾\"", ds.GetData_S(unit, 0, (int)DUNIT.NAME, 1));
            // Columns not edited must come back unchanged after the import.
            Assert.Equal(CL17D.GetString(FORMAT.UNIT, 0, DUNIT.NO, 1), ds.GetData_S(unit, 0, (int)DUNIT.NO, 1));
            // Importing must not add or drop rows.
            Assert.Equal(CL17D.GetDataNum(FORMAT.UNIT, 0), ds.GetData_S_Num(unit, 0, 0));
            ds.ExportCVS(csv, item, 0);   // 行のない大分類は見出しだけ
            ds.UpdateCSV(csv, item, 0);
            // ITEM has no rows here, so the exported page holds only the header and importing it
            // leaves zero rows.
            Assert.Equal(0, ds.GetData_S_Num(item, 0, 0));
            File.Delete(csv);
        }
    }
}
