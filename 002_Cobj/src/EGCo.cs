using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
#if WINDOWS
using System.Windows.Forms;
#endif
using Microsoft.Xna.Framework;

namespace JaldaFen
{
    public class EG
    {
        public static KeyData[] Key;

        public static StreamReader Reader = null;
        public static StreamWriter Writer = null;
        public static string tempString = "";
        public static string nextTempString = "";
        public static string[] NextCharSet = null;
        public static string[] CharSet = null;
        public static string[] BeforeCharSet = null;
        public static string[] TagType = null;
        public static int numDisableSkinWeights = 0;

        public static bool IsAnim = false;
        public static bool IsSkinnedMesh = false;

        public static List<string> AnimationName = null;
        public static int[] AnimationNumber = null;

        public static List<string> FrameName = null;
        public static int[] FrameNumber = null;
        public static List<string> FrameType = null;

        public static List<string> SkinWeightsName = null;
        public static List<string> SkinWeight_OffsetMat = null;

        public static string MeshFrameName = "";
        public static MESHDATA MeshData = null;
        public static int numMesh = 0;

        public static SkinWeightsBeforeCalc[] SWeightsBefore = null;
        public static SkinWeightsAfterCalc SW = null;

        /// <summary>
        /// FrameTransformationMatrixの情報を格納
        /// </summary>
        public class TRANSFORMATIONMATRIX
        {
            public List<string> Mojidata;
            public void Load()
            {
                Mojidata = new List<string>();
                Mojidata.Add(tempString);
                GetNextLineCharSet(" ");
                Mojidata.Add(tempString);
                GetNextLineCharSet(" ");
                if (CharSet[0] != "}") MsgBox.Show("TransformationMatrixで}がありません");
                Mojidata.Add(tempString);
            }
        }

        /// <summary>
        /// SkinWeightの時のオリジナルのフレームデータ格納
        /// </summary>
        public class SkinWeightsBeforeCalc
        {
            public string Name;
            public int[] Vert;
            public float[] Weights;
            public void Load(string name, int skinweightsnum)
            {
                Name = name;
                GetNextLineCharSet(" ");
                int numVertIndex = Int32.Parse(CharSet[0]);
                Vert = new int[numVertIndex];
                Weights = new float[numVertIndex];

                for(int a = 0; a< numVertIndex;a++)
                {
                    GetNextLineCharSet(" ");
                    Vert[a] = Int32.Parse(CharSet[0]);
                }
                for (int a = 0; a < numVertIndex; a++)
                {
                    GetNextLineCharSet(" ");
                    Weights[a] = Single.Parse(CharSet[0]);
                }

                //offsetmatrix
                GetNextLineCharSet(" ");
                SkinWeight_OffsetMat.Add(tempString);
                GetNextLineCharSet(" ");
            }
        }

        /// <summary>
        /// CCO出力用の頂点ブレンド情報格納
        /// </summary>
        public class SkinWeightsAfterCalc
        {
            //表示する頂点分のサイズで初期化する
            public long[] Index = null;
            public float[,] Blend = null;
            public int[] Count = null;

            public SkinWeightsAfterCalc(int numvert)
            {
               Index = new long[numvert];
               Blend = new float[numvert, 3];
               Count = new int[numvert];

                for (int a = 0; a < numvert; a++)
                {
                    Count[a] = 0;
                    Index[a] = (long)0;
                    Blend[a, 0] = 0;
                    Blend[a, 1] = 0;
                    Blend[a, 2] = 0;
                }
            }

            /// <summary>
            /// 出力用のデータを書き出す
            /// </summary>
            public void WriteAfterCalc()
            {
                Writer.WriteLine("SkinWeight");
                Writer.WriteLine("{");
                
                for (int a = 0; a < SW.Index.Length; a++)
                    Writer.WriteLine(Convert.ToString(SW.Index[a] ,16));
               
                for(int a= 0;a<SW.Index.Length;a++)
                    Writer.WriteLine(SW.Blend[a, 0].ToString());
                for (int a = 0; a < SW.Index.Length; a++)
                    Writer.WriteLine(SW.Blend[a, 1].ToString());
                for (int a = 0; a < SW.Index.Length; a++)
                    Writer.WriteLine(SW.Blend[a, 2].ToString());

                Writer.WriteLine("}");
            }
        }
        public class MESHDATA
        {
            public List<string> Mojidata;
            public bool isSkinned = false;
            public int NumVert = 0;
            public void Load()
            {
                int kaisou = Int32.Parse(CharSet[3]);
                NumVert = Int32.Parse(NextCharSet[0]);

                Mojidata = new List<string>();
                bool tainoaru = true; 
                int skinweight = 0;

                while (true)
                {
                    if (tainoaru) Mojidata.Add(tempString);
                    GetNextLineCharSet(" ");
                    tainoaru = true;

                    if (CharSet[0] == "}")
                    {
                        if (Int32.Parse(CharSet[1]) == kaisou)
                        {
                            Mojidata.Add(tempString);
                            GetNextLineCharSet(" ");
                            return;
                        }
                    }
                    else if (CharSet[0] == "SkinWeights")
                    {
                        string skinweighttype = tempString;
                        GetNextLineCharSet(" ");

                        int num_weights = Int32.Parse(NextCharSet[0]);
                        if (num_weights == 0)
                        {
                            SkinWeight_OffsetMat.Add("");
                            numDisableSkinWeights++;

                            for(int b = 0;b<3;b++)
                            GetNextLineCharSet(" ");

                            tainoaru = false;
                        }
                        else
                        {
                            SWeightsBefore[skinweight] = new SkinWeightsBeforeCalc();
                            SWeightsBefore[skinweight].Load(CharSet[0],skinweight);

                            tainoaru = false;
                        }
                        skinweight++;
                        isSkinned = true;
                    }  
                }
            }
            public void WriteMeshData(bool isskinned)
            {
                if (isskinned)
                    Writer.WriteLine("SkinnedMesh");
                else
                    Writer.WriteLine("Mesh");
                for (int b = 0; b < Mojidata.Count; b++)
                {
                    if (b == (Mojidata.Count - 1) && IsSkinnedMesh)
                    {
                        SW.WriteAfterCalc();
                    }
                    Writer.WriteLine(Mojidata[b]);
                }
            }
        }
        public class FRAMEDATA
        {
            public string framename = "";
            public int kaisou = 0;
            public bool mesh = false;
            public bool Bone = false;
            public TRANSFORMATIONMATRIX transmat = null;
            public MESHDATA meshdata = null;
            public FRAMEDATA sibframe = null;
            public FRAMEDATA childframe = null;
            private List<string> Mojidata;

            public void Load()
            {
                framename = CharSet[1];
                kaisou = Int32.Parse(CharSet[3]);
                Mojidata = new List<string>();
                Mojidata.Add(tempString);

                GetNextLineCharSet(" ");
                if (CharSet[0] != "FrameTransformMatrix")
                    MsgBox.Show("FrameTransformationMatrixがありません。異常です:" + framename);
                transmat = new TRANSFORMATIONMATRIX();
                transmat.Load();

                GetNextLineCharSet(" ");
                if (CharSet[0] == "Mesh")//頂点情報
                {
                    mesh = true;
                    MeshData = new MESHDATA();
                    MeshData.Load();
                }

                if (CharSet[0] == "Frame")//下にフレームがある！！
                {
                    childframe = new FRAMEDATA();
                    childframe.Load();
                }
                if (CharSet[0] == "}" && (Int32.Parse(CharSet[1]) == kaisou))
                {
                    Mojidata.Add(tempString);
                    if (CharSet[2] == "f")
                    {
                        //終了
                        IsAnim = false; return;
                    }
                    GetNextLineCharSet(" ");
                }
                else
                    MsgBox.Show("Frameの終了時の宣言が異常です:" + framename);

                if (CharSet[0] == "Frame")
                {
                    sibframe = new FRAMEDATA();
                    sibframe.Load();
                }

            }

            public void WriteBoneFrame()
            {
                int a = 0, b = 0;
                for (int c = 0; c < FrameName.Count; c++)
                {
                    if (this.framename == FrameName[c])
                    {
                        a = c;
                        break;
                    }
                }
                for (int c = 0; c < SkinWeightsName.Count; c++)
                {
                    if (this.framename == SkinWeightsName[c])
                    {
                        b = c;
                        break;
                    }
                }
                switch (FrameType[a])
                {
                    case "ANIMATION":
                        Writer.WriteLine("ANIMATION {");
                        Writer.WriteLine(transmat.Mojidata[1]);
                        break;
                    case "BONE":
                        Writer.WriteLine("BONE { " + GetSkinWeightsNumber(framename).ToString());
                        Writer.WriteLine(transmat.Mojidata[1]);
                        Writer.WriteLine(SkinWeight_OffsetMat[b]);
                        break;
                }
                if (this.childframe != null) childframe.WriteBoneFrame();
                if (FrameType[a] == "ANIMATION" || FrameType[a] == "BONE")
                    Writer.WriteLine("}");
                if (Bone) //本来であればここにメッシュの情報を書く代わりに別のファイルにまとめて書かれている
                {
                    Writer.WriteLine(Mojidata[Mojidata.Count - 1]);
                }
                if (sibframe != null) sibframe.WriteBoneFrame();
            }
        }
        public class KeyData
        {
            public Vector4[] RotateKey;
            public Vector3[] ScaleKey;
            public Vector3[] TransKey;
        }

        /// <summary>
        /// 新しいEG情報の受け入れ
        /// </summary>
        /// <param name="readpath">読み込むファイルパス</param>
        /// <param name="writepath">書き出すファイルパス</param>
        public static void OpenFile(string readpath,string writepath)
        {
#if WINDOWS
            if (!System.IO.Directory.Exists(Application.StartupPath + "/tyuukan"))
                System.IO.Directory.CreateDirectory(Application.StartupPath + "/tyuukan");
#else
            if (!System.IO.Directory.Exists(AppContext.BaseDirectory + "/tyuukan"))
                System.IO.Directory.CreateDirectory(AppContext.BaseDirectory + "/tyuukan");
#endif

            System.IO.FileInfo fi = new FileInfo(readpath);
            Reader = fi.OpenText();
            Writer = new StreamWriter(writepath + ".tco", false, Encoding.GetEncoding("shift_jis"));
            TagType = new string[50];
        }
        /// <summary>
        /// モデルを更新するたびにコンバートを受け入れる
        /// </summary>
        /// <param name="path">読み込むファイルパス</param>
        public static void OpenFileForLoadModel(string path)
        {
            System.IO.FileInfo fi = new FileInfo(path);
            Reader = fi.OpenText();

            tempString = null;
            nextTempString = null;
            NextCharSet = null;
             CharSet = null;
             BeforeCharSet = null;
             TagType = null;
        }
        /// <summary>
        /// アニメーションの書き出しファイルを作成、開く
        /// </summary>
        /// <param name="readpath">読み込むファイルパス</param>
        /// <param name="writepath">書き出すファイルパス</param>
        public static void OpenFileForAnimation(string readpath,string writepath)
        {
            System.IO.FileInfo fi = new FileInfo(readpath);
            Reader = fi.OpenText();
            Writer = new StreamWriter(writepath + ".tcm", false, Encoding.GetEncoding("shift_jis"));
        }
        /// <summary>
        /// ボーンの変形行列を得る
        /// </summary>
        /// <returns></returns>
        public static Matrix GetTransformMatrix()
        {
            GetNextLineCharSet(" ");

            Matrix temp;
            temp.M11 = Single.Parse(CharSet[0]); temp.M12 = Single.Parse(CharSet[1]);
            temp.M13 = Single.Parse(CharSet[2]); temp.M14 = Single.Parse(CharSet[3]);
            temp.M21 = Single.Parse(CharSet[4]); temp.M22 = Single.Parse(CharSet[5]);
            temp.M23 = Single.Parse(CharSet[6]); temp.M24 = Single.Parse(CharSet[7]);
            temp.M31 = Single.Parse(CharSet[8]); temp.M32 = Single.Parse(CharSet[9]);
            temp.M33 = Single.Parse(CharSet[10]); temp.M34 = Single.Parse(CharSet[11]);
            temp.M41 = Single.Parse(CharSet[12]); temp.M42 = Single.Parse(CharSet[13]);
            temp.M43 = Single.Parse(CharSet[14]); temp.M44 = Single.Parse(CharSet[15]);
            return temp;
        }

        /// <summary>
        /// skinweightのフレーム名からこれまで入手しているスキンウェイトフレームと照合し番号を返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetSkinWeightsNumber(string name)
        {
            int a = 0;
            while (a < SWeightsBefore.Length)
            {
                // nullのデータで初期化したフレームにマッチングするのを防止する
                if (SWeightsBefore[a] == null) {}
                // 名前が一致したら番号を返す
                else  if (SWeightsBefore[a].Name == name) return a;

                a++;
            }
            return -1;
        }
        /// <summary>
        /// 現在のデータに余計なタグがあった場合　タグの番号をカウントしながら検知
        /// </summary>
        public static void RemoveTag()
        {
            int count = 0;

            while (true)
            {
                switch (CharSet.Length)
                {
                    case 1:
                        if (CharSet[0] == "}") count--;
                        break;
                    case 2:
                        if (CharSet[1] == "{") count++;
                        break;
                }
                GetNextLineCharSet(" ");

                if (count == 0) return;
            }
        }
        public static void SetAnimNumber()
        {
            AnimationNumber = new int[SWeightsBefore.Length];
            FrameNumber = new int[SWeightsBefore.Length];
        }

        public static void CloseFile()
        {
            Reader.Close();
            Reader.Dispose();
            if (Writer != null)
            {
                Writer.Close(); Writer.Dispose();
            }
             tempString = null;
             nextTempString = null;
             NextCharSet = null;
             CharSet = null;
             BeforeCharSet = null;
             TagType = null;
        }

        public static void SearchTag(string tagname)
        {
            while (true)
            {
                GetNextLineCharSet(" ");
                if (CharSet == null) { MsgBox.Show(tagname + "がありません"); return; }
                if (CharSet[0] == tagname)
                    return;
            }
        }

        /// <summary>
        /// ファイルから次に読みこむ単語配列を格納する
        /// </summary>
        /// <param name="bunkatumoji">区切り文字</param>
        public static void GetNextLineCharSet(string bunkatumoji)
        {
            BeforeCharSet = CharSet;
            CharSet = NextCharSet;
            tempString = nextTempString;
            Bunkatu(bunkatumoji);
            if (CharSet != null) return;

            CharSet = NextCharSet;
            tempString = nextTempString;
            Bunkatu(bunkatumoji);
        }
        private static void Bunkatu(string bunkatumoji)
        {
            nextTempString = Reader.ReadLine();

            if (nextTempString == null) { NextCharSet = null; }
            else
            {
                if (nextTempString == "" || nextTempString == " ")
                {
                    nextTempString = Reader.ReadLine();

                    if (nextTempString == "" || nextTempString == " ")
                    {
                        nextTempString = Reader.ReadLine();

                        if (nextTempString == null) { NextCharSet = null; return; }
                    }
                }

                if (nextTempString == null) { NextCharSet = null; return; }

                //区切り文字を変更する。一旦区切り文字を@にする
                NextCharSet = nextTempString.Replace(bunkatumoji, "@").Split('@');//@を区切り文字に入れて文章に分割する

                while (NextCharSet[0] == "@" || NextCharSet[0] == "" || NextCharSet[0] ==  " ")
                {
                    if (NextCharSet.GetLength(0) == 1) return; //@しかなかった文章は省く


                    List<string> mybun = new List<string>();
                    for(int a =0;a<(NextCharSet.GetLength(0) -1);a++)
                    {
                        if (NextCharSet[a + 1] != " ") mybun.Add(NextCharSet[a + 1]);
                    }
                    NextCharSet = new string[mybun.Count];
                    for (int a = 0; a < mybun.Count; a++) NextCharSet[a] = mybun[a];
                }
            }
        }
    }
}
