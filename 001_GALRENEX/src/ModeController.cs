// モード（タイトル・ロード・勢力選択・SLG・オプション・エンディング・終了）の切り替えと、全画面の白フェード
using System.Collections.Generic;
using JaldaFen;

namespace GALRENEX
{
    public class ModeController : Task
    {
        public CUR_MODE CurMode = CUR_MODE.TITLE;
        CUR_MODE NextMode = CUR_MODE.NONE;
        CUR_MODE FromMode = CUR_MODE.NONE;
        bool IsFade;
        float Alpha;    //自分で描く白の濃さ 0～255

        public ModeController()
        {
            MainFunc = new taskMainFunc[1];
            MainFunc[0] = Main_0;
        }

        //切り替え待ちか、切り替え後の白が消えていない
        public bool IsModeChange()
        {
            // A request only counts as finished once the white has faded back to 0, so the mode is
            // busy longer than the switch itself.
            return NextMode != CUR_MODE.NONE || Alpha > 0;
        }

        //fade なら白くなってから、でなければ次のフレームから next になる。切り替え中の呼び出しは無視する
        public void MoveToNextMode(CUR_MODE next, CUR_MODE from, bool fade)
        {
            // Requests made while busy are dropped, not queued. A caller that repeats the request
            // every frame still causes only one switch.
            if (IsModeChange()) return;
            NextMode = next;
            FromMode = from;
            IsFade = fade;
        }

        public void Main_0()
        {
            // 400 alpha per second, so a full 0 to 255 fade takes about 0.64 s.
            float speed = GV.P_Timer.GetDeltaTime() * 400;
            if (NextMode == CUR_MODE.NONE) Alpha = System.Math.Max(Alpha - speed, 0);
            else if (IsFade && Alpha < 255) Alpha = System.Math.Min(Alpha + speed, 255);
            else ChangeMode();
            CL17G.FadeInOutCtr.DrawCall(FadeInout.COLOR.WHITE, Alpha);
        }

        void ChangeMode()
        {
            // The old mode is left before the new one is entered. SLG GoOut is passed NextMode, so
            // NextMode must still be set here.
            switch (FromMode)
            {
                case CUR_MODE.TITLE:
                    // Switches the title task to Wait_0, which does nothing.
                    CL17G.OpeningEnding_Ref.FuncNumber = 0;
                    break;
                case CUR_MODE.LOAD:
                case CUR_MODE.OPTION:
                    CL17G.SelectMode_Ref.GoOut();
                    break;
                case CUR_MODE.SLG:
                    CL17G.SLG_Task_Ref.GoOut(NextMode);
                    CL17G.Interface_Ref.GoOut();
                    break;
            }
            switch (NextMode)
            {
                case CUR_MODE.TITLE:
                    CL17G.OpeningEnding_Ref.Init(false, true);
                    break;
                case CUR_MODE.LOAD:
                    CL17G.SelectMode_Ref.Enter(true);
                    break;
                case CUR_MODE.SELECT_SEIRYOKU:   //新しいゲーム
                    GAMEGLOBAL.Init(true);
                    CL17G.EnemyCtrl.Init();
                    CL17G.SLG_Task_Ref.Enter(FromMode, 0);
                    break;
                case CUR_MODE.SLG:
                    // The second argument is 1 when coming from faction selection and 2 otherwise.
                    // A new game passes 0 above.
                    CL17G.SLG_Task_Ref.Enter(FromMode, FromMode == CUR_MODE.SELECT_SEIRYOKU ? 1 : 2);
                    break;
                case CUR_MODE.OPTION:
                    CL17G.SelectMode_Ref.Enter(false);
                    break;
                case CUR_MODE.ENDING:
                    CL17G.OpeningEnding_Ref.StartEnding();
                    break;
                case CUR_MODE.END:
                    GV.G_Main.IsEnd = true;
                    break;
            }
            // CurMode changes only after the handlers run, so they still see the previous mode
            // here.
            CurMode = NextMode;
            NextMode = CUR_MODE.NONE;
        }
    }

    public class FadeInout : Task
    {
        public enum COLOR { WHITE }

        Tex2D FadeTex;
        List<float> CallAlpha = new List<float>();

        public FadeInout()
        {
            MainFunc = new taskMainFunc[1];
            MainFunc[0] = Draw_0;
            //無地の部分（t9_interface の右下 16×16）を白で全画面に引き伸ばす
            FadeTex = new Tex2D(9, 1, 0, 0, CL17G.WindowWidth, CL17G.WindowHeight);
            FadeTex.SetTexUV(0, 1008, 1008, 16, 16);
        }

        //このフレームの最後に全画面を覆う（alpha 0～255）
        public void DrawCall(COLOR color, float alpha)
        {
            CallAlpha.Add(alpha);
        }

        //今すぐ全画面を覆う
        public void DrawDirect(COLOR color, float alpha)
        {
            if (alpha > 0) FadeTex.Draw(0, 0, alpha);
        }

        public void Draw_0()
        {
            // Every alpha queued this frame is drawn, so two callers in one frame stack two layers
            // of white. The queue is cleared, so a caller must call DrawCall every frame to keep
            // the screen covered.
            foreach (float alpha in CallAlpha) DrawDirect(COLOR.WHITE, alpha);
            CallAlpha.Clear();
        }

        public override void End()
        {
            FadeTex.End();
            base.End();
        }
    }
}
