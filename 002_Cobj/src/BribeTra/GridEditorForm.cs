/*
 * Builds the main editor window for the data set held in G_Data.DataSet, which is organised as
 * formats, each with large categories, each holding rows of small data for every part of its
 * format. A format list feeds a category list, which feeds a 500-row grid whose columns are the
 * selected format's parts; a text box and a comment label follow the grid's selected cell. All
 * panels read and write the shared G_Data.DataSet, so a change of selection first writes the grid
 * and text box back into it, then clears their indexes with SetNoIndex, then reloads. Menu actions
 * for new, load, save, CSV and format editing keep the same write-back, detach and reload order.
 */
using System;
using System.Windows.Forms;
using JaldaFen;

namespace BribeTra
{
    /// <summary>
    /// Main window; owns one instance of each nested panel class and passes itself to each, so the
    /// panels reach one another through its public fields.
    /// </summary>
    public class GridEditorForm : BaseEditorForm
    {
        /// <summary>
        /// Working directory taken at construction; it is the starting folder of the load and save
        /// dialogs and the folder that holds param.obj, the last saved path.
        /// </summary>
        string BasePath = "";
        MenuItems MItems = null;
        public FormatList FList = null;
        public Data_L_List DataLList = null;
        public Data_S_Grid DataSGrid = null;
        public TextEditorForm TEForm = null;
        public CommentDraw CDraw = null;
        public DdTreeView TView = null;

        /// <summary>
        /// G_Data.Init is called before any panel is built, and the panels are all created before
        /// the constructor returns, so every cross-panel field is set by the time a user event can
        /// fire.
        /// </summary>
        public GridEditorForm() :base(1500, 900, "New Data", true)
        {
            G_Data.Init();
            MItems = new MenuItems(this);
            FList = new FormatList(this, 0, 25);
            DataLList = new Data_L_List(this, 0, 400);
            DataSGrid = new Data_S_Grid(this, 150, 25);
            TEForm = new TextEditorForm(this, 150, 820);
            CDraw = new CommentDraw(this, 660, 800);
            BasePath = System.IO.Directory.GetCurrentDirectory();

            TView = new DdTreeView(930, 805, 300, 300, this);
        }
        /// <summary>
        /// Shows the window with Show, so the call returns at once instead of waiting for the
        /// window to close.
        /// </summary>
        public void Run()
        {
            this.Show();
        }

        /// <summary>
        /// Called after a load or a save-as, so the title shows the folder last used.
        /// </summary>
        public void SetFileNameToTitle()
        {
            Text = G_Data.DataSet.DataPath;
        }
        public void SetDataFromGData()
        {
            FList.SetDataFromGData();
        }
        /// <summary>
        /// Starts the detach cascade: format list, then category list, then grid, text box and
        /// comment label drop their indexes. The text box writes its value back on the way; the
        /// grid does not.
        /// </summary>
        public void SetNoIndex()
        {
            FList.SetNoIndex();
        }
        public void ClockList(object obj, EventArgs args)
        {

        }
        public int GetSelectedFormatNum()
        {
            return FList.FormatListBox.SelectedIndex;
        }
        public int GetSelectedDataLNum()
        {
            return DataLList.DataLargeListBox.SelectedIndex;
        }
        /// <summary>
        /// Row of the grid's current cell, or -1 when there is no current cell.
        /// </summary>
        public int GetSelectedDataSNum()
        {
            if (DataSGrid.GridView.CurrentCell != null)
                return DataSGrid.GridView.CurrentCell.RowIndex;
            else return -1;
        }
        /// <summary>
        /// Selects the cell at row snum in the current cell's column, then clears the selection of
        /// the current cell; nothing happens without a current cell. snum must lie within the
        /// grid's 500 rows.
        /// </summary>
        public void SetSelectedDataSNum(int snum)
        {
            if (DataSGrid.GridView.CurrentCell != null)
            {
                int col = DataSGrid.GridView.CurrentCell.ColumnIndex;
                int row = DataSGrid.GridView.CurrentCell.RowIndex;
                DataSGrid.GridView[col, snum].Selected = true;
                DataSGrid.GridView[col, row].Selected = false;
            }
        }
        /// <summary>
        /// Writes data into the first part of format fnum whose sub-type equals sformat, at row
        /// snum of category lnum, in both the grid and the data set. Example: with part sub-types
        /// No, Posi_X, Posi_Y and sformat Posi_Y, the loop stops at i = 2 and column 2 gets the
        /// value. If no part matches, nothing changes.
        /// </summary>
        public void SetData(int fnum,int lnum,DdDataSet.DdDataFormat.SUBFORMAT sformat, int snum, string data)
        {
            // With no formats at all there is no part list to search, so the call returns at once.
            if (G_Data.DataSet.DataFormat.Count == 0)
                return;
            int num = G_Data.DataSet.GetFormatPartNum(fnum);
            for (int i = 0; i < num; i++)
            {
                if (G_Data.DataSet.DataFormat[fnum].SubFormatPartType[i] == sformat)
                {
                    // Grid column index equals format part index, the same mapping Data_S_Grid
                    // uses when it builds its columns.
                    DataSGrid.GridView[i, snum].Value = data;
                    G_Data.DataSet.SetData_S(fnum, lnum, i, snum, data);
                    return;
                }
            }
        }





        //! メニューメンバ
        public class MenuItems
        {
            /// <summary>
            /// Owning window; every handler reaches the other panels and BasePath through it.
            /// </summary>
            GridEditorForm BaseForm = null;

            //! メニュー初期化
            public MenuItems(GridEditorForm baseform)
            {
                BaseForm = baseform;

                MenuStrip MStrip = new MenuStrip();
                MStrip.RenderMode = ToolStripRenderMode.System;     //XPを含む現在のシステム同調

                //File
                ToolStripMenuItem MItem_File = new ToolStripMenuItem();
                MItem_File.Text = "File(&F)";
                MItem_File.DropDownItems.Add("New");
                MItem_File.DropDownItems.Add("Load");
                MItem_File.DropDownItems.Add("Prev DT");
                MItem_File.DropDownItems.Add("Save");
                MItem_File.DropDownItems.Add("Save As");
                MItem_File.DropDownItems.Add("End");

                // Handlers are attached by position in DropDownItems, so these indexes must stay
                // in step with the order of the Add calls above.
                MItem_File.DropDownItems[0].Click += new EventHandler(FileFunc_New);
                MItem_File.DropDownItems[1].Click += new EventHandler(FileFunc_Load);
                MItem_File.DropDownItems[2].Click += new EventHandler(FileFunc_LoadPrevData);
                MItem_File.DropDownItems[3].Click += new EventHandler(FileFunc_Save);
                MItem_File.DropDownItems[4].Click += new EventHandler(FileFunc_SaveAS);
                MItem_File.DropDownItems[5].Click += new EventHandler(FileFunc_End);
                MStrip.Items.Add(MItem_File);

                //Edit
                ToolStripMenuItem MItem_Edit = new ToolStripMenuItem();
                MItem_Edit.Text = "Edit(&E)";
                MItem_Edit.DropDownItems.Add("Data Edit");
                MItem_Edit.DropDownItems.Add("DataL Copy");
                MItem_Edit.DropDownItems.Add("Export CSV File");
                MItem_Edit.DropDownItems.Add("Import CSV File");

                MItem_Edit.DropDownItems[0].Click += new EventHandler(EditFunc_DataEdit);
                MItem_Edit.DropDownItems[1].Click += new EventHandler(EditFunc_DataLCopy);
                MItem_Edit.DropDownItems[2].Click += new EventHandler(EditFunc_MakeCSVFile);
                MItem_Edit.DropDownItems[3].Click += new EventHandler(EditFunc_ImportCSVFile);
                MStrip.Items.Add(MItem_Edit);

                //Format
                ToolStripMenuItem MItem_Format = new ToolStripMenuItem();
                MItem_Format.Text = "Format(&D)";
                MItem_Format.DropDownItems.Add("Edit");

                MItem_Format.DropDownItems[0].Click += new EventHandler(FormatFunc_Edit);
                MStrip.Items.Add(MItem_Format);

                BaseForm.Controls.Add(MStrip);
            }

            //ファイル > 新規
            public void FileFunc_New(object obj, EventArgs args)
            {
                //表示中のグリッドを外してから作り直す（古いグリッドを新しいデータへ書き戻さない）
                BaseForm.SetNoIndex();
                // A fresh DdDataSet replaces the old one only after SetNoIndex, whose text-box
                // write-back therefore still lands in the old set.
                G_Data.DataSet = new DdDataSet();
                BaseForm.FList.SetDataFromGData();
                // SelectItem(-1, -1) clears the category selection and leaves the grid with no
                // columns; its write-back step does nothing because the grid indexes are already
                // -1.
                BaseForm.DataLList.SelectItem(-1, -1);
            }
            //ファイル > ロード
            public void FileFunc_Load(object obj, EventArgs args)
            {
                // A folder, not a file, is chosen; DdDataSet.Load and SaveAS are given the chosen
                // directory, and the dialog opens at BasePath.
                FolderBrowserDialog OFDialog = new FolderBrowserDialog();
                OFDialog.Description = "ロード";
                OFDialog.SelectedPath = BaseForm.BasePath;
                if (OFDialog.ShowDialog() == DialogResult.OK)
                {
                    //表示中のグリッドを外し、読み込み済みのデータに足さず作り直してから読む
                    BaseForm.SetNoIndex();
                    G_Data.DataSet = new DdDataSet();
                    G_Data.DataSet.Load(OFDialog.SelectedPath);
                    BaseForm.SetDataFromGData();
                    BaseForm.SetFileNameToTitle();
                }
                // Disposed whether or not the dialog was confirmed.
                OFDialog.Dispose();
            }
            //ファイル > 前回読み込みデータをロード
            public void FileFunc_LoadPrevData(object obj, EventArgs args)
            {
                // LoadParam returns the path recorded by the last save, or an empty string when
                // param.obj does not exist, in which case nothing is loaded.
                string load_path = LoadParam();
                if (load_path != "")
                {
                    //表示中のグリッドを外し、読み込み済みのデータに足さず作り直してから読む
                    BaseForm.SetNoIndex();
                    G_Data.DataSet = new DdDataSet();
                    G_Data.DataSet.Load(load_path);
                    BaseForm.SetDataFromGData();
                    BaseForm.SetFileNameToTitle();
                }
            }
            //ファイル > セーブ
            public void FileFunc_Save(object obj, EventArgs args)
            {
                // An empty DataPath sends the call to Save As, so the user picks a folder.
                if (G_Data.DataSet.DataPath != "")
                {
                    // Edits still held in the grid and the text box are pushed into the data set
                    // before it is written.
                    SetEditToData();
                    G_Data.DataSet.SaveAS(G_Data.DataSet.DataPath);
                    // The saved path is recorded in param.obj so that Prev DT can reopen it.
                    SaveParam(G_Data.DataSet.DataPath);
                }
                else
                    FileFunc_SaveAS(null, null);
            }
            //ファイル > 名前を付けて保存
            public void FileFunc_SaveAS(object obj, EventArgs args)
            {
                // Edits are pushed into the data set before the dialog opens, so they reach
                // G_Data.DataSet even if the dialog is cancelled.
                SetEditToData();
                FolderBrowserDialog OFDialog = new FolderBrowserDialog();
                OFDialog.Description = "セーブ";
                OFDialog.SelectedPath = BaseForm.BasePath;
                if (OFDialog.ShowDialog() == DialogResult.OK)
                {
                    G_Data.DataSet.SaveAS(OFDialog.SelectedPath);
                    SaveParam(OFDialog.SelectedPath);
                    BaseForm.SetFileNameToTitle();
                }
                OFDialog.Dispose();
            }

            //グリッドと文章欄で書き換えた値をデータへ戻す（保存・CSV 出力の前）
            void SetEditToData()
            {
                // The text box goes first with grid revision on, so its value is also copied into
                // its grid cell; the grid pass that follows then writes that same value rather
                // than an older cell value.
                BaseForm.TEForm.SetDataToGlobal(true);
                BaseForm.DataSGrid.SetDataToGlobal();
            }

            //ファイル > 終了
            public void FileFunc_End(object obj, EventArgs args)
            {
                BaseForm.Close();
            }
            //編集 > データ編集
            public void EditFunc_DataEdit(object obj, EventArgs args)
            {
                // Both grid indexes must be set, meaning a category is on show in the grid;
                // otherwise there is nothing to edit.
                if (BaseForm.DataSGrid.CurData_L_Num == -1 || BaseForm.DataSGrid.CurFormatNum == -1)
                    return;

                int fnum = BaseForm.FList.FormatListBox.SelectedIndex;
                int lnum = BaseForm.DataLList.DataLargeListBox.SelectedIndex;
                int col = BaseForm.DataSGrid.GetSelectedColumnNum();
                int row = BaseForm.DataSGrid.GetSelectedRowNum();
                // A format, a category and a grid column must all be selected. EndEdit commits any
                // cell still being typed into before the modal DataEditForm opens.
                if (fnum != -1 && lnum != -1 && col != -1)
                {
                    BaseForm.DataSGrid.GridView.EndEdit();
                    DataEditForm DEForm = new DataEditForm(fnum, lnum, col, BaseForm);
                    DEForm.ShowDialog();
                    DEForm.Dispose();
                }
            }
            //編集 > データＬコピー
            public void EditFunc_DataLCopy(object obj, EventArgs args)
            {
                if (BaseForm.DataSGrid.CurData_L_Num == -1 || BaseForm.DataSGrid.CurFormatNum == -1)
                    return;

                int fnum = BaseForm.FList.FormatListBox.SelectedIndex;
                int lnum = BaseForm.DataLList.DataLargeListBox.SelectedIndex;
                // Copies category lnum of format fnum inside the data set, then rebuilds the
                // format list; that rebuild clears the format selection and empties the category
                // list.
                G_Data.DataSet.CopyData_L(fnum, lnum);
                BaseForm.SetDataFromGData();
            }
            //編集 > csvファイル作成
            public void EditFunc_MakeCSVFile(object obj, EventArgs args)
            {
                // Export works on the category last pressed in the category list, not on its
                // SelectedIndex, and also needs a selected format.
                if (BaseForm.DataLList.CurMouseDownItem == -1)
                    return;
                if (BaseForm.FList.FormatListBox.SelectedIndex == -1)
                    return;

                SaveFileDialog sdialog = new SaveFileDialog();
                sdialog.FileName = "新しいファイル.csv";
                sdialog.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
                sdialog.Filter = "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
                sdialog.Title = "CSVファイル出力";

                if (sdialog.ShowDialog() == DialogResult.OK)
                {
                    // Edits are written into the data set only after the file name is confirmed,
                    // then that category of the selected format is exported.
                    SetEditToData();
                    G_Data.DataSet.ExportCVS(sdialog.FileName, BaseForm.FList.FormatListBox.SelectedIndex, BaseForm.DataLList.CurMouseDownItem);
                }
                sdialog.Dispose();
            }

            public void EditFunc_ImportCSVFile(object obj, EventArgs args)
            {
                if (BaseForm.DataLList.CurMouseDownItem == -1)
                    return;
                if (BaseForm.FList.FormatListBox.SelectedIndex == -1)
                    return;

                OpenFileDialog ofdialog = new OpenFileDialog();
                ofdialog.Filter = "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
                ofdialog.Title = "開くファイルを選択してください";
                ofdialog.RestoreDirectory = true;
                if (ofdialog.ShowDialog() == DialogResult.OK)
                {
                    // UpdateCSV reads the chosen file into the pressed category of the selected
                    // format.
                    G_Data.DataSet.UpdateCSV(ofdialog.FileName, 
                        BaseForm.FList.FormatListBox.SelectedIndex, 
                        BaseForm.DataLList.CurMouseDownItem
                        );
                    // The grid is reloaded with write-back off, because writing the old grid cells
                    // back first would overwrite the rows just imported.
                    BaseForm.DataSGrid.SetDataToForm(BaseForm.FList.FormatListBox.SelectedIndex, BaseForm.DataLList.CurMouseDownItem, false);
                }
                ofdialog.Dispose();
            }

            //フォーマット > フォーマット編集
            public void FormatFunc_Edit(object obj, EventArgs args)
            {
                // Needs a selected format; its index is what EditFormatForm edits.
                int num = BaseForm.FList.GetCurSelectedItemNum();
                if (num == -1)
                    return;
                //グリッドを外す前に編集をデータへ戻す
                BaseForm.DataSGrid.SetDataToGlobal();
                // The dialog can add, delete or reorder parts, which changes the grid's columns,
                // so everything is detached first; the grid stays empty afterwards until a format
                // and category are picked again.
                BaseForm.SetNoIndex();
                EditFormatForm EFForm = new EditFormatForm(num);
                EFForm.ShowDialog();
                EFForm.Dispose();
            }
            public void SaveParam(string save_path)
            {
                // Overwrites param.obj in BasePath with the given path.
                DdSW sw = new DdSW(BaseForm.BasePath + "/param.obj");
                sw.Write(save_path);
                sw.End();
            }
            public string LoadParam()
            {
                // Without param.obj the empty string tells FileFunc_LoadPrevData to do nothing.
                if (System.IO.File.Exists(BaseForm.BasePath + "/param.obj") == false)
                    return "";
                else
                {
                    DdSR sr = new DdSR(BaseForm.BasePath + "/param.obj", false, false);
                    string str = sr.ReadString(1);
                    sr.End();
                    return str;
                }
            }
        }

        //! フォーマットリストメンバ
        public class FormatList
        {
            /// <summary>
            /// CurSelectedIndex holds the pressed item only until release; CurMouseDownItem holds
            /// the pressed item as the source of a drag reorder.
            /// </summary>
            public int CurSelectedIndex = -1;
            public int CurMouseDownItem = -1;

            GridEditorForm BaseForm = null;
            /// <summary>
            /// Item positions in this list are used as format indexes into G_Data.DataSet
            /// throughout, so its order must mirror the data set's format order.
            /// </summary>
            public ListBox FormatListBox = null;
            Button AddFormatButton = null;
            Button DeleteFormatButton = null;
            //! フォーマットリスト初期化
            public FormatList(GridEditorForm baseform, int x, int y)
            {
                BaseForm = baseform;
                BaseForm.SetLabel(x, y, 60, 13, "Format");
                FormatListBox = BaseForm.SetListBox(x, y + 13, 140, 350, null);
                FormatListBox.MouseDown += new MouseEventHandler(Func_MouseDown);
                FormatListBox.MouseUp += new MouseEventHandler(Func_MouseUp);
                FormatListBox.MouseDoubleClick += new MouseEventHandler(Func_DoubleClick);

                AddFormatButton = BaseForm.SetButton(x, y + 350, 70, 20, "Add", ButtonFunc_Add);
                DeleteFormatButton = BaseForm.SetButton(x + 70, y + 350, 70, 20, "Delete", ButtonFunc_Delete);
            }
            public void SetNoIndex()
            {
                // The category list detaches first, which in turn detaches the grid, text box and
                // comment label, before the format selection is cleared.
                BaseForm.DataLList.SetNoIndex();
                FormatListBox.SelectedIndex = -1;
                CurSelectedIndex = -1;
                CurMouseDownItem = -1;
            }
            public int GetCurSelectedItemNum()
            {
                return FormatListBox.SelectedIndex;
            }
            public void SetDataFromGData()
            {
                // After Items.Clear nothing is selected, so the final call passes -1 and only
                // empties the category list without touching the grid.
                CurSelectedIndex = -1;
                CurMouseDownItem = -1;
                FormatListBox.Items.Clear();
                for (int fnum = 0; fnum < G_Data.DataSet.GetFormatNum(); fnum++)
                    FormatListBox.Items.Add(G_Data.DataSet.GetFormatName(fnum));

                BaseForm.DataLList.SetDataToForm(FormatListBox.SelectedIndex);
            }

            //リストボックスクリック
            public void Func_MouseDown(object obj, EventArgs args)
            {
                // Both fields record the pressed item. For a hit item, the category reload ends in
                // SelectItem(fnum, -1), which writes the grid back and removes its columns; a
                // press on empty space only empties the category list.
                CurSelectedIndex = FormatListBox.SelectedIndex;
                CurMouseDownItem = FormatListBox.SelectedIndex;
                BaseForm.DataLList.SetDataToForm(CurSelectedIndex);
                // Writes the text box back without updating any grid cell, since after a hit the
                // grid has no columns left, then hides it.
                BaseForm.TEForm.SetNoIndex(true,true,false);
                BaseForm.CDraw.SetNoIndex();
            }

            //リストボックスクリック離す　入れ替え
            public void Func_MouseUp(object obj, EventArgs args)
            {
                // A release over a different item than the one pressed is a drag. Example: press
                // on 1, release on 3; item 1 is removed, reinserted at 3, and MoveFormat(1, 3)
                // moves the data to match.
                if (FormatListBox.SelectedIndex != -1 && FormatListBox.SelectedIndex != CurMouseDownItem)
                {
                    int snum = FormatListBox.SelectedIndex;
                    string str = FormatListBox.Items[CurMouseDownItem].ToString();
                    FormatListBox.Items.RemoveAt(CurMouseDownItem);
                    FormatListBox.Items.Insert(snum, str);

                    G_Data.DataSet.MoveFormat(CurMouseDownItem, snum);

                    FormatListBox.SelectedIndex = snum;
                    // The moved format is reselected and its categories are shown under its new
                    // index.
                    BaseForm.DataLList.SetDataToForm(snum);
                }
                // Cleared on every release; Func_DoubleClick returns early while it is -1.
                CurSelectedIndex = -1;
            }

            //リストボックスダブルクリック
            public void Func_DoubleClick(object obj, EventArgs args)
            {
                if (CurSelectedIndex == -1)
                    return;

                // Modal rename dialog; only its plain Name field is read after Dispose.
                FormatNameForm fnform = new FormatNameForm();
                fnform.ShowDialog();
                fnform.Dispose();

                // Name stays empty on Cancel, on closing the window, or on OK with an empty box,
                // so each of these leaves the format name unchanged.
                if (fnform.Name != "")
                {
                    FormatListBox.Items[FormatListBox.SelectedIndex] = fnform.Name;
                    G_Data.DataSet.SetFormatName(FormatListBox.SelectedIndex, fnform.Name);
                }
            }
            //ボタンクリック追加
            public void ButtonFunc_Add(object obj, EventArgs args)
            {
                // A new format named No Name is added to both the list and the data set, keeping
                // their entries in step.
                FormatListBox.Items.Add("No Name");
                G_Data.DataSet.AddFormat("No Name");
            }
            //ボタンクリック削除
            public void ButtonFunc_Delete(object obj, EventArgs args)
            {
                if (FormatListBox.SelectedIndex == -1)
                    return;

                //表示中のグリッドが消したフォーマットを指したまま書き戻さないよう外す
                BaseForm.DataSGrid.SetNoIndex();
                // The data set entry is removed first, while SelectedIndex still names the item
                // that goes next.
                G_Data.DataSet.DeleteFormat(FormatListBox.SelectedIndex);
                FormatListBox.Items.RemoveAt(FormatListBox.SelectedIndex);
                // CurSelectedIndex is reset to -1 by each release on the list, so after a click
                // followed by the button this call receives -1 and empties the category list.
                BaseForm.DataLList.SetDataToForm(CurSelectedIndex);
            }

            //! フォーマット名変更フォーム
            public class FormatNameForm : BaseEditorForm
            {
                /// <summary>
                /// Empty unless OK is pressed. It has the same name as Form.Name, so reads through
                /// a FormatNameForm reference get this field.
                /// </summary>
                public string Name = "";

                Button Button_OK = null;
                Button Button_Cancel = null;
                TextBox TextBox_Name = null;

                //! 初期化
                public FormatNameForm() : base(250, 100, "フォーマット名の変更", false)
                {
                    FormBorderStyle = FormBorderStyle.FixedSingle;
                    TextBox_Name = SetTextBox(0, 0, 200, 25, false);
                    Button_OK = SetButton(0, 30, 60, 25, "OK", ButtonFunc_OK);
                    Button_Cancel = SetButton(60, 30, 60, 25, "Cancel", ButtonFunc_Cancel);
                }

                //! OKボタンクリック時関数
                public void ButtonFunc_OK(object obj, EventArgs args)
                {
                    // Only OK copies the text, so Cancel leaves Name empty.
                    Name = TextBox_Name.Text;
                    Close();
                }
                //! Cancelボタンクリック時関数
                public void ButtonFunc_Cancel(object obj, EventArgs args)
                {
                    Close();
                }
            }
        }

        //! 大分類リストメンバ
        public class Data_L_List
        {
            /// <summary>
            /// Category pressed last; it is the drag source, and CSV export and import use it as
            /// the category index.
            /// </summary>
            public int CurMouseDownItem = -1;

            GridEditorForm BaseForm = null;
            public ListBox DataLargeListBox = null;
            Button ADdDataLargeButton = null;
            Button DeleteDataLargeButton = null;
            //! 大分類リスト初期化
            public Data_L_List(GridEditorForm baseform, int x, int y)
            {
                BaseForm = baseform;
                BaseForm.SetLabel(x, y, 60, 13, "大分類");
                DataLargeListBox = BaseForm.SetListBox(x, y + 13, 140, 350, null);
                DataLargeListBox.MouseDown += new MouseEventHandler(Func_MouseDown);
                DataLargeListBox.MouseUp += new MouseEventHandler(Func_MouseUp);
                DataLargeListBox.MouseDoubleClick += new MouseEventHandler(Func_DoubleClick);

                ADdDataLargeButton = BaseForm.SetButton(x, y + 350, 70, 20, "Add", ButtonFunc_Add);
                DeleteDataLargeButton = BaseForm.SetButton(x + 70, y + 350, 70, 20, "Delete", ButtonFunc_Delete);
            }
            //リストボックスダブルクリック
            public void Func_DoubleClick(object obj, EventArgs args)
            {
                // Needs a selected category; the new name goes to that category of the selected
                // format.
                if (DataLargeListBox.SelectedIndex == -1)
                    return;

                DataLNameForm dlnform = new DataLNameForm();
                dlnform.ShowDialog();
                dlnform.Dispose();

                if (dlnform.Name != "")
                {
                    DataLargeListBox.Items[DataLargeListBox.SelectedIndex] = dlnform.Name;
                    int fnum = BaseForm.FList.GetCurSelectedItemNum();
                    G_Data.DataSet.SetData_L_Name(fnum, DataLargeListBox.SelectedIndex, dlnform.Name);
                }
            }

            //リストボックスクリック
            public void Func_MouseDown(object obj, EventArgs args)
            {
                //表示中の大分類の編集をデータへ戻してからグリッドを外す
                BaseForm.DataSGrid.SetDataToGlobal();
                // SetNoIndex has set the grid's indexes to -1, so the write-back inside SelectItem
                // below does nothing and the pressed category loads without overwriting anything.
                BaseForm.DataSGrid.SetNoIndex();
                int fnum = BaseForm.FList.GetCurSelectedItemNum();
                CurMouseDownItem = DataLargeListBox.SelectedIndex;
                SelectItem(fnum, DataLargeListBox.SelectedIndex);
            }

            //リストボックスクリック離す　入れ替え
            public void Func_MouseUp(object obj, EventArgs args)
            {
                // A release with nothing selected ends here without moving anything.
                if (DataLargeListBox.SelectedIndex == -1)
                    return;

                // Same drag rule as the format list: a release over another item moves the pressed
                // category there, in both the list and the data set.
                if (DataLargeListBox.SelectedIndex != CurMouseDownItem)
                {
                    int snum = DataLargeListBox.SelectedIndex;
                    string str = DataLargeListBox.Items[CurMouseDownItem].ToString();
                    DataLargeListBox.Items.RemoveAt(CurMouseDownItem);
                    DataLargeListBox.Items.Insert(snum, str);

                    int fnum = BaseForm.FList.GetCurSelectedItemNum();
                    G_Data.DataSet.MoveData_L(fnum, CurMouseDownItem, snum);

                    DataLargeListBox.SelectedIndex = snum;
                    // The text box indexes still name the category's old position, so they are
                    // dropped without writing back.
                    BaseForm.TEForm.SetNoIndex(false, false, false);
                    // The grid now names the category's new index, so the write-back inside
                    // SelectItem below saves its cells into the moved category rather than into
                    // whatever now sits at the old index.
                    BaseForm.DataSGrid.CurData_L_Num = snum;
                    CurMouseDownItem = snum; //CSV の出力・読み込みも動かした先を指す
                    BaseForm.CDraw.SetNoIndex();
                    G_Data.ok = true;
                    SelectItem(fnum, DataLargeListBox.SelectedIndex);
                }
            }

            //ボタンクリック追加
            public void ButtonFunc_Add(object obj, EventArgs args)
            {
                // Adding a category needs a selected format.
                int fnum = BaseForm.FList.GetCurSelectedItemNum();
                if (fnum == -1)
                    return;
                DataLargeListBox.Items.Add("No Name");
                G_Data.DataSet.ADdData_L(fnum);
            }
            //ボタンクリック削除
            public void ButtonFunc_Delete(object obj, EventArgs args)
            {
                // Both a category and a format must be selected.
                if (DataLargeListBox.SelectedIndex == -1 || BaseForm.FList.GetCurSelectedItemNum() == -1)
                    return;

                //選択中の大分類を消す（表示中のグリッドは書き戻さずに外す）
                int fnum = BaseForm.FList.GetCurSelectedItemNum();
                int lnum = DataLargeListBox.SelectedIndex;
                // SetNoIndex clears the list and detaches the grid; the text box still writes its
                // value back during that cascade, before the category is removed by index from the
                // format's Data_L list.
                SetNoIndex();
                G_Data.DataSet.DataFormat[fnum].Data_L.RemoveAt(lnum);
                // The list is rebuilt from the shortened data with nothing selected.
                SetDataToForm(fnum);
            }

            public void SetNoIndex()
            {
                // Grid, text box and comment label detach before the items are cleared.
                BaseForm.DataSGrid.SetNoIndex();
                DataLargeListBox.Items.Clear();
                CurMouseDownItem = -1;
                DataLargeListBox.SelectedIndex = -1;
            }
            /// <summary>
            /// Rebuilds the category names for format fnum. With -1 the list is left empty and the
            /// grid is not touched; otherwise nothing is selected after the rebuild, so SelectItem
            /// passes -1, which writes the grid back and removes its columns.
            /// </summary>
            public void SetDataToForm(int fnum)
            {
                DataLargeListBox.Items.Clear();
                CurMouseDownItem = -1; //一覧を作り直したので押した項目はない
                if (fnum == -1)
                    return;

                for (int i = 0; i < G_Data.DataSet.GetNumData_L(fnum); i++)
                    DataLargeListBox.Items.Add(G_Data.DataSet.GetData_L_Name(fnum, i));

                SelectItem(fnum, DataLargeListBox.SelectedIndex);
            }
            /// <summary>
            /// Selects a category and loads it into the grid, first writing back whatever the grid
            /// currently shows; -1 just clears the grid.
            /// </summary>
            public void SelectItem(int fnum, int data_l_num)
            {
                DataLargeListBox.SelectedIndex = data_l_num;
                BaseForm.DataSGrid.SetDataToForm(fnum, data_l_num, true);
            }
            /// <summary>
            /// Same rename dialog as FormatNameForm, used for a category; Name stays empty unless
            /// OK is pressed.
            /// </summary>
            public class DataLNameForm : BaseEditorForm
            {
                public string Name = "";

                Button Button_OK = null;
                Button Button_Cancel = null;
                TextBox TextBox_Name = null;

                //! 初期化
                public DataLNameForm() : base(250, 100, "大分類名の変更", false)
                {
                    FormBorderStyle = FormBorderStyle.FixedSingle;
                    TextBox_Name = SetTextBox(0, 0, 200, 25, false);
                    Button_OK = SetButton(0, 30, 60, 25, "OK", ButtonFunc_OK);
                    Button_Cancel = SetButton(60, 30, 60, 25, "Cancel", ButtonFunc_Cancel);
                }

                //! OKボタンクリック時関数
                public void ButtonFunc_OK(object obj, EventArgs args)
                {
                    Name = TextBox_Name.Text;
                    Close();
                }
                //! Cancelボタンクリック時関数
                public void ButtonFunc_Cancel(object obj, EventArgs args)
                {
                    Close();
                }
            }
        }

        //! 各データの表示用メンバ
        public class Data_S_Grid
        {
            /// <summary>
            /// Format and category the grid shows; -1 means detached, and SetDataToGlobal writes
            /// nothing back while either is -1.
            /// </summary>
            public int CurFormatNum = -1;
            public int CurData_L_Num = -1;

            GridEditorForm BaseForm = null;
            public DataGridView GridView = null;
            Button DataSetButton = null;
            //! データグリッド初期化
            public Data_S_Grid(GridEditorForm baseform, int x, int y)
            {
                BaseForm = baseform;
                BaseForm.SetLabel(x, y, 100, 13, "小分類データ");
                GridView = BaseForm.SetDataGridView(x, y + 13, 1750, 750, 0, 200, ValueChange);

                //ヘッダーのサイズ調整
                GridView.ColumnHeadersHeight = 20;

                //必要になる関数
                GridView.Click += new EventHandler(ClickFunc);
                // The Click handler above drives ClickFunc, which keeps the text box and comment
                // label in step with the selected cell; the CellValueChanged handler is empty.
                GridView.CellValueChanged += new DataGridViewCellEventHandler(Func_CellValueChanged);
                GridView.CellClick += new DataGridViewCellEventHandler(Func_CellClick);

                DataSetButton = BaseForm.SetButton(x, y + 768, 80, 20, "データ更新", Func_DataReviseButton);
            }
            //セルをクリックした時
            public void Func_CellClick(object obj, EventArgs args)
            {
                // Puts the clicked cell straight into edit mode with its whole text selected.
                GridView.BeginEdit(true);
            }

            //空欄を初期値で埋めてデータを更新
            public void Func_DataReviseButton(object obj, EventArgs args)
            {
                // Works only while the grid is visible and both a format and a category are
                // selected.
                if (GridView.Visible == false)
                    return;

                int fnum = BaseForm.FList.FormatListBox.SelectedIndex;
                int lnum = BaseForm.DataLList.DataLargeListBox.SelectedIndex;
                if (fnum == -1 || lnum == -1)
                    return;
                int fnum_part = G_Data.DataSet.GetFormatPartNum(fnum);
                int data_snum = -1;
                //最大データ数を取得する
                for (int i = 0; i < fnum_part; i++)
                {
                    // The scan covers the 500 rows that SetDataToForm builds. Here an empty string
                    // counts as blank, so data_snum ends as the last row with visible text in any
                    // column.
                    for (int j = 0; j < 500; j++)
                    {
                        if ((string)GridView[i, j].Value != "" && (string)GridView[i, j].Value != null)
                        {
                            if (j > data_snum)
                                data_snum = j;
                        }
                    }
                }

                // Example: text at rows 0 and 7 of some column gives data_snum 7, then 8, so rows
                // 0 to 7 of every column are checked and blank cells get that part's initial
                // value; row 8 onward stays blank.
                data_snum++;
                for (int i = 0; i < fnum_part; i++)
                {
                    for (int j = 0; j < data_snum; j++)
                    {
                        if ((string)GridView[i, j].Value == "" || GridView[i, j].Value == null)
                            GridView[i, j].Value = G_Data.DataSet.GetFormatPartInitData(fnum, i);
                    }
                }
                // The filled rows are then written into the data set.
                SetDataToGlobal();
            }

            public void SetDataToForm(int fnum, int data_l_num, bool isneed_update_gddata)
            {
                // When asked, the grid's current content is saved under its current indexes before
                // those change.
                if (isneed_update_gddata)
                    SetDataToGlobal();

                CurFormatNum = fnum;
                CurData_L_Num = data_l_num;

                //クリアするとき
                int count = GridView.Columns.Count;
                // count is taken before the loop, so removing index 0 count times removes every
                // column.
                for(int i=0;i<count;i++)
                    GridView.Columns.RemoveAt(0);
                // With no category the grid is left without columns, while the indexes keep fnum
                // and -1.
                if (data_l_num == -1)
                    return;

                int num = G_Data.DataSet.GetFormatPartNum(fnum);
                // One column per format part, in part order, headed by the part name; column i
                // maps to part i everywhere else in this class.
                for (int i = 0; i < num; i++)
                    GridView.Columns.Add("AA", G_Data.DataSet.GetFormatPartName(fnum, i));

                //文字欄の部分は編集不可に
                for (int i = 0; i < G_Data.DataSet.GetFormatPartNum(fnum); i++)
                {
                    // Text parts are edited in the separate text box, so their grid columns are
                    // read-only.
                    if (G_Data.DataSet.GetFormatPartType(fnum, i) == DdDataSet.DdDataFormat.FORMAT.TEXT)
                        GridView.Columns[i].ReadOnly = true;
                    else
                        GridView.Columns[i].ReadOnly = false;
                }

                if (num != 0)
                {
                    // The grid always gets 500 rows, the range Func_DataReviseButton scans.
                    GridView.Rows.Add(500);
                    for (int i = 0; i < 500; i++)
                        GridView.Rows[i].Height = 15;

                    //左側の列が0から始まってなかったら始まるようにする
                    string str = (string)GridView.Rows[0].HeaderCell.Value;
                    // Row headers are numbered 0 to 499 only when row 0 does not already read 0.
                    if (str != "0")
                    {
                        for (int i = 0; i < 500; i++)
                            GridView.Rows[i].HeaderCell.Value = i.ToString();
                        GridView.RowHeadersWidth = 50;
                    }

                    for (int i = 0; i < num; i++)
                        GridView.Columns[i].Width = G_Data.DataSet.GetFormatColumnWidth(fnum, i);
                }

                //セルにデータを入れいいく
                for (int i = 0; i < num; i++)
                {
                    // Each column is filled only up to that part's own stored count, so parts may
                    // hold different numbers of rows.
                    for (int j = 0; j < G_Data.DataSet.GetData_S_Num(fnum, data_l_num, i); j++)
                    {
                        GridView[i, j].Value = G_Data.DataSet.GetData_S(fnum, data_l_num, i, j);
                    }
                }

                // Syncs the text box and comment label to whatever cell is selected after the
                // rebuild.
                ClickFunc(null, null);

            }
            //グリッドをエディタの中身に合わせて入れなおす
            public void ReviseFormFromData(int fnum,int lnum,int fpartnum)
            {
                // Copies part fpartnum of category lnum from the data set into column fpartnum,
                // touching only cells whose text differs and only up to the stored count.
                for(int i=0;i< G_Data.DataSet.GetData_S_Num(fnum, lnum, fpartnum);i++)
                {
                    if((string)GridView[fpartnum, i].Value != G_Data.DataSet.GetData_S(fnum, lnum, fpartnum, i))
                        GridView[fpartnum, i].Value = G_Data.DataSet.GetData_S(fnum, lnum, fpartnum, i);
                }
            }
            public void SetNoIndex()
            {
                // The text box writes back and updates its grid cell before the columns go, since
                // that cell must still exist; the grid itself is not written back.
                BaseForm.TEForm.SetNoIndex(true, true, true);
                BaseForm.CDraw.SetNoIndex();

                // num is taken once, so removing index 0 on each pass removes every column.
                for (int num = GridView.Columns.Count, i = 0; i < num; i++)
                    GridView.Columns.RemoveAt(0);
                CurFormatNum = -1;
                CurData_L_Num = -1;
            }

            //! 各グリッドのデータを各データにセット
            public void SetDataToGlobal()
            {
                if (CurFormatNum <= -1 || CurData_L_Num <= -1)
                    return;
                GridView.EndEdit(); //入力中のセルも確定させる

                int fnum_p = G_Data.DataSet.GetFormatPartNum(CurFormatNum);
                // The category's stored row count is set from the grid before the cells are
                // copied.
                int snum = CheckGridDataSNum();
                G_Data.DataSet.SetData_S_Num(CurFormatNum, CurData_L_Num, snum);



                for (int i = 0; i < fnum_p; i++)
                {
                    for (int j = 0; j < snum; j++)
                    {
                        // Null cells within the counted rows get the part's initial value, in the
                        // grid as well as in the data.
                        if (GridView[i, j].Value == null)
                            GridView[i, j].Value = G_Data.DataSet.GetFormatPartInitData(CurFormatNum, i);
                        string str = (string)GridView[i, j].Value;
                        G_Data.DataSet.SetData_S(CurFormatNum, CurData_L_Num, i, j, str);
                    }
                    // Column widths are stored per part, and SetDataToForm reads them back when
                    // the grid is rebuilt.
                    G_Data.DataSet.SetFormatColumnWidth(CurFormatNum, i, GetColumnWidth(i));
                }
            }
            //! 記録するデータの数を整理する
            public int CheckGridDataSNum()
            {
                // Returns one past the last row holding any non-null value in any part column, or
                // 0 when all are null; unlike the revise button, an empty string counts as a value
                // here. Example: values at row 0 of column 0 and row 4 of column 1 give 4 + 1 = 5.
                int fnum_part = G_Data.DataSet.GetFormatPartNum(CurFormatNum);
                int data_snum = -1;
                //最大データ数を取得する
                for (int i = 0; i < fnum_part; i++)
                {
                    for (int j = 0; j < GridView.RowCount; j++)
                    {
                        if (GridView[i, j].Value != null)
                        {
                            if (j > data_snum)
                                data_snum = j;
                        }
                    }
                }
                data_snum++;
                return data_snum;
            }

            //! データグリッドヒットアクション時関数
            public void ClickFunc(object obj, EventArgs args)
            {
                // Uses the first selected cell, or -1 for both indexes when nothing is selected;
                // with -1 both the text box and the comment label hide.
                int column = -1;
                int row = -1;
                if (GridView.SelectedCells.Count != 0)
                {
                    column = GridView.SelectedCells[0].ColumnIndex;
                    row = GridView.SelectedCells[0].RowIndex;
                }
                BaseForm.TEForm.SetDataToForm(CurFormatNum, CurData_L_Num, column, row);
                BaseForm.CDraw.SetDataToForm(CurFormatNum, CurData_L_Num, column, row);
            }
            public void Func_CellValueChanged(object obj, EventArgs args)
            {
            }

            //! データセルの幅を返す
            public int GetColumnWidth(int fpart_num)
            {
                return GridView.Columns[fpart_num].Width;
            }
            //! 選択されているセル列番号を返す
            public int GetSelectedColumnNum()
            {
                if (GridView.SelectedCells.Count == 0)
                    return -1;
                else
                {
                    return GridView.SelectedCells[0].ColumnIndex;
                }
            }
            //! 選択されているセル行番号を返す
            public int GetSelectedRowNum()
            {
                if (GridView.SelectedCells.Count == 0)
                    return -1;
                else
                {
                    return GridView.SelectedCells[0].RowIndex;
                }
            }

            public void Clicka(object obj,EventArgs args)
            {

            }
            public void ValueChange(object obj,EventArgs args)
            {

            }
        }

        //! テキストエディターフォームメンバ
        public class TextEditorForm
        {
            /// <summary>
            /// Position of the text cell being edited: format, category, part (grid column) and
            /// row; all -1 while detached.
            /// </summary>
            public int CurFormatNum = -1;
            int CurDataLargeNum = -1;
            int CurFormatPartNum = -1;
            int CurDataSNum = -1;

            GridEditorForm BaseForm = null;
            TextBox TBox = null;
            //! 初期化
            public TextEditorForm(GridEditorForm baseform, int x, int y)
            {
                BaseForm = baseform;
                // Hidden until SetDataToForm shows it for a text-type cell.
                TBox = BaseForm.SetTextBox(x, y, 500, 300, true);
                TBox.Visible = false;
            }

            public void SetDataToForm(int fnum, int datalnum, int fpartnum, int datasnum)
            {
                // The cell being left is written back first, with its grid cell updated, before
                // the new position is taken.
                SetDataToGlobal(true);

                CurFormatNum = fnum;
                CurDataLargeNum = datalnum;
                CurFormatPartNum = fpartnum;
                CurDataSNum = datasnum;

                // Any -1 index hides and empties the box.
                if (CurFormatNum == -1 || CurDataLargeNum == -1 || CurFormatPartNum == -1 || CurDataSNum == -1)
                {
                    TBox.Visible = false;
                    TBox.Text = "";
                }
                else if (G_Data.DataSet.GetFormatPartType(CurFormatNum, CurFormatPartNum) == DdDataSet.DdDataFormat.FORMAT.TEXT)
                {
                    TBox.Visible = true;
                    // The stored value is shown only when CheckData_S_CanGet does not return -1
                    // for that row; otherwise the box starts empty.
                    if (G_Data.DataSet.CheckData_S_CanGet(fnum, datalnum, datasnum) != -1)
                        TBox.Text = G_Data.DataSet.GetData_S(fnum, datalnum, fpartnum, datasnum);
                    else
                        TBox.Text = "";
                }
                else
                {
                    TBox.Visible = false;
                    TBox.Text = "";
                }
            }

            //ボックス内の数値を格納
            public bool SetDataToGlobal(bool isrevise_sdatagrid)
            {
                // Returns false when nothing was stored: detached, a non-text part, or an empty
                // box past the stored rows.
                if (CurFormatNum == -1 || CurDataLargeNum == -1 || CurFormatPartNum == -1 || CurDataSNum == -1)
                    return false;
                else if (G_Data.DataSet.GetFormatPartType(CurFormatNum, CurFormatPartNum) != DdDataSet.DdDataFormat.FORMAT.TEXT)
                    return false;
                else
                {
                    // snum is this part's stored row count; the branches compare the edited row
                    // with the last stored row, snum - 1.
                    int snum = G_Data.DataSet.GetData_S_Num(CurFormatNum, CurDataLargeNum, CurFormatPartNum);
                    // Editing the last stored row: non-empty text is stored; empty text removes
                    // the row only when every other part of that row is empty too.
                    if ((snum - 1) == CurDataSNum)
                    {
                        if (TBox.Text != "")
                        {
                            G_Data.DataSet.SetData_S(CurFormatNum, CurDataLargeNum, CurFormatPartNum, CurDataSNum, TBox.Text);
                            if (isrevise_sdatagrid)
                                BaseForm.DataSGrid.GridView[CurFormatPartNum, CurDataSNum].Value = TBox.Text;
                        }
                        else if (TBox.Text == "")
                        {
                            bool del = true;
                            for (int i = 0; i < G_Data.DataSet.GetFormatPartNum(CurFormatNum); i++)
                            {
                                if (i == CurFormatPartNum)
                                    continue;
                                else
                                {
                                    if (G_Data.DataSet.GetData_S(CurFormatNum, CurDataLargeNum, i, CurDataSNum) != "")
                                    {
                                        del = false;
                                        break;
                                    }
                                }
                            }
                            if (del)
                            {
                                if (isrevise_sdatagrid)
                                    BaseForm.DataSGrid.GridView[CurFormatPartNum, CurDataSNum].Value = "";
                                // The last row is dropped by lowering the count by one. Example:
                                // count 4, row 3 edited to empty with all other parts empty, so
                                // the count becomes 3.
                                G_Data.DataSet.SetData_S_Num(CurFormatNum, CurDataLargeNum, snum - 1);
                            }
                            else
                            {
                                // Other parts of the row still hold data, so the row stays and
                                // only this part is cleared.
                                G_Data.DataSet.SetData_S(CurFormatNum, CurDataLargeNum, CurFormatPartNum, CurDataSNum, "");
                                if (isrevise_sdatagrid)
                                    BaseForm.DataSGrid.GridView[CurFormatPartNum, CurDataSNum].Value = TBox.Text;
                            }
                        }
                    }
                    else if ((snum - 1) > CurDataSNum)
                    {
                        // A row inside the stored range is overwritten as is, even with empty
                        // text.
                        G_Data.DataSet.SetData_S(CurFormatNum, CurDataLargeNum, CurFormatPartNum, CurDataSNum, TBox.Text);
                        if (isrevise_sdatagrid)
                            BaseForm.DataSGrid.GridView[CurFormatPartNum, CurDataSNum].Value = TBox.Text;
                    }
                    else
                    {
                        if (TBox.Text != "")
                        {
                            // A row past the stored range extends the count to include it.
                            // Example: count 3 and text at row 5 set the count to 6 before the
                            // text goes into row 5.
                            G_Data.DataSet.SetData_S_Num(CurFormatNum, CurDataLargeNum, CurDataSNum + 1);
                            G_Data.DataSet.SetData_S(CurFormatNum, CurDataLargeNum, CurFormatPartNum, CurDataSNum, TBox.Text);
                            if (isrevise_sdatagrid)
                                BaseForm.DataSGrid.GridView[CurFormatPartNum, CurDataSNum].Value = TBox.Text;
                        }
                        else
                        {
                            // Empty text past the stored rows changes nothing.
                            return false;
                        }
                    }
                    return true;
                }
            }

            /// <summary>
            /// rev_global writes the box back first, isunvisible hides it, and isrevise_sdatagrid
            /// decides whether that write-back also updates the grid cell, which must then exist.
            /// Indexes and text are cleared in every case.
            /// </summary>
            public void SetNoIndex(bool rev_global, bool isunvisible, bool isrevise_sdatagrid)
            {
                if (rev_global)
                    SetDataToGlobal(isrevise_sdatagrid);
                if (isunvisible)
                    TBox.Visible = false;
                CurFormatNum = -1;
                CurFormatPartNum = -1;
                CurDataLargeNum = -1;
                CurDataSNum = -1;
                TBox.Text = "";
            }
        }

        //! コメントフォームメンバ
        public class CommentDraw
        {
            /// <summary>
            /// Shows the comment of the selected part; the row plays no part in it.
            /// </summary>
            Label CommentLabel = null;
            int CurFormatNum = -1;
            int CurDataLargeNum = -1;
            int CurFormatPartNum = -1;

            GridEditorForm BaseForm = null;
            //! 初期化
            public CommentDraw(GridEditorForm baseform, int x, int y)
            {
                BaseForm = baseform;
                CommentLabel = BaseForm.SetLabel(x, y, 250, 150, "");
            }

            public void SetDataToForm(int fnum, int datalnum, int fpartnum, int datasnum)
            {
                CurFormatNum = fnum;
                CurDataLargeNum = datalnum;
                CurFormatPartNum = fpartnum;
                // Shown only when format, category and part are all known; the comment belongs to
                // the format part, so every row of a column shows the same text.
                if (CurFormatNum == -1 || CurDataLargeNum == -1 || CurFormatPartNum == -1)
                {
                    CommentLabel.Visible = false;
                }
                else
                {
                    CommentLabel.Visible = true;
                    CommentLabel.Text = G_Data.DataSet.GetFormatPartComment(fnum, fpartnum);
                }
            }

            public void SetNoIndex()
            {
                // Only hides the label; the stored indexes stay as they were.
                CommentLabel.Visible = false;
            }
        }

        //! フォーマット編集フォーム
        public class EditFormatForm : BaseEditorForm
        {
            /// <summary>
            /// Part pressed in the parts list, the source of a drag reorder.
            /// </summary>
            int CurMouseDownListItemNum = -1;
            /// <summary>
            /// Format being edited, fixed at construction.
            /// </summary>
            int EditFormatNum = -1;
            /// <summary>
            /// Part whose values the editors show; ListBoxFunc_Click saves the editors into it
            /// before another part is loaded.
            /// </summary>
            int CurSelectedPartsNum = -1;
            ListBox FormatPartsList = null;
            Button ADdButton = null;
            Button DeleteButton = null;
            Button SaveButton = null;
            TextBox NameTextBox = null;
            TextBox InitParamTextBox = null;
            ComboBox TypeComboBox = null;
            ComboBox SubTypeComboBox = null;
            TextBox CommentTextBox = null;

            //! 初期化
            public EditFormatForm(int fnum) : base(420, 315, "Format Editor", false)
            {
                EditFormatNum = fnum;
                FormBorderStyle = FormBorderStyle.FixedSingle;
                SetLabel(0, 0, 200, 13, "Components");
                FormatPartsList = SetListBox(0, 13, 200, 279, ListBoxFunc_Click);
                FormatPartsList.MouseDown += new MouseEventHandler(ListBoxFunc_MouseDown);
                FormatPartsList.MouseUp += new MouseEventHandler(ListBoxFunc_MouseUp);
                ADdButton = SetButton(200, 260, 60, 21, "Add", ButtonFunc_Add);
                DeleteButton = SetButton(260, 260, 60, 21, "Delete", ButtonFunc_Delete);
                SaveButton = SetButton(320, 260, 60, 21, "Save", ButtonFunc_Save);

                SetLabel(200, 0, 100, 13, "Name");
                NameTextBox = SetTextBox(200, 13, 200, 30, false);
                SetLabel(200, 40, 100, 13, "Type");
                TypeComboBox = SetComboBox(200, 53, 200, 30, ComboBoxFunc_Click);
                // Item order must match the numbering of DdDataFormat.FORMAT, because the selected
                // index is cast straight to that enum and back.
                TypeComboBox.Items.Add("Int");
                TypeComboBox.Items.Add("Float");
                TypeComboBox.Items.Add("String");
                TypeComboBox.Items.Add("Text");
                TypeComboBox.Items.Add("Int_List");
                SetLabel(200, 80, 100, 13, "SubType");
                SubTypeComboBox = SetComboBox(200, 93, 200, 30, ComboBoxFunc_Click);
                // The same rule holds for SUBFORMAT: combo index and enum value are cast directly.
                SubTypeComboBox.Items.Add("No");
                SubTypeComboBox.Items.Add("Path");
                SubTypeComboBox.Items.Add("Posi_X");
                SubTypeComboBox.Items.Add("Posi_Y");
                SubTypeComboBox.Items.Add("Link_0");
                SubTypeComboBox.Items.Add("Link_1");
                SubTypeComboBox.Items.Add("Link_2");
                SubTypeComboBox.Items.Add("Link_3");
                SubTypeComboBox.Items.Add("Link_4");
                SubTypeComboBox.Items.Add("Link_5");
                SubTypeComboBox.Items.Add("Link_6");
                SubTypeComboBox.Items.Add("IsNoUse");
                SetLabel(200, 120, 100, 13, "Init Param");
                InitParamTextBox = SetTextBox(200, 133, 200, 25, false);
                SetLabel(200, 160, 100, 13, "Comment");
                CommentTextBox = SetTextBox(200, 173, 200, 80, true);


                // Part names are listed in part order, so list positions double as part indexes.
                for (int i = 0; i < G_Data.DataSet.GetNumFormatParts(EditFormatNum); i++)
                    FormatPartsList.Items.Add(G_Data.DataSet.GetFormatPartName(EditFormatNum, i));
            }

            //! フォーマットパーツリストクリック時
            public void ListBoxFunc_Click(object obj, EventArgs args)
            {
                int prev = CurSelectedPartsNum;
                CurSelectedPartsNum = FormatPartsList.SelectedIndex;
                // Moving the selection away from a part still in the list saves the editors into
                // it first, so switching parts saves automatically; the prev < Count check skips
                // an index no longer in the list after a delete.
                if (prev != CurSelectedPartsNum && prev != -1 && prev < FormatPartsList.Items.Count)
                {
                    G_Data.DataSet.SetFormatParam(EditFormatNum, prev, NameTextBox.Text, (DdDataSet.DdDataFormat.FORMAT)TypeComboBox.SelectedIndex,
                        (DdDataSet.DdDataFormat.SUBFORMAT)SubTypeComboBox.SelectedIndex, InitParamTextBox.Text, -1, CommentTextBox.Text);
                    FormatPartsList.Items[prev] = NameTextBox.Text;
                }

                if (CurSelectedPartsNum == -1)
                    return;
                // Loads the newly selected part into the editors.
                SetDataToForm(CurSelectedPartsNum);
            }
            //! フォーマットパーツクリック時
            public void ListBoxFunc_MouseDown(object obj, EventArgs args)
            {
                CurMouseDownListItemNum = FormatPartsList.SelectedIndex;
            }
            //! フォーマットパーツクリック時
            public void ListBoxFunc_MouseUp(object obj, EventArgs args)
            {
                if (FormatPartsList.SelectedIndex == -1)
                    return;

                // Drag reorder as in the main lists; the moved part is then shown in the editors.
                if (FormatPartsList.SelectedIndex != CurMouseDownListItemNum)
                {
                    int snum = FormatPartsList.SelectedIndex;
                    string str = FormatPartsList.Items[CurMouseDownListItemNum].ToString();
                    FormatPartsList.Items.RemoveAt(CurMouseDownListItemNum);
                    FormatPartsList.Items.Insert(snum, str);

                    G_Data.DataSet.MoveFormatParts(EditFormatNum, CurMouseDownListItemNum, snum);

                    FormatPartsList.SelectedIndex = snum;
                    SetDataToForm(snum);
                }
            }

            //! フォーマットタイプコンボボックスクリック時
            public void ComboBoxFunc_Click(object obj, EventArgs args)
            {

            }

            //! 追加ボタンクリック時関数
            public void ButtonFunc_Add(object obj, EventArgs args)
            {
                FormatPartsList.Items.Add("No Name");
                G_Data.DataSet.AddFormatPart(EditFormatNum);
                // The new part is selected, then ListBoxFunc_Click saves the part shown before and
                // loads the new one.
                FormatPartsList.SelectedIndex = FormatPartsList.Items.Count - 1;
                ListBoxFunc_Click(null, null);
            }
            //! 削除ボタンクリック時関数
            public void ButtonFunc_Delete(object obj, EventArgs args)
            {
                int num = FormatPartsList.SelectedIndex;
                if (num == -1)
                    return;

                // After removal the same index is selected, so the next part comes into view;
                // removing the last one wraps to 0. Example: three parts, delete index 2, the
                // count becomes 2, which equals num, so index 0 is selected. With no parts left
                // nothing is selected.
                FormatPartsList.Items.RemoveAt(num);
                G_Data.DataSet.DeleteFormatParts(EditFormatNum, num);
                if (FormatPartsList.Items.Count != 0)
                {
                    if (FormatPartsList.Items.Count == num)
                        FormatPartsList.SelectedIndex = 0;
                    else
                        FormatPartsList.SelectedIndex = num;
                }
                ListBoxFunc_Click(null, null);
            }
            //! 保存ボタンクリック時関数
            public void ButtonFunc_Save(object obj, EventArgs args)
            {
                int num = FormatPartsList.SelectedIndex;
                if (num == -1)
                    return;

                // Explicit save of the editors into the selected part, with the same conversions
                // as the automatic save in ListBoxFunc_Click.
                G_Data.DataSet.SetFormatParam(EditFormatNum, num, NameTextBox.Text, (DdDataSet.DdDataFormat.FORMAT)TypeComboBox.SelectedIndex,
                    (DdDataSet.DdDataFormat.SUBFORMAT)SubTypeComboBox.SelectedIndex, InitParamTextBox.Text, -1, CommentTextBox.Text);
                FormatPartsList.Items[num] = NameTextBox.Text;
            }
            //! 各パーツの情報をフォームにセット
            public void SetDataToForm(int datanum)
            {
                NameTextBox.Text = G_Data.DataSet.GetFormatPartName(EditFormatNum, datanum);
                // Enum values are cast to combo box indexes, relying on the item order set up in
                // the constructor.
                TypeComboBox.SelectedIndex = (int)G_Data.DataSet.GetFormatPartType(EditFormatNum, datanum);
                SubTypeComboBox.SelectedIndex = (int)G_Data.DataSet.GetFormatPartSubType(EditFormatNum, datanum);
                InitParamTextBox.Text = G_Data.DataSet.GetFormatPartInitData(EditFormatNum, datanum);
                CommentTextBox.Text = G_Data.DataSet.GetFormatPartComment(EditFormatNum, datanum);
            }
        }
    }
}
