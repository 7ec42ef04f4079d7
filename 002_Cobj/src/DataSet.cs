/*
 * Holds the editor's base data as a list of formats. Each format is a table definition whose parts
 * are columns, and each part has a name, value type, special type, initial value, display width
 * and comment kept in six parallel lists. Each format owns a list of large categories (DdData),
 * and each category stores its cells as Data_S[part][row], so every part's list must hold the same
 * number of rows. DdDataSet reaches all of this through index-based methods. It writes everything
 * to one basedata.cbd text file in the data folder, reads it back in the same order, and can
 * export one category to CSV and update it from CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace JaldaFen
{
    //基礎データセットクラス
    public class DdDataSet
    {
        /// <summary>
        /// Folder holding basedata.cbd; SaveAS and Load set it and Save reuses it.
        /// </summary>
        public string DataPath = "";
        public List<DdDataFormat> DataFormat = null;
        private bool IsContents = false;

        public DdDataSet()
        {
            DataPath = "";
            DataFormat = new List<DdDataFormat>();
        }

        //特殊なデータを一つ一つみて、List化する。
        public List<int> GetDataList(int fnum, int lnum, DdDataFormat.SUBFORMAT sformat)
        {
            // Returns one int per row of category lnum, taken from the part whose special type
            // equals sformat. It returns null when there are no formats, an index is -1 or no part
            // matches. If several parts match, the last one wins because list is replaced on each
            // match. int.Parse throws on a cell that is not an integer.
            if (DataFormat.Count == 0) return null;
            if (fnum == -1 || lnum == -1) return null;

            List<int> list = null;

            int partnum = GetFormatPartNum(fnum);
            for (int i = 0; i < partnum; i++)
            {
                if(DataFormat[fnum].SubFormatPartType[i] == sformat){
                    list = new List<int>();
                    for (int j = 0; j < GetData_S_Num(fnum,lnum,i); j++)
                    {
                        list.Add(int.Parse(GetData_S(fnum, lnum, i, j)));
                    }
                }
            }
            return list;
        }

        public int GetDataS_ColumnNum(int fnum, DdDataFormat.SUBFORMAT sformat)
        {
            // Unlike GetDataList, this returns the first matching part index, or -1 when none
            // matches.
            if (DataFormat.Count == 0) return -1;
            if (fnum == -1) return -1;
            for (int i = 0; i < DataFormat[fnum].SubFormatPartType.Count; i++)
            {
                if (DataFormat[fnum].SubFormatPartType[i] == sformat) return i;
            }
            return -1;

        }

        //セーブ
        public void Save()
        {
            SaveAS(DataPath);
        }

        //セーブ（パスを指定して保存）
        public void SaveAS(string path)
        {
            DataPath = path;
            // Layout: a header line, the format count, each format's block, then an end marker.
            // Load reads the same lines in the same order, so the two must change together.
            DdSW sw = new DdSW(path + "/basedata.cbd");
            sw.Write("CBD File Ver1.0");
            sw.Write("FormatNum " + DataFormat.Count.ToString());

            for (int i = 0; i < DataFormat.Count; i++)
            {
                DataFormat[i].Save(sw);
            }
            sw.Write("End CBD");
            sw.End();

        }

        //ロード（パスを指定してロード）
        public void Load(string path)
        {
            DataPath = path;
            DdSR sr = new DdSR(path + "/basedata.cbd", false, false);
            // The header line is skipped without checking its text.
            sr.ReadString(1);
            string sdat = sr.ReadString(1);
            string[] ssplit = sdat.Split(' ');
            // The second line reads "FormatNum N", and the count is its second word, so "FormatNum
            // 3" makes three formats get read.
            int format_num = int.Parse(ssplit[1]);
            for (int i = 0; i < format_num; i++)
            {
                // Formats are appended after any already in the list; the placeholder name is
                // replaced by the format's Load.
                AddFormat("no name");
                DataFormat[DataFormat.Count - 1].Load(sr);
            }
            // A missing end marker only shows a message; the loaded data is kept.
            if (sr.ReadString(1) != "End CBD") MsgBox.Show("終了命令がありません：" + sr.ReadString(0));

            sr.End();
        }

        //CSV出力

        public void ExportCVS(string path, int format_num, int data_l_num)
        {
            DdSW sw = new DdSW(path);

            // The CSV holds one category of one format: a header of part names, then one line per
            // row.
            DataFormat[format_num].ExportCSV(sw, data_l_num);

            sw.End();
        }

        //CSV入力

        public void InportCVS(string path, int format_num)
        {

        }

        //CSVで編集

        public void UpdateCSV(string path, int format_num, int data_l_num)
        {
            DdSR sr = new DdSR(path, true, true);

            // Fills the existing category data_l_num from the file rather than creating a new one.
            DataFormat[format_num].ImportCSV(sr, data_l_num);

            sr.End();
        }

        //フォーマット追加、変更

        public int GetFormatNum()
        {
            return DataFormat.Count;
        }

        public void SetFormatName(int num, string name)
        {
            DataFormat[num].Name = name;
        }

        public string GetFormatName(int num)
        {
            return DataFormat[num].Name;
        }

        public void AddFormat(string name)
        {
            // A new format starts with no parts and no categories.
            DataFormat.Add(new DdDataFormat(name));
        }

        public void DeleteFormat(int num)
        {
            DataFormat.RemoveAt(num);
        }

        public void MoveFormat(int target, int tonum)
        {
            // The item is removed before it is inserted, so tonum counts positions in the
            // shortened list: moving 0 to 2 in [A,B,C] gives [B,C,A].
            DdDataFormat dat = DataFormat[target];
            DataFormat.RemoveAt(target);
            DataFormat.Insert(tonum, dat);
        }

        //フォーマットパーツ編集-基本情報

        public int GetFormatPartNum(int fnum)
        {
            // The count comes from the name list; Add, Remove and Move keep all six part lists the
            // same length.
            return DataFormat[fnum].FormatPartName.Count;
        }

        public void AddFormatPart(int format_num)
        {
            // A new part is an INT with no special type, initial value "-1" and width 80; every
            // existing row in every category gets "-1" in it.
            DataFormat[format_num].Add("No Name", DdDataFormat.FORMAT.INT, DdDataFormat.SUBFORMAT.NO, "-1", 80, "No Comment");
        }

        public string GetFormatPartName(int format_num, int formatpart_num)
        {
            return DataFormat[format_num].FormatPartName[formatpart_num];
        }

        public int GetFormatColumnWidth(int format_num, int formatpart_num)
        {
            return DataFormat[format_num].ColumnWidth[formatpart_num];
        }

        public void SetFormatColumnWidth(int format_num, int formatpart_num, int width)
        {
            DataFormat[format_num].ColumnWidth[formatpart_num] = width;
        }

        public string GetFormatPartComment(int format_num, int formatpart_num)
        {
            return DataFormat[format_num].Comment[formatpart_num];
        }

        public string GetFormatPartInitData(int format_num, int formatpart_num)
        {
            return DataFormat[format_num].InitPartParam[formatpart_num];
        }

        public DdDataFormat.FORMAT GetFormatPartType(int format_num, int formatpart_num)
        {
            return DataFormat[format_num].FormatPartType[formatpart_num];
        }

        public DdDataFormat.SUBFORMAT GetFormatPartSubType(int format_num, int formatpart_num)
        {
            return DataFormat[format_num].SubFormatPartType[formatpart_num];
        }

        //フォーマットパーツ編集-パラメータ設定

        public int GetNumFormatParts(int format_num)
        {
            return DataFormat[format_num].FormatPartType.Count;
        }

        public void SetFormatParam(int format_num, int format_part_num, string name,
           DdDataFormat.FORMAT format, DdDataFormat.SUBFORMAT sub_format,
           string initparam, int width, string comment)
        {
            DataFormat[format_num].SetParam(format_part_num, name, format, sub_format, initparam, width, comment);
        }

        public void MoveFormatParts(int format_num, int part_targetnum, int part_movetonum)
        {
            // Walks one neighbour step at a time, so Move only ever exchanges adjacent parts.
            // Moving part 1 to 3 calls Move(1,2) then Move(2,3); moving 3 to 1 calls Move(3,2)
            // then Move(2,1).
            int value = Math.Abs(part_movetonum - part_targetnum);
            for (int i = 0; i < value; i++)
            {
                if (part_movetonum - part_targetnum > 0) DataFormat[format_num].Move(part_targetnum + i, part_targetnum + i + 1);
                else DataFormat[format_num].Move(part_targetnum - i, part_targetnum - i - 1);
            }
        }

        public void DeleteFormatParts(int format_num, int part_targetnum)
        {
            DataFormat[format_num].Remove(part_targetnum);
        }

        //データパーツ-データ大分類------------------------

        //データ大分類を追加
        public void ADdData_L(int format_num)
        {
            // The new category has one empty column per part and no rows yet.
            DataFormat[format_num].Data_L.Add(new DdData("No Name", DataFormat[format_num]));
        }

        //大分類のデータをコピー
        public void CopyData_L(int format_num, int tar_datal)
        {
            // The copy keeps the source name. It first gets as many rows as the source, filled
            // with initial values, and then each cell is copied through SetData_S.
            DataFormat[format_num].Data_L.Add(new DdData(GetData_L_Name(format_num, tar_datal), DataFormat[format_num]));

            int data_num = DataFormat[format_num].Data_L.Count - 1;

            for(int i = 0; i < GetData_S_Num(format_num, tar_datal, 0); i++)
            {
                ADdData_S(format_num, data_num);
            }

            for (int j = 0; j < GetData_S_Num(format_num, tar_datal, 0); j++)
            {
                for (int i = 0; i < GetFormatPartNum(format_num); i++)
                {
                    // SetData_S checks INT and FLOAT text against the part type; text that fails
                    // keeps the initial value in the copy.
                    SetData_S(format_num, data_num, i, j, GetData_S(format_num, tar_datal, i, j));
                }
            }


        }
        //大分類のデータの数を確認
        public int GetNumData_L(int format_num)
        {
            return DataFormat[format_num].Data_L.Count;
        }

        //大分類のデータ名を確認
        public string GetData_L_Name(int format_num, int data_l_num)
        {
            return DataFormat[format_num].Data_L[data_l_num].Name;
        }

        //大分類のデータ名をセット
        public void SetData_L_Name(int format_num, int data_l_num, string name)
        {
            DataFormat[format_num].Data_L[data_l_num].Name = name;
        }

        //データ小分類--------------------------------------
        //データ小分類追加
        public void ADdData_S(int format_num, int data_l_num)
        {
            // Appends one row, giving every part's column a cell with that part's initial value.
            DataFormat[format_num].Data_L[data_l_num].ADdData_S(DataFormat[format_num]);
        }

        //データ小分類削除
        public void DeleteData_S(int format_num, int data_l_num, int dnum)
        {
            int num = GetFormatPartNum(format_num);
            // A dnum of -1 means the last row, which SetData_S_Num uses when shrinking.
            if (dnum != -1)
            {
                DataFormat[format_num].Data_L[data_l_num].RemoveData_S(dnum);
            }
            else
            {
                int lastnum = GetData_S_Num(format_num, data_l_num, 0) - 1;

                DataFormat[format_num].Data_L[data_l_num].RemoveData_S(lastnum);
            }
        }

        //データ小分類のData_Sデータをセット

        public bool SetData_S(int format_num, int data_l_num, int format_part_num, int data_s_num, string data)
        {
            // Returns false and keeps the old text when an INT or FLOAT part gets text that does
            // not parse; other types take any text.
            return DataFormat[format_num].Data_L[data_l_num].Data_S[format_part_num][data_s_num].SetData(DataFormat[format_num].FormatPartType[format_part_num], data);
        }

        public void MoveData_L(int fnum, int target, int tonum)
        {
            // As in MoveFormat, tonum is a position in the list after the category has been taken
            // out.
            DdData data = DataFormat[fnum].Data_L[target];
            DataFormat[fnum].Data_L.RemoveAt(target);
            DataFormat[fnum].Data_L.Insert(tonum, data);
        }

        public void MoveData_S(int format_num, int data_l_num, int target_s_num, int to_s_num)
        {
            DataFormat[format_num].Data_L[data_l_num].MoveData_S(target_s_num, to_s_num);
        }
        public void RemoveData_S(int format_num, int data_l_num, int target_s_num)
        {
            DataFormat[format_num].Data_L[data_l_num].RemoveData_S(target_s_num);
        }

        //データ小分類のData_Sデータの数を確認

        public int GetData_S_Num(int format_num, int data_l_num, int format_part_num)
        {
            // With no parts there is no column to index, so the count is 0. Otherwise all columns
            // share one length, which is why callers pass part 0.
            if (DataFormat[format_num].Data_L[data_l_num].Data_S.Count == 0) return 0;
            return DataFormat[format_num].Data_L[data_l_num].Data_S[format_part_num].Count;
        }

        public void SetData_S_Num(int format_num, int data_l_num, int datanum)
        {
            // Grows by appending rows holding initial values and shrinks by dropping rows from the
            // end: 5 rows with datanum 3 lose the last two.
            int value = GetData_S_Num(format_num, data_l_num, 0);
            if (datanum > value)
            {
                int valmax = datanum - value;
                for(int i = 0; i < valmax; i++)
                {
                    ADdData_S(format_num, data_l_num);
                }
            }
            else if (datanum < value)
            {
                int valmax = value - datanum;
                for (int i = 0; i < valmax; i++)
                {
                    DeleteData_S(format_num, data_l_num, -1);
                }
            }

        }

        //データ小分類のData_Sデータを呼ぶ

        public string GetData_S(int format_num, int data_l_num, int format_part_num, int data_s_num)
        {
            return DataFormat[format_num].Data_L[data_l_num].Data_S[format_part_num][data_s_num].Data_S;
        }

        public  int CheckData_S_CanGet(int format_num,int data_l_num, int data_s_num)
        {
            // Tells a caller walking the rows whether data_s_num is the last row, an earlier one
            // or past the end. With 4 rows, 3 gives 0, 1 gives 1 and 5 gives -1.
            int max = DataFormat[format_num].Data_L[data_l_num].Data_S[0].Count-1;

            if (max == data_s_num) return 0; //最後を示す
            else if (max > data_s_num) return 1; //中間を示す
            else return -1; //データなし
        }

        //基礎データのフォーマットのクラス
        public class DdDataFormat
        {
            public enum FORMAT
            {
                INT,//Int形式の値　例12
                FLOAT,//float値　例1.22
                STRING,//つながった文字　例aaa
                TEXT,
                INT_LIST
            };

            public enum SUBFORMAT
            {
                NO, //通常の表示
                PATH, //パスとして扱う　←PAGE/51-13
                POSI_X, //座標であることを示す
                POSI_Y, //座標であることを示す
                LINK_POINT_0, //リンクポイントが代入される
                LINK_POINT_1, //リンクポイントが代入される
                LINK_POINT_2, //リンクポイントが代入される
                LINK_POINT_3, //リンクポイントが代入される
                LINK_POINT_4, //リンクポイントが代入される
                LINK_POINT_5, //リンクポイントが代入される
                LINK_POINT_6, //リンクポイントが代入される
                ISNOUSE //IDUSED2と連動して、表示するかどうかを連動してセットする。リンク表示情報を入れる280も使用
            };

            //名前
            public string Name = "";
            //フォーマットパーツ名
            public List<string> FormatPartName = null;
            //フォーマットパーツ形式
            public List<FORMAT> FormatPartType = null;
            //フォーマットパーツの特殊形式
            public List<SUBFORMAT> SubFormatPartType = null;
            //フォーマットパーツの初期パラメータ
            public List<string> InitPartParam = null;
            //フォーマットパーツの表示幅
            public List<int> ColumnWidth = null;
            //フォーマットパーツのコメント
            public List<string> Comment = null;
            //データ大分類
            public List<DdData> Data_L= null;

            public DdDataFormat(string name)
            {
                Name = name;
                FormatPartName = new List<string>();
                FormatPartType = new List<FORMAT>();
                SubFormatPartType = new List<SUBFORMAT>();
                InitPartParam = new List<string>();
                ColumnWidth = new List<int>();
                Comment = new List<string>();
                Data_L = new List<DdData>();
            }



            public void Save(DdSW sw)
            {
                sw.Write(Name);
                int num = FormatPartName.Count;
                // The part count goes first so Load knows how many six-line part blocks follow.
                sw.Write(num);
                for(int i = 0; i < num; i++)
                {
                    sw.Write(FormatPartName[i]);
                    // Types are stored as their enum numbers, so reordering or inserting enum
                    // members changes how saved files load.
                    sw.Write(((int)FormatPartType[i]).ToString());
                    sw.Write(((int)SubFormatPartType[i]).ToString());
                    sw.Write(InitPartParam[i]);
                    sw.Write(ColumnWidth[i]);
                    //改行が \n だけ (Mono の TextBox) でも @ にする
                    sw.Write(Comment[i].Replace("\r\n", "@").Replace("\n", "@"));

                }

                // Marker that Load checks before reading the category count.
                sw.Write("Data L Start");

                sw.Write(Data_L.Count);

                for (int i = 0; i < Data_L.Count; i++) Data_L[i].Save(sw,this,i);
            }

            public void Load(DdSR sr)
            {
                // Reads in the order Save writes. A wrong marker only shows a message, and reading
                // goes on.
                Name = sr.ReadString(1);
                int partnum = sr.ReadInt(1);
                for(int i = 0; i < partnum; i++)
                {
                    FormatPartName.Add(sr.ReadString(1));
                    FormatPartType.Add((FORMAT)sr.ReadInt(1));
                    SubFormatPartType.Add((SUBFORMAT)sr.ReadInt(1));
                    InitPartParam.Add(sr.ReadString(1));
                    ColumnWidth.Add(sr.ReadInt(1));
                    Comment.Add(sr.ReadString(1).Replace("@", "\r\n"));
                }

                if (sr.ReadString(1) != "Data L Start") MsgBox.Show("実データ開始の合図がありません:"+sr.ReadString(0));

                int data_list = sr.ReadInt(1);

                for(int i = 0; i < data_list; i++)
                {
                    // Each category starts with one empty column per part read above, so its Load
                    // can index the columns.
                    Data_L.Add(new DdData("",this));
                    Data_L[i].Load(sr,this,i);
                }

            }

            //CSV出力
            public void ExportCSV(DdSW sw, int data_l_num)
            {
                string sava = "";

                // The header is written when the last name is appended, so a format with no parts
                // writes no header line.
                for(int i = 0; i < FormatPartName.Count; i++)
                {
                    sava += CSVField(FormatPartName[i]);
                    if (i != FormatPartName.Count-1) sava +=",";
                    else sw.Write(sava);
                }

                // Column count comes from the category, and row count from its first column.
                int lisnum = Data_L[data_l_num].Data_S.Count;
                int datanum = Data_L[data_l_num].Data_S[0].Count;
                for (int j = 0; j < datanum;j++)
                {
                    sava = "";
                    for (int i = 0; i < lisnum; i++)
                    {
                        string str = Data_L[data_l_num].Data_S[i][j].Data_S;
                        //改行が \n だけ (Mono の TextBox) でも @ にする
                        str = str.Replace("\r\n", "@").Replace("\n", "@");
                        sava += CSVField(str);
                        if (i != lisnum - 1) sava += ",";
                        else sw.Write(sava);
                    }
                }
            }

            public void ImportCSV(DdSR sr, int data_l_num)
            {
                string[] splits = null;
                string dat = "";
                // The first line is the header; its field count must equal the number of parts, or
                // nothing is changed.
                splits = SplitCSV(sr.ReadString(1));
                if (splits.Length != Data_L[data_l_num].Data_S.Count)
                {
                    MsgBox.Show("横の行数が合いません");
                    return;
                }
                //値の調整
                int offset = sr.GetDataNum() - 1 - Data_L[data_l_num].Data_S[0].Count;
                if (offset > 0)
                {
                    for (int i = 0; i < offset; i++) Data_L[data_l_num].ADdData_S(this);
                }
                else if (offset < 0)
                {
                    for (int i = 0; i < -offset; i++) Data_L[data_l_num].RemoveData_S(0);
                }
                //データ
                int k = 0;
                //見出し行だけのCSV（空の大分類を出力したもの）でも読めるよう、先に終わりを確かめる
                while (!sr.IsEnd())
                {
                    splits = SplitCSV(sr.ReadString(1));

                    // Fields beyond the part count are ignored. An empty field resets the cell to
                    // the part's initial value, @ turns back into a line break, and values are
                    // stored without type checks.
                    for (int i = 0; i < splits.Length && i < Data_L[data_l_num].Data_S.Count; i++)
                    {
                        if (splits[i] != "")
                        {
                            splits[i] = splits[i].Replace("@", "\r\n");
                            Data_L[data_l_num].Data_S[i][k].Data_S = splits[i];
                        }
                        else Data_L[data_l_num].Data_S[i][k].Data_S = InitPartParam[i];
                    }
                    k++;
                }
            }


            //カンマや " の入った値は " で囲み、中の " は "" にする
            static string CSVField(string str)
            {
                // Line breaks are already @ here, so only commas and quotes force quoting: a"b,c
                // is written as "a""b,c".
                if (str.IndexOf(',') < 0 && str.IndexOf('"') < 0) return str;
                return "\"" + str.Replace("\"", "\"\"") + "\"";
            }
            //" で囲まれた値の中のカンマでは区切らない
            static string[] SplitCSV(string line)
            {
                // Splits only at a comma followed by an even number of quotes up to the line end,
                // which means a comma outside quotes. So 1,"a,b",2 yields 1, a,b and 2 once the
                // outer quotes are stripped and doubled quotes are undone.
                string[] splits = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                for (int i = 0; i < splits.Length; i++)
                    if (splits[i].Length >= 2 && splits[i].StartsWith("\"") && splits[i].EndsWith("\""))
                        splits[i] = splits[i].Substring(1, splits[i].Length - 2).Replace("\"\"", "\"");
                return splits;
            }

            public void Add(string name, FORMAT format, SUBFORMAT sub_format, string initparam, int column_width, string comment)
            {
                FormatPartName.Add(name);
                FormatPartType.Add(format);
                SubFormatPartType.Add(sub_format);
                InitPartParam.Add(initparam);
                ColumnWidth.Add(column_width);
                Comment.Add(comment);


                // The new part is the last column, so index num reaches its list in every
                // category. Existing rows get initparam so all columns keep one length. For a
                // first part, Data_S[0] is this new list itself, so no cells are added.
                int num = FormatPartType.Count - 1;
                for(int i = 0; i < Data_L.Count; i++)
                {
                    Data_L[i].Data_S.Add(new List<DdDataPart>());
                    for(int j = 0; j < Data_L[i].Data_S[0].Count; j++)
                    {
                        Data_L[i].Data_S[num].Add(new DdDataPart());
                        Data_L[i].Data_S[num][j].Data_S = initparam;
                    }
                }
            }

            public void SetParam(int part_num, string name, FORMAT format, SUBFORMAT sub_format, string initparam, int column_width, string comment)
            {
                bool isindataformatchange = false;
                FORMAT before_format = FormatPartType[part_num];
                FORMAT after_format = format;

                // Cell values are only touched when the value type changes.
                if (FormatPartType[part_num] != format) isindataformatchange = true;


                FormatPartName[part_num] = name;
                InitPartParam[part_num] = initparam;
                FormatPartType[part_num] = format;
                SubFormatPartType[part_num] = sub_format;
                // A width of -1 keeps the current column width.
                if( column_width != -1 )ColumnWidth[part_num] = column_width;
                Comment[part_num] = comment;
                

                //データ数を調整する
                if (isindataformatchange)
                {
                    bool is_length_dataset = false;
                    // These type changes make the old text unusable: STRING to anything but TEXT,
                    // any change from TEXT or INT_LIST, and FLOAT to INT. Changes from INT, STRING
                    // to TEXT, and FLOAT to a non-INT type keep the text.
                    switch (before_format)
                    {
                        case FORMAT.STRING:
                            if (after_format != FORMAT.TEXT) is_length_dataset = true;
                            break;
                        case FORMAT.TEXT:
                            is_length_dataset = true;
                            break;
                        case FORMAT.FLOAT:
                            if (after_format == FORMAT.INT) is_length_dataset = true;
                            break;
                        case FORMAT.INT_LIST:
                            is_length_dataset = true;
                            break;
                    }

                    if (is_length_dataset)
                    {
                        for (int j = 0; j < Data_L.Count; j++)
                        {
                            for (int i = 0; i < Data_L[j].Data_S[part_num].Count; i++)
                            {
                                if (before_format == FORMAT.FLOAT && after_format == FORMAT.INT)
                                {
                                    // A float becomes an int by truncation toward zero, so "2.7"
                                    // gives 2 and "-2.7" gives -2; every other reset cell becomes
                                    // "-1".
                                    int val = (int)(float.Parse(Data_L[j].Data_S[part_num][i].Data_S));
                                    Data_L[j].Data_S[part_num][i].SetData(FormatPartType[part_num], val.ToString());
                                }
                                else
                                {
                                    Data_L[j].Data_S[part_num][i].Data_S = "-1";
                                }
                            }
                        }
                    }
                }

            }

            public void Remove(int num)
            {
                // The six part lists and each category's column for that part are removed together
                // so indexes stay aligned.
                FormatPartType.RemoveAt(num);
                SubFormatPartType.RemoveAt(num);
                InitPartParam.RemoveAt(num);
                FormatPartName.RemoveAt(num);
                ColumnWidth.RemoveAt(num);
                Comment.RemoveAt(num);

                for (int i = 0; i < Data_L.Count; i++) Data_L[i].Data_S.RemoveAt(num);
            }

            public void Move(int target, int tonum)
            {
                // The definition is removed at target and reinserted at tonum, while the cells
                // below are swapped between the two columns. The two match only for neighbouring
                // positions, which MoveFormatParts keeps to.
                string name = FormatPartName[target];
                FORMAT format = FormatPartType[target];
                SUBFORMAT sub_format = SubFormatPartType[target];
                string initparam = InitPartParam[target];
                int column_width = ColumnWidth[target];
                string comment = Comment[target];

                FormatPartName.RemoveAt(target);
                FormatPartType.RemoveAt(target);
                SubFormatPartType.RemoveAt(target);
                InitPartParam.RemoveAt(target);
                ColumnWidth.RemoveAt(target);
                Comment.RemoveAt(target);

                FormatPartName.Insert(tonum, name);
                FormatPartType.Insert(tonum, format);
                SubFormatPartType.Insert(tonum, sub_format);
                InitPartParam.Insert(tonum, initparam);
                ColumnWidth.Insert(tonum, column_width);
                Comment.Insert(tonum, comment);

                for(int j = 0; j < Data_L.Count; j++)
                {
                    for(int i = 0; i < Data_L[j].Data_S[0].Count; i++)
                    {
                        string str = Data_L[j].Data_S[target][i].Data_S;
                        Data_L[j].Data_S[target][i].Data_S = Data_L[j].Data_S[tonum][i].Data_S;
                        Data_L[j].Data_S[tonum][i].Data_S = str;
                    }
                }
            }
            
        }

        //基礎データ
        public class DdData
        {
            public string Name = "";
            //実データ　for分で最大まで取りに行くとき用
            public List<List< DdDataPart> > Data_S = null;

            //リストの初期化
            public DdData(string name, DdDataFormat baseformat)
            {
                // One empty column list per part of the format; rows come later through ADdData_S.
                Name = name;
                Data_S = new List<List<DdDataPart>>();
                for (int i = 0; i < baseformat.FormatPartType.Count; i++) Data_S.Add(new List<DdDataPart>());
            }
            //リストの追加
            public void ADdData_S(DdDataFormat baseformat)
            {
                // Appends one row across all columns, so baseformat must have as many parts as
                // Data_S has lists.
                for (int i = 0; i < baseformat.FormatPartType.Count;i++)Data_S[i].Add(new DdDataPart(baseformat,i)); 
            }

            public void Save(DdSW sw, DdDataFormat baseformat,int data_l_num)
            {
                // The name shares the marker line after a space; Load splits it back off.
                sw.Write("DataL " + Name);
                int num = Data_S.Count;
                sw.Write(num);

                for (int i = 0; i < num; i++)
                {
                    int num2 = Data_S[i].Count;
                    sw.Write(num2);
                    // Only TEXT cells have line breaks stored as @, so an @ inside a TEXT value
                    // reads back as a line break; other types are written unchanged.
                    if (baseformat.FormatPartType[i] != DdDataFormat.FORMAT.TEXT)
                    {
                        for (int j = 0; j < num2; j++)
                        {
                            sw.Write(Data_S[i][j].Data_S);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < num2; j++)
                        {

                            //改行が \n だけ (Mono の TextBox) でも @ にする
                            sw.Write(Data_S[i][j].Data_S.Replace("\r\n", "@").Replace("\n", "@"));
                        }
                    }
                    sw.Write("DataL Fpart End");
                }

                sw.Write("DataL End");
            }

            public void Load(DdSR sr, DdDataFormat baseformat,int data_l_num)
            {
                string[] datasplit = sr.ReadString(1).Split(' ');
                if (datasplit[0] != "DataL")
                {
                    MsgBox.Show("大分類の開始合図がありません:"+datasplit[0]);
                }
                Name = string.Join(" ", datasplit, 1, datasplit.Length - 1); //空白の入った名前（既定の No Name など）も全部
                int num = sr.ReadInt(1);
                for(int i = 0; i < num; i++)
                {
                    int num2 = sr.ReadInt(1);
                    for(int j = 0; j < num2; j++)
                    {
                        // Rows are created while part 0 is read. Each ADdData_S call gives every
                        // column a cell holding its initial value, and later parts overwrite those
                        // cells, so part 0's count sets the row count.
                        if (i == 0) ADdData_S(baseformat);
                        if (baseformat.FormatPartType[i] != DdDataFormat.FORMAT.TEXT)Data_S[i][j].Data_S = sr.ReadString(1);
                        else
                        {
                            Data_S[i][j].Data_S = sr.ReadString(1).Replace("@", "\r\n");
                        }
                    }

                    if (sr.ReadString(1) != "DataL Fpart End") MsgBox.Show("小分類の終了宣言がありません:"+sr.ReadString(0));
                }

                if (sr.ReadString(1) != "DataL End") MsgBox.Show("大分類の終了宣言がありません:"+sr.ReadString(0));
            }

            public void MoveData_S(int target_data_s, int to_data_s)
            {
                // Saves the row's text from every column, removes the row, then inserts fresh
                // cells at to_data_s and restores the text. So to_data_s is a position counted
                // after removal, and only the text moves.
                List<string> val = new List<string>();

                for (int i = 0; i < Data_S.Count; i++)val.Add(Data_S[i][target_data_s].Data_S);
                for (int i = 0; i < Data_S.Count; i++)Data_S[i].RemoveAt(target_data_s);
                for (int i = 0; i < Data_S.Count; i++)Data_S[i].Insert(to_data_s,new DdDataPart());
                for (int i = 0; i < Data_S.Count; i++) Data_S[i][to_data_s].Data_S = val[i];

            }
            public void RemoveData_S(int target_data_s)
            {
                for (int i = 0; i < Data_S.Count; i++)Data_S[i].RemoveAt(target_data_s);
            }


        }


        //基礎データの実データ
        public class DdDataPart
        {
            private string _Data_S = "";
            public string Data_S
            {
                get { return _Data_S; }
                set { _Data_S = value; }

            }


            //基本の形式からデータをセット
            public bool SetData(DdDataFormat.FORMAT type,string data)
            {
                // INT and FLOAT text must parse, or the current value stays and false is returned;
                // STRING, TEXT and INT_LIST take any text.
                bool isok = true;
                switch (type)
                {
                    case DdDataFormat.FORMAT.INT:
                        int i;
                        if (int.TryParse(data, out i))Data_S = data;
                        else
                        {
                            isok = false;
                            
                        }
                        break;
                    case DdDataFormat.FORMAT.FLOAT:
                        float j;
                        if(float.TryParse(data, out j))Data_S = data;
                        else
                        {
                            isok = false;

                        }
                        break;
                    default :
                        Data_S = data;
                        break;
                }
                return isok;
            }

            public DdDataPart(DdDataFormat format, int formatdata_num)
            {
                // A new cell starts from the part's initial parameter, the same value an empty CSV
                // field restores.
                _Data_S = format.InitPartParam[formatdata_num];
            }
            public DdDataPart()
            {
                _Data_S = "";
            }



        }
    }
}
