/*
 * Draws the strategy map's points and the unit cards of a battle screen, and turns cursor input
 * into selection changes kept in shared GAMEGLOBAL and CL17G state. MapPointController's
 * constructor cuts sprite cells out of texture sheets. Each call to Draw makes three passes over
 * GAMEGLOBAL.MapPo: the first resolves the cursor and clicks and may return a MapClickInfo, the
 * second draws highlight shadows, and the third draws every point through DrawPoint on top of
 * them. UnitDrawController draws unit portraits with frames, level, hp and cost digits, and
 * DrawBattleUnit reports how the A button relates to a unit under the cursor. Both classes free
 * their textures in End, which then calls an empty Dispose.
 */
using System.Collections.Generic;

namespace GALRENEX
{
	public class MapPointController : System.IDisposable
	{
		/// <summary>
		/// Index 0 is the 128x64 sprite set used for points whose Type is not -1, and index 1 is
		/// the 64x32 set used for Type -1 points; DrawPoint picks one of four cells in each.
		/// </summary>
		public List<JaldaFen.Tex2D> MapPointTex;

		/// <summary>
		/// Index 0 goes behind Type -1 points and index 1 behind all others. Cell 0 is drawn for
		/// cursor hover, cell 1 for a selected point, and cell 2 for a move target that is not
		/// under the cursor.
		/// </summary>
		public List<JaldaFen_SECOND.DsMultiTex> MapPointBackShadow;

		/// <summary>
		/// Three cells, picked by the point's Type and drawn over points whose Type is not -1.
		/// </summary>
		public JaldaFen.Tex2D MapObjectTex;

		public JaldaFen_SECOND.DsSuuji PointStatusSuuji;

		public JaldaFen.Tex2D MapStatusSuuji_Slash;

		public MapPointController()
		{
			MapPointTex = new List<JaldaFen.Tex2D>();
			int point_ch_max = 4;
			int chimax = 4;
			JaldaFen.Tex2D large_po_tex = new JaldaFen.Tex2D(0, 4, 0, 0, 128, 64);
			for (int num = 0; num < point_ch_max; num++)
			{
				// Cells stack down one column, so cell num starts at y = 64 * num; for example,
				// cell 2 starts at y 128.
				large_po_tex.SetTexUV(num, 0, 64 * num, 128, 64);
			}
			MapPointTex.Add(large_po_tex);
			JaldaFen.Tex2D small_po_tex = new JaldaFen.Tex2D(0, 4, 0, 0, 64, 32);
			for (int num2 = 0; num2 < chimax; num2++)
			{
				// The small cells sit at x 128 and still step 64 in y, even though each is only 32
				// pixels tall.
				small_po_tex.SetTexUV(num2, 128, 64 * num2, 64, 32);
			}
			MapPointTex.Add(small_po_tex);

			MapObjectTex = new JaldaFen.Tex2D(0, 3, 0, 0, 64, 64);
			MapObjectTex.SetTexUV(0, 256, 192, 64, 64);
			MapObjectTex.SetTexUV(1, 192, 192, 64, 64);
			MapObjectTex.SetTexUV(2, 258, 192, 64, 64);

			JaldaFen.Tex2D point_suuji_tex = new JaldaFen.Tex2D(0, 10, 0, 0, 16, 32);
			for (int num3 = 0; num3 < 10; num3++)
			{
				// Digit n comes from x 832 + 16n, so digit 9 ends at x 992, where the slash cell
				// below begins.
				point_suuji_tex.SetTexUV(num3, 832 + 16 * num3, 64, 16, 32);
			}
			PointStatusSuuji = new JaldaFen_SECOND.DsSuuji(point_suuji_tex, 15);
			MapStatusSuuji_Slash = new JaldaFen.Tex2D(0, 1, 0, 0, 16, 32);
			MapStatusSuuji_Slash.SetTexUV(0, 992, 64, 16, 32);

			MapPointBackShadow = new List<JaldaFen_SECOND.DsMultiTex>();

			MapPointBackShadow.Add(new JaldaFen_SECOND.DsMultiTex(11, 3, 
				JaldaFen_SECOND.DS_MULTITEX_TYPE.SET_POINT_IN_CENTER, 128, 128, 32, 128));
			for (int num4 = 0; num4 < 2; num4++)
			{
				// The first two cells come from x 0 and x 160, and the third is set on its own at
				// x 640.
				MapPointBackShadow[0].SetTexUV(num4, 160 * num4, 0);
			}
			MapPointBackShadow[0].SetTexUV(2, 640, 0);

			MapPointBackShadow.Add(new JaldaFen_SECOND.DsMultiTex(11, 3, 
				JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER, false, 128, 64, 128, 32));
			for (int num5 = 0; num5 < 2; num5++)
			{
				MapPointBackShadow[1].SetTexUV(num5, 192 * num5, 128);
			}
			MapPointBackShadow[1].SetTexUV(2, 800, 0);
		}

		/// <summary>
		/// Returns a MapClickInfo only when a point is confirmed outside movement and
		/// faction-selection handling; every other path returns null. When canselect is false, no
		/// clicks are processed.
		/// </summary>
		public MapClickInfo Draw(bool canselect, Microsoft.Xna.Framework.Point cursol_unit, bool isselect_seiryoku)
		{
			int count = GAMEGLOBAL.MapPo.Count;
			MapClickInfo result = null;
			Microsoft.Xna.Framework.Point curPoint = JaldaFen.GV.P_Input.GetCurPoint();
			// Reset on every call and set again only when the cursor is found on a point in the
			// first pass, so a stale hover never survives.
			GAMEGLOBAL.CurCursoledPoint = -1;
			List<int> seiryoku_po_list = null;
			// When the cursor is still and the interface accepts clicks, the previous selection is
			// dropped, so its highlight in the second pass stops.
			if (!JaldaFen.GV.P_Input.GetIsCursolMove())
			{
				if (CL17G.Interface_Ref.IsCanClick())
				{
					GAMEGLOBAL.PrevSelectedPoint = -1;
				}
			}
			List<int> possibleMovePoint = null;
			// In unit direction mode, either A pressed off any click item or B pressed on a
			// non-touch device cancels the move. Otherwise the selected unit's reachable points
			// are fetched.
			if (CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode)
			{
				bool is_cancel = false;
				if (CL17G.SLG_Task_Ref.CurCtrl.IsNotOnClickItem &&
					JaldaFen.GV.P_Input.GetButtonData(JaldaFen.BUTTONDATA.A) == JaldaFen.BUTTONSTATUS.ON_FRAME)
				{
					is_cancel = true;
				}
				// The && binds tighter than ||, so this reads (not touch and B pressed) or
				// is_cancel already set.
				if (!JaldaFen.GV.IsTouchScreen &&
					JaldaFen.GV.P_Input.GetButtonData(JaldaFen.BUTTONDATA.B) == JaldaFen.BUTTONSTATUS.ON_FRAME || is_cancel)
				{
					is_cancel = true;
				}
				if (is_cancel)
				{
					CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_UNITAREACANCEL);
					GAMEGLOBAL.CurSelectedUnit = -1;
					GAMEGLOBAL.CurSelectedUnit_Seiryoku = -1;
					CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode = false;
					CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.NOTSELECT);
				}
				else
				{
					// This is the only place possibleMovePoint becomes non-null, and a non-null
					// value switches both later passes into move-target behaviour.
					possibleMovePoint = CL17G.SLG_Task_Ref.HeishiCtrl.GetPossibleMovePoint(GAMEGLOBAL.CurSelectedUnit_Seiryoku, GAMEGLOBAL.CurSelectedUnit);
				}
			}
			// First pass, input. With canselect false, the loop leaves on its first iteration,
			// only loading the selected point's faction list when in faction selection. An empty
			// MapPo skips this pass entirely.
			for (int i = 0; i < count; i++)
			{
				if (!canselect)
				{
					if (!isselect_seiryoku || GAMEGLOBAL.CurSelectedPoint == -1)
					{
						break;
					}
					seiryoku_po_list = GAMEGLOBAL.SDataList[GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku].GetAllPointNum();
					break;
				}
				else
				{
					if (CL17G.SLG_Task_Ref.CurCtrl.CursolPointNum == i)
					{
						GAMEGLOBAL.CurCursoledPoint = i;
						// Independent points load no faction list, so no faction highlight follows
						// them.
						if (GAMEGLOBAL.MapPo[GAMEGLOBAL.CurCursoledPoint].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU)
						{
							seiryoku_po_list = GAMEGLOBAL.SDataList[GAMEGLOBAL.MapPo[GAMEGLOBAL.CurCursoledPoint].CurSeiryoku].GetAllPointNum();
						}
						// The cursor and the selected point being the same index is treated as a
						// confirmed click on that point.
						if (CL17G.SLG_Task_Ref.CurCtrl.SelectedPointNum == i)
						{
							CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_UNITAREASELECT);
							// Without a move in progress, a click in faction selection on an owned
							// point makes that owner the player's faction and starts a fade. Any
							// other click records the selection, builds the result and enters
							// point-select mode.
							if (possibleMovePoint == null)
							{
								if (isselect_seiryoku && GAMEGLOBAL.MapPo[i].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU)
								{
									GAMEGLOBAL.CurSelectedPoint = i;
									GAMEGLOBAL.PlayerSeiryoku = GAMEGLOBAL.MapPo[i].CurSeiryoku;
									CL17G.Interface_Ref.SetFadeIn_SeiryokuChoise();
								}
								else
								{
									GAMEGLOBAL.CurSelectedPoint = i;
									result = new MapClickInfo(i, -1, -1);
									CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.POINT_SELECTMODE);
								}
							}
							else
							{
								// This is a linear scan. If the point is not a target, the unit
								// stays selected and the mode is unchanged, although the select
								// sound has already played.
								bool is_movable_point = false;
								for (int j = 0; j < possibleMovePoint.Count; j++)
								{
									if (possibleMovePoint[j] == i)
									{
										is_movable_point = true;
									}
								}
								if (is_movable_point)
								{
									GAMEGLOBAL.SDataList[GAMEGLOBAL.CurSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.CurSelectedUnit].SetMoveData(i);
									GAMEGLOBAL.CurSelectedUnit = -1;
									GAMEGLOBAL.CurSelectedUnit_Seiryoku = -1;
									CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode = false;
									CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.NOTSELECT);
								}
							}
						}
					}
				}
			}
			// Second pass, shadows, drawn before the points so the points cover them. The branches
			// are checked in priority order: faction selection, then move targets, then selected
			// or previous point, then cursor point.
			for (int i = 0; i < count; i++)
			{
				int type = GAMEGLOBAL.MapPo[i].Type;
				int xondisplay = GAMEGLOBAL.MapPo[i].GetXOnDisplay();
				int yondisplay = GAMEGLOBAL.MapPo[i].GetYOnDisplay();

				if (isselect_seiryoku)
				{
					bool is_seiryoku_point = false;
					if (seiryoku_po_list != null && JaldaFen.DdUtility.IsExistNumInAllay(i, seiryoku_po_list) != -1)
					{
						is_seiryoku_point = true;
					}
					// Points of the listed faction get cell 1 while a point is selected and cell 0
					// otherwise; points outside the list get no shadow.
					if (GAMEGLOBAL.CurSelectedPoint != -1 && is_seiryoku_point)
					{
						if (type == -1)
						{
							MapPointBackShadow[0].ChangeUseVertexNum(1);
							MapPointBackShadow[0].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 43, 255f);
						}
						else
						{
							MapPointBackShadow[1].ChangeUseVertexNum(1);
							MapPointBackShadow[1].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 61, 255f);
						}
					}
					else if (is_seiryoku_point)
					{
						if (type == -1)
						{
							MapPointBackShadow[0].ChangeUseVertexNum(0);
							MapPointBackShadow[0].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 43, 255f);
						}
						else
						{
							MapPointBackShadow[1].ChangeUseVertexNum(0);
							MapPointBackShadow[1].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 61, 255f);
						}
					}
				}
				else if (possibleMovePoint != null)
				{
					// The break after drawing stops a duplicate entry from drawing the same shadow
					// twice.
					for (int k = 0; k < possibleMovePoint.Count; k++)
					{
						if (possibleMovePoint[k] == i)
						{
							// Cell 2 is the default. Cell 0 is used when the cursor is within 24
							// pixels of (x+23, y+12) for Type -1, or within 44 pixels of (x+44,
							// y+8) otherwise. For example, a cursor at (x+30, y+12) on a Type -1
							// point is 7 away, so it gets cell 0.
							int use_num = 2;
							if (type == -1)
							{
								if (JaldaFen.DdUtility.GetDistance(curPoint.X, curPoint.Y, xondisplay + 23, yondisplay + 12) < 24f)
								{
									use_num = 0;
								}
								MapPointBackShadow[0].ChangeUseVertexNum(use_num);
								MapPointBackShadow[0].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 43, 255f);
								break;
							}
							if (JaldaFen.DdUtility.GetDistance(curPoint.X, curPoint.Y, xondisplay + 44, yondisplay + 8) < 44f)
							{
								use_num = 0;
							}
							MapPointBackShadow[1].ChangeUseVertexNum(use_num);
							MapPointBackShadow[1].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 61, 255f);
							break;
						}
					}
				}
				else if (GAMEGLOBAL.CurSelectedPoint == i || GAMEGLOBAL.PrevSelectedPoint == i)
				{
					// A selected or previously selected point gets cell 1, and the cursor-only
					// branch below gets cell 0.
					if (type == -1)
					{
						MapPointBackShadow[0].ChangeUseVertexNum(1);
						MapPointBackShadow[0].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 43, 255f);
					}
					else
					{
						MapPointBackShadow[1].ChangeUseVertexNum(1);
						MapPointBackShadow[1].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 61, 255f);
					}
				}
				else if (GAMEGLOBAL.CurCursoledPoint == i)
				{
					if (type == -1)
					{
						MapPointBackShadow[0].ChangeUseVertexNum(0);
						MapPointBackShadow[0].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 43, 255f);
					}
					else
					{
						MapPointBackShadow[1].ChangeUseVertexNum(0);
						MapPointBackShadow[1].Draw(GAMEGLOBAL.MapPo[i].GetXOnDisplay() - 49, GAMEGLOBAL.MapPo[i].GetYOnDisplay() - 61, 255f);
					}
				}
			}
			// Third pass, drawn after every shadow so no shadow overlaps a neighbouring point.
			for (int i = 0; i < count; i++)
			{
				DrawPoint(i, CL17G.ModeCtr_Ref.CurMode);
			}
			return result;
		}

		/// <summary>
		/// In SELECT_SEIRYOKU mode, the cell is 1 for an owned point and 3 for an independent one.
		/// In other modes, it is 0 for the player's faction, 3 for owner -1 and 1 otherwise. Points
		/// whose Type is not -1 also get an object sprite.
		/// </summary>
		public void DrawPoint(int mappo_num, CUR_MODE mode)
		{
			int type = GAMEGLOBAL.MapPo[mappo_num].Type;
			int xondisplay = GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay();
			int yondisplay = GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay();
			if (type == -1)
			{
				if (mode == CUR_MODE.SELECT_SEIRYOKU)
				{
					if (GAMEGLOBAL.MapPo[mappo_num].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU)
					{
						MapPointTex[1].ChangeUseVertexNum(1);
						MapPointTex[1].Draw(xondisplay, yondisplay);
						return;
					}
					MapPointTex[1].ChangeUseVertexNum(3);
					MapPointTex[1].Draw(xondisplay, yondisplay);
					return;
				}
				else if (GAMEGLOBAL.MapPo[mappo_num].CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku)
				{
					MapPointTex[1].ChangeUseVertexNum(0);
					MapPointTex[1].Draw(xondisplay, yondisplay);
					return;
				}
				else if (GAMEGLOBAL.MapPo[mappo_num].CurSeiryoku == -1)
				{
					MapPointTex[1].ChangeUseVertexNum(3);
					MapPointTex[1].Draw(xondisplay, yondisplay);
					return;
				}
				else
				{
					MapPointTex[1].ChangeUseVertexNum(1);
					MapPointTex[1].Draw(xondisplay, yondisplay);
					return;
				}
			}
			else
			{
				if (mode == CUR_MODE.SELECT_SEIRYOKU)
				{
					if (GAMEGLOBAL.MapPo[mappo_num].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU)
					{
						MapPointTex[0].ChangeUseVertexNum(1);
						MapPointTex[0].Draw(GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay(), GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay());
					}
					else
					{
						MapPointTex[0].ChangeUseVertexNum(3);
						MapPointTex[0].Draw(GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay(), GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay());
					}
				}
				else if (GAMEGLOBAL.MapPo[mappo_num].CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku)
				{
					MapPointTex[0].ChangeUseVertexNum(0);
					MapPointTex[0].Draw(GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay(), GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay());
				}
				else if (GAMEGLOBAL.MapPo[mappo_num].CurSeiryoku == -1)
				{
					MapPointTex[0].ChangeUseVertexNum(3);
					MapPointTex[0].Draw(GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay(), GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay());
				}
				else
				{
					MapPointTex[0].ChangeUseVertexNum(1);
					MapPointTex[0].Draw(GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay(), GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay());
				}
				// Type is used directly as the cell index here, so it must be 0, 1 or 2.
				MapObjectTex.ChangeUseVertexNum(type);
				MapObjectTex.Draw(GAMEGLOBAL.MapPo[mappo_num].GetXOnDisplay() + 11, GAMEGLOBAL.MapPo[mappo_num].GetYOnDisplay() - 35);
				return;
			}
		}

		/// <summary>
		/// Frees every texture set built in the constructor, then calls Dispose, which does
		/// nothing.
		/// </summary>
		public void End()
		{
			JaldaFen.DdUtility.End(MapObjectTex);
			JaldaFen.DdUtility.End(MapPointTex);
			JaldaFen_SECOND.DsFunc.End(PointStatusSuuji);
			JaldaFen.DdUtility.End(MapStatusSuuji_Slash);
			JaldaFen_SECOND.DsFunc.End(MapPointBackShadow);
			Dispose();
		}

		public void Dispose()
		{
		}
	}

	public class UnitDrawController : System.IDisposable
	{
		private JaldaFen_SECOND.DsMultiTex UnitBlackWakuTex;

		private JaldaFen_SECOND.DsMultiTex WhiteOutTex;

		private JaldaFen_SECOND.DsMultiTex BlackOutTex;

		private JaldaFen_SECOND.DsMultiTex UnitBlackWakuSimpleTex;

		private JaldaFen_SECOND.DsMultiTex UnitTex;

		private JaldaFen.Tex2D LvTex;

		/// <summary>
		/// Set 0 draws the level and set 1 draws hp.
		/// </summary>
		private JaldaFen_SECOND.DsSuuji[] LvSuuji;

		private JaldaFen.Tex2D ShikinMojiTex;

		private JaldaFen_SECOND.DsSuuji ShikinSuuji;

		private JaldaFen_SECOND.DsMultiTex NoUnitTex;

		private JaldaFen.Tex2D UnitStatusTex;


		/// <summary>
		/// Only BLACK_WAKU, RED_SELECT and BLACK_CANNOT_SELECT draw a frame. NO and CANSELECT both
		/// fall through with no frame and a -1 offset.
		/// </summary>
		public enum WAKUTYPE
		{
			NO,
			BLACK_WAKU,
			RED_SELECT,
			BLACK_CANNOT_SELECT,
			CANSELECT
		}

		public UnitDrawController()
		{
			UnitBlackWakuTex = new JaldaFen_SECOND.DsMultiTex(0, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER,
				true, 64, 32, 64, 64);
			UnitBlackWakuTex.SetTexUV(0, 928, 768);
			UnitBlackWakuSimpleTex = new JaldaFen_SECOND.DsMultiTex(0, 2, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER,
				true, 64, 32, 64, 32);
			UnitBlackWakuSimpleTex.SetTexUV(0, 96, 640);
			UnitBlackWakuSimpleTex.SetTexUV(1, 288, 640);
			WhiteOutTex = new JaldaFen_SECOND.DsMultiTex(0, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER,
				true, 64, 32, 64, 32);
			WhiteOutTex.SetTexUV(0, 384, 640);
			BlackOutTex = new JaldaFen_SECOND.DsMultiTex(0, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER,
				true, 64, 32, 64, 32);
			BlackOutTex.SetTexUV(0, 480, 640);
			NoUnitTex = new JaldaFen_SECOND.DsMultiTex(0, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER,
				true, 64, 32, 64, 32);
			NoUnitTex.SetTexUV(0, 192, 640);
			// One portrait cell is created for each unit record that CL17D reports.
			int dataNum = CL17D.GetDataNum(FORMAT.UNIT, 0);
			UnitTex = new JaldaFen_SECOND.DsMultiTex(0, dataNum, JaldaFen_SECOND.DS_MULTITEX_TYPE.NO_CENTER, 
				true, 64, 32, 64, 32);
			for (int i = 0; i < dataNum; i++)
			{
				// Ten portraits per row, 96 pixels apart, starting at y 256; for example, i = 23
				// maps to x 288, y 448.
				UnitTex.SetTexUV(i, i % 10 * 96, i / 10 * 96 + 256);
			}

			LvTex = new JaldaFen.Tex2D(0, 1, 0, 0, 32, 32);
			LvTex.SetTexUV(0, 0, 736, 32, 32);
			LvSuuji = new JaldaFen_SECOND.DsSuuji[2];
			for (int j = 0; j < 2; j++)
			{
				JaldaFen.Tex2D tex2D = new JaldaFen.Tex2D(0, 10, 0, 0, 16, 32);
				for (int k = 0; k < 10; k++)
				{
					// Set j starts at x 32 + 160j, so set 0 covers x 32 to 191 and set 1 covers x
					// 192 to 351.
					tex2D.SetTexUV(k, 32 + 160 * j + 16 * k, 736, 16, 32);
				}
				LvSuuji[j] = new JaldaFen_SECOND.DsSuuji(tex2D, 11);
			}

			ShikinMojiTex = new JaldaFen.Tex2D(0, 1, 0, 0, 32, 16);
			ShikinMojiTex.SetTexUV(0, 352, 736, 32, 16);
			JaldaFen.Tex2D suujiTex = new JaldaFen.Tex2D(0, 10, 0, 0, 16, 16);
			for (int l = 0; l < 10; l++)
			{
				suujiTex.SetTexUV(l, 384 + 16 * l, 736, 16, 16);
			}
			// The cost digits start at x 384, just after the label cell that ends there.
			ShikinSuuji = new JaldaFen_SECOND.DsSuuji(suujiTex, 9);

			UnitStatusTex = new JaldaFen.Tex2D(0, 7, 0, 0, 64, 32);
			for (int m = 0; m < 7; m++)
			{
				// Seven overlays stacked in one column, indexed by the integer value of
				// UNIT_STATUS.
				UnitStatusTex.SetTexUV(m, 960, 256 + 32 * m, 64, 32);
			}
		}

		public void Draw(int unit_type, int x, int y, int alpha)
		{
			UnitTex.ChangeUseVertexNum(unit_type);
			UnitTex.Draw(x, y, alpha);
		}


		/// <summary>
		/// Layers are drawn in this order: frame, portrait, level label and digits, hp, cost label
		/// and cost digits. A level of 10 or more shifts the level 4 pixels left; for example,
		/// level 12 puts its label at x+23 and its digits at x+41.
		/// </summary>
		public void DrawWithBlackWaku(int unit_type, int x, int y, int alpha, int level, int hp, int cost)
		{
			UnitBlackWakuTex.Draw(x, y, alpha);
			Draw(unit_type, x + 1, y + 18, alpha);
			int lv_hosei_x = 0;
			if (level >= 10)
			{
				lv_hosei_x = -4;
			}
			LvTex.Draw(x + lv_hosei_x + 27, y + 1, alpha);
			LvSuuji[0].Draw(x + lv_hosei_x + 45, y, level, alpha, 0);
			LvSuuji[1].Draw(x + 82, y + 82, hp, alpha, 2);
			ShikinMojiTex.Draw(x + 18, y + 104, alpha);
			ShikinSuuji.Draw(x + 50, y + 104, cost, alpha, 0);
		}

		/// <summary>
		/// Framed types draw the frame at (x, y) and the portrait at (x+1, y+1); unframed types put
		/// the portrait at (x, y). RED_SELECT also lays a white overlay whose alpha is scaled to
		/// 0-100, so alpha 255 gives 100 and alpha 128 gives about 50.2. A negative hp hides the hp
		/// digits.
		/// </summary>
		public void DrawWithWaku_Simple(int unit_type, UnitDrawController.WAKUTYPE type, int hp, int x, int y, int alpha)
		{
			int hosei_x = -1;
			int hosei_y = -1;
			if (type != UnitDrawController.WAKUTYPE.NO)
			{
				if (type != UnitDrawController.WAKUTYPE.BLACK_WAKU)
				{
					if (type != UnitDrawController.WAKUTYPE.RED_SELECT)
					{
						if (type == UnitDrawController.WAKUTYPE.BLACK_CANNOT_SELECT)
						{
							hosei_x = 0;
							hosei_y = 0;
							UnitBlackWakuSimpleTex.ChangeUseVertexNum(1);
							UnitBlackWakuSimpleTex.Draw(x, y, alpha);
						}
					}
					else
					{
						hosei_x = 0;
						hosei_y = 0;
						UnitBlackWakuSimpleTex.ChangeUseVertexNum(1);
						UnitBlackWakuSimpleTex.Draw(x, y, alpha);
						WhiteOutTex.Draw(x + hosei_x + 1, y + hosei_y + 1, (float)(alpha / 255.0) * 100f);
					}
				}
				else
				{
					hosei_x = 0;
					hosei_y = 0;
					UnitBlackWakuSimpleTex.ChangeUseVertexNum(0);
					UnitBlackWakuSimpleTex.Draw(x, y, alpha);
				}
			}
			Draw(unit_type, x + hosei_x + 1, y + hosei_y + 1, alpha);
			if (hp >= 0)
			{
				LvSuuji[1].Draw(x + hosei_x + 82, y + hosei_y + 66, hp, alpha, 2);
			}
		}

		/// <summary>
		/// Returns -1 when the cursor is off the unit. Over the unit, it returns 0 for NG, 2 for
		/// ON_FRAME and 1 for ON_COMBO, each with the red frame. Any other button status keeps the
		/// black frame and -1.
		/// </summary>
		public int DrawBattleUnit(int unit_type, int hp, int x, int y, int alpha, int hyouji_status, UNIT_STATUS status)
		{
			int result = -1;
			UnitDrawController.WAKUTYPE type = UnitDrawController.WAKUTYPE.BLACK_WAKU;
			Microsoft.Xna.Framework.Point curPoint = JaldaFen.GV.P_Input.GetCurPoint();
			if (IsOnUnitBattle(x, y, curPoint))
			{
				JaldaFen.BUTTONSTATUS buttonData = JaldaFen.GV.P_Input.GetButtonData(JaldaFen.BUTTONDATA.A);
				if (buttonData != JaldaFen.BUTTONSTATUS.NG)
				{
					if (buttonData != JaldaFen.BUTTONSTATUS.ON_FRAME)
					{
						if (buttonData == JaldaFen.BUTTONSTATUS.ON_COMBO)
						{
							type = UnitDrawController.WAKUTYPE.RED_SELECT;
							result = 1;
						}
					}
					else
					{
						type = UnitDrawController.WAKUTYPE.RED_SELECT;
						result = 2;
					}
				}
				else
				{
					type = UnitDrawController.WAKUTYPE.RED_SELECT;
					result = 0;
				}
			}
			DrawWithWaku_Simple(unit_type, type, hp, x, y, alpha);
			// A hyouji_status of -1 darkens the card with a black overlay at 60 percent of alpha.
			if (hyouji_status == -1)
			{
				BlackOutTex.Draw(x + 1, y + 1, alpha * 0.6f);
			}
			if (status != UNIT_STATUS.NORMAL)
			{
				// The status overlay is drawn one pixel up and left, level with the frame.
				UnitStatusTex.ChangeUseVertexNum((int)status);
				UnitStatusTex.Draw(x - 1, y - 1, alpha);
			}
			return result;
		}

		/// <summary>
		/// Inclusive 85-pixel square from (x+1, y+1) to (x+85, y+85); for example, with x = 100,
		/// cursor x values 101 to 185 count as inside.
		/// </summary>
		public bool IsOnUnitBattle(int x, int y, Microsoft.Xna.Framework.Point curpo)
		{
			int left = x + 1;
			int top = y + 1;
			return curpo.X >= left && left + 84 >= curpo.X && curpo.Y >= top && top + 84 >= curpo.Y;
		}

		/// <summary>
		/// With a non-zero waku, only the empty slot and any darkening are drawn, and the cursor
		/// result is ignored. With waku 0, the red-select frame is also drawn at (x-1, y-1) when a
		/// hover check was requested and the cursor is inside.
		/// </summary>
		public void DrawNoUnit(int x, int y, int waku, int hyouji_status, int alpha, bool isneed_cursolhantei)
		{
			int cursol_on = 0;
			if (isneed_cursolhantei)
			{
				Microsoft.Xna.Framework.Point curPoint = JaldaFen.GV.P_Input.GetCurPoint();
				if (IsOnUnitBattle(x, y, curPoint))
				{
					cursol_on = 1;
				}
			}
			if (waku != 0)
			{
				NoUnitTex.Draw(x, y, alpha);
				if (hyouji_status == -1)
				{
					BlackOutTex.Draw(x, y, alpha * 0.6f);
					return;
				}
			}
			else
			{
				NoUnitTex.Draw(x, y, alpha);
				if (hyouji_status == -1)
				{
					BlackOutTex.Draw(x, y, alpha * 0.6f);
				}
				if (cursol_on == 1)
				{
					UnitBlackWakuSimpleTex.ChangeUseVertexNum(1);
					UnitBlackWakuSimpleTex.Draw(x - 1, y - 1, alpha);
				}
			}
		}

		/// <summary>
		/// Draws only the red-select frame, and only when the cursor is inside the card's hit
		/// square.
		/// </summary>
		public void DrawOnlyCursolRedWaku(int x, int y, Microsoft.Xna.Framework.Point curpo, int alpha)
		{
			if (!IsOnUnitBattle(x, y, curpo))
			{
				return;
			}
			UnitBlackWakuSimpleTex.ChangeUseVertexNum(1);
			UnitBlackWakuSimpleTex.Draw(x, y, alpha);
		}


		/// <summary>
		/// Frees every texture created in the constructor, including both level digit sets, then
		/// calls the empty Dispose.
		/// </summary>
		public void End()
		{
			JaldaFen_SECOND.DsFunc.End(UnitBlackWakuTex);
			JaldaFen_SECOND.DsFunc.End(WhiteOutTex);
			JaldaFen_SECOND.DsFunc.End(BlackOutTex);
			JaldaFen_SECOND.DsFunc.End(UnitBlackWakuSimpleTex);
			JaldaFen_SECOND.DsFunc.End(UnitTex);
			JaldaFen.DdUtility.End(LvTex);
			JaldaFen_SECOND.DsFunc.End(LvSuuji);
			JaldaFen.DdUtility.End(ShikinMojiTex);
			JaldaFen_SECOND.DsFunc.End(ShikinSuuji);
			JaldaFen_SECOND.DsFunc.End(NoUnitTex);
			JaldaFen.DdUtility.End(UnitStatusTex);
			Dispose();
		}

		public void Dispose()
		{
		}
	}
}
