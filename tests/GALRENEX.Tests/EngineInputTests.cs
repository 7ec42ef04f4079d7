// エンジン: マウス入力の状態、ボタンの状態遷移、数字描画、データセットの保存と読み込み
using System;
using System.Collections.Generic;
using System.IO;
using JaldaFen;
using JaldaFen_SECOND;
using GALRENEX;
using Xunit;

namespace GALRENEX.Tests
{
    public class EngineInputTests
    {
        // press→hold→release の間、毎フレーム look() の値を記録する
        static List<T> RecordClick<T>(int button, Func<T> look, int x = 640, int y = 700)
        {
            GameHost.MoveMouse(x, y);
            var seen = new List<T>();
            Task rec = GameHost.EveryFrame(() => seen.Add(look()));
            GameHost.Frames(2);
            GameHost.XDoTool("mousedown " + button);
            GameHost.Frames(4);
            GameHost.XDoTool("mouseup " + button);
            GameHost.Frames(4);
            GameHost.Do(() => TaskManager.TargetKill(rec));
            return GameHost.Get(() => new List<T>(seen));
        }

        // 続けて同じ値をまとめる
        static List<T> Steps<T>(List<T> seen)
        {
            var steps = new List<T>();
            foreach (T v in seen) if (steps.Count == 0 || !Equals(steps[steps.Count - 1], v)) steps.Add(v);
            return steps;
        }

        [Fact]
        public void LeftClickGivesEachStateOnItsFrame()
        {
            GameHost.Start();
            var seen = RecordClick(1, () => GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK));
            // ゲームの呼び名で: 離している → 押している間 DOWN → 離した1フレームだけ UP → 離している
            Assert.Equal(new[] { BUTTONSTATUS.NG, BUTTONSTATUS.DOWN, BUTTONSTATUS.UP, BUTTONSTATUS.NG }, Steps(seen));
            Assert.Single(seen, BUTTONSTATUS.TRG_DOWN_NOW);
            Assert.DoesNotContain(BUTTONSTATUS.ON, RecordClick(1, () => GV.P_Input.GetButtonData(BUTTONDATA.RIGHT_MOUSE)));
        }

        [Fact]
        public void AnyClickAnswersEitherButton()
        {
            GameHost.Start();
            foreach (int button in new[] { 3, 1 })
            {
                var seen = RecordClick(button, () => GV.P_Input.GetButtonData(BUTTONDATA.ANY_CLICK));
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
            Assert.Equal(DdButton.ButtonStatus.NOT_PRESSED, GameHost.Get(() => button.GetButtonStatusAndDraw()));
            var seen = RecordClick(1, () => button.GetButtonStatusAndDraw(), 950, 630);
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
            org.SetData_S((int)FORMAT.SEIRYOKU, 0, (int)DSEIRYOKU.SETUMEI, 0, "一行目\n二行目");   // エディタ (Mono) の改行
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
            Assert.Equal(CL17D.GetString(FORMAT.UNIT, 0, DUNIT.ATTACK, 0), ds.GetData_S(unit, 0, (int)DUNIT.ATTACK, 0));
            ds.SetData_S(unit, 0, (int)DUNIT.NAME, 1, "剣,\"盾\"");   // カンマと引用符の入った文字列
            ds.ExportCVS(csv, unit, 0);
            ds.UpdateCSV(csv, unit, 0);
            Assert.Equal("剣,\"盾\"", ds.GetData_S(unit, 0, (int)DUNIT.NAME, 1));
            Assert.Equal(CL17D.GetString(FORMAT.UNIT, 0, DUNIT.NO, 1), ds.GetData_S(unit, 0, (int)DUNIT.NO, 1));
            Assert.Equal(CL17D.GetDataNum(FORMAT.UNIT, 0), ds.GetData_S_Num(unit, 0, 0));
            ds.ExportCVS(csv, item, 0);   // 行のない大分類は見出しだけ
            ds.UpdateCSV(csv, item, 0);
            Assert.Equal(0, ds.GetData_S_Num(item, 0, 0));
            File.Delete(csv);
        }
    }
}
