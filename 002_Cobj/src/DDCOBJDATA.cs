/*
 * Loads a model's frame tree, meshes and animation keys from a DdSR token reader, then poses and
 * draws it each frame. ModelInstance builds a child/sibling instance tree that mirrors the
 * AnimBone tree. Render advances the MotionController frame clock, and CalcFrame multiplies each
 * frame's local matrix into its parent's and writes bone palettes into BoneMatrix. RenderFrame
 * then queues one RenderParam draw call per mesh-bearing frame, and each queued call later
 * re-enters RenderForRenderParam to set shader parameters and draw the Mesh buffers. Render must
 * run before the queued calls execute, because each RenderParam holds the same BoneMatrix array
 * that CalcFrame fills.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    /// <summary>
    /// 描画情報を管理
    /// </summary>
    public class ModelInstance : IDisposable
    {
        /// <summary>
        /// Returned by GetMatrix when this node's BoneNum matches; the shown code only ever sets it
        /// to Identity.
        /// </summary>
        public Matrix Mat;          //適応行列
        public Matrix EffectMat= Matrix.Identity;         //エフェクトに対する適応行列
        public Vector3 PosiVec;     //位置ベクトル
        public Vector3 RoteVec;     //ローテーションベクトル
        public Vector3 SizeVec= new Vector3(1,1,1);     //サイズベクトル
        /// <summary>
        /// Set only on the root instance by InitInstance; child and sibling instances keep null, so
        /// EffectAnimCalc, Render and RenderForRenderParam need the root.
        /// </summary>
        public C_object ModelData=null;
        /// <summary>
        /// Copied from the AnimBone this node mirrors; GetMatrix searches the tree by this value.
        /// </summary>
        public int BoneNum=0;
        public bool IsFirst=false;
        /// <summary>
        /// Child and sibling links mirror AnimBone.ChildBone and AnimBone.SibBone one-for-one, so
        /// recursive calls walk the same shape as the frame tree.
        /// </summary>
        public ModelInstance childInst = null;
        public ModelInstance sibInst = null;

        /// <summary>
        /// Selects which AnimSet entry's AnimSpeed drives the effect clock in EffectAnimCalc.
        /// </summary>
        public int CurrentUseAnimNum = 0;             //現在のアニメーションの番号
        private int CurrentUseTexNum = 0;              //現在のテクスチャ番号

        /// <summary>
        /// -1 means no previous animation; SetChangeAnimParam stores the outgoing number here.
        /// </summary>
        private int LastUseAnimNum = -1;               //変更前のアニメーション番号
        /// <summary>
        /// Only ever reset to 10 here and in ChangeAnim and ResetChangeAnimParam; nothing shown
        /// advances CurrentChangeTime.
        /// </summary>
        private float MaxChangeTime = 10;               //アニメーションの変更に掛ける時間
        private float CurrentChangeTime = 0;            //変更した現時間
        private int CurrentAnimKeyNum = 0;              //いまのアニメーションキー番号
        /// <summary>
        /// LastAnimKeyNum and LastAnimTime hold the outgoing animation's key and key time when
        /// SetChangeAnimParam switches animations.
        /// </summary>
        private int LastAnimKeyNum = 0;                 //変更前のキー番号
        private float CurrentAnimTime = 0;              //いまのアニメーションキー番号に掛けている時間
        private float LastAnimTime = 0;                 //変更前のキー番号に掛けている時間
        
        /// <summary>
        /// 0 = effect off, 1 = play once and switch off after 60 keys, 2 = loop; set by SetEffect
        /// and cleared by EffectAnimCalc.
        /// </summary>
        private int IsEffect = 0;                      //エフェクトを使用しているか
        private int EffectAnimKeyNum = 0;              //いまのエフェクトアニメーションキー番号
        private float EffectAnimTime = 0;              //いまのエフェクトアニメーションキー番号に掛けている時間
        public int EffectAlpha = 255;                   //エフェクトのアルファ値
        /// <summary>
        /// Index into ModelData.EffectData; it must be set to a valid index by SetMotionSystem
        /// before EffectAnimCalc reaches its indexing lines, because the default -1 is not a valid
        /// array index.
        /// </summary>
        private int CurrentMotionSystemNumber = -1;    //いまのエフェクト番号
        /// <summary>
        /// Kept on a 0–255 scale; SetAlpahToZero lowers it toward 0.
        /// </summary>
        private float TexAlpha = 255;                  //描画アルファ値
        private Color TexColor = Color.White;          //描画色

        //描画フラグ
        private bool IsDest = false;

        /// <summary>
        /// Created only by the single-argument (root) constructor, so instances built for child
        /// frames have none.
        /// </summary>
        public MotionController MController = null;
        /// <summary>
        /// Frame clock for MController: the integer frame and the fraction toward the next frame,
        /// advanced in Render.
        /// </summary>
        private int MController_FrameNum = 0;             //いまのアニメーションフレーム番号
        private float MController_FrameTime = 0;          //アニメーションフレーム番号に掛けている時間
        
        /// <summary>
        /// Bone palette indexed by bone number; CalcFrame writes it and RenderParam shares the same
        /// array reference.
        /// </summary>
        public Matrix[] BoneMatrix=null;

        /// <summary>
        /// Root constructor; it builds the motion controller and bone palette, then the whole
        /// instance tree.
        /// </summary>
        public ModelInstance(C_object obj)//最初のオブジェクト生成
        {
            Mat = Matrix.Identity;
            EffectMat = Matrix.Identity;
            PosiVec = new Vector3(0, 0, 0);
            RoteVec = new Vector3(0, 0, 0);
            MController = new MotionController(obj.AnimSet);
            // The length is the larger of 12 and the number of Animation entries in the first set;
            // for example, 30 entries give 30 slots and 5 entries give 12. CalcFrame indexes it by
            // bone number, so bone numbers must stay below this length.
            BoneMatrix = new Matrix[Math.Max(12, obj.AnimSet[0].AnimData.Length)]; //ボーン番号はアニメーション数まで
            for(int i=0;i<BoneMatrix.Length;i++)BoneMatrix[i] = Matrix.Identity;
            // isfirst = true makes InitInstance record ModelData and then mirror the frame tree
            // starting at FirstAnimFrame.
            InitInstance(obj,null,true);
        }

        /// <summary>
        /// Used by InitInstance for child and sibling nodes; these get no MotionController and no
        /// BoneMatrix.
        /// </summary>
        public ModelInstance(C_object obj,AnimBone bone,bool isfirst)    //内部で必要としている関数
        {
            Mat = Matrix.Identity;
            EffectMat = Matrix.Identity;
            PosiVec = new Vector3(0, 0, 0);
            RoteVec = new Vector3(0, 0, 0);
            InitInstance(obj, bone, isfirst);
        }
        /// <summary>
        /// 現在使用中のテクスチャ番号を設定
        /// </summary>
        /// <param name="texnum"></param>
        public void SetUseTextureNum(int texnum)
        {
            CurrentUseTexNum = texnum;
        }
        /// <summary>
        /// 現在使用中のテクスチャ番号を取得
        /// </summary>
        /// <returns></returns>
        public int GetUseTextureNum()
        {
            return CurrentUseTexNum;
        }        
        /// <summary>
        /// アニメーション変更時の最初のパラメータをセットする
        /// </summary>
        /// <param name="nextanimnum">次のアニメーション</param>
        /// <param name="curanimnum">前回のアニメーション</param>
        public void SetChangeAnimParam(int nextanimnum,int curanimnum)//アニメーションへ変更時の最初1回のみ処理
        {
            // Saves the running key and key time as the "last" state, restarts the new animation
            // at key 0, and pushes the same number pair down the whole subtree so every node
            // switches together.
            CurrentUseAnimNum=nextanimnum;
            LastUseAnimNum = curanimnum;
            LastAnimKeyNum = CurrentAnimKeyNum;
            LastAnimTime = CurrentAnimTime;
            CurrentAnimKeyNum = 0;
            CurrentAnimTime = 0;
            // The child receives CurrentUseAnimNum, which already holds nextanimnum, so every
            // descendant gets the same pair as this node.
            if (childInst != null) childInst.SetChangeAnimParam(CurrentUseAnimNum, LastUseAnimNum);
            if (sibInst != null) sibInst.SetChangeAnimParam(CurrentUseAnimNum, LastUseAnimNum); 
        }
        /// <summary>
        /// アルファ値をセットする
        /// </summary>
        /// <param name="alpha"></param>
        public void SetAlpha(int alpha)
        {
            TexAlpha = alpha;
        }
        /// <summary>
        /// 色をセットする
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public void SetColor(int r,int g,int b)
        {
            // Only RGB is replaced, so the existing alpha byte in TexColor is kept. The
            // int-to-byte cast wraps in the default unchecked context, so 300 becomes 44.
            TexColor.R = (byte)r;
            TexColor.G = (byte)g;
            TexColor.B = (byte)b;
        }
        /// <summary>
        /// 色をセットする
        /// </summary>
        /// <param name="color"></param>
        public void SetColor(Color color)
        {
            TexColor = color;
        }
        /// <summary>
        /// アルファ値を0にする
        /// </summary>
        /// <returns>アルファ値が0になったらtrue</returns>
        public bool SetAlpahToZero()
        {
            // Subtracts 500 times the timer's delta on every call; with a delta of 0.016 each call
            // removes 8, so a fade from 255 takes about 32 calls.
            TexAlpha -= (float)GV.P_Timer.GetDeltaTime(true)*500;
            // The return is true only once the value drops below 0; a call that lands exactly on 0
            // returns false, and the next call returns true.
            if (TexAlpha < 0)
            {
                TexAlpha = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 開放フラグをセット
        /// </summary>
        /// <param name="dest"></param>
        public void SetDest(bool dest)
        {
            IsDest = dest;
        }
        /// <summary>
        /// 1回目の探索でパラメータのリセットを行いたい
        /// </summary>
        public void ResetChangeAnimParam()//アニメーションへ変更時の最初1回のみ処理
        {
            // Unlike SetChangeAnimParam, this leaves the current animation number, key and key
            // time alone and clears only the transition state, recursing through the whole
            // subtree.
            LastUseAnimNum = -1;
            MaxChangeTime = 10;
            CurrentChangeTime = 0;
            LastAnimKeyNum = 0;
            LastAnimTime = 0;
            if (childInst != null) childInst.ResetChangeAnimParam();
            if (sibInst != null) sibInst.ResetChangeAnimParam();
        }
        /// <summary>
        /// エフェクトを使用できるように設定
        /// </summary>
        /// <param name="isloop"></param>
        public void SetEffect(bool isloop)
        {
            if (isloop) IsEffect = 2;
            else IsEffect = 1;
        }
        /// <summary>
        /// エフェクトの行列を計算して返す
        /// </summary>
        /// <returns></returns>
        public Matrix EffectAnimCalc()//エフェクトの行列を計算させる
        {
            //まず行列を初期化
            Matrix mat=Matrix.Identity;
            // Returns Identity without advancing the clock when the model has no effect data or
            // the effect is off.
            if (ModelData.EffectData == null) return mat;
            if (IsEffect == 0) return mat;
            //時間管理
            if (ModelData.AnimSet != null) EffectAnimTime += ModelData.AnimSet[CurrentUseAnimNum].AnimSpeed * (float)GV.P_Timer.GetDeltaTime(true) * 60;
            else EffectAnimTime += ModelData.EffectData[CurrentMotionSystemNumber].EffectSpeed;

            // Each whole unit of time advances one key. For example, a time of 0.9 plus a step of
            // 0.35 gives 1.25, which moves the key forward by one and leaves 0.25.
            while (EffectAnimTime >= 1.0f)
            {
                EffectAnimTime--;
                EffectAnimKeyNum++;
                // Key 60 wraps to 0. A play-once effect (IsEffect 1) is switched off here, but
                // this call still returns the matrix for key 0.
                if (EffectAnimKeyNum >= 60)
                {
                    EffectAnimKeyNum = 0;
                    if (IsEffect == 1) IsEffect = 0;
                }
            }
            // Key number and fractional time go to the effect data, which builds the matrix.
            return ModelData.EffectData[CurrentMotionSystemNumber].GetEffectMatrix(EffectAnimKeyNum, EffectAnimTime);
        }
        /// <summary>
        /// モーションシステム番号(エフェクト)の管理
        /// </summary>
        /// <param name="nummotion"></param>
        public void SetMotionSystem(int nummotion)
        {
            CurrentMotionSystemNumber = nummotion;
        }
        /// <summary>
        /// モーションシステム番号（エフェクト)の取得
        /// </summary>
        /// <returns></returns>
        public int GetMotionSystem()
        {
            return CurrentMotionSystemNumber;
        }
        /// <summary>
        /// 座標の変更
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="z">z</param>
        public void ChangePosition(float x,float y,float z)
        {
            PosiVec.X = x;
            PosiVec.Y = y;
            PosiVec.Z = z;
        }
        /// <summary>
        /// 座標キー番号の取得
        /// </summary>
        /// <returns></returns>
        public int GetKeyNum()
        {
            return CurrentAnimKeyNum;
        }
        /// <summary>
        /// 座標の変更値加算
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="dz"></param>
        public void PlusPosition(float dx,float dy,float dz)
        {
            PosiVec.X += dx;
            PosiVec.Y += dy;
            PosiVec.Z += dz;
        }
        /// <summary>
        /// 回転量の設定
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="z">z</param>
        public void ChangeAngle(float x,float y,float z)
        {
            RoteVec.X = x;
            RoteVec.Y = y;
            RoteVec.Z = z;
        }
        /// <summary>
        /// 回転量の変更値加算
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="dz"></param>
        public void PlusAngle(float dx,float dy,float dz)
        {
            RoteVec.X += dx;
            RoteVec.Y += dy;
            RoteVec.Z += dz;
        }
        /// <summary>
        /// サイズの設定
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void ChangeSize(float x,float y,float z)
        {
            SizeVec.X = x;
            SizeVec.Y = y;
            SizeVec.Z = z;
        }
        /// <summary>
        /// 変更値の設定
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="dz"></param>
        public void PlusSize(float dx,float dy,float dz)
        {
            SizeVec.X += dx;
            SizeVec.Y += dy;
            SizeVec.Z += dz;
        }
        /// <summary>
        /// 指定したボーンマトリクスを参照する
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public Matrix GetMatrix(int num)//指定対象の行列を返す
        {
            //まず行列は初期化
            Matrix mat = Matrix.Identity;
            //めっかったらそのまま返す
            if (BoneNum == num) return Mat;
            //なかったら子から
            if (mat == Matrix.Identity) 
            {
            if(childInst!=null)mat = childInst.GetMatrix(num);
            }
            //なかったら兄弟から
            if (mat == Matrix.Identity) 
            {
                if(sibInst!=null)mat = sibInst.GetMatrix(num);
            }
            return mat;
        }
       /// <summary>
       /// インスタンス初期化
       /// </summary>
       /// <param name="obj"></param>
       /// <param name="bone"></param>
       /// <param name="isfirst"></param>
        protected void InitInstance(C_object obj, AnimBone bone,bool isfirst)
        {
            // Root path: record the model, then re-enter the non-first path with the model's top
            // frame, so the root instance itself mirrors FirstAnimFrame.
            if (isfirst)//一度目の呼び出し
            {
                IsFirst = true;
                ModelData = obj;
                Mat = Matrix.Identity;
                InitInstance(obj, obj.FirstAnimFrame, false);
                // Models that carry effect data start with the effect looping.
                if (ModelData.EffectData != null) SetEffect(true);
            }
            else//二度目以上の呼び出し
            {
                // Mirrors one AnimBone by taking its bone number and creating a new instance for
                // each existing child and sibling; those constructors recurse, which builds the
                // full tree.
                if (bone == null) return;
                BoneNum = bone.BoneNum;
                if (bone.ChildBone != null) childInst = new ModelInstance(obj, bone.ChildBone, false);
                if (bone.SibBone != null) sibInst=new ModelInstance(obj,bone.SibBone,false);
            }
        }
        /// <summary>
        /// 計算
        /// </summary>
        /// <param name="baseMat">親の計算行列</param>
        public void Render(Matrix baseMat)
        {
            // The frame clock advances by 10 × the timer's delta. For example, a time of 0.8 plus
            // a step of 0.5 gives 1.3, so the frame moves up by one and 0.3 remains; frames wrap
            // to 0 at GetMaxFrameNum.
            if (MController != null)//モーションコントローラーがあれば
            {
                MController_FrameTime += (float)GV.P_Timer.GetDeltaTime(true)*10;
                bool loop = true;
                while (loop)
                {
                    if (MController_FrameTime >= 1.0f)
                    {
                        MController_FrameTime--;
                        MController_FrameNum++;
                        if(MController.GetMaxFrameNum() <= MController_FrameNum)MController_FrameNum = 0;
                    }
                    else loop = false;
                }
                // The interpolation target is the following frame, wrapping to 0 after the last
                // one, so MController.Calc blends the current frame toward the next by the
                // leftover fraction.
                int next = MController_FrameNum + 1;
                if (next >= MController.GetMaxFrameNum()) next = 0;
                MController.Calc(MController_FrameNum, next, MController_FrameTime);
            }
            // The pose is computed before draw calls are queued, because each queued RenderParam
            // reads BoneMatrix and the frames' CalcedMatTrans later.
            CalcFrame(ModelData.FirstAnimFrame, baseMat,this);
            RenderFrame(ModelData.FirstAnimFrame);
        }

        /// <summary>
        /// ワールド行列、色テクスチャ、情報を渡して描画
        /// </summary>
        /// <param name="param"></param>
        public void RenderForRenderParam(RenderParam param)//引数の情報をもとに描画する
        {
            //フレーム関連はもうやっている
            RenderFrameForRenderParam(ModelData.FirstAnimFrame,param);
        }
        /// <summary>
        /// フレームの計算
        /// </summary>
        /// <param name="frame"></param>
        private void CalcFrame(AnimBone frame,Matrix basemat,ModelInstance baseinst)
        {
            // Frames with bone number -1 take their static MatTrans; any other number, even on a
            // frame not declared as Bone, takes its local matrix from MController.
            if (frame.BoneNum == -1)//ボーンではない
            {
                //自身の計算を適応させる
                frame.CalcedMatTrans = frame.MatTrans * basemat;
            }
            else//ボーンである
            {
                if (frame.BoneNum == 0)
                {
                    // Bone 0 stores its posed matrix directly without MatOffset; other bones store
                    // MatOffset × pose, so the offset is applied first under XNA's row-vector
                    // order.
                    Matrix mat = MController.GetCalcedMatrix(frame.BoneNum) * basemat;
                    frame.CalcedMatTrans = mat;
                    baseinst.BoneMatrix[frame.BoneNum] = mat;
                }
                else
                {
                    Matrix mat = MController.GetCalcedMatrix(frame.BoneNum) * basemat;
                    baseinst.BoneMatrix[frame.BoneNum] = frame.MatOffset * mat;
                    frame.CalcedMatTrans = mat;
                }
            }
            // Children are posed relative to this frame's result, while siblings reuse the same
            // parent matrix basemat.
            if (frame.ChildBone!=null) CalcFrame(frame.ChildBone, frame.CalcedMatTrans,baseinst);    //次はこいつの子フレームへ飛ぶ
            if(frame.SibBone!=null)CalcFrame(frame.SibBone, basemat,baseinst);    //兄弟がいるので兄弟へも行く
        }
        /// <summary>
        /// フレームの描画
        /// </summary>
        /// <param name="frame"></param>
        private void RenderFrame(AnimBone frame)
        {
            // Each mesh-bearing frame queues its own DrawCall with a fresh RenderParam that
            // records the texture number in use at queue time.
            if (frame.IsWithMesh)   //メッシュがあったら
            {
                RenderParam param = new RenderParam(this, CurrentUseTexNum);
                GV.G_Main.DrawCallList_3D.Add(new DdMain.DrawCall(param));
            }

            if (frame.ChildBone != null) RenderFrame(frame.ChildBone);  //次はこいつの子フレームへ飛ぶ
            if (frame.SibBone != null) RenderFrame(frame.SibBone);  //兄弟がいるので兄弟へも行く
        }
        /// <summary>
        /// 描画パラメータによるフレームの描画
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="param"></param>
        private void RenderFrameForRenderParam(AnimBone frame,RenderParam param)//行列を再計算しないで描画
        {
            // Every mesh-bearing frame draws the model's single MeshData, so a tree with several
            // FrameWithMesh frames draws that mesh once per such frame.
            if (frame.IsWithMesh)   //メッシュがあったら
            {
                // Shader parameters are set from the captured RenderParam first, because
                // RenderMesh only binds buffers and applies the shader passes.
                if (ModelData.MeshData.IsSkin) GV.P_Shader.SetSkinMeshParam(param);
                else GV.P_Shader.SetNormalMeshParam(param);
                ModelData.MeshData.RenderMesh();
            }

            if (frame.ChildBone != null) RenderFrameForRenderParam(frame.ChildBone,param);  //次はこいつの子フレームへ飛ぶ
            if (frame.SibBone != null) RenderFrameForRenderParam(frame.SibBone, param);  //兄弟がいるので兄弟へも行く
        }

        /// <summary>
        /// テクスチャ番号の変更
        /// </summary>
        /// <param name="num"></param>
        public void SetTexNum(int num)
        {
            CurrentUseTexNum = num;
        }
        /// <summary>
        /// アニメーションを変化させる
        /// </summary>
        /// <param name="animnum"></param>
        public void ChangeAnim(int animnum)
        {
            // Starts the switch on the whole tree, then resets the transition timer on this node
            // only; descendants keep their own timer values.
            SetChangeAnimParam(animnum, CurrentUseAnimNum);
            MaxChangeTime = 10;
            CurrentChangeTime = 0;
        }
        /// <summary>
        /// 破棄
        /// </summary>
        public void End()
        {
            // Releases children first, then siblings, then this node; the model data and
            // MController are not released here.
            if (childInst != null) childInst.End();
            if (sibInst != null) sibInst.End();
            Dispose();
        }        

        public void Dispose()
        {
        }
        /// <summary>
        /// レンダーパラメータ
        /// シェーダーエフェクトの設定を行う
        /// </summary>
        public class RenderParam : IDisposable
        {
            /// <summary>
            /// A per-draw snapshot: the matrices and light vectors are structs copied when the
            /// object is constructed, so later changes to GV.G_Main don't alter a queued call.
            /// </summary>
            public Matrix MatWorld;
            public Matrix MatView;
            public Matrix MatProj;
            public Vector4 LightVec;
            public Vector4 LightColor;
            public int TexNum = -1;
            public Matrix[] MatBone;
            public ModelInstance BaseInst = null;

            public RenderParam(ModelInstance inst, int texnum)
            {
                BaseInst = inst;
                MatWorld = GV.G_Main.MatWorld;
                MatView = GV.G_Main.MatView;
                MatProj = GV.G_Main.MatProj;
                LightVec = GV.G_Main.LightVec;
                LightColor = GV.G_Main.LightColor;
                // Arrays are references, so this is the instance's live BoneMatrix, and a later
                // Render overwrites what an unexecuted call will use.
                MatBone = inst.BoneMatrix;
                TexNum = texnum;
            }

            public void Render()
            {
                // Routes back into the owning instance, which walks the frame tree and draws with
                // this snapshot.
                BaseInst.RenderForRenderParam(this);
            }
            public void End()
            {
                Dispose();
            }
            public void Dispose()
            {
            }
        }

    }



    /// <summary>
    /// アニメーションフレームクラス
    /// </summary>
    public class AnimBone : IDisposable
    {

        /// <summary>
        /// Set when the declaration reads "Bone"; bone frames carry an extra offset matrix in the
        /// file.
        /// </summary>
        public bool IsBone = false;          //ボーン構造かどうか
        public bool IsWithMesh = false;      //メッシュ持ちのフレームかどうか


        public Matrix MatTrans;             //変換行列
        /// <summary>
        /// Read from the file only for bone frames; otherwise it stays Identity.
        /// </summary>
        public Matrix MatOffset = Matrix.Identity;     //投影行列
        /// <summary>
        /// Rewritten by ModelInstance.CalcFrame on every Render.
        /// </summary>
        public Matrix CalcedMatTrans;       //計算後の行列
        /// <summary>
        /// Read from the file; -1 makes CalcFrame treat the frame as a plain transform.
        /// </summary>
        public int BoneNum=0;                //もし骨だったら、その骨の管理番号

        public AnimBone ChildBone = null;     //次のフレーム
        public AnimBone SibBone = null;       //兄弟フレーム


        public void Dispose()
        {
        }
        public void Load(DdSR sr)
        {
            //Frame宣言
            string msg = sr.ReadString(1);
            // An unknown declaration only shows a message box, and the frame is still parsed as a
            // plain frame.
            switch (msg)
            {
                case "Frame":
                    //なにもしない
                    break;
                case "FrameWithMesh":
                    //WithFlagをONにする
                    IsWithMesh = true;
                    break;
                case "Bone":
                    IsBone = true;
                    break;
                default:
                    MsgBox.Show("Frame宣言が異常です:"+sr.ReadString(0));
                break;
            }
            //Frame名読み込み
            sr.ReadString(1);
            //ボーン番号読み込み
            BoneNum = sr.ReadInt(1);
            //変換行列の読み込み
            MatTrans = LoadMatrix(sr);
            // File order per frame: declaration, name (discarded), bone number, transform line,
            // then an offset line for bone frames.
            if (IsBone) MatOffset = LoadMatrix(sr);
            //次のフレームが存在するか調べる
            if (sr.ReadString(1) != "}")
            {
                //次のフレームが存在する
                sr.ReadString(-1);
                // The token was not "}", so it starts a child declaration; the reader steps back
                // one token so the recursive Load can read that declaration itself.
                ChildBone = new AnimBone();
                ChildBone.Load(sr);
            }
            else
            {
                sr.ReadString(-1);
            }
            // Consumes the token that closes this frame; the token after it decides whether a
            // sibling follows, and "END" or "}" ends the chain.
            sr.ReadString(1);
            string str = sr.ReadString(1);
            if (str != "END" && str != "}")
            {
                //兄弟フレームが存在する
                sr.ReadString(-1);
                // Each sibling is loaded by a nested call, so a long sibling chain adds one
                // recursion level per sibling.
                SibBone = new AnimBone();
                SibBone.Load(sr);
            }
            //最後の読み込んだ"}"を戻してやる
            sr.ReadString(-1);
        }
        /// <summary>
        /// マトリクスを読むのがめんどくさかったので特別に関数化
        /// </summary>
        /// <param name="sr"></param>
        /// <returns></returns>
        public Matrix LoadMatrix(DdSR sr)
        {
            // Expects one line of 16 space-separated numbers in row-major order, M11 through M44.
            // Fewer values throw IndexOutOfRangeException, and a non-numeric or empty entry, for
            // example from a double space, throws FormatException.
            Matrix mat=Matrix.Identity;
            string[] temp = sr.ReadString(1).Split(' ');
            mat.M11 = float.Parse(temp[0]);
            mat.M12 = float.Parse(temp[1]);
            mat.M13 = float.Parse(temp[2]);
            mat.M14 = float.Parse(temp[3]);
            mat.M21 = float.Parse(temp[4]);
            mat.M22 = float.Parse(temp[5]);
            mat.M23 = float.Parse(temp[6]);
            mat.M24 = float.Parse(temp[7]);
            mat.M31 = float.Parse(temp[8]);
            mat.M32 = float.Parse(temp[9]);
            mat.M33 = float.Parse(temp[10]);
            mat.M34 = float.Parse(temp[11]);
            mat.M41 = float.Parse(temp[12]);
            mat.M42 = float.Parse(temp[13]);
            mat.M43 = float.Parse(temp[14]);
            mat.M44 = float.Parse(temp[15]);
            return mat;
        }
        public void End()
        {
            // Releases the child subtree, then the sibling chain, then this frame.
            if (ChildBone != null) ChildBone.End();
            if (SibBone != null) SibBone.End();
            Dispose();
        }
    }
    /// <summary>
    /// メッシュデータクラス
    /// </summary>
    public class Mesh : IDisposable
    {

        public string Name;                    //メッシュの名前
        public bool IsSkin=false;               //スキンメッシュかどうか
        public string TexName = "";             //テクスチャの名前
        public int numBone=0;                   //MMDの情報で必要になりそうなので一応確保

        /// <summary>
        /// nVert and nFace are read from the file and bound the draw call in RenderMesh.
        /// </summary>
        public int nVert;                    //頂点情報の個数
        public Vector3[] Vertices=null;      //ボーンの場合は管理情報

        public int nFace;               //面情報の個数
        public long[] Index = null;         //面情報

        /// <summary>
        /// Three indices per triangle; for example, 100 faces give 300 indices.
        /// </summary>
        public int numIndex = 0;                //面情報の個数*3

        public VertexBuffer vertexBuffer = null;            //実際に描画のときに使用
        public VertexBuffer vertexBufferForShadow = null;   //影用のモデルを作成してるときに使用
        public IndexBuffer indexBuffer = null;              //面情報

        //影用
        public float[,] TempBlendInfo = null;
        public long[] TempIndexInfo = null;
        public int[] TempBoneNum = null;

        //海用
        public NormalMesh[] SeaMesh = null;
        public short[] SeaFace = null;
        public float WaterAnimTime = 0;
        

        /// <summary>
        /// スキンメッシュデータを.cofileから読む
        /// </summary>
        /// <param name="issea"></param>
        /// <param name="istoon"></param>
        /// <param name="sr"></param>
        public void LoadSkinnedMeshFromCOFile(bool issea,bool istoon,DdSR sr)
        {
            // Section order is Position, Indices, Normal, TextureUV, SkinIndex (Index0–Index3),
            // then Blend0–Blend3. A wrong header only shows a message box and reading continues at
            // the next token.
            sr.ReadString(1);
            string[] temp;
            if (sr.ReadString(1) != "Position") MsgBox.Show("Positionが来ません:" + sr.ReadString(0));
            nVert = sr.ReadInt(1);
            vertexBuffer = new VertexBuffer(GV.G_Main.GraphicManager.GraphicsDevice, typeof(SkinnedMesh), nVert, BufferUsage.None);
            SkinnedMesh[] vertexArray = new SkinnedMesh[nVert];
            // Every vertex gets Init before any fields are filled, so values the file never
            // supplies keep what Init set.
            for(int i=0;i<nVert;i++)vertexArray[i].Init();
            for (int i = 0; i < nVert; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                vertexArray[i].p.X = float.Parse(temp[0]);
                vertexArray[i].p.Y = float.Parse(temp[1]);
                // Z is negated on positions and normals, and the index order is kept as read.
                vertexArray[i].p.Z = -float.Parse(temp[2]);
            }
            if (sr.ReadString(1) != "Indices") MsgBox.Show("Indicesが来ません:" + sr.ReadString(0));
            nFace = sr.ReadInt(1);
            numIndex = nFace * 3;
            // Indices are 16-bit, and each value is cast from int to short; in the default
            // unchecked context, values above 32767 wrap to negative.
            indexBuffer = new IndexBuffer(GV.G_Main.GraphicManager.GraphicsDevice, IndexElementSize.SixteenBits, numIndex, BufferUsage.None);
            short[] indexArray = new short[numIndex];
            for (int i = 0; i < nFace; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                indexArray[i * 3] = (short)int.Parse(temp[0]);
                indexArray[i * 3 + 1] = (short)int.Parse(temp[1]);
                indexArray[i * 3 + 2] = (short)int.Parse(temp[2]);
            }
            indexBuffer.SetData<short>(indexArray);
            //法線を読む
            if (sr.ReadString(1) != "Normal") MsgBox.Show("Normalが来ません:" + sr.ReadString(0));
            int n_num = sr.ReadInt(1);
            Vector3[] n_array = new Vector3[n_num];
            for (int i = 0; i < n_num; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                // Extra normals beyond the vertex count are read and dropped, which keeps the
                // reader aligned.
                if (i < vertexArray.Length)
                {//読み込み先配列サイズ分任意で読む
                    vertexArray[i].n.X = float.Parse(temp[0]);
                    vertexArray[i].n.Y = float.Parse(temp[1]);
                    vertexArray[i].n.Z = -float.Parse(temp[2]);
                }
            }
            //テクスチャ座標を読む
            if (sr.ReadString(1) != "TextureUV") MsgBox.Show("TextureUVが来ません:" + sr.ReadString(0));
            int texuv_num = sr.ReadInt(1);
            for (int i = 0; i < texuv_num; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                // UV index i is used directly, so this assumes the UV count does not exceed nVert.
                vertexArray[i].tex1.X = float.Parse(temp[0]);
                vertexArray[i].tex1.Y = float.Parse(temp[1]);
            }
            //以下に、スキンメッシュの情報を記録する
            //アスキースキンインデックスの情報
            if (sr.ReadString(1) != "SkinIndex") MsgBox.Show("SkinIndexが来ません:" + sr.ReadString(0));
            int temp_num = sr.ReadInt(1);
            // Each of the four index sections fills one component (X, Y, Z, W) of every vertex's
            // bone index, using the single count read after SkinIndex.
            for (int i = 0; i < 4; i++)
            {
                if (sr.ReadString(1) != "Index" + i.ToString()) MsgBox.Show("Indexが来ません:" + sr.ReadString(0));
                for (int j = 0; j < temp_num; j++)
                {
                    switch (i)
                    {
                        case 0:
                            vertexArray[j].index.X = sr.ReadInt(1);
                            break;
                        case 1:
                            vertexArray[j].index.Y = sr.ReadInt(1);
                            break;
                        case 2:
                            vertexArray[j].index.Z = sr.ReadInt(1);
                            break;
                        case 3:
                            vertexArray[j].index.W = sr.ReadInt(1);
                            break;
                    }
                }
            }
            long[] TempIndexInfo = new long[temp_num];
            float[] txBlendA, txBlendB, txBlendC;	// ボーンブレンド情報テンポラリ
            txBlendA = new float[temp_num];
            txBlendB = new float[temp_num];
            txBlendC = new float[temp_num];
            // Four blend sections are read, each with its own count, but only sections 0–2 are
            // stored into blend.X–Z; section 3's values are read and dropped.
            for (int i = 0; i < 4; i++)
            {
                string temp2 = "Blend" + i.ToString();
                if (sr.ReadString(1) != temp2) MsgBox.Show(temp2 + "が来ません：" + sr.ReadString(0));
                int temp_num2 = sr.ReadInt(1);
                for (int j = 0; j < temp_num2; j++)
                {
                    string s = sr.ReadString(1);
                    switch (i)
                    {
                        case 0:
                            vertexArray[j].blend.X = float.Parse(s);
                            txBlendA[j] = vertexArray[j].blend.X;
                            break;
                        case 1:
                            vertexArray[j].blend.Y = float.Parse(s);
                            txBlendB[j] = vertexArray[j].blend.Y;
                            break;
                        case 2:
                            vertexArray[j].blend.Z = float.Parse(s);
                            txBlendC[j] = vertexArray[j].blend.Z;
                            break;
                    }
                }
            }
            // Vertices are uploaded only after positions, normals, UVs, bone indices and blends
            // are all filled, because SetData copies the array at that moment.
            vertexBuffer.SetData<SkinnedMesh>(vertexArray);
            sr.ReadString(1);
        }

        /// <summary>
        /// Same section layout as the skinned loader up to TextureUV, without the skin sections,
        /// and with VertexPositionNormalTexture vertices.
        /// </summary>
        public void LoadNormalMeshFromCOFile(bool issea,bool istoon,DdSR sr)
        {
            sr.ReadString(1);
            string[] temp;
            if (sr.ReadString(1) != "Position") MsgBox.Show("Positionが来ません:" + sr.ReadString(0));
            nVert = sr.ReadInt(1);
            vertexBuffer = new VertexBuffer(GV.G_Main.GraphicManager.GraphicsDevice, typeof(VertexPositionNormalTexture), nVert, BufferUsage.None);
            VertexPositionNormalTexture[] vertexArray = new VertexPositionNormalTexture[nVert];
            for (int i = 0; i < nVert; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                vertexArray[i].Position.X = float.Parse(temp[0]);
                vertexArray[i].Position.Y = float.Parse(temp[1]);
                vertexArray[i].Position.Z = -float.Parse(temp[2]);
            }
            if (sr.ReadString(1) != "Indices") MsgBox.Show("Indicesが来ません:" + sr.ReadString(0));
            nFace = sr.ReadInt(1);
            numIndex = nFace * 3;
            indexBuffer = new IndexBuffer(GV.G_Main.GraphicManager.GraphicsDevice, IndexElementSize.SixteenBits, numIndex, BufferUsage.None);
            short[] indexArray = new short[numIndex];
            for (int i = 0; i < nFace; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                indexArray[i * 3] = (short)int.Parse(temp[0]);
                indexArray[i * 3 + 1] = (short)int.Parse(temp[1]);
                indexArray[i * 3 + 2] = (short)int.Parse(temp[2]);
            }
            indexBuffer.SetData<short>(indexArray);
            //法線を読む
            if (sr.ReadString(1) != "Normal") MsgBox.Show("Normalが来ません:" + sr.ReadString(0));
            int n_num = sr.ReadInt(1);
            Vector3[] n_array = new Vector3[n_num];
            for (int i = 0; i < n_num; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                if (i < vertexArray.Length)
                {//読み込み先配列サイズ分任意で読む
                    vertexArray[i].Normal.X = float.Parse(temp[0]);
                    vertexArray[i].Normal.Y = float.Parse(temp[1]);
                    vertexArray[i].Normal.Z = -float.Parse(temp[2]);
                }
            }
            //テクスチャ座標を読む
            if (sr.ReadString(1) != "TextureUV") MsgBox.Show("TextureUVが来ません:" + sr.ReadString(0));
            int texuv_num = sr.ReadInt(1);
            for (int i = 0; i < texuv_num; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                vertexArray[i].TextureCoordinate.X = float.Parse(temp[0]);
                vertexArray[i].TextureCoordinate.Y = float.Parse(temp[1]);
            }
            vertexBuffer.SetData<VertexPositionNormalTexture>(vertexArray);
            sr.ReadString(1);
        }
        
        public void RenderShadowMesh()
        {
            if (vertexBufferForShadow == null) return;
            MsgBox.Show("未実装です：RenderShadowMesh()");
        }
        /// <summary>
        /// メッシュの描画
        /// </summary>
        public void RenderMesh()
        {
            // Binds this mesh's buffers, then draws once per pass of the current technique; the
            // callers must have set the shader parameters beforehand.
            GV.G_Main.GraphicManager.GraphicsDevice.SetVertexBuffer(vertexBuffer);
            GV.G_Main.GraphicManager.GraphicsDevice.Indices = (indexBuffer);

            if (IsSkin)
            {
                // IsSkin chooses between the skin and normal effect; each pass draws nFace
                // triangles over nVert vertices starting at index 0.
                foreach (EffectPass pass in GV.P_Shader.EffectData[(int)SHADER_TYPE.SKIN].CurrentTechnique.Passes)
                {
                    pass.Apply();
                    GV.G_Main.GraphicManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, nVert, 0, nFace);
                }
            }
            else
            {
                foreach (EffectPass pass in GV.P_Shader.EffectData[(int)SHADER_TYPE.NORMAL].CurrentTechnique.Passes)
                {
                    pass.Apply();
                    GV.G_Main.GraphicManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, nVert, 0, nFace);
                }
            }
        }

        public void End()
        {
            // vertexBuffer is disposed without a null check, so End needs a mesh that has been
            // loaded.
            vertexBuffer.Dispose();
            if (vertexBufferForShadow != null) vertexBufferForShadow.Dispose();
            if (indexBuffer != null) indexBuffer.Dispose();
            Dispose();
        }
        public void Dispose()
        {
        }

    }


    /// <summary>
    /// アニメーションのデータの数を管理
    /// </summary>
    public class AnimationSet:IDisposable
    {
        /// <summary>
        /// The root instance's BoneMatrix length depends on the entry count of AnimSet[0], and
        /// AnimSpeed scales the effect clock in EffectAnimCalc.
        /// </summary>
        public Animation[] AnimData=null;
        public float AnimSpeed = 1;

        public void Dispose()
        {
        }

        public void End()
        {
            // The array is set to null after release, so a second End skips the loop.
            if (AnimData != null)
            {
                for (int i = 0; i < AnimData.Length; i++) AnimData[i].End();
                AnimData = null;
            }
            Dispose();
        }
    }

    /// <summary>
    /// アニメーションデータを管理
    /// </summary>
    public class Animation : IDisposable
    {
        public FrameType frameType=FrameType.NORMAL;
        public KeyData Key = null;

        public bool IsBone = false;			//ボーンアニメーションかどうか

        /// <summary>
        /// フレームアニメーションをデータ化する
        /// </summary>
        /// <param name="sr">読込み元</param>
        /// <param name="isbone">ボーンかどうか</param>
        public void LoadFrameDataForAnimation(DdSR sr, bool isbone)
        {
            // Reads three sections in a fixed order, RotaKey, ScaleKey and TransKey, each a header
            // line followed by a count and that many lines. Only the header's first token is
            // checked, and a mismatch just shows a message box.
            IsBone = isbone;//ボーンかどうか
            Key = new KeyData();
            KeyData key2 = new KeyData();
            sr.ReadString(1);
            string[] temp;

            temp = sr.ReadString(1).Split(' ');//rotakey
            if (temp[0] != "RotaKey") MsgBox.Show("LoadFrameDataForAnimation:RotaKeyの宣言が見つかりません");
            int size = sr.ReadInt(1);
            Key.rotaKey = new Quaternion[size];
            for (int i = 0; i < size; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                // Columns map as first → Z, second → W, third → X, fourth → Y, and Y is negated
                // for bone animations.
                Key.rotaKey[i].W = float.Parse(temp[1]);
                Key.rotaKey[i].X = float.Parse(temp[2]);
                if (IsBone == true)
                {
                    Key.rotaKey[i].Y = float.Parse(temp[3]);
                    Key.rotaKey[i].Y *= -1;
                }
                else
                {
                    Key.rotaKey[i].Y = float.Parse(temp[3]);
                }
                Key.rotaKey[i].Z = float.Parse(temp[0]);
            }
            //数値を飛ばす
            sr.ReadString(1);

            temp = sr.ReadString(1).Split(' ');//scalekey
            if (temp[0] != "ScaleKey") MsgBox.Show("LoadFrameDataForAnimation:ScaleKeyの宣言が見つかりません");
            size = sr.ReadInt(1);
            Vector3[] scale_vec = new Vector3[size];
            for (int i = 0; i < size; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                scale_vec[i].X = float.Parse(temp[0]);
                scale_vec[i].Y = float.Parse(temp[1]);
                scale_vec[i].Z = float.Parse(temp[2]);
            }
            // Scale and translation keys are turned into matrices once at load time, so playback
            // can use them without rebuilding.
            Key.scaleKey = new Matrix[size];
            for (int i = 0; i < size; i++)
            {
                Key.scaleKey[i] = Matrix.CreateScale(scale_vec[i]);
            }
            //数値を飛ばす
            sr.ReadString(1);

            temp = sr.ReadString(1).Split(' ');//transkey
            if (temp[0] != "TransKey") MsgBox.Show("LoadFrameDataForAnimation:TransKeyの宣言が見つかりません");
            size = sr.ReadInt(1);
            Vector3[] posi_vec = new Vector3[size];
            for (int i = 0; i < size; i++)
            {
                temp = sr.ReadString(1).Split(' ');
                posi_vec[i].X = float.Parse(temp[0]);
                posi_vec[i].Y = float.Parse(temp[1]);
                posi_vec[i].Z = float.Parse(temp[2]);
                // Z is negated only for non-bone frames, while rotations flip Y only for bones.
                if (IsBone == false) posi_vec[i].Z *= -1;//ボーンじゃなかったら-;
            }
            Key.posiKey = new Matrix[size];
            for (int i = 0; i < size; i++)
            {
                Key.posiKey[i] = Matrix.CreateTranslation(posi_vec[i]);
            }
            //数値を飛ばす
            sr.ReadString(2);
        }

        public void End()
        {
            // Key is created only by LoadFrameDataForAnimation, so End needs that load to have
            // run.
            Key.End();
        }

        public void Dispose()
        {
        }
    }
    /// <summary>
    /// キーデータ管理クラス
    /// </summary>
    public class KeyData : IDisposable
    {
        public Quaternion[] rotaKey;	//回転クオータニオン
        public Matrix[] scaleKey;		//サイズ行列(毎回生成するのが嫌だったのでコンストラクタで生成）
        public Matrix[] posiKey;		//位置行列(毎回生成するのが嫌だったのでコンストラクタで生成）

        /// <summary>
        /// Defaults to 60 and is not set from the file here; the key array lengths come from the
        /// counts in the file.
        /// </summary>
        public int NumKey = 60;	//キーの数（頂点の数ではないので注意）
        public void End()
        {
            Dispose();
        }

        public void Dispose()
        {
        }
    }
}
