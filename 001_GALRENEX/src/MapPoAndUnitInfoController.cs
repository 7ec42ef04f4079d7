/*
 * Draws an info overlay on the strategy map: one label per map point and one per soldier, chosen
 * by the interface's KyotenInfoNum and UnitInfoNum. The constructor cuts the digit, icon and
 * faction-name sprites from sheet regions once. Draw reads positions and values from GAMEGLOBAL on
 * every call, and End releases the textures.
 */
namespace GALRENEX {
	public class MapPoAndUnitInfoController : System.IDisposable {
		private JaldaFen_SECOND.DsSuuji SuujiTex;

		private JaldaFen_SECOND.DsSuuji SuujiTexForUnit;

		private JaldaFen_SECOND.DsMultiTex ActionTex;

		private JaldaFen.Tex2D SlashTex;
		private JaldaFen.Tex2D LvTex;

		private JaldaFen_SECOND.DsMultiTex UnitActionTex;
		private JaldaFen_SECOND.DsMultiTex SeiryokuNameTex;


		public MapPoAndUnitInfoController() {
			//部隊の活動表示テクスチャ
			ActionTex = new JaldaFen_SECOND.DsMultiTex(1, 30, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CHENGE_PICTURE, 64, 32, 32, 32);
			// There are thirty action icons, selected by ActionNum in Draw. They are stacked in
			// the column at x 384 in 32-pixel steps, so icon i sits at y 32·i.
			for (int i = 0; i < 30; i++) {
				ActionTex.SetTexUV(i, 384, 32*i);
			}
			SlashTex = new JaldaFen.Tex2D(1, 1, 0, 0, 15, 32);
			SlashTex.SetTexUV(0, 352, 480, 16, 32);
			// Digits 0–9 sit 16 pixels apart from x 192 at y 480. The unit digits below use 16×16
			// cells at y 640.
			JaldaFen.Tex2D suuji = new JaldaFen.Tex2D(1, 10, 0, 0, 16, 32);
			for (int i = 0; i < 10; i++) {
				suuji.SetTexUV(i, 192 + i*16, 480, 16, 32);
			}
			SuujiTex = new JaldaFen_SECOND.DsSuuji(suuji, 13);
			JaldaFen.Tex2D suuji_unit = new JaldaFen.Tex2D(1, 10, 0, 0, 16, 16);
			for (int i = 0; i < 10; i++) {
				suuji_unit.SetTexUV(i, 192+16*i, 640, 16, 16);
			}
			SuujiTexForUnit = new JaldaFen_SECOND.DsSuuji(suuji_unit, 11);
			LvTex = new JaldaFen.Tex2D(1, 1, 0, 0, 32, 32);
			LvTex.SetTexUV(0, 192, 512, 32, 32);

			UnitActionTex = new JaldaFen_SECOND.DsMultiTex(1, 5, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CHENGE_PICTURE, 64, 32, 32, 32);
			// Status icons 0–2 come from the column at x 192, with icon 2 lifted one pixel. Icons
			// 3–4 come from the column at x 288.
			for (int i = 0; i < 3; i++) {
				int ysa = 0;
				if (i == 2) {
					ysa = -1;
				}
				UnitActionTex.SetTexUV(i, 192, 544 + 32 * i + ysa);
			}
			for (int i = 3; i < 5; i++) {
				UnitActionTex.SetTexUV(i, 288, 544 + 32 * (i-3));
			}

			SeiryokuNameTex = new JaldaFen_SECOND.DsMultiTex(1, CL17D.GetDataNum(FORMAT.SEIRYOKU, 0), JaldaFen_SECOND.DS_MULTITEX_TYPE.CHENGE_PICTURE_BUT_NORMAL_SIZE, true, 64, 32, 16, 8);
			// Faction names fill two columns of 24-pixel rows. Indices below 42 go at x 480, and
			// the rest go at x 576 starting again from the top, so index 45 maps to (576, 72).
			for (int i = 0; i < 42; i++) {
				SeiryokuNameTex.SetTexUV(i, 480, 24 * i);
			}
			for (int i = 42; i < CL17D.GetDataNum(FORMAT.SEIRYOKU, 0); i++) {
				SeiryokuNameTex.SetTexUV(i, 480+96, 24 * (i-42));
			}
			
		}
		public void Draw() {

			//Mapに部隊データを重ねて表示
			for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) {
				// The label anchor is the point's display corner shifted by (-5, +30). Small
				// points (Type -1) are shifted a further (-21, -10).
				int disx = GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 5;
				int disy = GAMEGLOBAL.MapPo[i].GetYOnDisplay() + 30;

				if (GAMEGLOBAL.MapPo[i].Type == -1) {
					disx -= 21;
					disy -= 10;
				}
				//確認後描写
				int infonum = CL17G.Interface_Ref.KyotenInfoNum;
				// 0 draws the owner's name, 1 GetShikinSyuunyuu, 2 GetBusshiSyuunyuu, 3 the action
				// icon, 4 Taikyuu, and 5 the player's Yuukoudo toward the owner. Any other value
				// draws nothing, and incomes are truncated to int for display.
				switch (infonum) {
					case 0:
						{
							int hankonum = GAMEGLOBAL.MapPo[i].CurSeiryoku;
							// Unowned points (-1) get no label, and continue moves straight to the
							// next point.
							if (hankonum == -1) {
								continue;
							}
							SeiryokuNameTex.ChangeUseVertexNum(hankonum);
							SeiryokuNameTex.Draw(disx, disy, 255);
						}
						break;
					case 1:
						SuujiTex.Draw(disx + 48, disy, (int)GAMEGLOBAL.MapPo[i].GetShikinSyuunyuu(), 255, suuji_shousuutenketasu: 1);
						break;
					case 2:
						SuujiTex.Draw(disx + 48, disy, (int)GAMEGLOBAL.MapPo[i].GetBusshiSyuunyuu(), 255, suuji_shousuutenketasu: 1);
						break;
					case 3:
						{
							if (GAMEGLOBAL.MapPo[i].ActionNum == -1) {
								continue;
							}
							ActionTex.ChangeUseVertexNum(GAMEGLOBAL.MapPo[i].ActionNum);
							ActionTex.Draw(disx, disy, 255);
						}
						break;
					case 4:
						SuujiTex.Draw(disx + 48, disy, GAMEGLOBAL.MapPo[i].Taikyuu, 255, suuji_shousuutenketasu: 1);
						break;
					case 5:
						// Shown only for points held by a faction other than the player's and
						// other than DOKURITU_SEIRYOKU.
						if (GAMEGLOBAL.MapPo[i].CurSeiryoku != GAMEGLOBAL.PlayerSeiryoku && GAMEGLOBAL.MapPo[i].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU) {
							SuujiTex.Draw(disx + 48, disy, GAMEGLOBAL.Yuukoudo[GAMEGLOBAL.PlayerSeiryoku, GAMEGLOBAL.MapPo[i].CurSeiryoku], 255, suuji_shousuutenketasu: 1);
						}
						break;

				}
				

			}



			for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
				for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++) {
					HeishiData hei = GAMEGLOBAL.SDataList[i].HeishiList[j];
					int disx = CL17G.SLG_Task_Ref.HeishiCtrl.GetXPosiOnDisplay(hei) - 25;
					// Soldier labels sit 25 pixels left of and 69 pixels below the unit's display
					// position.
					int disy = CL17G.SLG_Task_Ref.HeishiCtrl.GetYPosiOnDisplay(hei) + 74 - 5;

					//活動している兵士はアクションを表示
					if (hei.Status == HeishiData.HeishiStatus.PREPARATION) {
						// PREPARATION and ASHIDOME soldiers show their status icon whatever
						// UnitInfoNum is set to.
						UnitActionTex.ChangeUseVertexNum(2);
						UnitActionTex.Draw(disx, disy, 255);
						continue;
					}
					if (hei.Status == HeishiData.HeishiStatus.ASHIDOME) {
						UnitActionTex.ChangeUseVertexNum(3);
						UnitActionTex.Draw(disx, disy, 255);
						continue;
					}

					int infonum = CL17G.Interface_Ref.UnitInfoNum;
					switch (infonum) {
						case 0:
							SuujiTexForUnit.Draw(disx + 47, disy, hei.GetHP(), 255, suuji_shousuutenketasu: 1);
							break;
						case 1:
							// The icon frame follows the status: KUNREN 0, SENTOU 1, SAISYUUKETU
							// 4. Statuses not listed draw nothing.
							switch (hei.Status) {
								case HeishiData.HeishiStatus.KUNREN:
									{
										
										UnitActionTex.ChangeUseVertexNum(0);
										UnitActionTex.Draw(disx, disy, 255);
									}
									break;
								case HeishiData.HeishiStatus.SENTOU:
									{
										UnitActionTex.ChangeUseVertexNum(1);
										UnitActionTex.Draw(disx, disy, 255);
									}
									break;
								case HeishiData.HeishiStatus.PREPARATION:
									{
										UnitActionTex.ChangeUseVertexNum(2);
										UnitActionTex.Draw(disx, disy, 255);
									}
									break;
								case HeishiData.HeishiStatus.ASHIDOME:
									{
										UnitActionTex.ChangeUseVertexNum(3);
										UnitActionTex.Draw(disx, disy, 255);
									}
									break;
								case HeishiData.HeishiStatus.SAISYUUKETU:
									{
										UnitActionTex.ChangeUseVertexNum(4);
										UnitActionTex.Draw(disx, disy, 255);
									}
									break;
							}
							break;
						case 2:
							SuujiTexForUnit.Draw(disx+47, disy, hei.Seni, 255, suuji_shousuutenketasu: 1);
							break;

					}


				}
			
			}



		}



		public void End() {
			// Releases all seven textures the constructor built.
			JaldaFen_SECOND.DsFunc.End(SuujiTex);
			JaldaFen_SECOND.DsFunc.End(SuujiTexForUnit);
			JaldaFen_SECOND.DsFunc.End(ActionTex);
			JaldaFen.DdUtility.End(SlashTex);
			JaldaFen.DdUtility.End(LvTex);
			JaldaFen_SECOND.DsFunc.End(UnitActionTex);
			JaldaFen_SECOND.DsFunc.End(SeiryokuNameTex);
		}
		public void Dispose() {
		}
	}
}
