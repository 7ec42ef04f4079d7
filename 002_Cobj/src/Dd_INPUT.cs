using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace JaldaFen
{
    public class KeyDataParam
    {
        public void CalcData(bool currentinput)
        {
            //状態を確認するデータ
            BeforeStatus = CurrentStatus;

            if(currentinput)
            {
                //押されている場合
                CurrentStatus = BUTTONSTATUS.ON;
            }
            else
            {
                //押されていない場合
                CurrentStatus = BUTTONSTATUS.OFF;
            }
        }

        public BUTTONSTATUS GetStatus(bool syousai)
        {
            /*
             * syousaiがfalseなら
             * ON OFF の判定しか返さない
             * 
             */
            BUTTONSTATUS ans = BUTTONSTATUS.OFF;

            if(syousai == false)
            {
                //ON OFFの判定しか返さない
                if (CurrentStatus == BUTTONSTATUS.ON) ans = BUTTONSTATUS.ON;
                else ans = BUTTONSTATUS.OFF;
            }
            else
            {
                //PUSH　LEFTの判定をする
                if (CurrentStatus == BUTTONSTATUS.ON)
                {
                    if (BeforeStatus == BUTTONSTATUS.ON) ans = BUTTONSTATUS.PUSH;
                    else ans = BUTTONSTATUS.ON;
                }
                else
                {
                    if (BeforeStatus == BUTTONSTATUS.OFF)
                        ans = BUTTONSTATUS.OFF;
                    else
                        ans = BUTTONSTATUS.LEFT;
                }
            }

            return ans;
        }

        private BUTTONSTATUS CurrentStatus = BUTTONSTATUS.OFF;
        private BUTTONSTATUS BeforeStatus = BUTTONSTATUS.OFF;

    }

    public class INPUTSYSTEM
    {
        #region[変数]

        private Microsoft.Xna.Framework.Point BeforePoint
        {
            get { return _BeforePoint; }
            set { _BeforePoint = value; }
        }
        private Microsoft.Xna.Framework.Point BeforePoint2
        {
            get 
            {
                _BeforePoint2.X = _BeforePoint.X;
                _BeforePoint2.Y = _BeforePoint.Y;
                return _BeforePoint2; 
            }
            set 
            { 
                _BeforePoint.X = value.X;
                _BeforePoint.Y = value.Y;
            }
        }

        private Microsoft.Xna.Framework.Point _BeforePoint;
        private Microsoft.Xna.Framework.Point _BeforePoint2;

        private Microsoft.Xna.Framework.Point Cur_Posi;
        private Microsoft.Xna.Framework.Point NextCur_Posi;

        private int Prev_Point_X = 0;
        private int Prev_Point_Y = 0;

        private bool IsCursolMove = false;
	    private bool IsUseOrigCursol = false;

	    private bool IsMouseButtonCricked = false;
	    private bool IsMouseCurrentClicked = false;

        private BUTTONSTATUS MouseLeftButton = BUTTONSTATUS.OFF;
        private BUTTONSTATUS MouseRightButton = BUTTONSTATUS.OFF;

	    private Microsoft.Xna.Framework.Input.KeyboardState OldKeyState;

	    private KeyDataParam[] KeyBoardData = null;

        private float CursolMoveSpeed = 30.0f;

	    private Microsoft.Xna.Framework.Point CurrentPoint;

	    private int WaitFrame = 0;

	    #endregion

        public INPUTSYSTEM()
        {
            if(GetIsUseOrigCursol())
#if WINDOWS
            System.Windows.Forms.Cursor.Hide();
#else
            GV.G_Main.IsMouseVisible = false;
#endif

            KeyBoardData = new KeyDataParam[23];
            for (int i = 0; i < KeyBoardData.Length; i++) KeyBoardData[i] = new KeyDataParam();
        }
        public void WaitButtonInput(int numframe)
        {
            //指定したフレーム数だけ、ボタンの入力をさせない
            WaitFrame = numframe;
        }

        public void CheckInput()
        {
            /*
             * マウスカーソルを移動させる時は、
             * ボタン入力をしない
             */

            //入力を確認するデータ
            bool[] Input = new bool[23];

            //初期化
            for (int i = 0; i < Input.Length; i++) Input[i] = false;

            //キーボードの状況取得
            Microsoft.Xna.Framework.Input.KeyboardState CurrentKeyState = Microsoft.Xna.Framework.Input.Keyboard.GetState();

            #region[キーボード取得]

            if (CurrentKeyState.IsKeyDown(Keys.Up)) Input[(int)KEYBOARDDATA.UP] = true;
            if (CurrentKeyState.IsKeyDown(Keys.Down)) Input[(int)KEYBOARDDATA.DOWN] = true;

            if (CurrentKeyState.IsKeyDown(Keys.Right)) Input[(int)KEYBOARDDATA.RIGHT] = true;
            if (CurrentKeyState.IsKeyDown(Keys.Left)) Input[(int)KEYBOARDDATA.LEFT] = true;

            if (CurrentKeyState.IsKeyDown(Keys.Back)) Input[(int)KEYBOARDDATA.BACK_SPACE] = true;
            if (CurrentKeyState.IsKeyDown(Keys.Space)) Input[(int)KEYBOARDDATA.SPACE] = true;

            if (CurrentKeyState.IsKeyDown(Keys.Z)) Input[(int)KEYBOARDDATA.Z] = true;
            if (CurrentKeyState.IsKeyDown(Keys.X)) Input[(int)KEYBOARDDATA.X] = true;

            if (CurrentKeyState.IsKeyDown(Keys.A)) Input[(int)KEYBOARDDATA.A] = true;
            if (CurrentKeyState.IsKeyDown(Keys.B)) Input[(int)KEYBOARDDATA.B] = true;
            if (CurrentKeyState.IsKeyDown(Keys.C)) Input[(int)KEYBOARDDATA.C] = true;

            if (CurrentKeyState.IsKeyDown(Keys.D)) Input[(int)KEYBOARDDATA.D] = true;
            if (CurrentKeyState.IsKeyDown(Keys.E)) Input[(int)KEYBOARDDATA.E] = true;
            if (CurrentKeyState.IsKeyDown(Keys.F)) Input[(int)KEYBOARDDATA.F] = true;
            if (CurrentKeyState.IsKeyDown(Keys.G)) Input[(int)KEYBOARDDATA.G] = true;
            if (CurrentKeyState.IsKeyDown(Keys.H)) Input[(int)KEYBOARDDATA.H] = true;
            if (CurrentKeyState.IsKeyDown(Keys.I)) Input[(int)KEYBOARDDATA.I] = true;
            if (CurrentKeyState.IsKeyDown(Keys.J)) Input[(int)KEYBOARDDATA.J] = true;
            if (CurrentKeyState.IsKeyDown(Keys.S)) Input[(int)KEYBOARDDATA.S] = true;
            if (CurrentKeyState.IsKeyDown(Keys.Q)) Input[(int)KEYBOARDDATA.Q] = true;
            if (CurrentKeyState.IsKeyDown(Keys.W)) Input[(int)KEYBOARDDATA.W] = true;

            if (CurrentKeyState.IsKeyDown(Keys.V)) Input[(int)KEYBOARDDATA.V] = true;

            if (CurrentKeyState.IsKeyDown(Keys.F1)) Input[(int)KEYBOARDDATA.F1] = true;

            #endregion

            #region[計算]

            for (int i = 0; i < Input.Length; i++) KeyBoardData[i].CalcData(Input[i]);

            #endregion

            #region[計算前]

            //直前のポイントを記録する

            Microsoft.Xna.Framework.Input.MouseState CurrentMouseState = Microsoft.Xna.Framework.Input.Mouse.GetState();
            BeforePoint = CurrentPoint;
            CurrentPoint.X = (int)(CurrentMouseState.Position.X / GV.AllSizeRate);
            CurrentPoint.Y = (int)(CurrentMouseState.Position.Y / GV.AllSizeRate);

            #endregion

            //マウス周りのデータ
            if (GV.P_Input.GetIsCursolMove())
            {
                //マウスが移動しているので、ボタン入力をしない
                Microsoft.Xna.Framework.Point point = CurrentPoint;
                int x = GV.P_Input.GetNextCurPosition().X - point.X;
                int y = GV.P_Input.GetNextCurPosition().Y - point.Y;

                double d = System.Math.Sqrt((double)(x * x + y * y));
                Point next = new Point();
                if (d <= 50.0f)
                {
                    //目的地近づいている場合
                    next = GV.P_Input.GetNextCurPosition();

                    GV.P_Input.SetIsCursolMove(false);
                    GV.P_Input.SetNextCurPosition(0, 0);

                }
                else
                {
                    d = CursolMoveSpeed / d;
                    next.X = (int)(point.X + x * d);
                    next.Y = (int)(point.Y + y * d);
                }
                GV.P_Input.SetCurPosition_ForInternal(next, false);

                Microsoft.Xna.Framework.Input.Mouse.SetPosition(next.X, next.Y);

                GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.OFF);
                GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.OFF);
            }
            else
            {
                //マウスのボタンが連打再度を取る処理
                GV.P_Input.SetIsMouseButtonCricked(false);

                //まずはLEFTだったものをOFFにする
                if (GV.P_Input.GetButtonData(BUTTONDATA.MOUSELEFT) == BUTTONSTATUS.LEFT) GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.OFF);
                if (GV.P_Input.GetButtonData(BUTTONDATA.MOUSERIGHT) == BUTTONSTATUS.LEFT) GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.OFF);
                #region[マウス入力]

                bool Is = false;

                //左ボタン
                if (this.MouseLeftButton == BUTTONSTATUS.OFF && CurrentMouseState.LeftButton == ButtonState.Pressed) Is = true;
                else if (this.MouseLeftButton == BUTTONSTATUS.ON && CurrentMouseState.LeftButton == ButtonState.Pressed) Is = true;
                else if ((this.MouseLeftButton == BUTTONSTATUS.ON || this.MouseLeftButton == BUTTONSTATUS.PUSH) && CurrentMouseState.LeftButton == ButtonState.Released) Is = true;

                if (Is)
                {
                    //WaitFrameだったら
                    if (WaitFrame != 0)
                    {
                        GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.OFF);
                    }
                    else
                    {
                        if (IsCursolMove)
                        {
                            GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.OFF);

                        }
                        else
                        {
                            if (CurrentMouseState.LeftButton == ButtonState.Released && GV.P_Input.GetButtonData(BUTTONDATA.MOUSELEFT) == BUTTONSTATUS.ON)
                            {
                                GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.LEFT);
                                GV.P_Input.WaitButtonInput(2);
                            }
                            else if (CurrentMouseState.LeftButton == ButtonState.Pressed)
                            {
                                GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.ON);
                            }
                            else
                            {
                                GV.P_Input.SetButtonData(BUTTONDATA.MOUSELEFT, BUTTONSTATUS.OFF);
                            }

                        }
                    }
                    
                }

                //右ボタン
                Is = false;
                if (this.MouseRightButton == BUTTONSTATUS.OFF && CurrentMouseState.RightButton == ButtonState.Pressed) Is = true;
                else if (this.MouseRightButton == BUTTONSTATUS.ON && CurrentMouseState.RightButton == ButtonState.Pressed) Is = true;
                else if ((this.MouseRightButton == BUTTONSTATUS.ON || this.MouseRightButton == BUTTONSTATUS.PUSH) && CurrentMouseState.RightButton == ButtonState.Released) Is = true;

                if (Is)
                {
                    //WaitFrameだったら
                    if (WaitFrame != 0)
                    {
                        GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.OFF);
                    }
                    else
                    {
                        if (IsCursolMove)
                        {
                            GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.OFF);
                        }
                        else
                        {
                            if (CurrentMouseState.RightButton == ButtonState.Released && GV.P_Input.GetButtonData(BUTTONDATA.MOUSERIGHT) == BUTTONSTATUS.ON)
                            {
                                GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.LEFT);
                                GV.P_Input.WaitButtonInput(2);
                            }
                            else if (CurrentMouseState.RightButton == ButtonState.Pressed)
                            {
                                GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.ON);
                            }
                            else
                            {
                                GV.P_Input.SetButtonData(BUTTONDATA.MOUSERIGHT, BUTTONSTATUS.OFF);
                            }
                        }
                    }
                }


                #endregion
                //カウントの減算
                if (WaitFrame != 0) WaitFrame--;
            }
            
        }

        public void SetCursolMoveSpeed(int speed)
        {
            CursolMoveSpeed = speed;
        }

        public BUTTONSTATUS GetKeybordData(KEYBOARDDATA key,bool syousai)
        {
            return KeyBoardData[(int)key].GetStatus(syousai);
        }

        #region[マウス入力]

        //マウスカーソルの移動
        private void SetCurPosition_ForInternal(Point p, bool ismove)
        {
            if (ismove)
            {
                    IsCursolMove = true;
                    NextCur_Posi = p;
            }
            else
            {       
                    Microsoft.Xna.Framework.Input.Mouse.SetPosition(p.X, p.Y);
                
                    //マウス座標
                    BeforePoint = CurrentPoint; 
                    Cur_Posi = p;
            }

        }

        //マウスカーソルの移動
        public void SetCurPosition(Point p, bool ismove)
        {
            if (GV.IsTouchScreen) return;
            Prev_Point_X = CurrentPoint.X;
            Prev_Point_Y = CurrentPoint.Y;

            if (ismove)
            {
                IsCursolMove = true;
                NextCur_Posi = p;
            }
            else
            {
                Microsoft.Xna.Framework.Input.Mouse.SetPosition(p.X, p.Y);

                //マウス座標
                BeforePoint = CurrentPoint;
                Cur_Posi = p;
            }

        }
        //マウスカーソルの移動（ポイントの代わりに２つの値を渡すバージョン）
        public void SetCurPosition(int x, int y, bool ismove)
        {
            if (GV.IsTouchScreen) return;
            Prev_Point_X = CurrentPoint.X;
            Prev_Point_Y = CurrentPoint.Y;

            Point p = new Point(x, y);

            if (ismove)
            {
                IsCursolMove = true;
                NextCur_Posi = p;
            }
            else
            {
                Microsoft.Xna.Framework.Input.Mouse.SetPosition(p.X, p.Y);

                //マウス座標
                BeforePoint = CurrentPoint;
                Cur_Posi = p;
            }
        }

        //マウスカーソルの移動をまえの位置に戻す
        public void ReturnCurPosition()
        {
            SetCurPosition(Prev_Point_X, Prev_Point_Y, true);
        }

        //移動中か

        public bool IsCurMove()
        {
            return IsCursolMove;
        }

        //次のカーソル位置

        public Point GetNextCurPosition()
        {
            return NextCur_Posi;
        }

        public void SetNextCurPosition(int x, int y)
        {
            NextCur_Posi.X = x;
            NextCur_Posi.Y = y;
        }

        public void SetIsCursolMove(bool move)
        {
            IsCursolMove = move;
        }

        public bool GetIsCursolMove()
        {
            return IsCursolMove;
        }

        //オリジナルカーソルを使うか
        public void SetIsUseOrigCursol(bool isuse)
        {
            IsUseOrigCursol = isuse;
            if(!IsUseOrigCursol)
#if WINDOWS
            System.Windows.Forms.Cursor.Show();
#else
            GV.G_Main.IsMouseVisible = true;
#endif
        }
        public bool GetIsUseOrigCursol()
        {
            return IsUseOrigCursol;
        }

        //連打再度を取る処理
        public void SetIsMouseButtonCricked(bool iscrick)
        {
            IsMouseButtonCricked = iscrick;
        }

        public void SetButtonData(BUTTONDATA button, BUTTONSTATUS status)
        {
            switch (button)
            {
                case BUTTONDATA.MOUSELEFT: MouseLeftButton = status; break;
                case BUTTONDATA.MOUSERIGHT: MouseRightButton = status; break;
                default: MsgBox.Show("この値は設定されていません INPUTSYSTEM:SetButtonData"); break;
            }
        }

        #endregion

        

        #region[座標取得]

        //直前のカーソル座標を取得
        public Point GetBeforeCurPoint()
        {
            return BeforePoint;
        }
        public Point GetBeforeCurPointForXNAData()
        {
            return BeforePoint2;
        }
        //今のカーソル座標
        public Point GetCurPoint()
        {
            return CurrentPoint;
        }

        //3次元カーソル位置
        public Microsoft.Xna.Framework.Vector3 GetCursolVector3D()
        {
            MsgBox.Show("未実装です：GetCursolVector3D()");

            Microsoft.Xna.Framework.Point p = GetBeforeCurPointForXNAData();

            return new Microsoft.Xna.Framework.Vector3();
        }
        #endregion

        #region[カーソル、オブジェクトの衝突判定]

        //平面の作成
        private Microsoft.Xna.Framework.Plane CalcPlane(Microsoft.Xna.Framework.Vector3 va, Microsoft.Xna.Framework.Vector3 vb, Microsoft.Xna.Framework.Vector3 vc)
        {
            MsgBox.Show("未実装です：CalcPlane()");
            return new Microsoft.Xna.Framework.Plane();
        }

        //カーソルとオブジェクトの衝突判定
        public bool IsCursolCrossObject(Microsoft.Xna.Framework.Vector3[] vec)
        {
            MsgBox.Show("未実装です：IsCursolCrossObject()");
            return false;
        }

        //マウスカーソルとの衝突点を求める
        public Microsoft.Xna.Framework.Vector3 GetCrossPointMouseAndObject(
            Microsoft.Xna.Framework.Vector3 v1,
            Microsoft.Xna.Framework.Vector3 v2,
            Microsoft.Xna.Framework.Vector3 v3)
        {
            MsgBox.Show("未実装です：GetCrossPointMouseAndObject()");
            return Microsoft.Xna.Framework.Vector3.Zero;
        }

        //カーソルと四角空いの衝突判定
        public bool IsCursolOnSquare(Microsoft.Xna.Framework.Vector3[] square, ref  Microsoft.Xna.Framework.Vector3 point)
        {
            Microsoft.Xna.Framework.Vector3[] vec = new Microsoft.Xna.Framework.Vector3[3];

            vec[0] = square[0];
            vec[1] = square[1];
            vec[2] = square[2];

            if (IsCursolCrossObject(vec))
            {
                point = GetCrossPointMouseAndObject(vec[0], vec[1],vec[2]);
         
                return true;
            }
            else
            {
                vec[0] = square[1];
                vec[1] = square[3];
                vec[2] = square[2];
                if (IsCursolCrossObject(vec))
                {
                    point = GetCrossPointMouseAndObject(vec[0], vec[1], vec[2]);
                  

                    
                    return true;
                }
                else return false;
            }

            
        }
       
        //カーソルと球体の衝突判定
        public bool IsCursolOnCursol(Microsoft.Xna.Framework.Vector3 target, float range, ref Microsoft.Xna.Framework.Vector3 point)
        {
            MsgBox.Show("未実装です：IsCursolOnCursol()");
            return false;
        }

        #endregion

        #region[視錐台関係]

        //視錐台の描画
        public void CalcViewVolume()
        {
            MsgBox.Show("未実装です：CalcViewVolume()");
        }

        //変換
        private Microsoft.Xna.Framework.Vector3 Convert(Microsoft.Xna.Framework.Vector4 a)
        {
            return new Microsoft.Xna.Framework.Vector3(a.X, a.Y, a.Z);
        }

        //視錐台に注目オブジェクトがあるか
        public bool IsTargetSphereInView(Microsoft.Xna.Framework.Vector3 target, float range)
        {

            MsgBox.Show("未実装です：IsTargetSphereInView()");
            return false;
        }

        #endregion
        #region[その他]

        public BUTTONSTATUS GetButtonData(BUTTONDATA button)
        {
            switch (button)
            {
                case BUTTONDATA.MOUSELEFT: return MouseLeftButton;
                case BUTTONDATA.MOUSERIGHT: return MouseRightButton;
                case BUTTONDATA.ANY_CLICK: return (MouseLeftButton == BUTTONSTATUS.LEFT || MouseRightButton == BUTTONSTATUS.LEFT) ? BUTTONSTATUS.LEFT : BUTTONSTATUS.OFF;
            }

            MsgBox.Show("この値は設定されていません INPUTSYSTEM:GetButtonData");
            return BUTTONSTATUS.OFF;
        }

        public Microsoft.Xna.Framework.Vector2 GetScreenPosiFromWorldPosi(Microsoft.Xna.Framework.Vector3 worldposi)
        {
            MsgBox.Show("未実装です：GetScreenPosiFromWorldPosi()");
            return Microsoft.Xna.Framework.Vector2.Zero;

        }

        #endregion
    }
}
