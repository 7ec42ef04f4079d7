/*
 * Holds the cursor and selection state and the per-faction game data that sits behind the map.
 * CursolSystem keeps point and unit indices, with -1 meaning none, and turns a CURMODE into one
 * status for units and one for points. SeiryokuData is built from one row of CL17D data and owns
 * the action list, the unit templates, two working copies of each template, and HeishiList.
 * InitForStartGame then claims map points in GAMEGLOBAL.MapPo and fills each Heishi with randomly
 * chosen units. Save and Load on SeiryokuData, UnitData and ActionItemData stream fields in fixed
 * orders that must match each other exactly.
 */
using JaldaFen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRENEX
{
    /// <summary>
    /// Cursor and selection state: each index field uses -1 for "nothing under the cursor" or
    /// "nothing selected", and CurUnit and CurPoint say what the units and the points may do in the
    /// current mode.
    /// </summary>
    public class CursolSystem
    {
        public enum CURMODE
        {
            NOTSELECT,
            UNIT_CURSOL,
            UNIT_SELECT,
            UNIT_SELECTMODE,
            POINT_CURSOL,
            POINT_SELECTMODE,
        };


        public enum CURSTATUS
        {
            CANNOT_CURSOL,
            CAN_CURSOL,
            CAN_SELECT,
            ONLY_SELECTEDITEM_SELECT,
            ONLY_RINSETU_POINT,
        };

        public int SelectedPointNum = -1;
        public int CursolPointNum = -1;
        public int SelectedHeishiNum = -1;
        public int SelectedHeishiSeiryokuNum = -1;
        public int CursolHeishiNum = -1;
        public int CursolHeishiSeiryokuNum = -1;
        public CURSTATUS CurUnit = CURSTATUS.CAN_SELECT;
        public CURSTATUS CurPoint = CURSTATUS.CAN_SELECT;
        public CURMODE CurMode;
        public bool IsNotOnClickItem;

        /// <summary>
        /// The statuses are set directly here, not through Set, so CurMode keeps its default, the
        /// first enum member NOTSELECT; the result matches Set(NOTSELECT).
        /// </summary>
        public CursolSystem()
        {
            Init();
            CurUnit = CURSTATUS.CAN_SELECT;
            CurPoint = CURSTATUS.CAN_SELECT;
        }

        public void Init()
        {
            CursolPointNum = -1;
            SelectedPointNum = -1;
            CursolHeishiNum = -1;
            CursolHeishiSeiryokuNum = -1;
            SelectedHeishiNum = -1;
            SelectedHeishiSeiryokuNum = -1;
        }

        /// <summary>
        /// Clears the same six indices as Init, then sets IsNotOnClickItem to true only when
        /// GV.IsTouchScreen is true and to false otherwise.
        /// </summary>
        public void UpDate()
        {
            CursolPointNum = -1;
            SelectedPointNum = -1;
            CursolHeishiNum = -1;
            CursolHeishiSeiryokuNum = -1;
            SelectedHeishiNum = -1;
            SelectedHeishiSeiryokuNum = -1;
            IsNotOnClickItem = true;
            if (!JaldaFen.GV.IsTouchScreen)
            {
                IsNotOnClickItem = false;
            }
        }

        /// <summary>
        /// Stores the mode and derives the status pair from it; for example, UNIT_SELECT gives
        /// units ONLY_SELECTEDITEM_SELECT and points ONLY_RINSETU_POINT. UNIT_CURSOL and
        /// POINT_CURSOL produce the same pair, as do UNIT_SELECTMODE and POINT_SELECTMODE, so only
        /// CurMode tells those modes apart.
        /// </summary>
        public void Set(CURMODE mode)
        {
            CurMode = mode;
            switch (mode)
            {
                case CURMODE.NOTSELECT:
                    CurUnit = CURSTATUS.CAN_SELECT;
                    CurPoint = CURSTATUS.CAN_SELECT;
                    break;
                case CURMODE.UNIT_CURSOL:
                    CurUnit = CURSTATUS.CAN_SELECT;
                    CurPoint = CURSTATUS.CANNOT_CURSOL;
                    break;
                case CURMODE.UNIT_SELECT:
                    CurUnit = CURSTATUS.ONLY_SELECTEDITEM_SELECT;
                    CurPoint = CURSTATUS.ONLY_RINSETU_POINT;
                    break;
                case CURMODE.UNIT_SELECTMODE:
                    CurUnit = CURSTATUS.CANNOT_CURSOL;
                    CurPoint = CURSTATUS.CANNOT_CURSOL;
                    break;
                case CURMODE.POINT_CURSOL:
                    CurUnit = CURSTATUS.CAN_SELECT;
                    CurPoint = CURSTATUS.CANNOT_CURSOL;
                    break;
                case CURMODE.POINT_SELECTMODE:
                    CurUnit = CURSTATUS.CANNOT_CURSOL;
                    CurPoint = CURSTATUS.CANNOT_CURSOL;
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Runtime data for one faction, keyed by CL17D_Num. Create it with the constructor, then call
    /// InitForStartGame, either directly or through Save with isinit, or call Load to fill it in.
    /// </summary>
    public class SeiryokuData : IDisposable
    {
        public enum SEIRYOKU_TYPE
        {
            PRIME,
            SECOND,
        };

        /// <summary>
        /// The constructor always sets PRIME; nothing in this class assigns SECOND.
        /// </summary>
        public SEIRYOKU_TYPE Type;
        public int _SpecialPoint;
        public int SpecialPoint { get { return _SpecialPoint; } set { _SpecialPoint = value; } }

        public int Shikin;
        public float Bussi;
        public int GunjiGijyutu_Base;
        public int MajyutuGijyutu_Base;
        public int GunjiGijyutu_Up;
        public int MajyutuGijyutu_Up;
        /// <summary>
        /// The base and the bonus are stored uncapped, and the sum is clamped only when read. For
        /// example, 700 + 400 reads as 999. There is no lower bound.
        /// </summary>
        public int GunjiGijyutu { get { int d = GunjiGijyutu_Base + GunjiGijyutu_Up; if (d > 999) d = 999; return d; } }
        public int MajyutuGijyutu { get { int d = MajyutuGijyutu_Base + MajyutuGijyutu_Up; if (d > 999) d = 999; return d; } }

        public int _GunjiNaiseiPoint;
        public int GunjiNaiseiPoint { get { return _GunjiNaiseiPoint; } set { _GunjiNaiseiPoint = value; } }
        public int GunjiNaiseiPower;
        public int GaikouTyouryakuPower;
        /// <summary>
        /// These bases are set only in the constructor, from the same columns InitForStartGame uses
        /// for the two Power fields. Save does not write them, so a loaded object keeps its
        /// constructor values.
        /// </summary>
        private int GunjiNaisei_Base;
        private int GaikouTyouryaku_Base;

        public int GunjiNaisei_Up;
        public int GaikouTyouryaku_Up;

        public int CurGunjiNaisei { get { int d = GunjiNaisei_Base + GunjiNaisei_Up; if (d > 999) d = 999; return d; } }
        public int CurGaikouTyouryaku { get { int d = GaikouTyouryaku_Base + GaikouTyouryaku_Up; if (d > 999) d = 999; return d; } }

        public int GaikouTyouryakuPoint;

        /// <summary>
        /// Built in dataset order with empty names skipped. Load overwrites these entries in place
        /// by index, so it depends on the constructor having built the same list.
        /// </summary>
        public List<ActionItemData> ActionList;
        public List<UnitData> UnitList_Base;
        /// <summary>
        /// Holds one inner list per entry of UnitList_Base, each with two copies made by the
        /// UnitData copy constructor. Save writes both counts, and Load uses them as loop bounds.
        /// </summary>
        public List<List<UnitData>> UnitList_Set;
        public List<HeishiData> HeishiList;

        /// <summary>
        /// Index into CL17D.SDataSet and the faction table; it is also compared with
        /// MapPoint.CurSeiryoku to decide which points this faction owns.
        /// </summary>
        public int CL17D_Num = -1;

        /// <summary>
        /// Each name is resolved to a data index with SearchData. When the lookup returns -1, a
        /// message box shows the missing name.
        /// </summary>
        public SeiryokuData(int cl17d_num)
        {
            Type = SEIRYOKU_TYPE.PRIME;
            CL17D_Num = cl17d_num;
            ActionList = new List <ActionItemData>();
            UnitList_Base = new List<UnitData>();
            CL17D.SEIRYOKU_DATASET sd = CL17D.SDataSet[cl17d_num];
            // ActionLevel is indexed in parallel with ActionName, so it must be at least as long.
            for (int i = 0; i < sd.ActionName.Length; i++)
            {
                if(sd.ActionName[i] == "")
                {
                    continue;
                }
                int action_num = CL17D.SearchData(FORMAT.ACTION, 0, DACTION.NAME, sd.ActionName[i]);
                if(action_num == -1)
                {
                    MsgBox.Show("アクション名がありません："+ sd.ActionName[i]);
                }
                ActionList.Add(new ActionItemData(action_num, sd.ActionLevel[i]));
            }
            // UnitLevel and UnitRatio are read in parallel with UnitName, in the same way as the
            // action arrays above.
            for (int i = 0; i < sd.UnitName.Length; i++)
            {
                if (sd.UnitName[i] == "")
                {
                    continue;
                }
                int unit_num = CL17D.SearchData(FORMAT.UNIT, 0, DUNIT.NAME, sd.UnitName[i]);
                if (unit_num == -1)
                {
                    MsgBox.Show("ユニット名がありません：" + sd.UnitName[i]);
                }
                UnitList_Base.Add(new UnitData(unit_num, sd.UnitLevel[i], sd.UnitRatio[i]));
            }
            // The copy constructor turns each template's Ratio into HP: for example, ratio 5 gives
            // HP_Base 5 and HP_ForSet 10.
            UnitList_Set = new List<List<UnitData>>();
            for (int i = 0; i < UnitList_Base.Count; i++)
            {
                UnitList_Set.Add(new List<UnitData>());
                for (int j = 0; j < 2; j++)
                {
                    UnitList_Set[i].Add(new UnitData(UnitList_Base[i]));
                }
            }
            HeishiList = new List<HeishiData>();
            GunjiNaisei_Base = CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAISEI_GUNJI_POWER, cl17d_num);
            GaikouTyouryaku_Base = CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.GAIKOU_TYOURYAKU_POWER, cl17d_num);

            GunjiNaisei_Up = 0;
            GaikouTyouryaku_Up = 0;

        }
        /// <summary>
        /// Claims map points, sets starting resources, and builds one Heishi per owned point. A
        /// regular faction reads point indices from columns POINT_0 to POINT_16 of its row, where
        /// -1 marks an unused slot. DOKURITU_SEIRYOKU instead takes every point whose CurSeiryoku
        /// is still -1, so it must run after the other factions have claimed theirs. That branch
        /// reads GAMEGLOBAL.MapPo directly rather than po_list.
        /// </summary>
        public void InitForStartGame(ref List<MapPoint> po_list)
        {
            if (CL17D_Num != CL17C.DOKURITU_SEIRYOKU)
            {
                for (int i = (int)DSEIRYOKU.POINT_0; i <= (int)DSEIRYOKU.POINT_16; i++)
                {
                    int pnum = CL17D.GetInt(FORMAT.SEIRYOKU, 0, i, CL17D_Num);
                    if (pnum == -1)
                    {
                        continue;
                    }
                    po_list[pnum].InitSeiryoku = CL17D_Num;
                    po_list[pnum].CurSeiryoku = CL17D_Num;
                }
            }
            else
            {
                for(int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                {
                    if(GAMEGLOBAL.MapPo[i].CurSeiryoku == -1)
                    {
                        GAMEGLOBAL.MapPo[i].InitSeiryoku= CL17D_Num;
                        GAMEGLOBAL.MapPo[i].CurSeiryoku = CL17D_Num;
                    }
                }
            }
            // GetAllPointNum scans GAMEGLOBAL.MapPo, so this count must come after the claiming
            // above. With 6 points, Shikin and Bussi both start at 60.
            int pointnum = GetAllPointNum().Count;
            Shikin = pointnum * 10;
            Bussi = pointnum * 10;
            GunjiGijyutu_Base = CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.GUNJI_GIJYUTU, CL17D_Num);
            MajyutuGijyutu_Base = CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.MAJYUTU_GIJYUTU, CL17D_Num);
            GunjiNaiseiPower = CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAISEI_GUNJI_POWER, CL17D_Num);
            GaikouTyouryakuPower = CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.GAIKOU_TYOURYAKU_POWER, CL17D_Num);
            GunjiNaisei_Up = 0;
            GaikouTyouryaku_Up = 0;
            // Both point pools start at 15 for every faction.
            GunjiNaiseiPoint = 15;
            GaikouTyouryakuPoint = 15;
            if (CL17D_Num != CL17C.DOKURITU_SEIRYOKU)
            {
                for (int i = (int)DSEIRYOKU.POINT_0; i <= (int)DSEIRYOKU.POINT_16; i++)
                {
                    int pnum = CL17D.GetInt(FORMAT.SEIRYOKU, 0, i, CL17D_Num);
                    if (pnum == -1)
                    {
                        continue;
                    }
                    HeishiList.Add(new HeishiData(CL17D_Num, pnum));
                    // Each Heishi gets a 2 × BUTAI_TATE grid: the first index is butai_x (0 or 1)
                    // and the second is u_count. Every cell copies the first copy of a randomly
                    // chosen template and then multiplies its HP by four. For a ratio-5 template,
                    // the first pick gets MaxHP 10 × 4 = 40. UnitSet then resets that copy's
                    // HP_ForSet to HP_Base, so later picks of the same template give 5 × 4 = 20.
                    for (int u_count = 0; u_count < CL17C.BUTAI_TATE; u_count++)
                    {
                        for (int butai_x = 0; butai_x < 2; butai_x++)
                        {
                            int num = JaldaFen.DdUtility.GetRandomNum(0, UnitList_Set.Count);
                            UnitData unitdat = UnitList_Set[num][0];
                            // This is a placeholder built from data index 0; UnitSet on the next
                            // line overwrites its identity and HP from the template.
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count] = new UnitData(0, false);
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count].UnitSet(CL17D_Num, unitdat);
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count].MaxHP *= 4;
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count].CurHP *= 4;
                        }
                    }
                }

            }
            else
            {
                // One Heishi is created for each point this faction now holds, using the map point
                // index i.
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                {
                    if (GAMEGLOBAL.MapPo[i].CurSeiryoku != CL17D_Num)
                    {
                        continue;
                    }
                    HeishiList.Add(new HeishiData(CL17D_Num, i));
                    for (int u_count = 0; u_count < CL17C.BUTAI_TATE; u_count++)
                    {
                        for (int butai_x = 0; butai_x < 2; butai_x++)
                        {
                            int num = JaldaFen.DdUtility.GetRandomNum(0, UnitList_Set.Count);
                            UnitData unitdat = UnitList_Set[num][0];
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count] = new UnitData(0, false);
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count].UnitSet(CL17D_Num, unitdat);
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count].MaxHP *= 4;
                            HeishiList[HeishiList.Count - 1].UnitList[butai_x, u_count].CurHP *= 4;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With isinit, the game is first set up through InitForStartGame, so a new game is
        /// initialised and written in one call. Every write below must stay in the same order and
        /// type as the reads in Load; Bussi is written as a float.
        /// </summary>
        public void Save(JaldaFen.DdSW sw, bool isinit)
        {
            if (isinit)
            {
                InitForStartGame(ref GAMEGLOBAL.MapPo);
            }
            sw.Write(Shikin);
            sw.Write(Bussi);
            sw.Write(GunjiGijyutu_Base);
            sw.Write(MajyutuGijyutu_Base);
            sw.Write(GunjiNaiseiPoint);
            sw.Write(GaikouTyouryakuPoint);
            sw.Write(SpecialPoint);
            sw.Write(GunjiNaiseiPower);
            sw.Write(GaikouTyouryakuPower);
            sw.Write(GunjiNaisei_Up);
            sw.Write(GaikouTyouryaku_Up);
            // Only UnitList_Set[0].Count is written as the inner size; every inner list is built
            // with two entries.
            sw.Write(UnitList_Set.Count);
            sw.Write(UnitList_Set[0].Count);
            for (int i = 0; i < UnitList_Set.Count; i++)
            {
                for (int j = 0; j < UnitList_Set[i].Count; j++)
                {
                    UnitList_Set[i][j].Save(sw, isinit);
                }
            }
            sw.Write(HeishiList.Count(h => h != null));   //DeleteHeishi が残した空きは書かない
            for (int i = 0; i < HeishiList.Count; i++)
            {
                if (HeishiList[i] != null) HeishiList[i].Save(sw, isinit);
            }
            sw.Write(ActionList.Count);
            for (int i = 0; i < ActionList.Count; i++)
            {
                ActionList[i].Save(sw, isinit);
            }
        }
        /// <summary>
        /// Reads in exactly the order Save writes. Unit copies and actions are loaded into existing
        /// objects, so this instance must have been constructed from the same CL17D_Num. HeishiList
        /// is rebuilt from scratch. Because Save skips null slots, the loaded list has no gaps and
        /// later entries move to lower indices.
        /// </summary>
        public void Load(JaldaFen.DdSR sr)
        {
            Shikin = sr.ReadInt();
            Bussi = sr.ReadFloat();
            GunjiGijyutu_Base = sr.ReadInt();
            MajyutuGijyutu_Base = sr.ReadInt();
            GunjiNaiseiPoint = sr.ReadInt();
            GaikouTyouryakuPoint = sr.ReadInt();
            SpecialPoint = sr.ReadInt();
            GunjiNaiseiPower = sr.ReadInt();
            GaikouTyouryakuPower = sr.ReadInt();
            GunjiNaisei_Up = sr.ReadInt();
            GaikouTyouryaku_Up = sr.ReadInt();
            int first_num = sr.ReadInt();
            int second_num = sr.ReadInt();
            for (int i = 0; i < first_num; i++)
            {
                for (int j = 0; j < second_num; j++)
                {
                    UnitList_Set[i][j].Load(sr);
                }
            }
            HeishiList.Clear();
            int count = sr.ReadInt();
            for (int i = 0; i < count; i++)
            {
                // The Heishi is created with point 0 as a placeholder, and its Load call then
                // fills in the saved state.
                HeishiList.Add(new HeishiData(CL17D_Num, 0));
                HeishiList[i].Load(sr);
            }
            int action_count = sr.ReadInt();
            for (int i = 0; i < action_count; i++)
            {
                ActionList[i].Load(sr);
            }

        }
        /// <summary>
        /// A linear scan that returns owned point indices in ascending order, or an empty list when
        /// the faction holds no points.
        /// </summary>
        public List<int> GetAllPointNum()
        {
            List<int> list = new List<int>();
            for (int pcount = 0; pcount < GAMEGLOBAL.MapPo.Count; pcount++)
            {
                if (GAMEGLOBAL.MapPo[pcount].CurSeiryoku == CL17D_Num)
                {
                    list.Add(pcount);
                }
            }
            return list;
        }

        /// <summary>
        /// The per-point float incomes are summed first and truncated only once. For example, 2.6 +
        /// 2.6 gives 5, not the 4 that truncating each point would give.
        /// </summary>
        public int CalcShikinSyuunyuu()
        {
            float syuunyuu = 0;
            List<int> list = GetAllPointNum();
            for (int i = 0; i < list.Count; i++)
            {
                syuunyuu += GAMEGLOBAL.MapPo[list[i]].GetShikinSyuunyuu();
            }

            return (int)syuunyuu;
        }
        public int CalcBusshiSyuunyuu()
        {
            float syuunyuu = 0;
            List<int> list = GetAllPointNum();
            for (int i = 0; i < list.Count; i++)
            {
                syuunyuu += GAMEGLOBAL.MapPo[list[i]].GetBusshiSyuunyuu();
            }

            return (int)syuunyuu;
        }
        /// <summary>
        /// Uses the same sum-then-truncate pattern as the income methods.
        /// </summary>
        public int CalcGunjiNaiseiUp()
        {
            float up = 0;
            List<int> list = GetAllPointNum();
            for (int i = 0; i < list.Count; i++)
            {
                up += GAMEGLOBAL.MapPo[list[i]].GetGunjiNaiseiUp();
            }

            return (int)up;
        }
        public int CalcGaikouTyouryakuUp()
        {
            float up = 0;
            List<int> list = GetAllPointNum();
            for (int i = 0; i < list.Count; i++)
            {
                up += GAMEGLOBAL.MapPo[list[i]].GetGaikouTyouryuakuUp();
            }

            return (int)up;
        }
        /// <summary>
        /// The per-point values are ints, so the sum needs no truncation.
        /// </summary>
        public int CalcGunjiGijyutuiUp()
        {
            int up = 0;
            List<int> list = GetAllPointNum();
            for (int i = 0; i < list.Count; i++)
            {
                up += GAMEGLOBAL.MapPo[list[i]].GetGunjiGijyutuUp();
            }

            return up;
        }
        public int CalcMajyutuGijyutuUp()
        {
            int up = 0;
            List<int> list = GetAllPointNum();
            for (int i = 0; i < list.Count; i++)
            {
                up += GAMEGLOBAL.MapPo[list[i]].GetMajyutuGijyutuUp();
            }

            return up;
        }

        /// <summary>
        /// Deleting the last index removes it and then trims any trailing null slots left by
        /// earlier deletes. For example, [A, null, null, B] with num 3 becomes [A]. Any other index
        /// is ended and set to null, so later entries keep their indices. Code that walks
        /// HeishiList must therefore skip nulls, as Save and End do.
        /// </summary>
        public void DeleteHeishi(int num)
        {
            if (HeishiList.Count - 1 == num)
            {
                HeishiList.RemoveAt(num);
                while (true)
                {
                    if (HeishiList.Count == 0)
                    {
                        break;
                    }
                    if (HeishiList[HeishiList.Count - 1] != null)
                    {
                        break;
                    }
                    HeishiList.RemoveAt(HeishiList.Count - 1);
                }
                return;
            }
            HeishiList[num].End();
            HeishiList[num] = null;
        }
        public void Dispose()
        {

        }
        /// <summary>
        /// Ends every owned unit and non-null Heishi before clearing the action, base unit and
        /// Heishi lists.
        /// </summary>
        public void End()
        {
            ActionList.Clear();
            for (int i = 0; i < UnitList_Base.Count; i++)
            {
                UnitList_Base[i].End();
            }
            for (int i = 0; i < UnitList_Set.Count; i++)
            {
                for (int j = 0; j < UnitList_Set[i].Count; j++)
                {
                    UnitList_Set[i][j].End();
                }
            }
            UnitList_Base.Clear();
            for (int i = 0; i < HeishiList.Count; i++)
            {
                if (HeishiList[i] != null) HeishiList[i].End();
            }
            HeishiList.Clear();
            Dispose();
        }
    }

    /// <summary>
    /// An action whose cost falls over time from Cost_Base to a floor of 1, and is reset after use
    /// through AfterSetFunc.
    /// </summary>
    public class ActionItemData
    {
        public int CL17D_Num = -1;
        public int Level_Base = -1;
        public int Cost_Base = 1;
        public int CurCost = -1;
        public int NeedSpecialPointCost;
        public float CurTime;
        public ActionItemData(int cl17dnum, int level_base)
        {
            CL17D_Num = cl17dnum;
            Level_Base = level_base;
            // A higher level gives a lower starting cost: level 3 gives 7. Nothing clamps it here;
            // CalcTime keeps CurCost at 1 or more.
            Cost_Base = 10 - level_base;
            Init();
            NeedSpecialPointCost = CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TOKUSYU, cl17dnum);
        }

        private void Init()
        {
            CurCost = Cost_Base;
            CurTime = 0;
        }
        /// <summary>
        /// Time accumulates at twice delta_time, and each full 100 lowers the cost by one. For
        /// example, from 0 a delta of 60 gives 120, which drops the cost once and leaves 20. The
        /// loop handles several steps from one large delta, and time keeps accumulating after the
        /// cost reaches 1.
        /// </summary>
        public void CalcTime(float delta_time)
        {
            CurTime += delta_time * 2;
            while (CurTime >= 100f)
            {
                CurTime -= 100f;
                CurCost--;
                if (CurCost < 1)
                {
                    CurCost = 1;
                }
            }
        }
        public void AfterSetFunc()
        {
            CurCost = Cost_Base;
            CurTime = 0;
        }
        /// <summary>
        /// With isinit, cost and time are reset before writing. Only CurTime and CurCost are
        /// stored; the level, Cost_Base and NeedSpecialPointCost come from the constructor.
        /// </summary>
        public void Save(JaldaFen.DdSW sw, bool isinit)
        {
            if (isinit)
            {
                Init();
            }
            sw.Write(CurTime);
            sw.Write(CurCost);
        }
        public void Load(JaldaFen.DdSR sr)
        {
            CurTime = sr.ReadFloat();
            CurCost = sr.ReadInt();
        }
    }

    /// <summary>
    /// One unit slot. The data index sets the name, category and cost, and HP and level come from a
    /// template through UnitSet.
    /// </summary>
    public class UnitData : IDisposable
    {
        public string UnitName = "";
        public int Level_Base = -1;
        public int Ratio = -1;
        public int Cost_Base = -1;
        public int Seni = 100;
        public CATEGOLY Categoly;
        public int Level_ForIkusei;
        public int Exp_ForIkusei;
        public int HP_Base;
        public float HP_ForSet;
        public int MaxHP;
        public int _CurHP;
        public int CurHP { get { return _CurHP; } set { _CurHP = value; } }
        public int Level_ForSet;
        public UNIT_STATUS _Status = UNIT_STATUS.NORMAL;
        public UNIT_STATUS Status { get { return _Status; } set { _Status = value; } }
        public int UnitLank;
        public int SupportHP;

        public int PrevCurHP;
        public int PrevMaxHP;
        public int CL17D_Num = -1;
        /// <summary>
        /// After Init, Categoly is set again: only the STANDARD category text gives STANDARD, and
        /// anything else gives ADVANCE. Units built by this constructor therefore end up in one of
        /// those two categories.
        /// </summary>
        public UnitData(int cl17d_num, int level_base, int ratio)
        {
            Init(cl17d_num);
            Level_Base = level_base;
            Ratio = ratio;
            if(CL17D.GetString(FORMAT.UNIT, 0, DUNIT.CATEGOLY, cl17d_num) == "基本")
            {
                Categoly = CATEGOLY.STANDARD;
            }
            else
            {
                Categoly = CATEGOLY.ADVANCE;
            }
        }
        /// <summary>
        /// Sets the index and derives Categoly, UnitName and Cost_Base from the data row. An
        /// unknown category text shows a message and leaves Categoly unchanged. Init also resets
        /// Exp_ForIkusei, Level_ForIkusei, Seni and Status, but leaves the HP and level fields
        /// untouched.
        /// </summary>
        public void Init(int cl17d_num)
        {
            CL17D_Num = cl17d_num;
            switch (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.CATEGOLY, cl17d_num))
            {
                case "基本":
                    Categoly = CATEGOLY.STANDARD;
                    break;
                case "発展":
                    Categoly = CATEGOLY.ADVANCE;
                    break;
                case "魔工匠":
                    Categoly = CATEGOLY.MAKOUSYOU;
                    break;
                case "黒い霧":
                    Categoly = CATEGOLY.KUROIKIRI;
                    break;
                default:
                    MsgBox.Show("登録されていないカテゴリーです");
                    break;
            }
            UnitName = CL17D.GetString(FORMAT.UNIT, 0, DUNIT.NAME, cl17d_num);
            // Cost_Base is 30 for STANDARD and ADVANCE and 0 for every other category.
            switch (Categoly)
            {
                case CATEGOLY.STANDARD:
                    Cost_Base = 30;
                    break;
                case CATEGOLY.ADVANCE:
                    Cost_Base = 30;
                    break;
                default:
                    Cost_Base = 0;
                    break;
            }
            Exp_ForIkusei = 0;
            Level_ForIkusei = 0;
            Seni = 100;
            Status = UNIT_STATUS.NORMAL;
        }
        public UnitData(int cl17d_num, bool isikusei)
        {
            Init(cl17d_num);
            Level_Base = 0;
            Ratio = 0;
        }
        /// <summary>
        /// Builds a template from a base entry: Level_ForSet comes from the source's Level_Base,
        /// HP_Base from its Ratio, and HP_ForSet is twice the Ratio.
        /// </summary>
        public UnitData(UnitData unit_ref)
        {
            Init(unit_ref.CL17D_Num);
            Level_Base = unit_ref.Level_Base;
            Level_ForSet = unit_ref.Level_Base;
            HP_Base = unit_ref.Ratio;
            HP_ForSet = unit_ref.Ratio * 2;
        }

        /// <summary>
        /// Takes on the template's data index and HP. A MAKOUSYOU template passes on its current
        /// MaxHP and CurHP. Any other template passes HP_ForSet, truncated to int, along with its
        /// levels and HP_Base, and its own HP_ForSet is then set back to HP_Base. Both paths return
        /// true.
        /// </summary>
        public bool UnitSet(int snum, UnitData unit_forset)
        {
            if(unit_forset.Categoly == CATEGOLY.MAKOUSYOU)
            {
                CL17D_Num = unit_forset.CL17D_Num;
                Init(CL17D_Num);
                MaxHP = unit_forset.MaxHP;
                CurHP = unit_forset.CurHP;
                Seni = 100;
                Status = UNIT_STATUS.NORMAL;
            }
            else
            {
                CL17D_Num = unit_forset.CL17D_Num;
                Init(CL17D_Num);
                MaxHP = (int)unit_forset.HP_ForSet;
                CurHP = (int)unit_forset.HP_ForSet;
                HP_Base = unit_forset.HP_Base;
                Level_Base = unit_forset.Level_Base;
                Level_ForSet = unit_forset.Level_ForSet;
                unit_forset.HP_ForSet = unit_forset.HP_Base;
                Seni = 100;
                Status = UNIT_STATUS.NORMAL;
            }
            return true;
        }
        public float CalcUpHP_Plus(int snum)
        {
            // Reads GAMEGLOBAL.SDataList[snum], so snum must be a valid index there. Each
            // technology value is capped at 999, so mul is at most 1 + 1998 / 200 = 10.99.
            float mul = 1 + (GAMEGLOBAL.SDataList[snum].GunjiGijyutu + GAMEGLOBAL.SDataList[snum].MajyutuGijyutu) / 200f;
            // For example, technologies 100 and 100 give mul 2, and HP_Base 10 at Level_ForSet 3
            // gives 10 × 1.2 × 2 = 24. At level 1 the level factor is exactly 1.
            return (HP_Base * (1 + ((Level_ForSet - 1) * 0.1f))) * mul;
        }
        /// <summary>
        /// CL17D_Num is written before the optional Init, and Init then resets Exp_ForIkusei,
        /// Level_ForIkusei and Seni before they are written. Name, category and Cost_Base are not
        /// stored; Load rebuilds them through Init.
        /// </summary>
        public void Save(JaldaFen.DdSW sw, bool isinit)
        {
            sw.Write(CL17D_Num);
            if (isinit)
            {
                Init(CL17D_Num);
            }
            sw.Write(Level_ForIkusei);
            sw.Write(Exp_ForIkusei);
            sw.Write(HP_Base);
            sw.Write(HP_ForSet);
            sw.Write(MaxHP);
            sw.Write(CurHP);
            sw.Write(Level_ForSet);
            sw.Write(Seni);
        }
        /// <summary>
        /// Init runs right after the index is read so that the name, category and cost are restored
        /// before the stored fields overwrite the rest.
        /// </summary>
        public void Load(JaldaFen.DdSR sr)
        {
            CL17D_Num = sr.ReadInt();
            Init(CL17D_Num);
            Level_ForIkusei = sr.ReadInt();
            Exp_ForIkusei = sr.ReadInt();
            HP_Base = sr.ReadInt();
            HP_ForSet = sr.ReadFloat();
            MaxHP = sr.ReadInt();
            CurHP = sr.ReadInt();
            Level_ForSet = sr.ReadInt();
            Seni = sr.ReadInt();
        }

        public void Dispose()
        {
        }
        public void End()
        {
            Dispose();
        }
    }
    /// <summary>
    /// Links a MAKOUSYOU slot to a unit index: slot 2 maps to MAKOUSYOU_START_UNIT_NUM + 2.
    /// </summary>
    public class MakousyouData : IDisposable
    {
        public int MakousyouNum = -1;
        public int UnitNum = -1;
        public MakousyouData(int makousyou_num)
        {
            MakousyouNum = makousyou_num;
            UnitNum = CL17C.MAKOUSYOU_START_UNIT_NUM + makousyou_num;
        }
        public void End()
        {
            Dispose();
        }

        public void Dispose()
        {

        }
    }
    /// <summary>
    /// Holds only the item's data index; End and Dispose release nothing.
    /// </summary>
    public class ItemData : IDisposable
    {
        public int CL17Num = -1;

        public ItemData(int cl17num)
        {
            CL17Num = cl17num;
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
