/*
 * Runs the decision making of the computer-controlled factions over the shared map and faction
 * tables in GAMEGLOBAL. The controller keeps one EnemyThinkData per faction and one
 * EnemyThinkPoData per map point number, and links each point entry to the entries of its
 * neighbours. Each MainFunc pass first rebuilds which points each faction owns. It then recomputes
 * each point's strength and attack state, sums each faction's TotalPower and lets points react to
 * attacks. Last, each non-player faction takes its turn: it spends points on actions, recruits and
 * reinforces units, counts down WaitBattleTimer toward an attack and picks an action for each
 * unit. Save and Load write and read only each faction's timer and MapPoint_Weak after a marker
 * string, so both must see the factions in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using GALRENEX.GALRENEX_Event;

namespace GALRENEX
{
    /// <summary>
    /// Owns the per-faction and per-point think data. EnemyDataList is indexed by faction number
    /// and EnemyPointList by map point number, and the constructor fills both once.
    /// </summary>
    public class EnemyThinkController
    {
        /// <summary>
        /// Think state for one faction, identified by CL17D_Num. It reads and spends that faction's
        /// entry in GAMEGLOBAL.SDataList and looks up point data through Controller_Ref.
        /// </summary>
        public class EnemyThinkData
        {
            /// <summary>
            /// Back reference set once in the constructor, used to reach the EnemyThinkPoData of
            /// each point in MapPointList.
            /// </summary>
            EnemyThinkController Controller_Ref;

            /// <summary>
            /// Numbers of the map points this faction holds. The controller clears and refills it
            /// before every think pass, and an empty list makes MainFunc and
            /// MainFuncForDokurituSeiryoku return at once.
            /// </summary>
            public List<int> MapPointList;

            /// <summary>
            /// Sum of Power over this faction's points, rewritten by CheckEnemyPower every pass. It
            /// is compared with Bussi to decide on reinforcement, on sorties and on whether to keep
            /// attacking.
            /// </summary>
            public int TotalPower;

            /// <summary>
            /// Point numbers this faction has launched an attack on. An entry is removed once the
            /// point belongs to this faction, and the whole list is cleared when the attack is
            /// called off.
            /// </summary>
            public List<int> AttackTargetPo;
            /// <summary>
            /// Countdown before an attack starts. AttackStartThink drains it faster the better the
            /// best power ratio is and resets it when no ratio is good enough. Save and Load
            /// persist it.
            /// </summary>
            public float WaitBattleTimer;

            /// <summary>
            /// Index of this faction in GAMEGLOBAL.SDataList; every lookup in this class goes
            /// through it.
            /// </summary>
            public int CL17D_Num = -1;

            public int MapPoint_Weak = -1;


            /// <summary>
            /// Starts with empty point and target lists; the controller fills MapPointList on each
            /// pass.
            /// </summary>
            public EnemyThinkData(int cl17dnum, EnemyThinkController ctrl_ref)
            {
                CL17D_Num = cl17dnum;
                Controller_Ref = ctrl_ref;
                MapPointList = new List<int>();
                AttackTargetPo = new List<int>();
            }

            public void CheckCondition()
            {

            }

            /// <summary>
            /// Forgets all launched attack targets. The controller's Init calls it for every
            /// faction, and the controller constructor calls that Init.
            /// </summary>
            public void Init()
            {
                AttackTargetPo.Clear();
            }

            /// <summary>
            /// One think step for a regular faction, and the order of its stages matters. First a
            /// sortie refills a chosen unit, then recruiting runs, and a successful recruit ends
            /// the step. With 5 or more GunjiNaiseiPoint a spy action and then a suppression action
            /// are set on own points. Reinforcement runs only if nothing before it acted. Attack
            /// timing and battle upkeep run last, and are skipped whenever an earlier return ends
            /// the step.
            /// </summary>
            public void MainFunc(float time_delta)
            {
                // Set by any action taken in this step; if it is still false after the spending
                // stage, the step tries reinforcement instead.
                bool my_turn_end = false;
                //プレイヤーの軍事思考は無視（リターン)
                if (CL17D_Num == GAMEGLOBAL.PlayerSeiryoku)
                {
                    return;
                }

                //思考する拠点がないならリターン
                if (MapPointList.Count == 0)
                {
                    return;
                }

                // Null when the faction cannot afford a sortie or has no suitable unit; otherwise
                // the unit to refill.
                var heishi = CheckSetTargetHeishi();

                if (heishi != null)
                {
                    // Places up to three units from UnitList_Set into the chosen unit and pays
                    // both Shikin and the sortie cost.
                    SetUnitData(heishi);
                    my_turn_end = true;
                }
                //スカウト作る
                if (CheckCanSetHeishi(true, -1))
                {
                    // The call above only checks that recruiting is affordable. SetHeishi then
                    // looks for an owned point without a stationed unit. On success the whole step
                    // returns here, so neither the spending stages nor attack timing run this
                    // time.
                    if (SetHeishi())
                    {
                        my_turn_end = true;
                        return;
                    }
                }



                //艦隊を作成する、工作を行う、国力カードを使用する
                if (GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint >= 5)
                {
                    // Candidate own points and their weights for the suppression action below. A
                    // point's weight is 5 minus the number of its neighbours that are differently
                    // owned.
                    var ponum_list = new List<int>();
                    var weight_list = new List<int>();
                    //工作
                    //流言、買収
                    int select_ponum = -1;
                    // Because it starts at -1, only points with a weight of -1 or more, that is at
                    // most six differently owned neighbours, can be chosen below.
                    int max_weight = -1;
                    // Each own point that is not under attack and whose Taikyuu is not exactly 100
                    // takes a GetRandomTrue(25) draw. A later point that passes replaces an
                    // earlier one, so the last passing point in list order is chosen.
                    for (int i = 0; i < MapPointList.Count; i++)
                    {
                        EnemyThinkPoData eto = Controller_Ref.EnemyPointList[MapPointList[i]];
                        if (eto.IsAttacked == true)
                        {
                            continue;
                        }
                        if (GAMEGLOBAL.MapPo[eto.CL17dnum].Taikyuu == 100)
                        {
                            continue;
                        }
                        if (JaldaFen.DdUtility.GetRandomTrue(25))
                        {
                            select_ponum = eto.CL17dnum;
                        }
                    }
                    // Nothing is spent when no point passed the draw.
                    if (select_ponum != -1)
                    {
                        // If several Ha_SPY_KILL entries exist, the last one in ActionList is
                        // used.
                        int select_list_num = -1;
                        for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].ActionList.Count; i++)
                        {
                            if (GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CL17D_Num == (int)EVENT.Ha_SPY_KILL)
                            {
                                select_list_num = i;
                            }
                        }
                        if (select_list_num != -1)
                        {
                            // The action is written to the point and paid for only when its
                            // CurCost fits in GunjiNaiseiPoint; AfterSetFunc runs after ActionNum
                            // is set.
                            if (GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].CurCost <= GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint)
                            {
                                GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint -= GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].CurCost;
                                GAMEGLOBAL.MapPo[select_ponum].ActionNum = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].CL17D_Num;
                                GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].AfterSetFunc();
                                my_turn_end = true;
                            }
                        }
                    }

                    //以下、拠点制圧相手の選定

                    select_ponum = -1;
                    // Only points with no pending action (ActionNum == -1) are candidates, so a
                    // point that just received the spy action is excluded. For example, a point
                    // with two differently owned neighbours weighs 3 and one with none weighs 5.
                    for (int i = 0; i < MapPointList.Count; i++)
                    {
                        int point = 0;
                        MapPoint po = GAMEGLOBAL.MapPo[MapPointList[i]];
                        EnemyThinkPoData eto = Controller_Ref.EnemyPointList[MapPointList[i]];
                        if (po.ActionNum == -1)
                        {
                            point += 5 - eto.NumRinsetuEnemyPoint;
                            ponum_list.Add(MapPointList[i]);
                            weight_list.Add(point);
                        }
                    }
                    // The >= comparison gives ties to the later point in the list.
                    for (int i = 0; i < ponum_list.Count; i++)
                    {
                        if (weight_list[i] >= max_weight)
                        {
                            select_ponum = ponum_list[i];
                            max_weight = weight_list[i];
                        }
                    }
                    int select_action = -1;
                    // Among affordable Ha_TAXBREAK, Ha_BREAKDOWN, Ha_IDEOLOGY_DSST and
                    // Ha_PEACEFUL_RISE entries the cheapest is taken; on equal cost the first one
                    // found stays.
                    if (select_ponum != -1)
                    {
                        for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].ActionList.Count; i++)
                        {
                            var select_item = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i];
                            if ((select_item.CL17D_Num == (int)EVENT.Ha_TAXBREAK) || (select_item.CL17D_Num == (int)EVENT.Ha_BREAKDOWN) || (select_item.CL17D_Num == (int)EVENT.Ha_IDEOLOGY_DSST || (select_item.CL17D_Num == (int)EVENT.Ha_PEACEFUL_RISE)))
                            {
                                if (select_item.CurCost <= GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint)
                                {
                                    if (select_action == -1)
                                    {
                                        select_action = i;
                                    }
                                    else if (select_item.CurCost < GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_action].CurCost)
                                    {
                                        select_action = i;
                                    }
                                }
                            }
                        }
                    }
                    // The affordability check above already saw the balance left after any spy
                    // action, so both payments together fit in GunjiNaiseiPoint.
                    if (select_action != -1)
                    {
                        GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint -= GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_action].CurCost;
                        GAMEGLOBAL.MapPo[select_ponum].ActionNum = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_action].CL17D_Num;
                        GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_action].AfterSetFunc();
                        my_turn_end = true;
                    }
                }

                if (my_turn_end == false)
                {

                    // set_kantai asks UnitAdd to place a new unit when Shikin is over 80.
                    // set_kyouka asks it to raise an existing unit's HP when Bussi exceeds both
                    // TotalPower and 130.
                    bool set_kantai = false;
                    bool set_kyouka = false;
                    if (GAMEGLOBAL.SDataList[CL17D_Num].Shikin > 80)
                    {
                        set_kantai = true;
                    }
                    if ((GAMEGLOBAL.SDataList[CL17D_Num].Bussi > TotalPower) && (GAMEGLOBAL.SDataList[CL17D_Num].Bussi > 130))
                    {
                        set_kyouka = true;
                    }
                    if (set_kantai || set_kyouka)
                    {
                        // Only an Ha_STRENGTHEN entry whose CurCost is strictly below
                        // GunjiNaiseiPoint is tried. A failing UnitAdd changes nothing, so a later
                        // matching entry may try again, and the break means at most one entry is
                        // charged.
                        for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].ActionList.Count; i++)
                        {
                            ActionItemData item = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i];
                            if (item.CL17D_Num == (int)EVENT.Ha_STRENGTHEN)
                            {
                                if (item.CurCost < GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint)
                                {
                                    if (UnitAdd(set_kantai, set_kyouka) == true)
                                    {
                                        GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint -= GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CurCost;
                                        GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].AfterSetFunc();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached whether or not an action was taken, unless recruiting returned earlier.
                AttackStartThink(time_delta);
                ContinueBattleFunc(time_delta);
            }

            /// <summary>
            /// Reduced step for the faction the controller treats as CL17C.DOKURITU_SEIRYOKU. With
            /// at least 5 GunjiNaiseiPoint it picks one random own point and sets on it the
            /// cheapest affordable Ha_TAXBREAK or Ha_BREAKDOWN entry, ties keeping the first found.
            /// Unlike MainFunc, it sets the action without looking at the point's current ActionNum
            /// and without calling AfterSetFunc.
            /// </summary>
            public void MainFuncForDokurituSeiryoku(float time_delta)
            {
                //思考する拠点がないならリターン
                if (MapPointList.Count == 0)
                {
                    return;
                }

                if (GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint >= 5)
                {
                    var ponum_list = new List<int>();
                    var weight_list = new List<int>();
                    //工作
                    //流言、買収
                    int select_ponum = MapPointList[JaldaFen.DdUtility.GetRandomNum(0, MapPointList.Count)];

                    //拠点制圧相手の選定
                    int select_list_num = -1;
                    for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].ActionList.Count; i++)
                    {
                        var select_item = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i];
                        if ((select_item.CL17D_Num == (int)EVENT.Ha_TAXBREAK) || (select_item.CL17D_Num == (int)EVENT.Ha_BREAKDOWN))
                        {
                            if (select_item.CurCost <= GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint)
                            {
                                if (select_list_num == -1)
                                {
                                    select_list_num = i;
                                }
                                else if (select_item.CurCost < GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].CurCost)
                                {
                                    select_list_num = i;
                                }
                            }
                        }
                    }
                    if (select_list_num != -1)
                    {
                        GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint -= GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].CurCost;
                        GAMEGLOBAL.MapPo[select_ponum].ActionNum = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[select_list_num].CL17D_Num;
                    }
                }
            }



            /// <summary>
            /// Chooses a unit to receive a sortie. It returns null when GunjiNaiseiPoint is below
            /// the M_SORTIE cost, when Shikin is under twice the Cost_Base of UnitList_Set[0][0],
            /// or when TotalPower exceeds twice Bussi. Otherwise a unit with HP 0 is returned at
            /// once. Failing that, it picks the lowest-HP unit whose base point has at least one
            /// differently owned neighbour, with ties going to the later unit.
            /// </summary>
            public HeishiData CheckSetTargetHeishi()
            {
                HeishiData return_data = null;

                var my_item_data = SearchItemData((int)EVENT.M_SORTIE);

                if (GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint < my_item_data.CurCost)
                {
                    return null;
                }

                if (GAMEGLOBAL.SDataList[CL17D_Num].Shikin < GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[0][0].Cost_Base * 2)
                {
                    return null;
                }

                if(TotalPower > GAMEGLOBAL.SDataList[CL17D_Num].Bussi * 2)
                {
                    return null;
                }


                for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].HeishiList.Count; i++)
                {
                    HeishiData hd = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i];
                    int hp = hd.GetHP();
                    if (hp == 0)
                    {
                        return hd;
                    }

                    // The HP 0 check comes before this skip, so an empty unit at an interior point
                    // can still be chosen.
                    if (Controller_Ref.EnemyPointList[hd.Base_PoNum].NumRinsetuEnemyPoint == 0)
                    {
                        continue;
                    }
                    
                    if (return_data == null)
                    {
                        return_data = hd;
                        continue;
                    }
                    if(hp <= return_data.GetHP())
                    {
                        return_data = hd;
                    }
                    
                }

                return return_data;
            }



            /// <summary>
            /// Fills free slots of the given unit from the faction's UnitList_Set, which must hold
            /// at least six entries in total. Six distinct entries are drawn at random and sorted
            /// by HP_ForSet, highest first. The top ones are placed in order while Shikin covers
            /// each Cost_Base, at most three in all. The M_SORTIE cost is charged once at the end,
            /// even if nothing was placed.
            /// </summary>
            public void SetUnitData(HeishiData heishi)
            {
                var myitemdata = SearchItemData((int)EVENT.M_SORTIE);

                List<List<UnitData>> set_unit = GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set;
                List<Point> unit_pos_can_list = new List<Point>();
                // Every (row, column) pair of UnitList_Set becomes a candidate; removing each pick
                // after drawing keeps the six choices distinct.
                for (int i = 0; i < set_unit.Count; i++)
                {
                    for (int j = 0; j < set_unit[i].Count; j++)
                    {
                        unit_pos_can_list.Add(new Point(i, j));
                    }
                }

                Point[] unit_pos = new Point[6];

                for (int i = 0; i < 6; i++)
                {
                    var index = JaldaFen.DdUtility.GetRandomNum(0, unit_pos_can_list.Count);
                    unit_pos[i].X = unit_pos_can_list[index].X;
                    unit_pos[i].Y = unit_pos_can_list[index].Y;
                    unit_pos_can_list.RemoveAt(index);
                }
                unit_pos_can_list.Clear();

                bool[] double_set_check = new bool[6];
                for (int i = 0; i < double_set_check.Length; i++)
                {
                    double_set_check[i] = false;
                }
                // Insertion sort into descending HP_ForSet. A unit goes before the first listed
                // unit it equals or beats, otherwise at the end. For example, draws of 40, 70 and
                // 55 become 70, 55, 40.
                var unit_list = new List<Point>();
                unit_list.Add(unit_pos[0]);
                for (int i = 1; i < unit_pos.Length; i++)
                {
                    var unit = GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[unit_pos[i].X][unit_pos[i].Y];
                    for (int k = 0; k < unit_list.Count; k++)
                    {
                        var list_u = GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[unit_list[k].X][unit_list[k].Y];
                        if (unit.HP_ForSet >= list_u.HP_ForSet)
                        {
                            unit_list.Insert(k, unit_pos[i]);
                            break;
                        }
                        else
                        {
                            if (k == unit_list.Count - 1)
                            {
                                unit_list.Add(unit_pos[i]);
                                break;
                            }
                        }
                    }
                }

                // Stops at the first unit Shikin cannot cover, even if a cheaper one follows; the
                // i >= 3 check limits placements to three.
                for (int i = 0; i < 6; i++)
                {
                    if (GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[unit_list[i].X][unit_list[i].Y].Cost_Base > GAMEGLOBAL.SDataList[CL17D_Num].Shikin)
                    {
                        break;
                    }
                    if (i >= 3)
                    {
                        break;
                    }

                    int butai_x = -1;
                    int butai_y = -1;
                    // Scans rows in order and, within each row, the KOU, NOBU and RYOU columns in
                    // that order. The first slot that is null or holds CL17D_Num -1 is filled.
                    for (int y = 0; y < heishi.UnitList.GetLength(0); y++)
                    {
                        if (heishi.UnitList[y, (int)JaldaFen.E_TAIKEI.KOU] == null)
                        {
                            butai_x = y;
                            butai_y = (int)JaldaFen.E_TAIKEI.KOU;
                            break;
                        }
                        if (heishi.UnitList[y, (int)JaldaFen.E_TAIKEI.KOU].CL17D_Num == -1)
                        {
                            butai_x = y;
                            butai_y = (int)JaldaFen.E_TAIKEI.KOU;
                            break;
                        }
                        if (heishi.UnitList[y, (int)JaldaFen.E_TAIKEI.NOBU] == null)
                        {
                            butai_x = y;
                            butai_y = (int)JaldaFen.E_TAIKEI.NOBU;
                            break;
                        }
                        if (heishi.UnitList[y, (int)JaldaFen.E_TAIKEI.NOBU].CL17D_Num == -1)
                        {
                            butai_x = y;
                            butai_y = (int)JaldaFen.E_TAIKEI.NOBU;
                            break;
                        }
                        if (heishi.UnitList[y, (int)JaldaFen.E_TAIKEI.RYOU] == null)
                        {
                            butai_x = y;
                            butai_y = (int)JaldaFen.E_TAIKEI.RYOU;
                            break;
                        }
                        if (heishi.UnitList[y, (int)JaldaFen.E_TAIKEI.RYOU].CL17D_Num == -1)
                        {
                            butai_x = y;
                            butai_y = (int)JaldaFen.E_TAIKEI.RYOU;
                            break;
                        }
                    }
                    // No free slot means the unit is full, so nothing more is placed.
                    if (butai_x == -1)
                    {
                        break;
                    }

                    // A null slot gets a fresh UnitData before UnitSet copies the chosen template
                    // into it.
                    if (heishi.UnitList[butai_x, butai_y] == null)
                    {
                        heishi.UnitList[butai_x, butai_y] = new UnitData(0, false);
                    }
                    heishi.UnitList[butai_x, butai_y].UnitSet(CL17D_Num, GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[unit_list[i].X][unit_list[i].Y]);
                    GAMEGLOBAL.SDataList[CL17D_Num].Shikin -= GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[unit_list[i].X][unit_list[i].Y].Cost_Base;
                }
                GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint -= myitemdata.CurCost;
            }

            /// <summary>
            /// Strengthens one random unit that is on a point (IsONPoint) with at least one
            /// differently owned neighbour. A unit is listed once for each such neighbour, so units
            /// on more exposed points are likelier to be drawn. With unitadd it places a new unit
            /// in the first null slot; with unitkyouka it raises the HP of one occupied slot.
            /// Returns true if either happened, and false with no change otherwise.
            /// </summary>
            public bool UnitAdd(bool unitadd, bool unitkyouka)
            {
                bool add_comp = false;


                HeishiData heishi = null;
                List<int> heishi_list = new List<int>();
                for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].HeishiList.Count; i++)
                {
                    HeishiData hd = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i];
                    if (hd == null)
                    {
                        continue;
                    }
                    if (hd.IsONPoint() == false)
                    {
                        continue;
                    }
                    var base_pont = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i].Base_PoNum;
                    for (int j = 0; j < GAMEGLOBAL.MapPo[base_pont].NextPoNum.Count; j++)
                    {
                        if (GAMEGLOBAL.MapPo[GAMEGLOBAL.MapPo[base_pont].NextPoNum[j]].CurSeiryoku != CL17D_Num)
                        {
                            heishi_list.Add(i);
                        }
                    }
                }
                int heishi_num = -1;
                if (heishi_list.Count != 0)
                {
                    heishi_num = heishi_list[JaldaFen.DdUtility.GetRandomNum(0, heishi_list.Count)];
                    heishi = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[heishi_num];
                }
                else
                {
                    return false;
                }

                if (unitadd == true)
                {
                    //配置アリなら追加
                    int add_butai = -1;
                    int add_butai_tai = -1;
                    // Finds the first null slot, with BUTAI_YOKO as the outer loop and BUTAI_TATE
                    // inside; the outer break stops at the first row that has one.
                    for (int i = 0; i < CL17C.BUTAI_YOKO; i++)
                    {
                        for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                        {
                            if (heishi.UnitList[i, j] == null)
                            {
                                add_butai = i;
                                add_butai_tai = j;
                                break;
                            }
                        }
                        if (add_butai != -1)
                        {
                            break;
                        }
                    }

                    //追加するやつ
                    int add_unit = -1;
                    int add_ufit_set = -1;
                    // The template with the largest HP_ForSet times a factor wins; the factor is
                    // 1.3 for a non-STANDARD Categoly and 1 otherwise. Only the first two entries
                    // of each UnitList_Set row count, and only those with HP_ForSet at least four
                    // times HP_Base. For example, a STANDARD at 100 scores 100 and a non-STANDARD
                    // at 80 scores 104, so the second one wins.
                    float now_hp = -1;
                    float hikisuu = 1;
                    for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set.Count; i++)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            float hp = (int)GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[i][j].HP_ForSet;
                            float hikisuu2 = 1;
                            if(GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[i][j].Categoly != CATEGOLY.STANDARD)
                            {
                                hikisuu2 = 1.3f;
                            }
                            if(hp < GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[i][j].HP_Base * 4)
                            {
                                continue;
                            }
                            if (hp * hikisuu2 > now_hp * hikisuu)
                            {

                                now_hp = hp;
                                hikisuu = hikisuu2;
                                add_unit = i;
                                add_ufit_set = j;
                            }
                        }
                    }

                    // Places the unit and pays for it only when both a free slot and a qualifying
                    // template were found.
                    if (add_butai != -1 && add_unit != -1)
                    {
                        heishi.UnitList[add_butai, add_butai_tai] = new UnitData(0, false);
                        heishi.UnitList[add_butai, add_butai_tai].UnitSet(CL17D_Num, GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[add_unit][add_ufit_set]);
                        GAMEGLOBAL.SDataList[CL17D_Num].Shikin -= GAMEGLOBAL.SDataList[CL17D_Num].UnitList_Set[add_unit][add_ufit_set].Cost_Base;
                        add_comp = true;
                    }
                }
                if (unitkyouka == true)
                {
                    // Up to 30 random slot draws look for an occupied slot; if every draw lands on
                    // a null slot, nothing is strengthened. The first hit costs 33 Bussi below
                    // NORMAL game level and 28 otherwise. It adds GetRandomNum(5, 8) to both CurHP
                    // and MaxHP, plus 2 when the slot's CL17D_Num is below 3. At MURI the sum is
                    // multiplied by 1.4 and truncated, so 8 becomes 11.
                    for (int i = 0; i < 30; i++)
                    {
                        var set_butai_yoko = JaldaFen.DdUtility.GetRandomNum(0, CL17C.BUTAI_YOKO);
                        var set_butai_tate = JaldaFen.DdUtility.GetRandomNum(0, CL17C.BUTAI_TATE);
                        if (heishi.UnitList[set_butai_yoko, set_butai_tate] != null)
                        {
                            if (GAMEGLOBAL.GameLevel < (int)GAMELEVEL.NORMAL)
                            {
                                GAMEGLOBAL.SDataList[CL17D_Num].Bussi -= 33;
                            }
                            else
                            {
                                GAMEGLOBAL.SDataList[CL17D_Num].Bussi -= 28;
                            }
                            int add_point = JaldaFen.DdUtility.GetRandomNum(5, 8);
                            if (heishi.UnitList[set_butai_yoko, set_butai_tate].CL17D_Num < 3)
                            {
                                add_point += 2;
                            }
                            if (GAMEGLOBAL.GameLevel == (int)JaldaFen.E_GAME_LEVEL.MURI)
                            {
                                add_point = (int)(add_point * 1.4f);
                            }
                            heishi.UnitList[set_butai_yoko, set_butai_tate].CurHP += add_point;
                            heishi.UnitList[set_butai_yoko, set_butai_tate].MaxHP += add_point;
                            add_comp = true;
                            break;
                        }
                    }
                }
                return add_comp;
            }

            /// <summary>
            /// Reports whether GunjiNaiseiPoint covers the M_RECRUIT cost. With onlycheck false it
            /// also has SLG_Task_Ref set a unit at ponum and then deducts the cost, so ponum
            /// matters only in that case.
            /// </summary>
            public bool CheckCanSetHeishi(bool onlycheck, int ponum)
            {
                var n_item = SearchItemData((int)EVENT.M_RECRUIT);
                if (GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint >= n_item.CurCost)
                {
                    if (!onlycheck)
                    {
                        CL17G.SLG_Task_Ref.SetButai(CL17D_Num, ponum);
                        GAMEGLOBAL.SDataList[CL17D_Num].GunjiNaiseiPoint -= n_item.CurCost;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns this faction's ActionList entry of the given type: null if there is none,
            /// the entry itself if there is one, and a random pick among duplicates.
            /// </summary>
            public ActionItemData SearchItemData(int cl17d_num)
            {
                var list = new List<ActionItemData>();
                for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].ActionList.Count; i++)
                {
                    if (GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CL17D_Num == cl17d_num)
                    {
                        list.Add(GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i]);
                    }
                }
                switch (list.Count)
                {
                    case 0:
                        return null;
                    case 1:
                        return list[0];
                    default:
                        return list[JaldaFen.DdUtility.GetRandomNum(0, list.Count)];
                }
            }

            /// <summary>
            /// Finds the lowest-numbered map point owned by this faction that no unit in HeishiList
            /// has as SyozokuPoNum, and recruits there. It returns false only when every owned
            /// point already has a unit. The result does not reflect whether recruiting was
            /// affordable, so MainFunc checks that first.
            /// </summary>
            public bool SetHeishi()
            {
                int set_ponum = -1;
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                {
                    if (GAMEGLOBAL.MapPo[i].CurSeiryoku != CL17D_Num)
                    {
                        continue;
                    }

                    bool heishi_exist = false;
                    for (int j = 0; j < GAMEGLOBAL.SDataList[CL17D_Num].HeishiList.Count; j++)
                    {
                        if (GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[j] == null)
                        {
                            continue;
                        }
                        if (GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[j].SyozokuPoNum == i)
                        {
                            heishi_exist = true;
                            break;
                        }
                    }
                    if (heishi_exist == true)
                    {
                        continue;
                    }
                    set_ponum = i;
                    break;
                }
                if (set_ponum != -1)
                {
                    CheckCanSetHeishi(false, set_ponum);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Picks the best attack target and counts WaitBattleTimer down toward launching it.
            /// Every own point with nonzero PowerWithSurroud rates each neighbour held by another
            /// faction. The rating is own PowerWithSurroud divided by the neighbour's, or just own
            /// power when the neighbour's is zero, scaled by game level if the neighbour belongs to
            /// the player. The highest rating above zero wins, and comp_num keeps the attacking
            /// point's power.
            /// </summary>
            public void AttackStartThink(float timedelta)
            {
                int select_ponum = -1;
                int comp_num = 0;
                float max_point = 0;
                for (int i = 0; i < MapPointList.Count; i++)
                {
                    EnemyThinkPoData eto = Controller_Ref.EnemyPointList[MapPointList[i]];
                    if (eto.PowerWithSurroud == 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < eto.RinsetuPoint.Count; j++)
                    {
                        bool select_yet = false;
                        EnemyThinkPoData etoj = eto.RinsetuPoint[j];
                        for (int k = 0; k < AttackTargetPo.Count; k++) {
                            if (AttackTargetPo[k] == etoj.CL17dnum)
                            {
                                select_yet = true;
                            }
                        }
                        if(select_yet == true)
                        {
                            break;
                        }

                        // Example: own 300 against a neighbour's 100 rates 3.0; if that neighbour
                        // is the player's, it becomes 9.0 at MURI or 2.1 at TAIHEN.
                        float ratio = 0;
                        if (etoj.CurSeiryoku != CL17D_Num)
                        {
                            if (etoj.PowerWithSurroud != 0)
                            {
                                ratio = (float)eto.PowerWithSurroud / (float)etoj.PowerWithSurroud;
                            }
                            else
                            {
                                ratio = eto.PowerWithSurroud;
                            }
                            if (etoj.CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku)
                            {
                                switch (GAMEGLOBAL.GameLevel)
                                {
                                    case (int)JaldaFen.E_GAME_LEVEL.TAIHEN:
                                        ratio *= 0.7f;
                                        break;
                                    case (int)JaldaFen.E_GAME_LEVEL.KANTAN:
                                        ratio *= 0.9f;
                                        break;
                                    case (int)JaldaFen.E_GAME_LEVEL.MURIGA:
                                        ratio *= 2;
                                        break;
                                    case (int)JaldaFen.E_GAME_LEVEL.MURI:
                                        ratio *= 3;
                                        break;
                                }
                            }
                            if (ratio > max_point)
                            {
                                comp_num = eto.PowerWithSurroud;
                                select_ponum = etoj.CL17dnum;
                                max_point = ratio;
                            }
                        }
                    }
                }

                // Game level sets the timer's reset value: 60 times 2 at TAIHEN, 1.3 at KANTAN,
                // 0.5 at MURIGA, 0.4 at MURI and 1 otherwise.
                if (select_ponum != -1)
                {
                    float battle_timer_multi = 1;
                    switch (GAMEGLOBAL.GameLevel)
                    {
                        case (int)JaldaFen.E_GAME_LEVEL.TAIHEN:
                            battle_timer_multi = 2;
                            break;
                        case (int)JaldaFen.E_GAME_LEVEL.KANTAN:
                            battle_timer_multi = 1.3f;
                            break;
                        case (int)JaldaFen.E_GAME_LEVEL.MURIGA:
                            battle_timer_multi = 0.5f;
                            break;
                        case (int)JaldaFen.E_GAME_LEVEL.MURI:
                            battle_timer_multi = 0.4f;
                            break;
                    }
                    // An attack is held off by resetting the timer when TotalPower is zero or
                    // Bussi is at or below half the attacking point's power.
                    if (TotalPower == 0)
                    {
                        WaitBattleTimer = 60 * battle_timer_multi;
                        return;
                    }
                    if (GAMEGLOBAL.SDataList[CL17D_Num].Bussi <= comp_num * 0.5f)
                    {
                        WaitBattleTimer = 60 * battle_timer_multi;
                        return;
                    }
                    // Higher Yuukoudo between the target's owner and this faction raises the bar:
                    // above 50, every 25 points adds 1 to kijyun. For example, 75 gives kijyun 2.
                    // Then a rating of 6 or more drains the timer 15 times faster than real time,
                    // 4 or more five times faster, 2.4 or more at normal speed, and anything lower
                    // resets it.
                    float yuukoudo = GAMEGLOBAL.Yuukoudo[GAMEGLOBAL.MapPo[select_ponum].CurSeiryoku,CL17D_Num];
                    float kijyun = 1;
                    if (yuukoudo > 50)
                    {
                        kijyun += (yuukoudo - 50) / 25;
                    }
                    if (max_point >= 3 * kijyun)
                    {
                        WaitBattleTimer -= timedelta * 15;
                    }
                    else if (max_point >= 2 * kijyun)
                    {
                        WaitBattleTimer -= timedelta * 5;
                    }
                    else if (max_point >= 1.2 * kijyun)
                    {
                        WaitBattleTimer -= timedelta;
                    }
                    else
                    {
                        WaitBattleTimer = 60 * battle_timer_multi;
                    }

                    // When the timer runs out, the target is recorded and the timer returns to 60
                    // without the level multiplier. Each unit with no Tar_PoNum and Seni over 50
                    // whose Base_PoNum is in GetNextNextPointNum's list for the target is sent one
                    // step along SerchRoot toward it.
                    if (WaitBattleTimer <= 0)
                    {
                        AttackTargetPo.Add(select_ponum);
                        WaitBattleTimer = 60;
                        var list = GAMEGLOBAL.MapPo[select_ponum].GetNextNextPointNum(CL17D_Num, true);
                        for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].HeishiList.Count; i++)
                        {
                            bool in_list = false;
                            for (int j = 0; j < list.Count; j++)
                            {
                                if (GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i].Base_PoNum == list[j]) {
                                    if (GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i].Tar_PoNum == -1)
                                    {
                                        if (GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i].Seni > 50)
                                        {
                                            in_list = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (in_list)
                            {
                                int base_ponum = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i].Base_PoNum;
                                int next_ponum = GAMEGLOBAL.MapPo[base_ponum].SerchRoot(select_ponum);
                                if (next_ponum != -1)
                                {
                                    GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i].SetMoveData(next_ponum);
                                }
                            }
                        }

                    }
                }
            }

            /// <summary>
            /// Chooses an ActionList entry for one unit from its situation. Case 0 is a unit at
            /// rest at a point that is not under attack, and case 1 a unit at rest at an attacked
            /// point. Case 2 is a unit heading to a point not owned by this faction and takes no
            /// action. A unit heading to an own point stays at -1, which SetUnitAction ignores.
            /// </summary>
            public void ThinkHeishiAction(int heishinum)
            {
                var c_heishi = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[heishinum];
                int select_action = -1;
                int case_environment = -1;
                if (c_heishi.Tar_PoNum == -1)
                {
                    if (CL17G.EnemyCtrl.EnemyPointList[c_heishi.Base_PoNum].IsAttacked == true)
                    {
                        case_environment = 1;
                    }
                    else
                    {
                        case_environment = 0;
                    }
                }
                else
                {
                    if(GAMEGLOBAL.MapPo[c_heishi.Tar_PoNum].CurSeiryoku != CL17D_Num)
                    {
                        case_environment = 2;
                    }
                }
                switch (case_environment)
                {
                    // M_TRAINING is chosen when Seni is not 100, or when Seni is 100, Shikin
                    // exceeds 250 and 0.6 times HP is below max HP.
                    case 0:
                        if(c_heishi.Seni != 100)
                        {
                            select_action = SearchAction((int)EVENT.M_TRAINING);
                            if (select_action == -1)
                            {
                                return;
                            }
                        }
                        else if (GAMEGLOBAL.SDataList[CL17D_Num].Shikin > 250)
                        {
                            if (c_heishi.GetHP() * 0.6f < c_heishi.GetMaxHP())
                            {
                                select_action = SearchAction((int)EVENT.M_TRAINING);
                                if (select_action == -1)
                                {
                                    return;
                                }
                            }
                        }
                        break;
                    // Picks at random among whichever of M_BREAKOUT, M_PLANNINGATTACK, M_ALLOUT
                    // and M_ASSAULT SearchAction finds usable; if none is usable the unit does
                    // nothing.
                    case 1:
                        var list = new List<int>();
                        var select_item = SearchAction((int)EVENT.M_BREAKOUT);
                        if (select_item != -1)
                        {
                            list.Add(select_item);
                        }
                        select_item = SearchAction((int)EVENT.M_PLANNINGATTACK);
                        if (select_item != -1)
                        {
                            list.Add(select_item);
                        }
                        select_item = SearchAction((int)EVENT.M_ALLOUT);
                        if (select_item != -1)
                        {
                            list.Add(select_item);
                        }
                        select_item = SearchAction((int)EVENT.M_ASSAULT);
                        if (select_item != -1)
                        {
                            list.Add(select_item);
                        }
                        if (list.Count == 0)
                        {
                            return;
                        }
                        if (select_action == -1)
                        {
                            select_action = list[JaldaFen.DdUtility.GetRandomNum(0, list.Count)];
                        }
                        break;
                    case 2:
                        break;
                }
                SetUnitAction(CL17D_Num, heishinum, select_action);
            }

            /// <summary>
            /// Returns the index of the cheapest ActionList entry of the given type whose CurCost
            /// is strictly below GaikouTyouryakuPoint and whose NeedSpecialPointCost fits in
            /// SpecialPoint, or -1 if there is none. comp_point starts at 1000, so entries costing
            /// 1000 or more are never returned; ties keep the first.
            /// </summary>
            public int SearchAction(int cl17num)
            {
                int comp_num = -1;
                int comp_point = 1000;
                for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].ActionList.Count; i++)
                {
                    if(GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CL17D_Num == cl17num)
                    {
                        if(GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CurCost < GAMEGLOBAL.SDataList[CL17D_Num].GaikouTyouryakuPoint)
                        {
                            if(GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].NeedSpecialPointCost <= GAMEGLOBAL.SDataList[CL17D_Num].SpecialPoint)
                            {
                                if (GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CurCost < comp_point)
                                {
                                    comp_num = i;
                                    comp_point = GAMEGLOBAL.SDataList[CL17D_Num].ActionList[i].CurCost;
                                }
                            }
                        }
                    }
                }
                return comp_num;
            }

            /// <summary>
            /// Pays for the chosen entry and applies its effect. For M_TRAINING the unit's Status
            /// becomes KUNREN when Seni is not 100 and SAISYUUKETU otherwise; other action types
            /// only cost points here.
            /// </summary>
            public void SetUnitAction(int snum, int heishi_num, int actionlist_num)
            {
                if (actionlist_num == -1)
                {
                    return;
                }
                if (GAMEGLOBAL.SDataList[snum].GunjiNaiseiPoint < GAMEGLOBAL.SDataList[snum].ActionList[actionlist_num].CurCost)
                {
                    // The balance is set to 0 instead of going negative when it is short;
                    // SearchAction checked affordability against GaikouTyouryakuPoint, not this
                    // balance.
                    GAMEGLOBAL.SDataList[snum].GunjiNaiseiPoint = 0;
                }
                else
                {
                    GAMEGLOBAL.SDataList[snum].GunjiNaiseiPoint -= GAMEGLOBAL.SDataList[snum].ActionList[actionlist_num].CurCost;
                }
                // Entries chosen by SearchAction already have NeedSpecialPointCost within
                // SpecialPoint, so this subtraction cannot go below zero for them.
                GAMEGLOBAL.SDataList[snum].SpecialPoint -= GAMEGLOBAL.SDataList[snum].ActionList[actionlist_num].NeedSpecialPointCost;
                if (GAMEGLOBAL.SDataList[snum].ActionList[actionlist_num].CL17D_Num == (int)EVENT.M_TRAINING)
                {
                    if (GAMEGLOBAL.SDataList[snum].HeishiList[heishi_num].Seni != 100)
                    {
                        GAMEGLOBAL.SDataList[snum].HeishiList[heishi_num].Status = HeishiData.HeishiStatus.KUNREN;
                    }
                    else
                    {
                        GAMEGLOBAL.SDataList[snum].HeishiList[heishi_num].Status = HeishiData.HeishiStatus.SAISYUUKETU;
                    }
                }
            }

            /// <summary>
            /// Upkeep for launched attacks. While any target is listed, zero TotalPower or a Bussi
            /// to TotalPower ratio at or below 0.5 calls everything off: each unit with an
            /// AttackTargetPoNum returns to its Base_PoNum, and the list is cleared. Then units at
            /// rest that have an AttackTargetPoNum_Rinsetu move on to their AttackTargetPoNum, and
            /// targets now owned by this faction are dropped.
            /// </summary>
            public void ContinueBattleFunc(float timedelta)
            {
                bool stop_battle = false;
                if(AttackTargetPo.Count != 0)
                {
                    // Checked first so the ratio below never divides by zero.
                    if (TotalPower == 0)
                    {
                        stop_battle = true;
                    }
                    else if (GAMEGLOBAL.SDataList[CL17D_Num].Bussi / TotalPower <= 0.5f)
                    {
                        stop_battle = true;
                    }
                }
                if(stop_battle == true)
                {
                    for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].HeishiList.Count; i++)
                    {
                        HeishiData hd = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i];
                        if(hd.AttackTargetPoNum != -1)
                        {
                            hd.SetMoveData(hd.Base_PoNum);
                        }
                    }
                    AttackTargetPo.Clear();
                }

                for (int i = 0; i < GAMEGLOBAL.SDataList[CL17D_Num].HeishiList.Count; i++)
                {
                    HeishiData hd = GAMEGLOBAL.SDataList[CL17D_Num].HeishiList[i];
                    if (hd.Tar_PoNum != hd.AttackTargetPoNum)
                    {
                        if (hd.AttackTargetPoNum_Rinsetu != -1)
                        {
                            if (hd.MoveRate == 0)
                            {
                                hd.SetMoveData(hd.AttackTargetPoNum);
                                hd.AttackTargetPoNum_Rinsetu = hd.AttackTargetPoNum;
                            }
                        }
                    }
                }
                for(int i = 0;i < AttackTargetPo.Count; i++)
                {
                    if(GAMEGLOBAL.MapPo[AttackTargetPo[i]].CurSeiryoku == CL17D_Num)
                    {
                        // The i-- makes up for RemoveAt moving the next entry into slot i.
                        AttackTargetPo.RemoveAt(i);
                        i--;
                    }
                }
            }

            /// <summary>
            /// Writes the timer and then MapPoint_Weak; Load reads them back in the same order.
            /// </summary>
            public void Save(JaldaFen.DdSW sw)
            {
                sw.Write(WaitBattleTimer);
                sw.Write(MapPoint_Weak);
            }

            public void Load(JaldaFen.DdSR sr)
            {
                WaitBattleTimer = sr.ReadFloat(1);
                MapPoint_Weak = sr.ReadInt(1);
            }
        }

        /// <summary>
        /// Per-point view for the think logic. It holds the strength of the owner's units at or
        /// heading to the point, the strength of other factions' units arriving, and a count of
        /// differently owned neighbours. It also keeps attack and defence state that carries over
        /// between passes.
        /// </summary>
        public class EnemyThinkPoData : IDisposable
        {
            enum POINT_THINK_STATUS
            {
                NORMAL,
                UMITMOVE_TO_DIFFENCE,
                RETURNUNIT_AFTER_DIFFENCE
            }

            public int CL17dnum = -1;
            public int ListNum = -1;
            public int CurSeiryoku = -1;
            /// <summary>
            /// Power counts owner units at rest on the point. PowerInFuture adds owner units
            /// heading here, and PowerWithSurroud also adds units based here that are moving;
            /// CheckCondition rebuilds all of them each pass.
            /// </summary>
            public int Power;
            public int PowerInFuture;
            public int PowerWithSurroud;
            /// <summary>
            /// Total HP of other factions' units that target this point and are at MoveRate 0.5 or
            /// more.
            /// </summary>
            public int EnemyPower;
            public bool IsOnUnit;
            /// <summary>
            /// Neighbour entries, linked once in the controller constructor from MapPo's NextPoNum;
            /// End clears them.
            /// </summary>
            public List<EnemyThinkPoData> RinsetuPoint;

            /// <summary>
            /// Set by CheckCondition. It is 2 with no enemy power and every neighbour sharing the
            /// owner, 1 with no enemy power but a differently owned neighbour, 0 when attacked with
            /// no attacker in SENTOU status, and -1 when an attacker is in SENTOU status.
            /// </summary>
            public int NaiseiPoint;
            public float NaiseiWaitTimer;
            /// <summary>
            /// Counts neighbours whose entry has a different CurSeiryoku, unowned ones at -1
            /// included.
            /// </summary>
            public int NumRinsetuEnemyPoint;

            /// <summary>
            /// UMITMOVE_TO_DIFFENCE while CalcDiffence has units out against the attacker; when the
            /// attack ends, SetAttacedStatus recalls them and sets NORMAL.
            /// </summary>
            POINT_THINK_STATUS CurStatus;
            public bool IsAttacked;
            /// <summary>
            /// Taikyuu captured when the current attack began; -1 when not attacked.
            /// </summary>
            public int CurDeffence = -1;
            /// <summary>
            /// Taikyuu level used in CalcDiffence: while Taikyuu stays at or above it, a moderately
            /// outnumbered point still sends units out.
            /// </summary>
            public int PlannedAttackDiffencePoint = -1;
            bool IsDiffenceUnitMove;
            int PrevSeiryoku = -1;
            /// <summary>
            /// Base point of one randomly chosen attacker, and the destination of units sent out by
            /// CalcDiffence.
            /// </summary>
            int EnemyPoint_AttackUnit = -1;

            public EnemyThinkPoData(int cl17dnum, int listnum, int curseiryoku)
            {
                CL17dnum = cl17dnum;
                ListNum = listnum;
                CurSeiryoku = curseiryoku;
                RinsetuPoint = new List<EnemyThinkPoData>();
            }

            /// <summary>
            /// Must run before CalcDiffence and CheckEnemyPower, which read what it writes. Points
            /// with no owner, or owned by the player, end with all strengths zeroed, and their
            /// attack state is left as it was.
            /// </summary>
            public void CheckCondition()
            {
                Power = 0;
                PowerInFuture = 0;
                PowerWithSurroud = 0;
                EnemyPower = 0;
                NumRinsetuEnemyPoint = 0;
                int sentou_heishi_num = -1;
                var attacker_ponum_list = new List<int>();

                if (CurSeiryoku == -1)
                {
                    return;
                }
                if (CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku)
                {
                    return;
                }

                for (int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList.Count; i++)
                {
                    HeishiData hd = GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i];
                    {
                        // A unit based here counts fully when at rest and only toward
                        // PowerWithSurroud when moving. A unit based elsewhere that targets this
                        // point counts toward future and surrounding power.
                        if (hd.Base_PoNum == CL17dnum)
                        {
                            if (hd.MoveRate == 0)
                            {
                                IsOnUnit = true;
                                Power += hd.GetHP();
                                PowerInFuture += hd.GetHP();
                                PowerWithSurroud += hd.GetHP();
                            }
                            else
                            {
                                PowerWithSurroud += hd.GetHP();
                            }
                        }
                        else if(hd.Tar_PoNum == CL17dnum)
                        {
                            PowerInFuture += hd.GetHP();
                            PowerWithSurroud += hd.GetHP();
                        }
                    }
                }

                bool enemy_on_the_point = false;
                for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++)
                {
                    if (i == CurSeiryoku)
                    {
                        continue;
                    }
                    for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++)
                    {
                        if (GAMEGLOBAL.SDataList[i].HeishiList[j].Tar_PoNum != CL17dnum)
                        {
                            continue;
                        }
                        // Only attackers at least halfway there count; one at MoveRate 0.4 is
                        // ignored until it gets closer.
                        if (GAMEGLOBAL.SDataList[i].HeishiList[j].MoveRate < 0.5f)
                        {
                            continue;
                        }
                        enemy_on_the_point = true;
                        attacker_ponum_list.Add(GAMEGLOBAL.SDataList[i].HeishiList[j].Base_PoNum);
                        EnemyPower += GAMEGLOBAL.SDataList[i].HeishiList[j].GetHP();
                        if (GAMEGLOBAL.SDataList[i].HeishiList[j].Status == HeishiData.HeishiStatus.SENTOU)
                        {
                            sentou_heishi_num = j;
                        }
                    }
                }
                if (enemy_on_the_point)
                {
                    // One attacker's base point is picked at random; during an ongoing attack
                    // SetAttacedStatus keeps the first pick.
                    SetAttacedStatus(true, attacker_ponum_list[JaldaFen.DdUtility.GetRandomNum(0, attacker_ponum_list.Count)]);
                }
                else
                {
                    SetAttacedStatus(false, -1);
                }
                attacker_ponum_list.Clear();

                for (int i = 0; i < RinsetuPoint.Count; i++)
                {
                    if (CurSeiryoku != RinsetuPoint[i].CurSeiryoku)
                    {
                        NumRinsetuEnemyPoint++;
                    }
                }

                if (EnemyPower == 0)
                {
                    NaiseiPoint = 2;
                    for (int i = 0; i < RinsetuPoint.Count; i++)
                    {
                        if (RinsetuPoint[i].CurSeiryoku != CurSeiryoku)
                        {
                            NaiseiPoint = 1;
                            break;
                        }
                    }
                }
                else if (sentou_heishi_num == -1)
                {
                    NaiseiPoint = 0;
                }
                else
                {
                    NaiseiPoint = -1;
                }

            }

            /// <summary>
            /// While the point is attacked and has a unit at rest, units are sent against the
            /// attacker's base point in two cases. One is when Power is at least 1.3 times
            /// EnemyPower. The other is when Power is at least half of EnemyPower and Taikyuu is
            /// still at or above PlannedAttackDiffencePoint. For example, Power 60 against
            /// EnemyPower 100 sends units only under the second case.
            /// </summary>
            public void CalcDiffence() 
            {
                if (CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku)
                {
                    return;
                }

                bool move_defference = false;

                if(IsAttacked == true)
                {
                    if (IsOnUnit == true)
                    {
                        if(Power >= EnemyPower * 1.3f)
                        {
                            move_defference = true;
                        }
                        else if(Power >= EnemyPower * 0.5f)
                        {
                            if(PlannedAttackDiffencePoint <= GAMEGLOBAL.MapPo[CL17dnum].Taikyuu)
                            {
                                move_defference = true;
                            }
                        }
                    }
                }
                if (move_defference == true)
                {
                    for(int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList.Count; i++)
                    {
                        HeishiData hd = GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i];
                        if (hd.Base_PoNum == CL17dnum)
                        {

                            if (hd.MoveRate == 0)
                            {
                                // Units in PREPARATION stay put; every other unit at rest based
                                // here is sent.
                                if(hd.Status != HeishiData.HeishiStatus.PREPARATION)
                                {
                                    CurStatus = POINT_THINK_STATUS.UMITMOVE_TO_DIFFENCE;
                                    GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].SetMoveData(EnemyPoint_AttackUnit);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Also refreshes CurSeiryoku from MapPo. When an attack starts, the plan is fixed at
            /// Taikyuu/4 plus GetRandomNum(0, Taikyuu*0.5); Taikyuu 80 gives 20 plus
            /// GetRandomNum(0, 40). Repeated calls during the same attack change nothing. When the
            /// attack ends, units sent against the attacker are told to ArriveOrReturn and the
            /// attack fields go back to -1.
            /// </summary>
            void SetAttacedStatus(bool isattacked, int attacked_ponum)
            {
                CurSeiryoku = GAMEGLOBAL.MapPo[CL17dnum].CurSeiryoku;
                if (isattacked == true)
                {
                    if(IsAttacked == false)
                    {
                        IsAttacked = true;
                        CurDeffence = GAMEGLOBAL.MapPo[CL17dnum].Taikyuu;
                        PlannedAttackDiffencePoint = CurDeffence / 4;
                        PlannedAttackDiffencePoint += JaldaFen.DdUtility.GetRandomNum(0, (int)(CurDeffence * 0.5f));
                        EnemyPoint_AttackUnit = attacked_ponum;
                    }
                }
                else
                {
                    if (IsAttacked == true)
                    {
                        if (CurStatus == POINT_THINK_STATUS.UMITMOVE_TO_DIFFENCE)
                        {
                            // Only units based here that still target the recorded attacker point
                            // are recalled.
                            for (int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList.Count; i++)
                            {
                                HeishiData hd = GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i];
                                if (hd.Base_PoNum == CL17dnum)
                                {
                                    if (hd.Tar_PoNum == EnemyPoint_AttackUnit)
                                    {
                                        GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].ArriveOrReturn(true, i);
                                    }
                                }
                            }
                            CurStatus = POINT_THINK_STATUS.NORMAL;
                        }
                        IsAttacked = false;
                        CurDeffence = -1;
                        PlannedAttackDiffencePoint = -1;
                        EnemyPoint_AttackUnit = -1;
                    }
                }
            }

            /// <summary>
            /// When the point is attacked, picks at random an ActionList entry of the owner whose
            /// CurCost fits in GunjiNaiseiPoint, sets it on the point and pays for it.
            /// </summary>
            public void MapPoThink()
            {
                if (IsAttacked == true)
                {
                    var list = new List<int>();
                    for (int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].ActionList.Count; i++)
                    {
                        ActionItemData item = GAMEGLOBAL.SDataList[CurSeiryoku].ActionList[i];
                        switch (item.CL17D_Num)
                        {
                            case (int)EVENT.M_JAMMING:
                                break;
                            case (int)EVENT.M_TAKINGAWAY:
                                break;
                            case (int)EVENT.M_SABOTAGE:
                                break;
                            case (int)EVENT.M_INJUSTICE:
                                break;
                            case (int)EVENT.M_PERSUADE:
                                break;
                        }
                        if (item.CurCost > GAMEGLOBAL.SDataList[CurSeiryoku].GunjiNaiseiPoint)
                        {
                            continue;
                        }
                        list.Add(i);
                    }
                    if (list.Count != 0)
                    {
                        int select = list[JaldaFen.DdUtility.GetRandomNum(0, list.Count)];
                        GAMEGLOBAL.SDataList[CurSeiryoku].GunjiNaiseiPoint -= GAMEGLOBAL.SDataList[CurSeiryoku].ActionList[select].CurCost;
                        GAMEGLOBAL.MapPo[CL17dnum].ActionNum = GAMEGLOBAL.SDataList[CurSeiryoku].ActionList[select].CL17D_Num;
                    }
                }
            }

            /// <summary>
            /// Drops the neighbour links; the neighbour entries themselves are shared and stay
            /// untouched.
            /// </summary>
            public void End()
            {
                RinsetuPoint.Clear();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Indexed by faction number, sized from CL17D.GetDataNum(FORMAT.SEIRYOKU, 0).
        /// </summary>
        public List<EnemyThinkData> EnemyDataList;

        /// <summary>
        /// Indexed by map point number; each entry's RinsetuPoint refers to other entries in this
        /// same list.
        /// </summary>
        public List<EnemyThinkPoData> EnemyPointList;


    /// <summary>
    /// Builds both lists and links neighbours. GAMEGLOBAL.MapPo must already be filled, and its
    /// point and neighbour numbers must be valid indexes into EnemyPointList.
    /// </summary>
    public EnemyThinkController()
        {
            EnemyDataList = new List<EnemyThinkData>();
            for (int i = 0; i < CL17D.GetDataNum(FORMAT.SEIRYOKU, 0); i++)
            {
                EnemyDataList.Add(new EnemyThinkData(i, this));
            }
            var mappo_num = CL17D.GetDataNumExtend(FORMAT.KYOTEN, 0, 2);
            EnemyPointList = new List<EnemyThinkPoData>();
            for (int i = 0; i < mappo_num; i++)
            {
                // Entries start unowned (-1); MainFunc assigns owners each pass.
                EnemyPointList.Add(new EnemyThinkPoData(i, i, -1));
            }
            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                for (int j = 0; j < GAMEGLOBAL.MapPo[i].NextPoNum.Count; j++)
                {
                    var neighbor = GAMEGLOBAL.MapPo[i].NextPoNum[j];
                    
                    EnemyPointList[i].RinsetuPoint.Add(EnemyPointList[neighbor]);
                }
            }
            Init();
        }

        /// <summary>
        /// Resets every faction's attack target list; WaitBattleTimer is left unchanged.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < EnemyDataList.Count; i++)
            {
                EnemyDataList[i].Init();
            }
        }

        /// <summary>
        /// One think pass, in which each stage reads what the one before wrote. Owned points are
        /// reassigned, point conditions recomputed, TotalPower summed and defences decided, and
        /// then each faction other than the player acts. Regular factions also choose an action for
        /// each unit in HeishiList. The CL17C.DOKURITU_SEIRYOKU faction runs only its reduced step.
        /// </summary>
        public void MainFunc(bool isstop)
        {
            for(int i = 0; i < EnemyDataList.Count; i++)
            {
                for(int j = 0; j < EnemyDataList[i].MapPointList.Count; j++)
                {
                    EnemyDataList[i].MapPointList.Clear();
                }
            }
            // Each owned point goes into its owner's MapPointList, and its point entry takes the
            // owner's number.
            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                if (GAMEGLOBAL.MapPo[i].CurSeiryoku == -1)
                {
                    continue;
                }
                EnemyPointList[i].CurSeiryoku = GAMEGLOBAL.MapPo[i].CurSeiryoku;
                EnemyDataList[GAMEGLOBAL.MapPo[i].CurSeiryoku].MapPointList.Add(i);
            }


            //思考データ更新
            for (int i = 0; i < EnemyPointList.Count; i++)
            {
                EnemyPointList[i].CheckCondition();
            }
            CheckEnemyPower();

            for (int i = 0; i < EnemyDataList.Count; i++)
            {
                EnemyDataList[i].CheckCondition();
            }

            for (int i = 0; i < EnemyPointList.Count; i++)
            {
                EnemyPointList[i].CalcDiffence();
            }

            for (int i = 0; i < EnemyDataList.Count; i++)
            {
                if (i != CL17C.DOKURITU_SEIRYOKU && i != GAMEGLOBAL.PlayerSeiryoku)
                {
                    // GAMEGLOBAL.DeltaTime drives WaitBattleTimer's countdown.
                    EnemyDataList[i].MainFunc(GAMEGLOBAL.DeltaTime);
                    for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++)
                    {
                        // Runs after the faction's step, so unit actions see the GunjiNaiseiPoint
                        // that step left over.
                        EnemyDataList[i].ThinkHeishiAction(j);
                    }
                }
                else if(i != GAMEGLOBAL.PlayerSeiryoku)
                {
                    EnemyDataList[i].MainFuncForDokurituSeiryoku(GAMEGLOBAL.DeltaTime);
                }
            }
        }

        /// <summary>
        /// Zeroes and then re-sums each faction's TotalPower from point Power. Entries with
        /// CurSeiryoku -1 are skipped, and player-owned points add 0 because CheckCondition zeroes
        /// their Power.
        /// </summary>
        public void CheckEnemyPower()
        {
            for (int i = 0; i < EnemyDataList.Count; i++)
            {
                EnemyDataList[i].TotalPower = 0;
            }
            for (int i = 0; i < EnemyPointList.Count; i++)
            {
                if (EnemyPointList[i].CurSeiryoku == -1)
                {
                    continue;
                }
                EnemyDataList[EnemyPointList[i].CurSeiryoku].TotalPower += EnemyPointList[i].Power;
            }
        }

        /// <summary>
        /// Writes the marker string and then each faction's data in list order; Load expects the
        /// same count and order.
        /// </summary>
        public void Save(JaldaFen.DdSW sw)
        {
            sw.Write("EnemyThinkData");
            for (int i = 0; i < EnemyDataList.Count; i++)
            {
                EnemyDataList[i].Save(sw);
            }
        }

        public void Load(JaldaFen.DdSR sr)
        {
            // A missing marker only shows a message that includes the next string read; reading
            // goes on regardless.
            if(sr.ReadString(1) != "EnemyThinkData")
            {
                JaldaFen.MsgBox.Show("敵思考データの開始合図が来ません：" + sr.ReadString(0));
            }
            for (int i = 0; i < EnemyDataList.Count; i++)
            {
                EnemyDataList[i].Load(sr);
            }
        }
    }
}
