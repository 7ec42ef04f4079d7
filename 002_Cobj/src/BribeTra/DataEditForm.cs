/*
 * Edits every cell of one data part, chosen by format, DataL and format-part indices, in the
 * shared G_Data.DataSet. The constructor stores those indices and builds an operation list, a
 * value box, Revise and End buttons and three cascading reference lists. Revise applies the chosen
 * operation cell by cell through GetData_S and SetData_S. It then has the owning grid redraw that
 * part with ReviseFormFromData.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JaldaFen;

namespace BribeTra
{
    public class DataEditForm : BaseEditorForm
    {
        ComboBox RefFormat_ComboBox = null;
        ComboBox RefDataL_ComboBox = null;
        ComboBox RefFormatPart_ComboBox = null;
        ComboBox SyoriNaiyou_ComboBox = null;
        TextBox RateBox = null;
        Button ReviseButton = null;
        Button EndButton = null;
        /// <summary>
        /// Target indices used by every read, write and redraw call in Revise.
        /// </summary>
        int TargetFnum = -1;
        int TargetLnum = -1;
        int TargetFPartnum = -1;
        /// <summary>
        /// Owning grid form whose DataSGrid is redrawn after each applied operation.
        /// </summary>
        GridEditorForm BaseForm = null;


        public DataEditForm(int fnum, int lnum, int fpartnum, GridEditorForm baseform)
            : base(500, 350, "Data Edit", false)
        {
            BaseForm = baseform;
            TargetFnum = fnum;
            TargetLnum = lnum;
            TargetFPartnum = fpartnum;

            int jog = 150;
            int y = jog + 100;
            SetLabel(0, 0, 100, 15, "<編集条件>");
            SetLabel(0, jog, 100, 15, "<処理内容>");

            SyoriNaiyou_ComboBox = SetComboBox(0, jog + 15, 200, 20, null);
            SyoriNaiyou_ComboBox.Items.Add("加算");
            SyoriNaiyou_ComboBox.Items.Add("乗算");
            SyoriNaiyou_ComboBox.Items.Add("指定値で置換");
            SyoriNaiyou_ComboBox.Items.Add("他DataLで置換");
            RateBox = SetTextBox(200, jog + 15, 100, 20, false);

            ReviseButton = SetButton(0, y, 60, 20, "Revise", ButtonFunc_Revise);
            EndButton = SetButton(60, y, 60, 20, "End", ButtonFunc_End);

            RefFormat_ComboBox = SetComboBox(0, 20, 150, 20, ComboBoxFunc_RefFormat);
            RefDataL_ComboBox = SetComboBox(150, 20, 150, 20, ComboBoxFunc_RefDataL);
            RefFormatPart_ComboBox = SetComboBox(300, 20, 150, 20, ComboBoxFunc_RefFormatPart);

            // Runs after all three reference lists exist, since it reads SelectedIndex from each;
            // level 0 fills the format list and empties the other two.
            SetRefComboBox(0);
        }



        public void ButtonFunc_Revise(System.Object obj, System.EventArgs args)
        {
            int max = G_Data.DataSet.GetData_S_Num(TargetFnum, TargetLnum, TargetFPartnum);
            int keisan;

            // Cases match the item text added in the constructor; with nothing selected
            // SelectedItem is null, no case matches and nothing changes.
            switch (SyoriNaiyou_ComboBox.SelectedItem as string)
            {
                case "加算":
                    int plus;
                    // A non-integer value stops before any cell is touched, and the grid is not
                    // redrawn.
                    if (!int.TryParse(RateBox.Text, out plus)) { MsgBox.Show("加算する整数を入れてください"); break; }
                    for (int i = 0; i < max; i++)
                    {
                        //数でないセルはそのまま
                        if (!int.TryParse(G_Data.DataSet.GetData_S(TargetFnum, TargetLnum, TargetFPartnum, i), out keisan)) continue;
                        keisan += plus;
                        G_Data.DataSet.SetData_S(TargetFnum, TargetLnum, TargetFPartnum, i, keisan.ToString());
                    }

                    BaseForm.DataSGrid.ReviseFormFromData(this.TargetFnum, this.TargetLnum, this.TargetFPartnum);
                    break;

                case "乗算":
                    float kake, moto;
                    if (!float.TryParse(RateBox.Text, out kake)) { MsgBox.Show("掛ける数を入れてください"); break; }
                    for (int i = 0; i < max; i++)
                    {
                        if (!float.TryParse(G_Data.DataSet.GetData_S(TargetFnum, TargetLnum, TargetFPartnum, i), out moto)) continue;
                        // The float product is cast to int, truncating toward zero: 7 with factor
                        // 1.5 gives 10.5, stored as 10, and -7 gives -10.
                        keisan = (int)(moto * kake);
                        G_Data.DataSet.SetData_S(TargetFnum, TargetLnum, TargetFPartnum, i, keisan.ToString());
                    }

                    BaseForm.DataSGrid.ReviseFormFromData(this.TargetFnum, this.TargetLnum, this.TargetFPartnum);
                    break;

                case "指定値で置換":
                    // The text is written unparsed, so any string replaces every cell.
                    string tenkan = RateBox.Text;
                    for (int i = 0; i < max; i++)
                        G_Data.DataSet.SetData_S(TargetFnum, TargetLnum, TargetFPartnum, i, tenkan);

                    BaseForm.DataSGrid.ReviseFormFromData(this.TargetFnum, this.TargetLnum, this.TargetFPartnum);
                    break;

                case "他DataLで置換":
                    // SelectedIndex is -1 with no selection; the indices equal DataSet indices
                    // because SetRefComboBox fills each list in index order.
                    int seltFnum = RefFormat_ComboBox.SelectedIndex;
                    int selFLnum = RefDataL_ComboBox.SelectedIndex;
                    int selFPnum = RefFormatPart_ComboBox.SelectedIndex;
                    if (seltFnum != -1 && selFLnum != -1 && selFPnum != -1)
                    {
                        int refmax = G_Data.DataSet.GetData_S_Num(seltFnum, selFLnum, selFPnum);
                        for (int i = 0; i < refmax; i++)
                        {
                            // Copies only as many cells as both parts have: 5 reference cells into
                            // 3 target cells overwrite cells 0 to 2, and a shorter reference
                            // leaves later target cells as they were.
                            if (max <= i) break;

                            string tenkan2 = G_Data.DataSet.GetData_S(seltFnum, selFLnum, selFPnum, i);
                            G_Data.DataSet.SetData_S(TargetFnum, TargetLnum, TargetFPartnum, i, tenkan2);
                        }

                        BaseForm.DataSGrid.ReviseFormFromData(this.TargetFnum, this.TargetLnum, this.TargetFPartnum);

                    }
                    else
                        MsgBox.Show("参照先をセットしてください");
                    break;
            }
        }




        /// <summary>
        /// Refills the reference lists from a level down: 0 reloads formats and empties the other
        /// two, 1 reloads the selected format's DataL names and empties the parts, 2 reloads only
        /// the parts, and 3 changes nothing. Selections are read first because Items.Clear resets
        /// SelectedIndex to -1.
        /// </summary>
        public void SetRefComboBox(int kaisou)
        {
            int selFnum = RefFormat_ComboBox.SelectedIndex;
            int selFLnum = RefDataL_ComboBox.SelectedIndex;
            int selFPnum = RefFormatPart_ComboBox.SelectedIndex;
            if (kaisou == 0) RefFormat_ComboBox.Items.Clear();
            if (kaisou <= 1) RefDataL_ComboBox.Items.Clear();
            if (kaisou <= 2) RefFormatPart_ComboBox.Items.Clear();

            switch (kaisou)
            {
                case 0:
                    for (int i = 0; i < G_Data.DataSet.GetFormatNum(); i++)
                        RefFormat_ComboBox.Items.Add(G_Data.DataSet.GetFormatName(i));
                    break;
                case 1:
                    for (int i = 0; i < G_Data.DataSet.GetNumData_L(selFnum); i++)
                        RefDataL_ComboBox.Items.Add(G_Data.DataSet.GetData_L_Name(selFnum, i));
                    break;
                case 2:
                    // Parts are listed per format, so selFnum is used; the DataL choice only
                    // triggers this refill.
                    for (int i = 0; i < G_Data.DataSet.GetFormatPartNum(selFnum); i++)
                        RefFormatPart_ComboBox.Items.Add(G_Data.DataSet.GetFormatPartName(selFnum, i));
                    break;
                case 3:
                    break;
            }
        }

        /// <summary>
        /// Choosing a format clears the part list, which only refills once a DataL is chosen, so
        /// the lists are set left to right.
        /// </summary>
        public void ComboBoxFunc_RefFormat(System.Object obj, System.EventArgs args)
        {
            SetRefComboBox(1);
        }
        public void ComboBoxFunc_RefDataL(System.Object obj, System.EventArgs args)
        {
            SetRefComboBox(2);
        }
        public void ComboBoxFunc_RefFormatPart(System.Object obj, System.EventArgs args)
        {
            SetRefComboBox(3);
        }

        public void ButtonFunc_End(System.Object obj, System.EventArgs args)
        {
            //Mono では ShowDialog 中に Dispose すると呼び出し元が操作不能のまま残るので Close で閉じる
            Close();
        }
    }
}
