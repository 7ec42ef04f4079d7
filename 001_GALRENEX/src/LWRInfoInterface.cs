/*
 * Keeps two info panels, each with a show/hide mode and three text lines, and draws every shown
 * panel on a shared background. SetMessageAndInterface fills or hides a panel, Draw reads that
 * state each frame, and End releases the drawing resources.
 */
using System;
using Microsoft.Xna.Framework;
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
	public class LWRInfoInterface : IDisposable
	{
		/// <summary>
		/// Index 0 is the left panel and index 1 the right one. Any value but NOT_SELECTED makes
		/// Draw show that panel.
		/// </summary>
		public INTERFACE_MODE_SUB[] SubMode;
		public enum INTERFACE_MODE_SUB
		{
			NOT_SELECTED = 0,//何も選ばれていない
			UNIT_SELECT,
			AREA_SELECT,
		}

		Tex2D BackTex;//画像情報
      DsMultiTex   YajirusiTex;
		string[,] InterfeceMessage;
		DdOrgTextDraw TextDraw;

		public LWRInfoInterface()
		{
			SubMode= new INTERFACE_MODE_SUB[2];
			for (int i = 0; i < 2; i++)
			{
				SubMode[i] = INTERFACE_MODE_SUB.AREA_SELECT;
			}

			BackTex = new Tex2D(7, 1, 0, 0, 256, 128);
			BackTex.SetTexUV(0,0,128,256,128);

            YajirusiTex = new DsMultiTex(7, 1, DS_MULTITEX_TYPE.DOWN, 32, 32, 32, 16);
            YajirusiTex.SetTexUV(0, 640, 32);

			TextDraw = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(59, 59, 59), 100);

			InterfeceMessage= new string[2, 3];
			for (int j = 0; j < 2; j++)
			{
				for (int k = 0; k < 3; k++)
				{
					InterfeceMessage[j, k] = "";
				}
			}

			string[] tmp = new string[3] { "耐久値　：45/56", "耐久値　：45/56", "耐久値　：45/56" };
			//テスト用
			SetMessageAndInterface(0, tmp);
			SetMessageAndInterface(1, tmp);
		}

		/// <summary>
		/// num_interface must be 0 or 1, and mes_set must hold at least three strings because
		/// exactly three are copied. With isend the panel is hidden, but its old text is kept.
		/// </summary>
		public void SetMessageAndInterface(int num_interface, string[] mes_set,bool isend=false)
		{
			if (isend)
			{
				SubMode[num_interface] = INTERFACE_MODE_SUB.NOT_SELECTED;
				return;
			}
			SubMode[num_interface] = INTERFACE_MODE_SUB.AREA_SELECT;
			for (int i = 0; i < 3; i++)
			{
				InterfeceMessage[num_interface, i] = mes_set[i];
			}
		}


		public void Draw()
		{
			//選択領域
			if (SubMode[0] != INTERFACE_MODE_SUB.NOT_SELECTED)
			{
				BackTex.Draw(218, 622);

				for (int i = 0; i < 3; i++)
				{
					// Rows are 25 pixels apart, so the three lines land at y 646, 671 and 696.
					TextDraw.Draw(InterfeceMessage[0, i], 242, 646 + 25 * i);
				}
			}
			if (SubMode[1] != INTERFACE_MODE_SUB.NOT_SELECTED)
			{
				//ユニット選択
				BackTex.Draw(485, 622 );

				for (int i = 0; i < 3; i++)
				{
					TextDraw.Draw(InterfeceMessage[1, i], 509, 646 + 25 * i);
				}


				// The arrow is drawn only with the right panel.
				YajirusiTex.Draw(466, 666, 255);
			}

		}

		public void Dispose()
		{
		}



        /// <summary>
        /// Releases both textures and the text drawer through the library helpers, then calls the
        /// empty Dispose.
        /// </summary>
        public void End()
        {
			DdUtility.End(this.BackTex);
           DsFunc.End(this.YajirusiTex);
			DdUtility.End(this.TextDraw);

			Dispose();
		}

	}
}
