/*
 * A debug task that draws on-screen information and edits map point (KYOTEN) data in place. The
 * constructor picks which of five handlers FuncNumber selects: point measuring in debug mode, a
 * touch-screen value readout when that flag is set, and otherwise a no-op. TextDraw is created
 * only in the first two cases. The point editor moves the selected point to the click, picks
 * points by keys, links neighbours, cycles terrain, and checks links. It draws each point number
 * in a colour set by its relation to the selection. Adjacency links are written on both points or
 * on neither.
 */
using System;

using Microsoft.Xna.Framework;
using JaldaFen;
namespace GALRENEX
{
    //画面上にデバッグ情報を表示し、マップポイントのデータを編集する
    public class CL17Debug : Task
    {
        //描画関係
        public DdOrgTextDraw[] TextDraw;
        //データ修正用変数
        public bool IsReviseData;
        public int NumReviseData;
        public int[] TestValue;//デバッグ用の変数
        public int Value = -1;
        Point PrevPoint = Point.Zero;
        //コンストラクタ
        public CL17Debug()
        {
            //通常関数セット
            MainFunc = new taskMainFunc[5];
            // Array positions match the FuncNumber values set below (2, 4 and 0).
            MainFunc[0] = new taskMainFunc(Wait_0);
            MainFunc[1] = new taskMainFunc(SetPoint_1);
            MainFunc[2] = new taskMainFunc(PointCheck_2);//ポイントチェック
            MainFunc[3] = new taskMainFunc(SaveControl_3);//セーブ操作
            MainFunc[4] = new taskMainFunc(DebugForTouchScreen_4);//タッチスクリーン用デバッグ
            //デバッグ関係
            if (GV.G_Main.IsDebug())
            {
                // Debug mode is checked first, so when both flags are true the point check runs.
                FuncNumber = 2;//ポイントチェック
                // The order black, red, green matches color_num in DrawAndSelectMapPointNumber: 0
                // normal, 1 selected, 2 neighbour.
                TextDraw = new DdOrgTextDraw[3];
                TextDraw[0] = new DdOrgTextDraw(CL17G.FontData, 0, 0, Color.Black, 50);
                TextDraw[1] = new DdOrgTextDraw(CL17G.FontData, 0, 0, Color.Red, 50);
                TextDraw[2] = new DdOrgTextDraw(CL17G.FontData, 0, 0, Color.Green, 50);
            }
            else if (CL17G.IsDebugForTouchScreen)
            {
                FuncNumber = 4;//タッチスクリーンデバッグ
                TextDraw = new DdOrgTextDraw[3];
                TextDraw[0] = new DdOrgTextDraw(CL17G.FontData, 0, 0, Color.Black, 50);
                TextDraw[1] = new DdOrgTextDraw(CL17G.FontData, 0, 0, Color.Red, 50);
                TextDraw[2] = new DdOrgTextDraw(CL17G.FontData, 0, 0, Color.Green, 50);
            }
            else
            {
                FuncNumber = 0;//ふつうのやつ
            }
            //その他
            TestValue = new int[100];
            // All 100 slots are zeroed, but the touch-screen readout only shows the first five.
            for (int i = 0; i < TestValue.Length; i++)
            {
                TestValue[i] = 0;
            }
            PrevPoint = new Point(0, 0);

        }
        //処理内容
        //0:特に何もしない
        public void Wait_0()
        {
            return;
        }
        //1:カーソル位置にポイントをセット。しかし連箸点は触れないのでデータ修正時は要注意
        public void SetPoint_1()
        {
            Point cur_po = GV.P_Input.GetCurPoint();
            // The move uses PUSH and needs the game window to be active, so clicks while it is
            // inactive change nothing.
            if (GV.P_Input.GetButtonData(BUTTONDATA.MAINCLICK) == BUTTONSTATUS.PUSH && GV.G_Main.IsActive)
            {
                // Subtracting the map scroll turns screen coordinates into map coordinates; for
                // example, cursor X 500 with MapMove_X -200 stores 700.
                int new_x = cur_po.X - GAMEGLOBAL.MapMove_X;
                int new_y = cur_po.Y - GAMEGLOBAL.MapMove_Y;
                // SetIntExtend splits the index by 500, so point 650 is written to row 1, column
                // 150.
                CL17D.SetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.X, NumReviseData, new_x);
                CL17D.SetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.Y, NumReviseData, new_y);
                //データ更新
                GAMEGLOBAL.MapPo[NumReviseData].Init();
                CL17D.UpDateEditor();   //エディターも更新する
            }
            DrawAndSelectMapPointNumber(cur_po);
            //テキスト描画
            TextDraw[0].Draw("現在選択中のポイントNo:" + NumReviseData.ToString() + ",   Zキー:ポイント選択,Xキー:隣接ポイントのセット,Vキー:地形の変更,Bキー:隣接チェック", 0, 0);

        }
        //Zキーを押したらポイント選択を行う関数
        public void DrawAndSelectMapPointNumber(Point cur_po)
        {
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.Z, true) == BUTTONSTATUS.DOWN)
            {
                // The loop has no break, so when several points lie under the cursor, the last one
                // wins.
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                {
                    if (GAMEGLOBAL.MapPo[i].IsOnCursol(cur_po))
                    {
                        //OKなら
                        NumReviseData = GAMEGLOBAL.MapPo[i].CL17Num;

                    }
                }
            }
            // The bound keeps the index within the points of two pages; with 600 points, stepping
            // stops at 599 because 598 is the last value allowed to increase.
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.UPARROW, true) == BUTTONSTATUS.DOWN && NumReviseData <= CL17D.GetDataNumExtend(FORMAT.KYOTEN, 0, 2) - 2)
            {
                NumReviseData += 1;
            }
            else if (GV.P_Input.GetKeybordData(KEYBOARDDATA.DOWNARROW, true) == BUTTONSTATUS.DOWN && NumReviseData >= 1)
            {
                NumReviseData -= 1;
            }
            // X links the first point under the cursor with the selected point through SetRinsetu.
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.X, true) == BUTTONSTATUS.DOWN)
            {
                //対象となる基点を調べる
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                {
                    if (GAMEGLOBAL.MapPo[i].IsOnCursol(cur_po))
                    {
                        SetRinsetu(i);
                        break;

                    }
                }

            }
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.V, true) == BUTTONSTATUS.DOWN)
            {
                //対象となる基点を調べる
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                {
                    if (GAMEGLOBAL.MapPo[i].IsOnCursol(cur_po))
                    {
                        // Terrain cycles -1, 0, 1, -1; the labels below show 0 as 森 and 1 as 山.
                        // The data write uses the list index i, not CL17Num.
                        int tikei = GAMEGLOBAL.MapPo[i].Tikei;
                        tikei++;
                        if (tikei >= 2)
                        {
                            tikei = -1;
                        }
                        GAMEGLOBAL.MapPo[i].Tikei = tikei;
                        CL17D.SetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.TIKEI, i, tikei);
                        CL17D.UpDateEditor();
                        break;

                    }
                }
            }
            // B runs the consistency check and starts the animation by moving the timer off -1.
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.B, true) == BUTTONSTATUS.DOWN)
            {
                CheckRinsetuSet();
                AnimRinsetuTimer = 0;
            }

            // A timer of -1 means the animation is off; once started, it wraps from 1 back to 0
            // and keeps looping.
            if (AnimRinsetuTimer != -1)
            {
                DrawRinsetuAnimation();
                AnimRinsetuTimer = AnimRinsetuTimer + GV.P_Timer.GetDeltaTime();
                if (AnimRinsetuTimer >= 1)
                {
                    AnimRinsetuTimer = 0;
                }
            }

            //ポイントを表示する
            int color_num = 0;//0:通常(黒)、1:選択中ポイント(赤)、2:選択中ポイントに隣接するポイント(緑)
            String text = "";
            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                bool is_rinsetu = false;

                //色を決める
                for (int j = 0; j < 5; j++)
                {
                    // Only the selected point's five neighbour slots are checked; an empty slot
                    // holds -1, which never equals a list index.
                    int val = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + j, NumReviseData);
                    if (i == val)
                    {
                        is_rinsetu = true; break;
                    }
                }
                // Selection takes priority over adjacency, so the selected point is red even if it
                // lists itself as a neighbour.
                if (i == NumReviseData)
                {
                    color_num = 1;
                }
                else if (is_rinsetu)
                {
                    color_num = 2;
                }
                else
                {
                    color_num = 0;
                }
                text = GAMEGLOBAL.MapPo[i].CL17Num.ToString();
                // Terrain values other than 0 and 1, including -1, add no suffix.
                switch (GAMEGLOBAL.MapPo[i].Tikei)
                {
                    case 0:
                        text += ",森"; break;
                    case 1:
                        text += ",山"; break;
                }

                TextDraw[color_num].Draw(text, GAMEGLOBAL.MapPo[i].GetXOnDisplay(), GAMEGLOBAL.MapPo[i].GetYOnDisplay());
            }
        }
        //2:現在のポイントはどこにあるかを測定する
        public void PointCheck_2()
        {
            //ポイント
            Point cur_po = GV.P_Input.GetCurPoint();
            //ポイント表示
            String strx = "X=" + cur_po.X.ToString() + ", Y=" + cur_po.Y.ToString() + "  ";
            TextDraw[1].Draw(strx, 0, 0);
            //前回との差(クリック時のみ更新)
            if (GV.P_Input.GetButtonData(BUTTONDATA.MAINCLICK) == BUTTONSTATUS.DOWN)
            {
                PrevPoint.X = cur_po.X;
                PrevPoint.Y = cur_po.Y;
            }
            strx = strx + "前回: X=" + PrevPoint.X.ToString() + "(差=" + (cur_po.X - PrevPoint.X).ToString() + "), Y=" + PrevPoint.Y.ToString() + "(差=" + (cur_po.Y - PrevPoint.Y).ToString() + ")";
            strx = strx + ",MapX=" + GAMEGLOBAL.MapMove_X.ToString() + ",MapY=" + GAMEGLOBAL.MapMove_Y.ToString();
            TextDraw[1].Draw(strx, 0, 0);
            TextDraw[1].Draw("Z:テクスチャをリロード", 0, 20);
            // In this handler Z reloads textures; in the point editor Z selects a point.
            if(GV.P_Input.GetKeybordData(KEYBOARDDATA.Z,true) == BUTTONSTATUS.DOWN)
            {
                GV.G_Main.ReloadTexture();
            }
        }
        //3:セーブファイルの操作を行う。AキーでInitData()
        public void SaveControl_3()
        {
            TextDraw[1].Draw("A:データを初期化", 0, 0);
            if (GV.P_Input.GetKeybordData(KEYBOARDDATA.A, true) == BUTTONSTATUS.DOWN)
            {
                // Every save slot from 0 to NUM_SAVEDATA-1 is reset, followed by a single message.
                for (int i = 0; i < CL17C.NUM_SAVEDATA; i++)
                {
                    CL17G.SaveLoadCtrl.InitData(i);
                }

                MsgBox.Show("データを初期化しました。");


            }

        }
        //4:タッチスクリーンのデバッグ
        //TestValueを表示する
        public void DebugForTouchScreen_4()
        {
            String text = "";
            for(int i = 0; i < 5; i++)
            {
                // Produces text such as 変数0=3,変数1=0,… with no trailing comma after the fifth
                // value.
                text = text + "変数" + i.ToString() + "=" + TestValue[i];
                if (i != 4)
                {
                    text = text + ",";
                }
            }
            TextDraw[1].Draw(text, 0, 0);
            //内容を初期化してゼロに戻す
            for(int i = 0; i < TestValue.Length; i++)
            {
                TestValue[i] = 0;
            }
        }
        //連箸データのセットを行う
        public void SetRinsetu(int target_ponum)
        {
            // pnum is the data number of the point under the cursor; NumReviseData is the selected
            // point.
            int pnum = GAMEGLOBAL.MapPo[target_ponum].CL17Num;
            bool isSetOrgRinsetu = false;
            bool isSetNextRinsetu = false;
            int set_or_pos = -1;
            int set_next_pos = -1;
            //OKかどうか調べる
            for (int i = 0; i < 5; i++)
            {
                // If the target is already listed, the break clears the flag even when an earlier
                // slot was empty, so no duplicate link is written. Otherwise set_or_pos keeps the
                // first empty slot.
                int ponum = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + i, NumReviseData);
                if (pnum == ponum)
                {
                    set_or_pos = -1;
                    isSetOrgRinsetu = false;
                    break;
                }
                //現在ポイントに隣接するポイントのスペースがある場合はセット
                if (ponum == -1)
                {
                    isSetOrgRinsetu = true;//選択中ポイントの隣接ポイントの位置にスペースがあり
                    if (set_or_pos == -1)
                    {

                        set_or_pos = i;
                    }
                }
            }
            for (int i = 0; i < 5; i++)
            {
                // Mirrors the check above from the target's side, looking for the selected point
                // in the target's slots.
                int ponum = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + i, pnum);
                if (ponum == NumReviseData)
                {
                    set_next_pos = -1;
                    isSetNextRinsetu = false;
                    break;
                }
                if (ponum == -1)
                {
                    isSetNextRinsetu = true;//対象ポイントの隣接ポイントの位置にスペースがあり
                    if (set_next_pos == -1)
                    {
                        set_next_pos = i;
                    }
                }
            }

            //OKなら隣接データをセットして、エディターも更新する
            if (isSetOrgRinsetu && isSetNextRinsetu)
            {
                CL17D.SetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + set_or_pos, NumReviseData, pnum);
                CL17D.SetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + set_next_pos, pnum, NumReviseData);
                CL17D.UpDateEditor();
            }
        }
        //相関されるデータに矛盾がないかを調べる
        public void CheckRinsetuSet()
        {
            // All problems are collected into one string and shown once; an empty string shows
            // "OKです。".
            String text = "";
            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                // Points with AreaNo -1 are skipped entirely, and i is used as the data number for
                // lookups.
                if (GAMEGLOBAL.MapPo[i].AreaNo != -1)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        int ponum = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + j, i);
                        // Slot 0 must hold a neighbour; empty later slots are allowed.
                        if (j == 0 && ponum == -1)
                        {
                            //通常はありえない
                            text = text + "隣接0が-1です。:i=" + i.ToString() + "\n";
                        }
                        //最低でも最初の基点に設定した数値は入ってる前提
                        else if (ponum != -1)
                        {
                            //相関データの矛盾チェック
                            bool OKPo = false;
                            //相関している別ポイントにチェック
                            for (int k = 0; k < 5; k++)
                            {
                                // Reciprocity check: the neighbour's five slots must include i.
                                int tar_other_ponum = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + k, ponum);
                                if (tar_other_ponum == i)
                                {
                                    OKPo = true;
                                    break;
                                }
                            }
                            //ちがっていたらテキストにアペンド
                            if (OKPo == false)
                            {
                                text = text + "隣接ポイントに該当ポイントが設定されていません:i=" + i.ToString() + "\n"; ;
                            }
                            //同じ方向に連箸ポイントがある場合もエラー
                            for (int k = 0; k < 5; k++)
                            {
                                // Both orderings of a repeated pair are visited, so one duplicated
                                // neighbour adds two lines.
                                int ponum2 = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + k, i);

                                if (ponum == ponum2 && j != k)
                                {
                                    text = text + "隣接ポイントに該当ポイントが重複しています:i=" + i.ToString() + "\n"; ;
                                }
                            }
                        }
                    }
                }

            }
            MsgBox.Show(text == "" ? "OKです。" : text);
        }
        //その連箸関係を見せるアニメ(つまり地味に見えて重い処理なので、デバッグ時以外は外す)
        public void DrawRinsetuAnimation()
        {
            // Draws one moving marker for each filled neighbour slot of each point that has an
            // area.
            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                //アレアのない場所は飛ばす
                if (GAMEGLOBAL.MapPo[i].AreaNo != -1)
                {
                    int basepos_x = GAMEGLOBAL.MapPo[i].GetXOnDisplay();
                    int basepos_y = GAMEGLOBAL.MapPo[i].GetYOnDisplay();
                    for (int j = 0; j < 5; j++)
                    {
                        int target_num = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.RINSETSU0 + j, i);
                        if (target_num != -1)
                        {
                            int target_pox = GAMEGLOBAL.MapPo[target_num].GetXOnDisplay();
                            int target_poy = GAMEGLOBAL.MapPo[target_num].GetYOnDisplay();
                            // Linear blend between the two points: at timer 0.25, base x 100 and
                            // target x 200 give 100*0.25+200*0.75=175, so the marker travels from
                            // the neighbour toward the base as the timer rises.
                            float disp_x = (basepos_x) * AnimRinsetuTimer + (target_pox) * (1 - AnimRinsetuTimer);
                            float disp_y = (basepos_y) * AnimRinsetuTimer + (target_poy) * (1 - AnimRinsetuTimer);
                            CL17G.SLG_Task_Ref.MapPointCtrl.MapPointTex[1].Draw(disp_x, disp_y);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// -1 keeps the animation off until B is pressed.
        /// </summary>
        public float AnimRinsetuTimer = -1;
        //終了時
        public override void End()
        {
            //テクスチャ
            DdUtility.End(TextDraw);
            //タスク
            base.Dispose();
        }
    }
}
