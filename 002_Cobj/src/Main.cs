using System;
using System.Collections.Generic;

namespace JaldaFen
{
    //描画のための基本クラス
    public class DdMain : Microsoft.Xna.Framework.Game
    {
        //MonoGame-----------------
        //グラフィックデバイス
        public Microsoft.Xna.Framework.GraphicsDeviceManager GraphicManager;
        //2D用スプライト
        public Microsoft.Xna.Framework.Graphics.SpriteBatch SpriteBatch;
        //-------------------------


        public enum STATUS_PROGRAM
        { //製品版 または 製品版(音なし) または 開発中 または 開発中(音なし)
            NORMAL,NORMAL_NO_SOUND,DEBUG,DEBUG_NO_SOUND,
            WINDOWS = NORMAL, EDITOR = DEBUG   //ゲーム側の呼び名
        }

        //描画系のメンバ
        private List<string> TexFileName = null;//テクスチャファイルの名前
        private List<int> TexFileSize = null;//テクスチャファイルのサイズ
        public TexData[] SystemTexture = null;//ゲーム中で使う画像のデータ
        public int Window_Width { get; set; }//ゲームウィンドウのサイズ（横）
        public int Window_Height = 500;//ゲームウィンドウのサイズ（縦）
        public float Ratio_GameWindow_Height = 1.0f;//ゲーム固有の画面サイズに対するゲーム画びデットの高さの割合
        public Microsoft.Xna.Framework.Color BackGroundColor = Microsoft.Xna.Framework.Color.White;//背景の色
        //表示物描画に使うリスト
        public List<DrawCall> DrawCallList_2D = null;
        public List<DrawCall> DrawCallList_3D = null;

        //テクスチャを書き込む系
        public List<DrawCall> DrawCallList_2D_TexRender = null;
        public bool IsCurDestDraw = false;

        public bool IsEnd = false;//AIRで終了が押されたらtrue、プログラム終了

        public STATUS_PROGRAM ProgStatus = STATUS_PROGRAM.NORMAL;//プログラムのステータ

        //フィールドの画像
        public Microsoft.Xna.Framework.Matrix MatWorld = Microsoft.Xna.Framework.Matrix.Identity;
        public Microsoft.Xna.Framework.Matrix MatView = Microsoft.Xna.Framework.Matrix.Identity;
        public Microsoft.Xna.Framework.Matrix MatProj = Microsoft.Xna.Framework.Matrix.Identity;
        public Microsoft.Xna.Framework.Vector3[] CameraParam = null;
        public Microsoft.Xna.Framework.Vector4 LightColor = (new Microsoft.Xna.Framework.Color(255, 255, 255, 255)).ToVector4();
        public Microsoft.Xna.Framework.Vector4 LightVec;
        public Microsoft.Xna.Framework.Graphics.RenderTarget2D RenderTD_Master = null;
        public Microsoft.Xna.Framework.Graphics.RenderTarget2D RenderTD = null;
        public bool IsRenderTexture = false;

        //エラー処理などに使うメンバ（仮措置）
        public String tempmes_fordebug = "";

        public void testsetios()
        {
        }

        //アプリケーションを立ち上げる前の準備------------------------------------------------------------------
        //コンストラクタ
        public DdMain(Task first_task, String title_name, int width, int height, List<String> texname, List<int> texsize, Microsoft.Xna.Framework.Color background_color, STATUS_PROGRAM status)
        {
#if LINUX
            //.NETではShift_JISを使う前に登録が要る
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
#endif
            //グラフィックデバイスを作る
            GraphicManager = new Microsoft.Xna.Framework.GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            //各種設定を行なう
            Window.Title = title_name;
            Window_Width = width;
            Window_Height = height;
            GraphicManager.PreferredBackBufferWidth = Window_Width;
            GraphicManager.PreferredBackBufferHeight = Window_Height;
            TexFileName = texname;
            TexFileSize = texsize;
            BackGroundColor = background_color;
            IsMouseVisible = true;

            ProgStatus = status;

            //初期タスクをタスクシステムに登録する
            TaskManager.Init();
            TaskManager.Add(first_task, TaskType.SYSTEM, (int)TaskPrio.SYSTEM_INIT);
        }

        //grobal変数を作る
        protected override void Initialize()
        {
            //grobal変数を生成する
            GV.Init(this);
            GV.G_Main.RenderTD_Master = new Microsoft.Xna.Framework.Graphics.RenderTarget2D(GraphicsDevice, GV.G_Main.Window_Width, GV.G_Main.Window_Height);
            DrawCallList_2D = new List<DrawCall>();
            DrawCallList_3D = new List<DrawCall>();
            DrawCallList_2D_TexRender = new List<DrawCall>();
            CameraParam = new Microsoft.Xna.Framework.Vector3[2];
            CameraParam[0] = new Microsoft.Xna.Framework.Vector3(0.0f, 10.0f, 8.0f);//カメラの初期位置（毎フレーム戻さない）
            MatView = Microsoft.Xna.Framework.Matrix.CreateLookAt(CameraParam[0], CameraParam[1], new Microsoft.Xna.Framework.Vector3(0.0f, 1.0f, 0.0f));
            MatProj = Microsoft.Xna.Framework.Matrix.CreatePerspectiveFieldOfView(Microsoft.Xna.Framework.MathHelper.ToRadians(45), GraphicManager.GraphicsDevice.Viewport.AspectRatio, 0.01f, 10000.0f);
            LightVec = new Microsoft.Xna.Framework.Vector4(1.0f, -1.0f, -1.0f, 1.0f);
            LightVec.Normalize();
            base.Initialize();
        }

        //コンテンツを読み込む
        protected override void LoadContent()
        {
            SpriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(GraphicsDevice);

            if (TexFileName != null)
            {
                SystemTexture = new TexData[TexFileName.Count];
                for (int i = 0; i < TexFileName.Count; i++)
                {
                    //テクスチャ
                    if (TexFileName[i] != "")
                    {
                        GV.G_Main.SystemTexture[i] = new TexData("data/tex/" + TexFileName[i], TexFileSize[i], TexFileSize[i]);
                    }
                    else GV.G_Main.SystemTexture[i] = null;
                }
            }
        }

        //コンテンツをアンロードする
        protected override void UnloadContent()
        {
        }



        //ループ中に毎フレームおこなわれる処理-------------------------------------------------------------------
        //更新--------------------------------------------------------------------------------------------------
        protected override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (IsEnd) Exit();
            base.Update(gameTime);
        }

        //描画--------------------------------------------------------------------------------------------------
        protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            //ブレンド方法の宣言
            Microsoft.Xna.Framework.Graphics.BlendState tempblend_compsite = Microsoft.Xna.Framework.Graphics.BlendState.NonPremultiplied;


            //タスクシステムループ処理
            TaskManager.Loop();

            //テクスチャへの描画がある場合
            if (DrawCallList_2D_TexRender.Count != 0)
            {
                GraphicManager.GraphicsDevice.SetRenderTarget(RenderTD);
                GraphicManager.GraphicsDevice.DepthStencilState = Microsoft.Xna.Framework.Graphics.DepthStencilState.Default;
                GraphicManager.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.Opaque;
                GraphicManager.GraphicsDevice.SamplerStates[0] = Microsoft.Xna.Framework.Graphics.SamplerState.LinearWrap;

                //背景をクリアする
                GraphicsDevice.Clear(BackGroundColor * 0.0f);
                GraphicManager.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.AlphaBlend;

                //描画する内容
                IsCurDestDraw = false;
                SpriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred, tempblend_compsite);
                for (int i = 0; i < DrawCallList_2D_TexRender.Count; i++) DrawCallList_2D_TexRender[i].Draw();
                SpriteBatch.End();
                GraphicManager.GraphicsDevice.SetRenderTarget(null);//画面への描画に戻す
            }

            //画面の描画設定を行なう
            GraphicManager.GraphicsDevice.DepthStencilState = Microsoft.Xna.Framework.Graphics.DepthStencilState.Default;
            GraphicManager.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.Opaque;
            GraphicManager.GraphicsDevice.SamplerStates[0] = Microsoft.Xna.Framework.Graphics.SamplerState.LinearWrap;
            //背景の色を決定する
            GraphicsDevice.Clear(BackGroundColor);


            //3Dモデルを描画する
            for (int i = 0; i < DrawCallList_3D.Count; i++) DrawCallList_3D[i].Draw();

            GraphicManager.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.AlphaBlend;
            IsCurDestDraw = false;
            SpriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred, tempblend_compsite);

            //2Dの描画を行なう
            for (int i = 0; i < DrawCallList_2D.Count; i++) DrawCallList_2D[i].Draw();

            SpriteBatch.End();

            //描画に使用していた情報を削除をする
            EndDrawCall();

            base.Draw(gameTime);

            if (IsEnd) Exit();
        }

        public void EndDrawCall()
        {
            //描画処理終了
            for (int i = 0; i < DrawCallList_3D.Count; i++) DrawCallList_3D[i].End();
            for (int i = 0; i < DrawCallList_2D.Count; i++) DrawCallList_2D[i].End();
            for (int i = 0; i < DrawCallList_2D_TexRender.Count; i++) DrawCallList_2D_TexRender[i].End();
            DrawCallList_3D.Clear();
            DrawCallList_2D.Clear();
            DrawCallList_2D_TexRender.Clear();
        }
        //終了処理----------------------------------------------------------------------------------------------
        public void End()
        {
            //描画処理終了
            EndDrawCall();

            TaskManager.AllTaskKillAndDelete();//タスクを全部解放

            //テクスチャ解放を行なう
            if (SystemTexture != null)
            {
                for (int i = 0; i < SystemTexture.Length; i++)
                {
                    if (SystemTexture[i] != null) SystemTexture[i].End();
                }
            }

            //描画ドライバを解放する
            SpriteBatch.Dispose();
            GraphicManager.Dispose();
        }

        //すべてのテクスチャデータをリロードする
        public void ReloadTexture()
        {
            //テクスチャ解放を行なう
            for (int i = 0; SystemTexture != null && i < SystemTexture.Length; i++)
            {
                if (SystemTexture[i] != null) SystemTexture[i].ReloadTexture();
            }
        }

        //アプリケーションがデバック中か製品版かを確認する
        public bool IsDebug()
        {
            if (ProgStatus == STATUS_PROGRAM.NORMAL || ProgStatus == STATUS_PROGRAM.NORMAL_NO_SOUND) return false;
            else return true;
        }
        //ファンクション-----------------------------------------------------------------------------------------
        //カメラ関連のファンクション

        //特定の箇所の情報を取得する
        public Microsoft.Xna.Framework.Vector3 GetCameraParam(CAMERADATA camera)
        {
            if (camera == CAMERADATA.POSITION) return CameraParam[0];
            else if (camera == CAMERADATA.TARGET) return CameraParam[1];
            else
            {
                MsgBox.Show("無効な値が入力されました:GetCameraParam");
                return CameraParam[0];
            }
        }

        //カメラの座標を設定する
        public void SetCameraParam(CAMERADATA camera, Microsoft.Xna.Framework.Vector3 vec)
        {
            switch (camera)
            {
                case CAMERADATA.POSITION:
                    CameraParam[0] = vec;
                    break;
                case CAMERADATA.TARGET:
                    CameraParam[1] = vec;
                    break;
                default:
                    MsgBox.Show("無効な値が入力されました:SetCameraParam");
                    break;
            }
            MatView = Microsoft.Xna.Framework.Matrix.CreateLookAt(CameraParam[0], CameraParam[1], new Microsoft.Xna.Framework.Vector3(0.0f, 1.0f, 0.0f));
        }

        public void SetCameraParam(Microsoft.Xna.Framework.Vector3 camera_posi, Microsoft.Xna.Framework.Vector3 target)
        {
            CameraParam[0] = camera_posi;
            CameraParam[1] = target;
            MatView = Microsoft.Xna.Framework.Matrix.CreateLookAt(CameraParam[0], CameraParam[1], new Microsoft.Xna.Framework.Vector3(0.0f, 1.0f, 0.0f));
        }

        public void SetCameraParam(CAMERADATA camera, float x, float y, float z)
        {
            switch (camera)
            {
                case CAMERADATA.POSITION:
                    CameraParam[0].X = x;
                    CameraParam[0].Y = y;
                    CameraParam[0].Z = z;
                    break;
                case CAMERADATA.TARGET:
                    CameraParam[1].X = x;
                    CameraParam[1].Y = y;
                    CameraParam[1].Z = z;
                    break;
                default:
                    MsgBox.Show("無効な値が入力されました:SetCameraParam");
                    break;
            }
            MatView = Microsoft.Xna.Framework.Matrix.CreateLookAt(CameraParam[0], CameraParam[1], new Microsoft.Xna.Framework.Vector3(0.0f, 1.0f, 0.0f));
        }

        public void SetCameraAngleParam(float y)
        {
            //転換前の情報を書き出す
            Microsoft.Xna.Framework.Vector3 view_vec = CameraParam[1] - CameraParam[0];
            float distance = view_vec.Length();

            //（カメラの座標）．転換行列----（注視点）
            Microsoft.Xna.Framework.Vector3 new_view_vec = Microsoft.Xna.Framework.Vector3.TransformNormal(Microsoft.Xna.Framework.Vector3.Normalize(view_vec), Microsoft.Xna.Framework.Matrix.CreateRotationY((y)));

            //距離ベクトルを取得する
            new_view_vec.X *= distance;
            new_view_vec.Y *= distance;
            new_view_vec.Z *= distance;

            CameraParam[1] = new_view_vec + CameraParam[0];

            //ビュー実行列を取得する
            MatView = Microsoft.Xna.Framework.Matrix.CreateLookAt(CameraParam[0], CameraParam[1], new Microsoft.Xna.Framework.Vector3(0.0f, 1.0f, 0.0f));
        }

        //カメラの位置情報を追加する
        public void SetCameraParamPlus(CAMERADATA camera, float dx, float dy, float dz)
        {
            switch (camera)
            {
                case CAMERADATA.POSITION:
                    CameraParam[0].X += dx;
                    CameraParam[0].Y += dy;
                    CameraParam[0].Z += dz;
                    break;
                case CAMERADATA.TARGET:
                    CameraParam[1].X += dx;
                    CameraParam[1].Y += dy;
                    CameraParam[1].Z += dz;
                    break;
                default:
                    MsgBox.Show("無効な値が入力されました:SetCameraParam");
                    break;
            }
            MatView = Microsoft.Xna.Framework.Matrix.CreateLookAt(CameraParam[0], CameraParam[1], new Microsoft.Xna.Framework.Vector3(0.0f, 1.0f, 0.0f));
        }

        //ビューポートを取得する
        public Microsoft.Xna.Framework.Graphics.Viewport GetViewPort() { return GraphicManager.GraphicsDevice.Viewport; }

        //ビュー距離を取得する
        public Microsoft.Xna.Framework.Vector3 GetViewDistance() { return CameraParam[0] - CameraParam[1]; }

        //シェーダファイルの読み込み
        public void LoadShader()
        {
            try
            {
                GV.P_Shader.EffectData = new List<Microsoft.Xna.Framework.Graphics.Effect>();
                GV.P_Shader.EffectData.Add(Content.Load<Microsoft.Xna.Framework.Graphics.Effect>("shade/NormalMesh"));
                GV.P_Shader.EffectData.Add(Content.Load<Microsoft.Xna.Framework.Graphics.Effect>("shade/SkinMesh"));
            }
            catch
            {
                MsgBox.Show("シェーダデータがありません");
            }
        }

        //描画用クラス-------------------------------------------------------------------------------------------
        public class DrawCall : IDisposable
        {
            //描画する種類幾つ項目
            public enum DRAWCALL_TYPE
            { TEXTURE, OBJECT_3D, TEXTURE_RENDER }

            public DRAWCALL_TYPE Type = DRAWCALL_TYPE.TEXTURE;  //描画する物を決定する
            private Tex2D Base_Tex2D = null;                      //描画する画像　テクスチャ描画に置いて使われる
            private DdRenderTex Base_Tex2D_Render = null;       //描画する画像　テクスチャ描画の描画に置いて使われる
            public Tex2D.DrawParam Params = null;               //描画するときのパラメータ
            public ModelInstance.RenderParam RenderParam = null;//描画するときのパラメータ

            //コンスラクタ
            //2D物体の場合
            public DrawCall(Tex2D base_tex2d)
            {
                Type = DRAWCALL_TYPE.TEXTURE;
                Base_Tex2D = base_tex2d;
                Params = new Tex2D.DrawParam(base_tex2d.Params);
            }
            //3D物体の場合
            public DrawCall(ModelInstance.RenderParam render_param)
            {
                Type = DRAWCALL_TYPE.OBJECT_3D;
                RenderParam = render_param;
            }
            //テクスチャ書き込みの場合
            public DrawCall(DdRenderTex rt)
            {
                Type = DRAWCALL_TYPE.TEXTURE_RENDER;
                Base_Tex2D_Render = rt;
                Params = new Tex2D.DrawParam(rt.Params);
            }

            public void Draw()
            {
                //描画する各々の命令を行なう
                switch (Type)
                {
                    case DRAWCALL_TYPE.TEXTURE:
                        Base_Tex2D.Render(this); break;
                    case DRAWCALL_TYPE.OBJECT_3D:
                        RenderParam.Render(); break;
                    case DRAWCALL_TYPE.TEXTURE_RENDER:
                        Base_Tex2D_Render.Render(this); break;
                    default:
                        MsgBox.Show("未実装の処理です"); break;
                }
            }

            //描画処理完了
            public void Dispose()
            {
            }

            public void End()
            {   //メンバを解放
                if (Params != null) Params.End();
                if (RenderParam != null) RenderParam.End();
                Dispose();
            }
        }

    }
}
