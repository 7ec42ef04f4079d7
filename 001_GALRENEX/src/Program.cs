using System;
using System.Collections.Generic;
using JaldaFen;

namespace GALRENEX
{
#if WINDOWS || XBOX || LINUX
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // contentの読み込みを手動にする
            GV.ContentUseType = GV.CONTENT_USE_TYPE.RAW_DATA;

            InitTask init_task = new InitTask();

            List<string> files = new List<string>();
            files.Add("t0_slg_part.png");
            files.Add("t1_name.png");
            files.Add("t2_makousyou.png");
            files.Add("t3_makousyou2.png");
            files.Add("t4_makousyou3.png");
            files.Add("t5_makousyou_small.png");
            files.Add("t6_battle.png");
            files.Add("t7_slg_interface.png");
            files.Add("t8_select.png");
            files.Add("t9_interface.png");
            files.Add("t10_opening.png");
            files.Add("t11_slg_part2.png");
            files.Add("t12_unitset.png");
            files.Add("t13_ending.png");

            List<int> splitnum = new List<int>();
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(2048);
            splitnum.Add(1024);
            splitnum.Add(2048);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(2048);





            // UseSplitTexAssetsをFontIndex分だけ足してやる
            int fontIndex = files.Count;

            files.Add("fn0_Font0.png");
            files.Add("fn1_Font1.png");
            files.Add("fn2_Font_Small.png");
            files.Add("fn3_PFont0.png");
            files.Add("fn4_PFont1.png");
            files.Add("fn5_PFont_Small.png");
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(256);
            splitnum.Add(1024);
            splitnum.Add(1024);
            splitnum.Add(256);



            DdMain.STATUS_PROGRAM ProgramMode = DdMain.STATUS_PROGRAM.WINDOWS;      // EDITOR/WINDOWS/SMARTPHONE/TRAVEL_CAR
            CL17G.Init(CL17G.PROGMODE.WINDOW, fontIndex);           // ゲーム起動時に一回



            //-------------------------------------
            // エディタの表示非表示、レイアウト指定
            // エディタを使用するかどうか（false→（ストレートでエディタが起動する）））
            //-------------------------------------
            CL17D.ShowEditor(ProgramMode != DdMain.STATUS_PROGRAM.WINDOWS);
            if (GV.IsTouchScreen && 
                (ProgramMode != DdMain.STATUS_PROGRAM.WINDOWS && ProgramMode != DdMain.STATUS_PROGRAM.EDITOR))
            {
                CL17G.IsDebugForTouchScreen = true;        // 指によるデバッグモードを有効化
            }
            //-------------------------------------
            
            using (DdMain game = new DdMain(init_task, "ふゆびよりのマホウ", CL17G.WindowWidth, CL17G.WindowHeight, files, splitnum, Microsoft.Xna.Framework.Color.White, ProgramMode))
            {
                // DdMainを一番最初にしてしまうと、include構文を利用した、やり方
                // このDdMainを作る一行前に作ったゲームならゲームに関わるクラス・関数は使える（DdMainはMainFunction内で行って絶対駄目
                // ⇒（もちろん、Xnaのせいで、menuはloadすることができない）
                G_Data.MainData = game;

                // Windowsにしか必要のないコード
                game.Run();


                // 以下下記のコードは基本的に使われない。
                GAMEGLOBAL.End();    
                CL17G.End();
                game.End();
            }
        }
    }


    /// <summary>
    /// 初期化タスクです。
    /// </summary>
    public class InitTask : Task
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public InitTask()
        {
            MainFunc = new JaldaFen.taskMainFunc[1];
            MainFunc[0] = MainFunc_0;
        }

        /// <summary>
        /// 実行関数です。
        /// </summary>
        public void MainFunc_0()
        {
            // CL17Gのみ初期化
            CL17G.InitForContentLoader();

            string DataSetPath = "";

            // ContentManagerとSpriteBatchなどを使うのは上のコードが実行されてからじゃないと動かない
            switch (GV.ContentUseType)
            {
                case GV.CONTENT_USE_TYPE.RAW_DATA:
                    DataSetPath = @"data/cbd";
                    break;

                case GV.CONTENT_USE_TYPE.NORMAL_XNA_DATA:
                    DataSetPath = @"cbd";
                    break;

                default:
                    MsgBox.Show("設定されていないContent読み込み設定です");
                    break;
            }
            CL17D.Init(DataSetPath, GV.G_Main.IsDebug());

            CL17C.Init();  //(1)       -※ Main functionのInitは☆の説明にかいてあるように、XNAのLoadの後にしかよばれない.
                           //                ここでは描画するタイミングがおそすぎる	
            GAMEGLOBAL.Init(false);

            CL17G.InitTask();

            GV.P_Input.SetCursolMoveSpeed(100);

            TaskManager.TargetKill(this);   // すぐに消す
        }
    }
#endif
}
