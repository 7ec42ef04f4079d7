/*
 * Shows a battle-result panel that fades in, waits for a main click, then fades out. SetStart
 * plays a sound chosen by the result, passes the result to ResultTex.ChangeUseVertexNum, sets
 * IsPlayerWin and moves to FADEIN. Draw must be called every frame: it steps Alpha by the elapsed
 * time, switches states, and draws the back window, the result image and the message at that
 * alpha. Once the fade-out reaches zero, IsOKtoFadeoutAll returns true until the next SetStart.
 */
using System;
using Microsoft.Xna.Framework;
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
    //戦闘結果を表示する窓
    public class BattleResultWindow : IDisposable
    {
        //使用ワーク
        public enum STATUS
        {
            NOTDRAW,//描かない
            FADEIN,//フェードイン
            DRAW,//描くだけ
            FADEOUT,//フェードアウト
        }
        DsMultiTex BackTex;//バックの窓
        Tex2D ResultTex;//リザルトを表示する
        DdOrgTextDraw Text;//テキスト
        float Alpha;//アルファ
        STATUS CurStatus;
        String Message = "";//伝えるべきメッセージ
        bool IsOKToFadeOut = false;//すべての表示内容がフェードアウトしていいかどうか
        public bool IsPlayerWin = true;//プレイヤーが勝つ時はtrue
        //コンストラクタ
        public BattleResultWindow()
        {
            //テクスチャ生成
            BackTex = new DsMultiTex(6, 1, DS_MULTITEX_TYPE.VECTORALSINGLECOLOR, true, 256, 128, 64, 32);
            BackTex.SetTexUV(0, 0, 1024 - 256);
            ResultTex = new Tex2D(6, 3, 0, 0, 128, 64);
            for (int i = 0; i < 3; i++)
            {
                // Three 128x64 regions sit side by side at y 768: i=0 starts at x 384, i=1 at 512
                // and i=2 at 640.
                ResultTex.SetTexUV(i, 128 * 3 + 128 * i, 1024 - 256, 128, 64);
            }
            //その他設定
            Text = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(30, 30, 30), 100);
        }
        //解放
        public void Dispose()
        {
            //今のところ解放処理はない
        }
        //描画
        public void Draw()
        {
            //ステート別描画
            switch (CurStatus)
            {
                // NOTDRAW returns before any drawing, so nothing is drawn and no click is read
                // until SetStart.
                default:
                    return;
                case STATUS.FADEIN:
                    // Alpha rises by 500 times the delta time, so going from 0 to the clamp at 255
                    // takes a total delta of 0.51.
                    Alpha = Alpha + GV.P_Timer.GetDeltaTime() * 500;
                    if (Alpha >= 255)
                    {
                        Alpha = 255;
                        CurStatus = STATUS.DRAW;
                    }
                    break;
                case STATUS.DRAW:
                    // The click is only checked in DRAW, so clicks during the fade-in are ignored.
                    if(GV.P_Input.GetButtonData(BUTTONDATA.MAINCLICK) == BUTTONSTATUS.DOWN)
                    {
                        CurStatus = STATUS.FADEOUT;
                    }
                    break;
                case STATUS.FADEOUT:
                    Alpha = Alpha - GV.P_Timer.GetDeltaTime() * 500;
                    if (Alpha <= 0)
                    {
                        Alpha = 0;
                        CurStatus = STATUS.NOTDRAW;
                        // The flag is set only once alpha reaches 0, so a caller polling
                        // IsOKtoFadeoutAll waits for the full fade-out; this last frame still
                        // draws at alpha 0.
                        IsOKToFadeOut = true;
                    }
                    break;
            }
            //描画内容の決定
            BackTex.Draw(449, 257, Alpha);
            ResultTex.Draw(578, 256, Alpha);
            Text.DrawCenter(Message, 652, (int)(664 / 2f), (int)Alpha);
        }
        //ステータスを伝える
        public STATUS GetCurStatus()
        {
            return CurStatus;
        }
        //すべての表示内容がフェードアウトしていいか問い合わせる
        public bool IsOKtoFadeoutAll()
        {
            if (IsOKToFadeOut)
            {
                return true;
            }
            return false;
        }
        //実行
        public void SetStart(int result, String message)
        {
            //音を鳴らす
            if (result == 0)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.STRATEGY_SUCCESS);
            }
            else
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.STRATEGY_FAULT);
            }
            //スタート
            CurStatus = STATUS.FADEIN;
            IsOKToFadeOut = false;
            Message = message;
            ResultTex.ChangeUseVertexNum(result);
            // Only result 0 counts as a player win, which matches the success sound above; any
            // other value is a loss.
            if (result == 0)
            {
                IsPlayerWin = true;
            }
            else
            {
                IsPlayerWin = false;
            }
        }
        //終了
        public void End()
        {
            DdUtility.End(ResultTex);
            DsFunc.End(BackTex);
            DdUtility.End(Text);
            Dispose();
        }


    }

}
