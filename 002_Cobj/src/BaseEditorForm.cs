/*
 * Builds editor windows in code. The form opens at the screen's top-left corner, and each Set
 * method creates one control at the given position and size, adds it to the form's Controls and
 * returns it so the caller can keep it and set more properties. Handlers passed in are attached as
 * the control is built. The nested tree-view holder adds its TreeView to whichever form it is
 * given.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
namespace JaldaFen
{
    public class BaseEditorForm : Form
    {
        public BaseEditorForm(int width,int height,string text,bool ismaximized)
        {
            this.Width = width;
            this.Height = height;
            this.Text  = text;
            // Manual start position is what lets the Location below take effect; otherwise Windows
            // picks where the window opens.
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            // When maximized, the width and height set above remain as the window's normal size.
            if (ismaximized)WindowState = FormWindowState.Maximized;
        }


        public class DdTreeView
        {
            /// <summary>
            /// Kept public so callers can fill and handle the tree; the constructor has already
            /// added it to the given form.
            /// </summary>
            public TreeView TView = null;

            public DdTreeView(int x,int y,int width,int height, BaseEditorForm baseform)
            {
                TView = new TreeView();
                TView.Location = new Point(x, y);
                TView.Width = width;
                TView.Height = height;
                // A nested class has no enclosing form instance, so the target form has to be
                // passed in explicitly.
                baseform.Controls.Add(TView);
            }

            
        }

        //ボタンのプロパティを作成
        public Button SetButton(int p_x, int p_y, int width, int height, string text, EventHandler click_func)
        {
            Button but = new Button();
            but.Width = width;
            but.Height = height;
            but.Location = new Point(p_x,p_y);
            but.Text = text;
            but.Click += click_func;


            this.Controls.Add(but);


            return but;
        }
        //データグリッドビューのプロパティを作成
        public DataGridView SetDataGridView(int p_x, int p_y, int width, int height,int num_column,int num_row,
            EventHandler valuechange_func)
        {
            // Built as DataGridView2 to get double buffering and the Mono font change, but
            // returned as the base grid type.
            DataGridView datagridview = new DataGridView2();

            datagridview.Location = new Point(p_x, p_y);
            datagridview.Width = width;
            datagridview.Height = height;

            for (int i = 0; i < num_column; i++)
            {
                datagridview.Columns.Add("", "");

            }

            // A DataGridView cannot add rows while it has no columns, so rows are only created
            // when at least one column exists.
            if (num_column > 0)datagridview.Rows.Add(num_row);

            // CellValueChanged needs a DataGridViewCellEventHandler, so the EventHandler's Invoke
            // is converted to that type; this works because the cell event arguments derive from
            // EventArgs.
            if(valuechange_func!=null)datagridview.CellValueChanged += valuechange_func.Invoke;

            this.Controls.Add(datagridview);

            // Automatic sizing is off so the sizes set by the caller stay as given, while the user
            // can still drag the header height.
            datagridview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            datagridview.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

            datagridview.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;



            return datagridview;
        }

        //テキストボックスのプロパティを作成
        public TextBox SetTextBox(int p_x, int p_y, int width, int height, bool ismultiline)
        {
            TextBox textboxarea = new TextBox();

            textboxarea.Location = new Point(p_x, p_y);

            textboxarea.Width = width;
            textboxarea.Height = height;

            textboxarea.Multiline = ismultiline;
            this.Controls.Add(textboxarea);

            return textboxarea;
        }

        //リストボックスのプロパティを作成
        public ListBox SetListBox(int p_x, int p_y, int width, int height,EventHandler select_func)
        {
            ListBox lb = new ListBox();

            lb.Location = new Point(p_x, p_y);

            lb.Width = width;
            lb.Height = height;
            // Tied to Click, so the handler runs on every click in the list even when the
            // selection stays the same.
            if (select_func != null) lb.Click += select_func;
            this.Controls.Add(lb);


            return lb;
        }

        //コンボビューボックスのプロパティを作成
        public ComboBox SetComboBox(int p_x, int p_y, int width, int height,EventHandler select_func)
        {
            ComboBox cb = new ComboBox();

            cb.Location = new Point(p_x, p_y);
            cb.Width = width;
            cb.Height = height;
            // DropDownList lets the user pick listed items but not type free text.
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            if (select_func != null) cb.SelectedIndexChanged += select_func;
            this.Controls.Add(cb);



            return cb;
        }

        //ラベルのプロパティを作成
        public Label SetLabel(int p_x, int p_y, int width, int height,string text)
        {
            Label label = new Label();

            label.Location = new Point(p_x, p_y);

            label.Width = width;
            label.Height = height;

            label.Text = text;
            this.Controls.Add(label);

            return label;
        }

        //ピクチャーボックスのプロパティを作成
        public PictureBox SetPictureBox(int p_x, int p_y, int width, int height)
        {
            PictureBox pb = new PictureBox();

            pb.Location = new Point(p_x, p_y);

            pb.Width = width;
            pb.Height = height;

            this.Controls.Add(pb);

            return pb;
        }

    }
}
