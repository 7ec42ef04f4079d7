// エンジン: マウス入力の状態、ボタンの状態遷移、数字描画、データセットの保存と読み込み
using System.Collections.Generic;
using System.IO;
using JaldaFen;
using JaldaFen_SECOND;
using Xunit;

namespace GALRENEX.Tests
{
    public class EngineInputTests
    {
        static BUTTONSTATUS State(BUTTONDATA b) { return GameHost.Get(() => GV.P_Input.GetButtonData(b)); }

        [Fact]
        public void LeftClickGivesEachStateOnItsFrame()
        {
            GameHost.Start();
            GameHost.MoveMouse(640, 700);
            Assert.Equal(BUTTONSTATUS.NG, State(BUTTONDATA.LEFTCLICK));
            GameHost.XDoTool("mousedown 1");
            GameHost.Frames(1);
            for (int i = 0; i < 3; i++) Assert.Equal(BUTTONSTATUS.DOWN, State(BUTTONDATA.LEFT_MOUSE));   // 押している間
            GameHost.XDoTool("mouseup 1");
            GameHost.Frames(1);
            // 離したフレームだけ、ゲームの各呼び名で一回きり
            Assert.Equal(BUTTONSTATUS.TRG_DOWN_NOW, State(BUTTONDATA.MAINCLICK));
            Assert.Equal(BUTTONSTATUS.OFF, State(BUTTONDATA.LEFT));
            Assert.Equal(BUTTONSTATUS.OFF, State(BUTTONDATA.RIGHT_MOUSE));
        }

        [Fact]
        public void AnyClickAnswersEitherButton()
        {
            GameHost.Start();
            GameHost.MoveMouse(640, 700);
            foreach (int button in new[] { 3, 1 })
            {
                GameHost.XDoTool("mousedown " + button);
                GameHost.Frames(2);
                Assert.Equal(BUTTONSTATUS.OFF, State(BUTTONDATA.ANY_CLICK));
                GameHost.XDoTool("mouseup " + button);
                GameHost.Frames(1);
                Assert.Equal(BUTTONSTATUS.RELEASE, State(BUTTONDATA.ANY_CLICK));
                GameHost.Frames(3);
            }
        }

        [Fact]
        public void ButtonUnderCursorGoesNormalOnDownClick()
        {
            GameHost.Start();
            DdButton button = GameHost.Get(() => new DdButton(9, 900, 600, 128, 64, 128, 64));
            var seen = new List<DdButton.ButtonStatus>();
            System.Action look = () => seen.Add(GameHost.Get(() => button.GetButtonStatusAndDraw()));

            GameHost.MoveMouse(700, 600); look();
            GameHost.MoveMouse(950, 630); look();
            GameHost.XDoTool("mousedown 1"); GameHost.Frames(1); look();
            GameHost.XDoTool("mouseup 1"); GameHost.Frames(1); look();
            GameHost.Frames(1); look();
            Assert.Equal(new[] { DdButton.ButtonStatus.NOT_PRESSED, DdButton.ButtonStatus.CURSOL, DdButton.ButtonStatus.PUSHING,
                DdButton.ButtonStatus.CLICKED, DdButton.ButtonStatus.MOUSE_MOUNT }, seen);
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
                Assert.Equal(new[] { 1, 2, 0 }, calls.ConvertAll(c => c.Params.UseVertNum).ToArray());
                Assert.Equal(new[] { 470f, 480f, 490f }, calls.ConvertAll(c => c.Params.DrawStartPosi.X).ToArray());
                GV.G_Main.DrawCallList_2D.RemoveRange(before, 3);
            });
        }

        [Fact]
        public void DataSetSavesAndLoadsBackTheSameValues()
        {
            GameHost.Start();
            string dir = Path.Combine(Path.GetTempPath(), "galrenex_cbd");
            Directory.CreateDirectory(dir);
            DdDataSet org = new DdDataSet();
            org.Load("data/cbd");
            org.SaveAS(dir);
            DdDataSet back = new DdDataSet();
            back.Load(dir);
            Assert.Equal(org.GetFormatNum(), back.GetFormatNum());
            for (int f = 0; f < org.GetFormatNum(); f++)
            {
                Assert.Equal(org.GetFormatName(f), back.GetFormatName(f));
                Assert.Equal(org.GetNumData_L(f), back.GetNumData_L(f));
                for (int l = 0; l < org.GetNumData_L(f); l++)
                    for (int p = 0; p < org.GetNumFormatParts(f); p++)
                        for (int s = 0; s < org.GetData_S_Num(f, l, p); s++)
                            Assert.Equal(org.GetData_S(f, l, p, s), back.GetData_S(f, l, p, s));
            }
            Directory.Delete(dir, true);
        }
    }
}
