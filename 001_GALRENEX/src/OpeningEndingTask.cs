/*
 * Runs the game's logo, title menu, opening text and ending screens as one task. FuncNumber picks
 * which of the five MainFunc entries is active, and CurMode picks the step inside that function.
 * The constructor wires the functions and loads every texture. Init resets the shared timers and
 * alphas and starts at the logo (1) or the title (2), while StartEnding jumps to function 4. Each
 * active function draws, advances its timers by GV.P_Timer delta time, and finishes by drawing a
 * white overlay at FadeIn_Alpha, where 255 covers the screen and 0 is clear.
 */
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
    /// <summary>
    /// タイトル画面のタスク
    /// </summary>
    public class OpeningEndingTask : Task
    {
        /// <summary>
        /// タイトルのモード
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// Modes are grouped by function: the first four belong to Logo_1, the next three to
            /// Title_2, the next three to Opening_3 and the last three to Ending_4.
            /// </summary>
            GAMELAUNCH,
            LOGO_ANIMATION,
            LOGO_STABLE,
            LOGO_FADEOUT,
            TITLE_FADEIN,
            TITLE,
            TITLE_BUTTONBLINK,
            GAMESTART_FADEIN,
            GAMESTART_MAIN,
            GAMESTART_FADEOUT,
            ENDING_FADEIN,
            ENDING_MAIN,
            ENDING_FADEOUT
        }

        /// <summary>
        /// Only meaningful together with FuncNumber, because each main function's switch ignores
        /// modes from other groups. Setting one without the other leaves a function that draws but
        /// never advances.
        /// </summary>
        public Mode CurMode;

        private DsEffectGra LogoEffect;   // ロゴ表示しているエフェクト

        /// <summary>
        /// Seconds, shared by the logo's one-second hold and the button blink ticks. It is reset to
        /// 0 by Init and after the hold.
        /// </summary>
        private float WaitTimer;      // 時間待ち用のタイマー
        /// <summary>
        /// Counts 0.1-second ticks during TITLE_BUTTONBLINK. Even counts show the selected button
        /// and odd counts hide it.
        /// </summary>
        private int BlinkCount;   // 点滅回数
        /// <summary>
        /// Index of the opening text line currently fading in. It is capped at 18, so any value
        /// above 17 means all 17 lines (0 to 16) are at full alpha.
        /// </summary>
        private int CurDrawMaxLine;   // 何行目までを描画するか
        /// <summary>
        /// Alpha from 0 to 255 of the line at CurDrawMaxLine. It wraps to 0 each time that line
        /// finishes.
        /// </summary>
        private float CurDrawLastLineAlpha;   // 最終行のアルファ値

        private DsMultiTex OpeningBackTex;    // 背景
        private DsMultiTex EndingBackTex;
        public DsMultiTex EndingMojiTex;

        private DsMultiTex RightWindowTex;    // 右ウインド
        /// <summary>
        /// Three buttons drawn in a column at x 1105, at y 36, 86 and 136.
        /// </summary>
        private DsMultiButton[] SelectButton; // 選択項目ボタン（使用数は３つ）
        /// <summary>
        /// -1 means no button is chosen. Title_2 reads it once BlinkCount passes 15.
        /// </summary>
        private int SelectedButtonNum = -1;   // どれが選ばれたか

        public DsMultiTex GameStartBackTex;   // OP画面の背景
        public DsMultiTex GameStartMojiTex;   

        // 音関係
        private bool IsStartOPMusic;          // OP画面に入ったから開始音楽を開始してしまった。（それを一回だけにするため）
        /// <summary>
        /// Passed as the second argument to MusicCtrl.Play. It is stored by Init so that Logo_1 can
        /// use it when it starts music later.
        /// </summary>
        private bool IsFadeinMusic;

        // アルファ関係
        private float Logo_Alpha = 255.0f;        // ロゴのアルファ値
        /// <summary>
        /// Overlay alpha. It starts at 255 (fully white), counts down to reveal a screen and counts
        /// up to cover it.
        /// </summary>
        private float FadeIn_Alpha = 255.0f;      // フェードイン用のアルファ置

        /// <summary>
        /// Ending page from 0 to 4. Reaching 5 starts ENDING_FADEOUT.
        /// </summary>
        private int CurEndingTextNum;
        /// <summary>
        /// 0 fades the page in, 1 waits for a pointer press, 2 fades it out.
        /// </summary>
        private int EndingMojiPhase;
        private float EndingMojiAlpha;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public OpeningEndingTask()
        {
            // 初期化
            MainFunc = new JaldaFen.taskMainFunc[5];
            // Indices match the FuncNumber values set elsewhere: 0 idles, 1 logo, 2 title, 3
            // opening text, 4 ending.
            MainFunc[0] = Wait_0;
            MainFunc[1] = Logo_1;
            MainFunc[2] = Title_2;   // ユーザーとの入出力を行うかも
            MainFunc[3] = Opening_3;
            MainFunc[4] = Ending_4;

            // Runs before LogoEffect is created, which is why Init checks it for null. With islogo
            // true, no music starts here.
            Init(true, false);   // 最初から開始するとき
            

            // Logoの画像取得
            LogoEffect = new DsEffectGra(CL17G.DataPathForGameData + "effect/logo");

            // OpeningBack初期化（使うのは一部だけを使用）
            OpeningBackTex = new DsMultiTex(10, 1, DS_MULTITEX_TYPE.CENTER_MODE, false, 1024, 256, 512, 256);
            OpeningBackTex.SetTexUV(0, 0, 0);

            // 右ウインド画像初期化
            RightWindowTex = new DsMultiTex(10, 1, DS_MULTITEX_TYPE.SCRATCH_MODE, 256, 512, 256, 256);
            RightWindowTex.SetTexUV(0, 1300, 0);

            SelectButton = new DsMultiButton[3];
            for (int i = 0; i < 3; i++)
            {
                // Each button gets its own 32-pixel row (32 * i) in two texture regions. The
                // trailing comment describes these as the lit and unlit looks.
                SelectButton[i] = new DsMultiButton(10, DS_MULTITEX_TYPE.NORMAL_MODE, 128, 32, 32, 32, 145, 32,
                    null, 1536, 32 * i, 1728, 32 * i);   // ボタンは光っている、いないの２種類
            }

            // GameStartの背景画像
            GameStartBackTex = new DsMultiTex(10, 1, DS_MULTITEX_TYPE.CENTER_MODE, false, 1024, 256, 512, 256);
            // Opening_3 draws this background on every call.
            GameStartBackTex.SetTexUV(0, 0, 721);   // Openingだけ臨時

            // Endingの背景画像
            EndingBackTex = new DsMultiTex(13, 1, DS_MULTITEX_TYPE.CENTER_MODE, false, 1024, 256, 512, 256);
            EndingBackTex.SetTexUV(0, 0, 0);    // Endingだけ

            // GameStartの文章(色々まとめて読み込む）
            GameStartMojiTex = new DsMultiTex(10, 17, DS_MULTITEX_TYPE.NORMAL_MODE, 512, 32, 128, 32);
            // Seventeen opening text strips, each 32 pixels tall, stacked downward from y 768.
            // Opening_3 selects one at a time with ChangeUseVertexNum.
            for (int i = 0; i < 17; i++)
            {
                GameStartMojiTex.SetTexUV(i, 1408, 768 + 32 * i);
            }

            // ENDING文章
            EndingMojiTex = new DsMultiTex(13, 24, DS_MULTITEX_TYPE.NORMAL_MODE, 512, 32, 128, 32);
            // Ending_4 draws its five pages from these strips as index ranges covering 0 to 22.
            for (int i = 0; i < 24; i++)
            {
                EndingMojiTex.SetTexUV(i, 1408, 32 * i);
            }
            
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        public void Init(bool islogo, bool isfadein_music)
        {
            IsFadeinMusic = isfadein_music;
            // When the logo is skipped, the title music starts immediately. Otherwise Logo_1
            // starts it at the first animation step.
            if (!islogo)
            {
                CL17G.MusicCtrl.Play(MusicController.TYPE.OPENING_MUSIC, IsFadeinMusic);
            }

            // Resets the shared fields so a later pass, such as after the ending, starts from the
            // same state as launch. The ending counters are reset by StartEnding instead.
            SelectedButtonNum = -1;
            WaitTimer = 0;
            Logo_Alpha = 255.0f;
            FadeIn_Alpha = 255.0f;
            BlinkCount = 0;
            CurDrawMaxLine = 0;
            CurDrawLastLineAlpha = 0;
            IsStartOPMusic = false;

            if (islogo)
            {
                FuncNumber = 1;

                // This is null during the constructor's call to Init, because the effect is loaded
                // afterwards.
                if (LogoEffect != null)
                {
                    LogoEffect.CurFrame = 0;
                }

                CurMode = Mode.GAMELAUNCH;
            }
            else
            {
                // Goes straight to Title_2. The title then fades in from white because
                // FadeIn_Alpha was set to 255 above.
                FuncNumber = 2;
                CurMode = Mode.TITLE_FADEIN;
            }

        }

        /// <summary>
        /// エンディングに入りたいときに呼ぶ
        /// </summary>
        public void StartEnding()
        {
            CL17G.MusicCtrl.Play(MusicController.TYPE.ENDING_MUSIC, true);

            FuncNumber = 4;
            CurMode = Mode.ENDING_FADEIN;
            // Starts fully white so ENDING_FADEIN can count the overlay down.
            FadeIn_Alpha = 255.0f;

            // Restarts at page 0 in the fade-in phase with invisible text.
            CurEndingTextNum = 0;
            EndingMojiPhase = 0;
            EndingMojiAlpha = 0;
        }

        /// <summary>
        /// 待機メインファンクションです。
        /// </summary>
        public void Wait_0()
        {

        }

        /// <summary>
        /// ゲーム起動時のメインファンクションです。
        /// </summary>
        public void Logo_1()
        {
            // Defers restoring Logo_Alpha until after this call's Draw, so the final logo frame is
            // still drawn at alpha 0.
            bool is_logo_end = false;

            switch (CurMode)
            {
                /// ゲーム起動直後
                case Mode.GAMELAUNCH:
                    // GAMELAUNCH lasts exactly one call.
                    CurMode = Mode.LOGO_ANIMATION;   // animation開始
                    break;

                /// animation中
                case Mode.LOGO_ANIMATION:
                    // Starts the music once, on the first animation step. IsStartOPMusic is
                    // cleared again only by Init.
                    if (!IsStartOPMusic)
                    {
                        CL17G.MusicCtrl.Play(MusicController.TYPE.OPENING_MUSIC, IsFadeinMusic);
                        IsStartOPMusic = true;
                    }
                    // Advances one effect frame per call rather than by delta time, so animation
                    // speed follows the call rate.
                    LogoEffect.CurFrame++;

                    // アニメーションが終わったら
                    if (LogoEffect.IsLastFrame())
                    {
                        CurMode = Mode.LOGO_STABLE;
                    }
                    break;

                /// アニメーションが終了、待機中
                case Mode.LOGO_STABLE:
                    WaitTimer += GV.P_Timer.GetDeltaTime();
                    // 一秒間したら
                    if (WaitTimer > 1.0f)
                    {
                        WaitTimer = 0;
                        CurMode = Mode.LOGO_FADEOUT;   // FADEOUT開始
                    }
                    break;

                /// アニメーションが終わってフェードアウト中
                case Mode.LOGO_FADEOUT:
                    // At 400 per second, 255 reaches 0 in about 0.64 s.
                    Logo_Alpha -= GV.P_Timer.GetDeltaTime() * 400;

                    if (Logo_Alpha <= 0)
                    {
                        Logo_Alpha = 0;
                        is_logo_end = true;

                        FadeIn_Alpha = 255.0f;       // フェードイン用のアルファ値

                        // The next call runs Title_2. This call still finishes by drawing the logo
                        // below.
                        FuncNumber = 2;
                        CurMode = Mode.TITLE_FADEIN;     // タイトル画面のフェイトイン開始
                    }
                    break;
            }

            // 実際に描画するのは、外に出ればいい
            LogoEffect.Draw(GV.P_Layout.GetCenter_X(325), GV.P_Layout.GetCenter_Y(70), LogoEffect.CurFrame, Logo_Alpha);

            if (is_logo_end)
            {
                // Restored so the next logo pass starts opaque.
                Logo_Alpha = 255.0f;
            }
        }

        /// <summary>
        /// タイトル画面のメインファンクションです。
        /// </summary>
        public void Title_2()
        {
            bool blink = false;

            switch (CurMode)
            {

                // ===================================
                //   タイトル画面フェードインアニメ中
                // ===================================
                case Mode.TITLE_FADEIN:
                    // Again 400 per second, so the title is revealed in about 0.64 s.
                    FadeIn_Alpha -= GV.P_Timer.GetDeltaTime() * 400;

                    // During the fade, buttons use OnlyDraw and are not checked for input.
                    OpeningBackTex.Draw(0, 0, 255);
                    RightWindowTex.Draw(1070, 0, 255);

                    for (int i = 0; i < 3; i++)
                    {
                        SelectButton[i].OnlyDraw(1105, 36 + 50 * i, 255);
                    }
                    if (FadeIn_Alpha <= 0)
                    {
                        // ファイドイン終了
                        FadeIn_Alpha = 0;        // 初期化

                        CurMode = Mode.TITLE;        // TITLE画面に入る。
                    }
                    break;

                // ===================================
                //   タイトル画面本体
                // ===================================
                case Mode.TITLE:
                    OpeningBackTex.Draw(0, 0, 255);
                    RightWindowTex.Draw(1070, 0, 255);

                    for (int i = 0; i < 3; i++)
                    {
                        // ボタン描画
                        if (SelectButton[i].GetButtonStatusAndDraw(1105, 36 + 50 * i, 255) == DdButton.ButtonStatus.MOUSE_ON)
                        {
                            // クリック
                            
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                            // A button is chosen when its status is MOUSE_ON. If several report
                            // that in one call, the loop leaves the highest index.
                            SelectedButtonNum = i;  // どれが選ばれたか
                            CurMode = Mode.TITLE_BUTTONBLINK;   // 点滅状態に入る。
                        }
                    }

                    break;

                 // ===================================
                 //   ボタンを選んで、点滅中の状態
                 // ===================================
                case Mode.TITLE_BUTTONBLINK:
                    // The while loop turns elapsed time into 0.1 s ticks. For example, a 0.25 s
                    // delta adds 2 ticks and carries 0.05 s.
                    WaitTimer += GV.P_Timer.GetDeltaTime();
                    while (WaitTimer >= 0.1f)
                    {
                        BlinkCount++;
                        WaitTimer -= 0.1f;
                    }

                    // 交互に点滅
                    if (BlinkCount % 2 == 0)
                    {
                        blink = true;
                    }
                    else
                    {
                        blink = false;
                    }

                    // 点滅して数秒後に遷移
                    if (BlinkCount > 2)
                    {
                        // After 3 ticks (about 0.3 s), the white overlay starts rising and reaches
                        // 255 in about 0.64 s more.
                        FadeIn_Alpha += GV.P_Timer.GetDeltaTime() * 400;
                        if (FadeIn_Alpha >= 255.0f)
                        {
                            FadeIn_Alpha = 255.0f;
                        }

                        // After 16 ticks (about 1.6 s of blinking), the choice takes effect.
                        if (BlinkCount > 15)
                        {
                            switch (SelectedButtonNum)
                            {
                                case 0:   // ゲーム開始
                                    FuncNumber = 3;
                                    CurMode = Mode.GAMESTART_FADEIN;
                                    break;
                                case 1:   // 読み込み
                                    // Wait_0 is empty, so the task idles while the mode controller
                                    // moves to loading.
                                    FuncNumber = 0;     // Waitするように

                                    CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.LOAD, CUR_MODE.TITLE, true);     // 生存モードにする。

                                    break;
                                case 2:   // 終了
                                    CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.END, CUR_MODE.TITLE, false);
                                    break;
                            }

                        }
                    }

                    OpeningBackTex.Draw(0, 0, 255);
                    RightWindowTex.Draw(1070, 0, 255);

                    for (int i = 0; i < 3; i++)
                    {
                        // Uses the non-short-circuit | on two bools. Unselected buttons always
                        // draw, and the selected one draws only on even ticks.
                        if (!(SelectedButtonNum == i) | blink)
                        {
                            SelectButton[i].OnlyDraw(1105, 36 + 50 * i, 255);
                        }
                    }

                    break;  
            }

            // Drawn last, so the overlay covers everything Title_2 drew in any mode.
            CL17G.FadeInOutCtr.DrawCall(FadeInout.COLOR.WHITE, FadeIn_Alpha);
        }

        /// <summary>
        /// OP画面
        /// </summary>
        public void Opening_3()
        {
            // Drawn first on every call, so the text and overlay sit on top of it.
            GameStartBackTex.Draw();

            switch (CurMode)
            {
                case Mode.GAMESTART_FADEIN:
                    FadeIn_Alpha -= GV.P_Timer.GetDeltaTime() * 400;

                    if (FadeIn_Alpha <= 0)
                    {
                        FadeIn_Alpha = 0;
                        CurMode = Mode.GAMESTART_MAIN;
                    }
                    break;

                case Mode.GAMESTART_MAIN:
                    // At 500 per second, each line takes about 0.51 s. CurDrawMaxLine climbs from
                    // 0 to 18 in about 9.2 s.
                    CurDrawLastLineAlpha += GV.P_Timer.GetDeltaTime() * 500;
                    if (CurDrawLastLineAlpha >= 255.0f)
                    {
                        // The finished line stays at full alpha because lines below CurDrawMaxLine
                        // always use 255.
                        CurDrawLastLineAlpha = 0;
                        CurDrawMaxLine ++;
                        if (CurDrawMaxLine > 18)
                        {
                            CurDrawMaxLine = 18;
                        }
                    }

                    for (int i = 0; i < 17; i++)
                    {
                        int alpha = 255;
                        // Lines after CurDrawMaxLine are not drawn, and the current line uses the
                        // fading alpha.
                        if (i > CurDrawMaxLine)
                        {
                            break;
                        }
                        else if (i == CurDrawMaxLine)
                        {
                            alpha = (int)CurDrawLastLineAlpha;
                        }

                        // Picks strip i, then draws it at y = 51 + 36 * i.
                        GameStartMojiTex.ChangeUseVertexNum(i);
                        GameStartMojiTex.Draw(775, 51 + 36 * i, alpha);
                    }

                    if (CurDrawMaxLine > 17)
                    {
                        // The press is only read once every line has finished fading in.
                        if (GV.P_Input.GetButtonData(BUTTONDATA.POINTER_BUTTON1) == BUTTONSTATUS.DOWN)
                        {
                            CurMode = Mode.GAMESTART_FADEOUT;
                        }
                    }

                    break;

                case Mode.GAMESTART_FADEOUT:
                    FadeIn_Alpha += GV.P_Timer.GetDeltaTime() * 400;

                    if (FadeIn_Alpha >= 255.0f)
                    {
                        FadeIn_Alpha = 255.0f;
                        // Wait_0 ignores CurMode, and Init sets a new mode before this task is
                        // used again.
                        CurMode = Mode.TITLE;       // 上に戻す
                        FuncNumber = 0;             // 以降は更新されないように
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SELECT_SEIRYOKU, CUR_MODE.TITLE, false);   // ここでIsUpdateは無効
                    }

                    // The text stays at full alpha under the rising overlay, so only the white
                    // fade changes.
                    for (int i = 0; i < 17; i++)
                    {
                        GameStartMojiTex.ChangeUseVertexNum(i);
                        GameStartMojiTex.Draw(775, 51 + 36 * i, 255);
                    }

                    break;
            }

            CL17G.FadeInOutCtr.DrawCall(FadeInout.COLOR.WHITE, FadeIn_Alpha);
        }

        /// <summary>
        /// ED画面
        /// </summary>
        public void Ending_4()
        {
            EndingBackTex.Draw();

            switch (CurMode)
            {
                case Mode.ENDING_FADEIN:
                    FadeIn_Alpha -= GV.P_Timer.GetDeltaTime() * 400;

                    if (FadeIn_Alpha <= 0)
                    {
                        FadeIn_Alpha = 0;
                        CurMode = Mode.ENDING_MAIN;
                    }
                    break;

                case Mode.ENDING_MAIN:
                    switch (EndingMojiPhase)
                    {
                        case 0:
                            // At 300 per second, a page fades in or out in about 0.85 s.
                            EndingMojiAlpha += GV.P_Timer.GetDeltaTime() * 300.0f;

                            if (EndingMojiAlpha > 255.0f)
                            {
                                EndingMojiAlpha = 255.0f;
                                EndingMojiPhase = 1;
                            }
                            break;

                        case 1:
                            if (GV.P_Input.GetButtonData(BUTTONDATA.POINTER_BUTTON1) == BUTTONSTATUS.DOWN)
                            {
                                EndingMojiPhase = 2;
                            }
                            break;

                        case 2:
                            EndingMojiAlpha -= GV.P_Timer.GetDeltaTime() * 300.0f;
                            if (EndingMojiAlpha < 0)
                            {
                                EndingMojiAlpha = 0;
                                EndingMojiPhase = 0;

                                // After page 4 fades out, the count reaches 5. The range switch
                                // then matches nothing, so no lines draw while the screen fades
                                // out.
                                CurEndingTextNum++;
                                if (CurEndingTextNum == 5)
                                {
                                    CurMode = Mode.ENDING_FADEOUT;
                                }
                            }
                            break;
                    }

                    int StartLineForEnding = 0;
                    int EndLineForEnding = 0;

                    switch (CurEndingTextNum)
                    {
                        case 0:
                            StartLineForEnding = 0;
                            EndLineForEnding = 2;
                            break;

                        case 1:
                            StartLineForEnding = 2;
                            EndLineForEnding = 7;
                            break;

                        case 2:
                            StartLineForEnding = 7;
                            EndLineForEnding = 15;
                            break;

                        case 3:
                            StartLineForEnding = 15;
                            EndLineForEnding = 20;
                            break;

                        case 4:
                            StartLineForEnding = 20;
                            EndLineForEnding = 23;
                            break;
                    }

                    int plusy = 0;
                    for (int i = StartLineForEnding; i < EndLineForEnding; i++)
                    {
                        EndingMojiTex.ChangeUseVertexNum(i);
                        // plusy restarts for each page, so every page begins at y 140 with
                        // 40-pixel spacing.
                        EndingMojiTex.Draw(790, 140 + 40 * plusy, EndingMojiAlpha);
                        plusy++;
                    }

                    break;

                case Mode.ENDING_FADEOUT:
                    FadeIn_Alpha += GV.P_Timer.GetDeltaTime() * 400;

                    if (FadeIn_Alpha >= 255.0f)
                    {
                        // Returns to the logo with the fade-in music flag set. Init also sets
                        // FadeIn_Alpha back to 255, so the screen stays white this call.
                        Init(true, true);
                    }
                    break;
            }

            CL17G.FadeInOutCtr.DrawCall(FadeInout.COLOR.WHITE, FadeIn_Alpha);
        }




        /// <summary>
        /// Releases the effect, each texture and the button array through DsFunc.End, then the base
        /// task.
        /// </summary>
        public override void End()
        {
            DsFunc.End(LogoEffect);
            DsFunc.End(OpeningBackTex);
            DsFunc.End(EndingBackTex);
            DsFunc.End(RightWindowTex);
            DsFunc.End(SelectButton);
            DsFunc.End(GameStartBackTex);
            DsFunc.End(GameStartMojiTex);
            DsFunc.End(EndingMojiTex);

            base.End();
        }

    }
}
