/*
 * Loads a 3D model from one folder. The C_object constructor reads model.tco through DdSR to build
 * either a skinned or a normal mesh, followed by the initial bone frame. LoadAdFile then reads
 * all.ad, whose counts drive loading texN.png textures and modelN.tcm animation sets by index,
 * plus optional per-animation speeds. End disposes the textures and releases the frame, mesh and
 * animation data. AnimParam holds the counts read from all.ad.
 */
using System;
using System.Collections.Generic;
using System.IO;

//アニメーションデータ数
namespace JaldaFen
{
    public class AnimParam
    {
        public int NumAnim = 0;
        public int NumTex = 0;
        public int NumEffect = 0;

        public AnimParam() { }
    }

    public class C_object : IDisposable
    {
        public AnimParam AniParam;
        public List<AnimationSet> AnimSet;
        public List<Microsoft.Xna.Framework.Graphics.Texture2D> TexData = null;//描画する時のテクスチャデータ
        public Mesh MeshData = null; //mesh
        public AnimBone FirstAnimFrame = null;//初期座標データがはいる
        public MotionController MotionData = null;//アニメーションコントロールをする人
        public bool IsAnimation = false;//アニメーションをするかどうか　しない場合はmessage
        public List<ModelEffect> EffectData = null;//エフェクト設定データ
        public string DataFolderPath = "";

        public bool IsToon;

        //コンストラクタ
        public C_object(string modelpath,bool iswater,bool istoon)
        {
            DataFolderPath = modelpath;
            IsToon = istoon;

            AniParam = new AnimParam();

            //tcoファイルを読み込む
            DdSR TCO = new DdSR(this.DataFolderPath + "/model.tco",true,false);

            //skinmeshであるかnormalmeshであるかを判定する
            if (TCO.ReadString(1) == "SkinnedMesh")
            { //skinmesh
                // A skinned mesh marks the object animated at once, while a normal mesh becomes
                // animated only when LoadAnimationFromCMFile later runs.
                this.MeshData = new Mesh();
                this.IsAnimation = true;
                this.MeshData.IsSkin = true;
                MeshData.LoadSkinnedMeshFromCOFile(iswater, istoon, TCO);
            }
            else if (TCO.ReadString(0) == "Mesh")
            { //normalmesh
                this.MeshData = new Mesh();
                this.MeshData.IsSkin = false;
                MeshData.LoadNormalMeshFromCOFile(iswater, istoon, TCO);
            }
            else MsgBox.Show("LoadFormCOFile:メッシュ宣言において異常な値が入っています");

            //ボーン情報の一番始め
            if (TCO.ReadString(1) != "FrameInfo") MsgBox.Show("FrameInfoが来ません：" + TCO.ReadString(0));
            // The bone frame follows the mesh in the same stream, so it is read after the mesh
            // load, and TCO is closed only afterwards.
            FirstAnimFrame = new AnimBone();
            FirstAnimFrame.Load(TCO);
            TCO.End();

            // Textures and animations come from all.ad in the same folder and are loaded once the
            // mesh is built.
            LoadAdFile();
        }

        //ファイル集のファイルを読み込む
        public void LoadAdFile()
        {
            //ファイルの読み込みのチェック
            FileInfo loadfile = new FileInfo(this.DataFolderPath + "/all.ad");
            String[] readbuf;
            String endbuf;
            int effectcount=0;
            //mainプログラム
            StreamReader objfile = loadfile.OpenText();

            //テクスチャをいくつ扱うか
            readbuf = objfile.ReadLine().Split(' ');
            // The value is the second space-separated token, so a line like "X 3" yields 3. A line
            // without a second token throws.
            AniParam.NumTex = System.Int32.Parse(readbuf[1]);

            //アニメーションをいくつ扱うか
            readbuf = objfile.ReadLine().Split(' ');
            AniParam.NumAnim = System.Int32.Parse(readbuf[1]);
           
           //エフェクトをいくつ扱うか
            readbuf = objfile.ReadLine().Split(' ');
            // The effect count stays in a local and is only compared with zero when closing the
            // file.
            effectcount = System.Int32.Parse(readbuf[1]);

            //テクスチャの読み込み
            for (int i = 0; i < AniParam.NumTex; i++)
                LoadTexture(this.DataFolderPath +"/tex"+i.ToString()+ ".png");

            //アニメーションの読み込み
            for (int i = 0; i < AniParam.NumAnim; i++)
            {
                // Files are numbered from 0, so NumAnim 3 loads model0.tcm to model2.tcm. Each
                // call appends one AnimationSet, which keeps AnimSet[i] aligned with file i.
                LoadAnimationFromCMFile(this.DataFolderPath + "/model" + i.ToString() + ".tcm");
            }

            // The line after the three counts is an optional section marker. Animations are loaded
            // before it, so AnimSet exists when speeds are applied.
            endbuf = objfile.ReadLine();

            //追加の設定を行なう
            if (endbuf == "AnimSpeed")
            {
                for (int i = 0; i < AniParam.NumAnim; i++)
                {
                    // One float per line, in animation order. When NumAnim is 0 the loop does not
                    // run, so the null AnimSet is never touched.
                    AnimSet[i].AnimSpeed = float.Parse(objfile.ReadLine());
                }
                endbuf = objfile.ReadLine();
            }

            //返却
            if (effectcount == 0) { objfile.Close(); objfile.Dispose(); return; }
            objfile.Close();
            objfile.Dispose();
        }

        //テクスチャを読み込み、TexListに返却する
        public void LoadTexture(string texpath)
        {
            // The list is created on first use, so repeated calls append in call order and
            // TexData[i] comes from texi.png.
            if (TexData == null) TexData = new List<Microsoft.Xna.Framework.Graphics.Texture2D>();

            //テクスチャを読み込む 
            System.IO.Stream stream = new System.IO.FileStream(texpath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            //ストリームからテクスチャを生成する
            Microsoft.Xna.Framework.Graphics.Texture2D tempTex = Microsoft.Xna.Framework.Graphics.Texture2D.FromStream(GV.G_Main.GraphicManager.GraphicsDevice, stream);
            //返却
            TexData.Add(tempTex);
            // The stream is closed only after FromStream has built the texture from it.
            stream.Close();
            stream.Dispose();
        }

        //Animationを読み込む
        public void LoadAnimationFromCMFile(string cmfilepath)
        {
            // Creating the list on first use lets each call append one set, so a set's index
            // equals the number of earlier calls.
            if (AnimSet==null) AnimSet = new List<AnimationSet>();
            IsAnimation = true;

            //ファイル読み込み
            DdSR CM = new DdSR(cmfilepath, false,false);
            // The first token is a declaration and is discarded. The next token gives the number
            // of Animation or Bone blocks to read.
            CM.ReadString(1);//宣言部分はいらない
            //アニメーションの数を確認
            int animcount = int.Parse(CM.ReadString(1));

            //メモリを確保する
            AnimationSet animset = new AnimationSet();
            AnimSet.Add(animset);
            // num is the index of the set just appended, for example 0 on the first call.
            int num = AnimSet.Count - 1;
            AnimSet[num].AnimData = new Animation[animcount];

            //アニメーション読み込み
            for (int i = 0; i < animcount; i++)
            {
                string strbuf = CM.ReadString(1);
                // Animation blocks pass false and Bone blocks pass true to
                // LoadFrameDataForAnimation. Any other token shows a message box and leaves that
                // slot null.
                if (strbuf == "Animation")
                {
                    AnimSet[num].AnimData[i] = new Animation();
                    AnimSet[num].AnimData[i].LoadFrameDataForAnimation(CM, false);
                }
                else if (strbuf == "Bone")
                {
                    AnimSet[num].AnimData[i] = new Animation();
                    AnimSet[num].AnimData[i].LoadFrameDataForAnimation(CM, true);
                }
                else MsgBox.Show("LoadAnimationFrameCMFile:Animationの宣言がありません");

            }

            CM.End();
        }


        //Effectを読み込む
        public void LoadEffectFile(string effectpath)
        {
        }

        //解放
        public void End()
        {
            // Each texture is disposed before the list is cleared, so the textures themselves are
            // released and not just the references.
            if (TexData!=null)
            {
                for (int i = 0; i < TexData.Count; i++) TexData[i].Dispose();
                TexData.Clear();
            }

            if (FirstAnimFrame != null) FirstAnimFrame.End();
            if (MeshData != null) MeshData.End();

            //アニメーション
            if (AnimSet != null)
            {
                // Every set releases its own data before the list is dropped, and End can run
                // again without repeating this.
                for (int i = 0; i < AnimSet.Count; i++) AnimSet[i].End();
                AnimSet.Clear();
                AnimSet = null;
            }

            //エフェクト
            if (EffectData!=null)
                for (int i = 0; i < EffectData.Count; i++) EffectData.Clear();

            Dispose();
        }
        public void Dispose()
        { 
        }
    }
}
