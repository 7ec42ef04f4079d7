using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#if WINDOWS
using System.Windows.Forms;
#endif

namespace GALRENEX
{
    public static class CL17D
    //River Army 開発用補助プログラム
    //主に、データ編集関係の処理を追加
    {
        //データ編集用のクラスおよびデータ変数
        public static List<SEIRYOKU_DATASET> SDataSet;
        //CSVを読み込んでデータを作る
        //勢力毎に設定されたセットデータ（行動内容，ユニットタイプ比率）
        public class SEIRYOKU_DATASET
        {
            public string[] ActionName;
            public int[] ActionLevel;
            public string[] UnitName;
            public int[] UnitLevel;
            public int[] UnitRatio;
            public SEIRYOKU_DATASET()
            {
                ActionName = new string[30];
                ActionLevel = new int[ActionName.Length];
                for (int i = 0; i < ActionName.Length; i++)
                {
                    ActionName[i] = "";
                    ActionLevel[i] = -1;
                }
                UnitName = new string[8];
                UnitLevel = new int[8];
                UnitRatio = new int[8];
                for (int i = 0; i < UnitName.Length; i++)
                {
                    UnitName[i] = "";
                    UnitLevel[i] = -1;
                    UnitRatio[i] = -1;
                }


            }
        }
        //データ編集ウィンドウ
#if WINDOWS
        public static BribeTra.GridEditorForm Editor;
#endif

        public static void ShowEditor(bool isdebug)
        {
#if WINDOWS
            if (isdebug)
            {
                Editor = new BribeTra.GridEditorForm();
                Editor.Show();
            }
#endif

        }
        public static void Init(string data_path, bool isdebug)
        {
            JaldaFen.G_Data.DataSet = new JaldaFen.DdDataSet();
            JaldaFen.G_Data.DataSet.Load(data_path);
#if WINDOWS
            if (isdebug)
            {
                Editor.SetDataFromGData();
                Editor.SetFileNameToTitle();
            }
#endif
            //SEIRYOKUデータをロード
            SDataSet = new List<SEIRYOKU_DATASET>();
            JaldaFen.DdSR reader = new JaldaFen.DdSR(data_path + "/actiondata.csv", false, true);
            reader.ReadString(1);//ヘッダ分飛ばす
            for (int s = 0; s < GetDataNum(FORMAT.SEIRYOKU, 0); s++)
            {
                SEIRYOKU_DATASET data = new SEIRYOKU_DATASET();
                string[] line = reader.ReadStringSet(1);
                if (line[0] != GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, s))
                {
                    JaldaFen.MsgBox.Show("勢力名が合いません");
                }
                for (int i = 0; i < 30; i++)
                {
                    if (line[1 + i * 2] != "")
                    {
                        data.ActionName[i] = line[1 + i * 2];
                        data.ActionLevel[i] = int.Parse(line[2 + i * 2]);
                    }
                    else
                    {
                        data.ActionName[i] = "";
                        data.ActionLevel[i] = -1;
                    }
                }
                for (int i = 0; i < 8; i++)
                {
                    if (line[1 + 30 * 2 + i * 3] != "")
                    {
                        data.UnitName[i] = line[1 + 30 * 2 + i * 3];
                        data.UnitLevel[i] = int.Parse(line[2 + 30 * 2 + i * 3]);
                        data.UnitRatio[i] = int.Parse(line[3 + 30 * 2 + i * 3]);
                    }
                    else
                    {
                        data.UnitName[i] = "";
                        data.UnitLevel[i] = -1;
                        data.UnitRatio[i] = -1;
                    }
                }
                SDataSet.Add(data);
            }
            reader.End();
        }
        public static int GetInt(FORMAT format, int lnum, object fpart, int snum)
        {
            return int.Parse(JaldaFen.G_Data.DataSet.GetData_S((int)format, lnum, (int)fpart, snum));
        }
        //レコードを跨ぐデータ取得に対応。引数 sを読み込む際は跨ぎ対応にする。
        //なお、sの開始は0,0前提。
        public static int GetIntExtend(FORMAT format, int lnum, object fpart, int snum)
        {
            if (snum < 500) return CL17D.GetInt(format, lnum, fpart, snum);
            int row_gain = snum / 500;
            return CL17D.GetInt(format, lnum + row_gain, fpart, snum % 500);
        }

        public static float GetFloat(FORMAT format, int lnum, object fpart, int snum)
        {
            return float.Parse(JaldaFen.G_Data.DataSet.GetData_S((int)format, lnum, (int)fpart, snum));
        }
        public static String GetString(FORMAT format, int lnum, object fpart, int snum)
        {
            return JaldaFen.G_Data.DataSet.GetData_S((int)format, lnum, (int)fpart, snum);
        }
        public static int GetDataNum(FORMAT format, int lnum)
        {
            return JaldaFen.G_Data.DataSet.GetData_S_Num((int)format, lnum, 0);
        }
        //GV.Mapの後段のマップを使うときのデータ数取得
        public static int GetDataNumExtend(FORMAT format, int lnum , int pagenum)
        {
            //マップ数取得
            int data_num = 0;
            for (int i = 0; i < pagenum; i++)
            {
                data_num = data_num + JaldaFen.G_Data.DataSet.GetData_S_Num((int)format, lnum + i, 0);
            }
            return data_num;
        }

        public static int SearchData(FORMAT format, int lnum, object part, String search_text)
        {

            int data_point = -1;
            int scount = CL17D.GetDataNum(format, lnum);
            for (int i = 0; i < scount; i++)
            {
                if (JaldaFen.G_Data.DataSet.GetData_S((int)format, lnum, (int)part, i) == search_text)
                {
                    data_point = i;
                    break;
                }
            }
            return data_point;
        }



        public static void SetInt(FORMAT format, int lnum, object fpart, int snum, int setnum)
        {
            JaldaFen.G_Data.DataSet.SetData_S((int)format, lnum, (int)fpart, snum, setnum.ToString());
        }

        public static void SetIntExtend(FORMAT format, int lnum, object fpart, int snum, int setnum)
        {
            int row_gain = snum / 500;
            int colum = snum % 500;
            CL17D.SetInt(format, lnum + row_gain, fpart, colum, setnum);
        }


        public static void UpDateEditor()
        {
#if WINDOWS
            Editor.SetDataFromGData();
#endif
        }

    }
}
