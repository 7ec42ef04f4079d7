using JaldaFen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#if WINDOWS
using System.Windows.Forms;
#endif

namespace GALRENEX {
public class SLG_System : JaldaFen.Task {
    
    //なんちゃってステート処理を行うための変数です。
    public enum MODE {
        SELECT_SEIRYOKU_FADEIN,//少し飛ばす
        SELECT_SEIRYOKU,//拠点や部隊を選ぶモード
        SLG,//マップの平原、敵による行軍を開始しました。
        FADEIN_TO_SLG,
        FADEOUT_FOR_OPTION,
    }
    
    public float FadeIn_Alpha = 255;
    public MapSystem Map;
    public MapPointController MapPointCtrl;
    public HeishiController HeishiCtrl;
    public UnitDrawController UnitDrawCtrl;
    public MapPoAndUnitInfoController MapPoUnitInfoCtrl;
    public AttackEffectController AttackDrawCtrl;
    public BattleStrategy BattleStrategy;
    public BattleController BattleCtrl;
    public UnitSetInterface UnitSetItfc;
    public MODE CurMode;
    public CursolSystem CurCtrl;
    public GameClearOverController GameClearOverCtrl;
    
    public LWR_SLGInfoWindow LwrInfoWindowCtrl;

    public SLG_System() :base(){
        //taskの継承
        this.MainFunc = new taskMainFunc[3];
        this.MainFunc[0] = new taskMainFunc(this.Wait_0);
        this.MainFunc[1] = new taskMainFunc(this.SelectSeiryoku_1);
        this.MainFunc[2] = new taskMainFunc(this.MainSLGMode_2);
        this.FuncNumber = 0;

        this.Map = new MapSystem();
        this.MapPointCtrl = new MapPointController();
        this.HeishiCtrl = new HeishiController();
        this.UnitDrawCtrl = new UnitDrawController();
        this.MapPoUnitInfoCtrl = new MapPoAndUnitInfoController();
        this.AttackDrawCtrl = new AttackEffectController();
        this.BattleStrategy = new BattleStrategy();
        this.BattleCtrl = new BattleController(this.UnitDrawCtrl, this.AttackDrawCtrl);
        this.UnitSetItfc = new UnitSetInterface(this.UnitDrawCtrl);
        this.CurCtrl = new CursolSystem();
        this.GameClearOverCtrl = new GameClearOverController();
        this.LwrInfoWindowCtrl = new LWR_SLGInfoWindow();
        
    }
    public void Wait_0() {
        this.Map.OnlySetMousePoint();
    }

    

    public void SelectSeiryoku_1() {
        bool is_next=true;
        CheckCursolAndSelect(true, true);
        switch (this.CurMode) {
            case MODE.SELECT_SEIRYOKU_FADEIN:
                this.Map.OnlySetMousePoint();
                this.FadeIn_Alpha -= GV.P_Timer.GetDeltaTime() * 400;
                if (this.FadeIn_Alpha <= 0) {
                    this.FadeIn_Alpha = 0;
                    this.CurMode = MODE.SELECT_SEIRYOKU;
                }
                is_next = false;
                break;
            case MODE.SELECT_SEIRYOKU:
                if (GAMEGLOBAL.CurSelectedPoint != -1) {
                    is_next = false;
                }
                if (CL17G.Interface_Ref.GameLevelCtrl.IsCanSelect() == false) {
                    is_next = false;
                }
                break;
        }
        if (is_next == false) {
            Map.OnlySetMousePoint();
        }
        Map.DrawAndInput(is_next);
        Point p;
        p.X = -1;
        p.Y = -1;
        MapPointCtrl.Draw(is_next, p, true);
        
        CL17G.FadeInOutCtr.DrawCall(FadeInout.COLOR.WHITE, FadeIn_Alpha);
    }
    public void MainSLGMode_2() {
        bool is_next = true;
        if (CL17G.ModeCtr_Ref.IsModeChange()) {
            is_next = false;
        }
        if (CL17G.Interface_Ref.IsCanClick() == false) {
            is_next = false;
        }
        if (this.UnitSetItfc.IsCanSelect() == false) {
            is_next = false;
        }
        if (this.BattleCtrl.CanInput() == false) {
            is_next = false;
        }
        if (this.BattleStrategy.CanClick() == false) {
            is_next = false;
        }
        if (this.Map.IsMapAutoMove == true) {
            is_next = false;
        }
        if (this.GameClearOverCtrl.IsCanSelect() == false) {
            is_next = false;
        }
        float speed = GV.P_Timer.GetDeltaTime() * GAMEGLOBAL.GameSpeed;
        if (speed < 0) {
            speed = 0;
        }
        TimerFunc(GAMEGLOBAL.GameSpeed,is_next);

        this.Map.DrawAndInput(is_next);
        Point cul = this.HeishiCtrl.GetCursolUnit();
        MapClickInfo mapr = MapPointCtrl.Draw(is_next, cul, false);
        MapClickInfo hr = HeishiCtrl.DrawAndGetClick(is_next,GAMEGLOBAL.DeltaTime);
        MapPoUnitInfoCtrl.Draw();
        this.BattleStrategy.MainFunc(speed);
        this.BattleCtrl.Draw();

        this.UnitSetItfc.Draw();

        LwrInfoWindowCtrl.Draw();
        this.GameClearOverCtrl.DrawLastMessageWindow();



        //以下、クリック判定->CurMode変更
        if (mapr != null) {
            GAMEGLOBAL.CurSelectedPoint = mapr.PointNum;
            CL17G.Interface_Ref.MoveToItemInterface(mapr.ClickPoint);
            GV.P_Input.SetCurPosition(1188, 34, true);
        } else if (hr != null) {
            GAMEGLOBAL.CurSelectedUnit = hr.UnitNum;
            GAMEGLOBAL.CurSelectedUnit_Seiryoku = hr.UnitNum_Seiryoku;
            if (this.HeishiCtrl.UnitDirectionMode == false) {
                CL17G.Interface_Ref.MoveToItemInterface(hr.ClickPoint);
                GV.P_Input.SetCurPosition(1188, 34, true);
            }
        }
        Naisei(CL17G.Interface_Ref.CurItemListPage, CL17G.Interface_Ref.ClickItemNum);
        HeishiFunc(is_next, speed);
        UnitAction(CL17G.Interface_Ref.CurItemListPage, CL17G.Interface_Ref.ClickItemNum);
        CL17G.EnemyCtrl.MainFunc(!is_next);
    }
    public void TimerFunc(float speed,bool canselect) {
        GAMEGLOBAL.DeltaTime = GV.P_Timer.GetDeltaTime() * speed / 2;
        if (GAMEGLOBAL.DeltaTime < 0) {
            GAMEGLOBAL.DeltaTime = 0;
        }

        int mae = (int)GAMEGLOBAL.CurTime /25;
        if (speed != -1&&canselect) {
            GAMEGLOBAL.CurTime += GV.P_Timer.GetDeltaTime() * speed/2;
            GAMEGLOBAL.CurTimerForHPHeal += GV.P_Timer.GetDeltaTime() * speed/2;
        } else {
            GAMEGLOBAL.DeltaTime =0;
            
        }
        while (GAMEGLOBAL.CurTime >= 100) {
            GAMEGLOBAL.CurTurn++;
            GAMEGLOBAL.CurTime -= 100;
        }
        int after = (int)GAMEGLOBAL.CurTime /25;

        //タイマーに影響しないもの
        CheckCursolAndSelect(false, canselect);

        //動いている部隊の時計計算
        for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
            for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++) {
                if (GAMEGLOBAL.SDataList[i].HeishiList[j] != null) GAMEGLOBAL.SDataList[i].HeishiList[j].MainFunc_CalcWaitTimer(GAMEGLOBAL.DeltaTime);
            }
        }
        for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
            for (int j = 0; j < GAMEGLOBAL.SDataList[i].ActionList.Count; j++) {
                GAMEGLOBAL.SDataList[i].ActionList[j].CalcTime(GAMEGLOBAL.DeltaTime);
            }
        }

        for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) {
            GAMEGLOBAL.MapPo[i].TimerFunc(GAMEGLOBAL.DeltaTime);
        }
        

        for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
            if (i == CL17C.DOKURITU_SEIRYOKU) {
            } else {
                GAMEGLOBAL.SDataList[i].GunjiGijyutu_Up = GAMEGLOBAL.SDataList[i].CalcGunjiGijyutuiUp();
                
                GAMEGLOBAL.SDataList[i].MajyutuGijyutu_Up = GAMEGLOBAL.SDataList[i].CalcMajyutuGijyutuUp();
            }
        }


        if (mae != after) {
            for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
                GAMEGLOBAL.SDataList[i].GunjiNaisei_Up = GAMEGLOBAL.SDataList[i].CalcGunjiNaiseiUp();
                GAMEGLOBAL.SDataList[i].GaikouTyouryaku_Up = GAMEGLOBAL.SDataList[i].CalcGaikouTyouryakuUp();
            }
            for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {

                GAMEGLOBAL.SDataList[i].GunjiNaiseiPoint += GAMEGLOBAL.SDataList[i].CurGunjiNaisei/10+ GAMEGLOBAL.SDataList[i].MajyutuGijyutu / 15;

                if (GAMEGLOBAL.SDataList[i].GunjiNaiseiPoint > 99) {
                    GAMEGLOBAL.SDataList[i].GunjiNaiseiPoint = 99;
                }

                GAMEGLOBAL.SDataList[i].GaikouTyouryakuPoint += GAMEGLOBAL.SDataList[i].CurGaikouTyouryaku/10+ GAMEGLOBAL.SDataList[i].GunjiGijyutu / 15;

                if (GAMEGLOBAL.SDataList[i].GaikouTyouryakuPoint > 99) {
                    GAMEGLOBAL.SDataList[i].GaikouTyouryakuPoint = 99;
                }
                //部隊の休息
                for (int j = 0; j < GAMEGLOBAL.SDataList[i].UnitList_Set.Count;j++) {
                    for (int k =0; k < 2;k++) {
                        float up = 0;
                        int max_hp = GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].HP_Base * 4;
                        max_hp += (GAMEGLOBAL.SDataList[i].GunjiGijyutu + GAMEGLOBAL.SDataList[i].MajyutuGijyutu) / 15;

                        if (GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].HP_ForSet < max_hp) {

                            up = GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].CalcUpHP_Plus(i) / 2;

                        } else {
                            int lev = GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].Level_ForSet * 8;
                            if (DdUtility.GetRandomTrue(lev) == true) {
                                up += 1;
                            }

                            if (GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].Categoly != CATEGOLY.STANDARD) {
                                lev = GAMEGLOBAL.SDataList[i].MajyutuGijyutu - 20;
                                for (int l = 0; lev > 0; l++) {
                                    if (DdUtility.GetRandomTrue(lev) == true) {
                                        up += 1;
                                    }
                                    lev -= 100;
                                }
                            }
                        }

                        if (i != GAMEGLOBAL.PlayerSeiryoku) {
                            if (GAMEGLOBAL.GameLevel == 4) {
                                up *= 1.30f;
                            } else if (GAMEGLOBAL.GameLevel == 0) {
                                up *= 0.80f;
                            }
                        }

                        GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].HP_ForSet += up;
                        if (GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].HP_ForSet > 999) {
                            GAMEGLOBAL.SDataList[i].UnitList_Set[j][k].HP_ForSet = 999;
                        }
                    }

                }
            }


            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) {
                int myseiryoku = GAMEGLOBAL.MapPo[i].CurSeiryoku;
                if (myseiryoku == CL17C.DOKURITU_SEIRYOKU) {
                    continue;
                }
                if (GAMEGLOBAL.MapPo[i].ActionNum == 14 || GAMEGLOBAL.MapPo[i].ActionNum == 15) {
                    List<int> rinsetu_seiryoku = new List<int>();
                    for (int j = 0; j < GAMEGLOBAL.MapPo[i].NextPoNum.Count; j++) {
                        int enemyseiryoku = GAMEGLOBAL.MapPo[GAMEGLOBAL.MapPo[i].NextPoNum[j]].CurSeiryoku;
                        if (enemyseiryoku == CL17C.DOKURITU_SEIRYOKU) {
                            continue;
                        }
                        if (myseiryoku == enemyseiryoku) {
                            continue;
                        }

                        if (GAMEGLOBAL.MapPo[i].ActionNum == 15) {
                            if (GAMEGLOBAL.Yuukoudo[GAMEGLOBAL.MapPo[i].CurSeiryoku, enemyseiryoku] < 70) {
                                continue;
                            }
                        }

                        bool no_same = true;
                        for (int k = 0; k < rinsetu_seiryoku.Count; k++) {
                            if (rinsetu_seiryoku[k] == enemyseiryoku) {
                                no_same = false;
                            }

                        }
                        if (no_same == true) {
                            rinsetu_seiryoku.Add(enemyseiryoku);
                        }

                    }

                    for (int j = 0; j < rinsetu_seiryoku.Count; j++) {
                        if (GAMEGLOBAL.MapPo[i].ActionNum == 14) {
                            GAMEGLOBAL.ChangeYuukoudo(myseiryoku,rinsetu_seiryoku[j], 2);
                        } else if (GAMEGLOBAL.MapPo[i].ActionNum == 15) {
                            GAMEGLOBAL.ChangeYuukoudo(myseiryoku, rinsetu_seiryoku[j], 1);
                        }

                    }
                }


            }
        }
        if (mae != after &&after == 0) {
            for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
                GAMEGLOBAL.SDataList[i].Shikin += GAMEGLOBAL.SDataList[i].CalcShikinSyuunyuu();
                if (GAMEGLOBAL.SDataList[i].Shikin > 9999) {
                    GAMEGLOBAL.SDataList[i].Shikin = 9999;
                }
                GAMEGLOBAL.SDataList[i].Bussi += GAMEGLOBAL.SDataList[i].CalcBusshiSyuunyuu();
                if (GAMEGLOBAL.SDataList[i].Bussi > 9999) {
                    GAMEGLOBAL.SDataList[i].Bussi = 9999;
                }
            }
        }



        //行動の削除
        for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) {
            GAMEGLOBAL.MapPo[i].DeleteActionCheck(mae != after);
        }
        if (mae != after) {
            //兵士の行動
            for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
                for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++) {
                    if (GAMEGLOBAL.SDataList[i].HeishiList[j] != null) GAMEGLOBAL.SDataList[i].HeishiList[j].TimerFunc();
                }
            }
        }

        if (GAMEGLOBAL.CurTimerForHPHeal >= 2) {
            GAMEGLOBAL.CurTimerForHPHeal -= 2;
            for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
                for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++) {
                    if (GAMEGLOBAL.SDataList[i].HeishiList[j] != null) GAMEGLOBAL.SDataList[i].HeishiList[j].TimerFunc_HPHeal(i);
                }
            }
        }
    }


    public void Naisei(int page, int clickitemnum) {
        if (clickitemnum != -1) {
            ActionItemData dat = GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].ActionList[page*15 + clickitemnum];
            bool is_syori_start = false;
            switch (dat.CL17D_Num) {
                case 0:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("町開発を開始しました。");
                    is_syori_start = true;
                    break;
                case 1:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("農地開発を開始しました。");
                    is_syori_start = true;
                    break;
                case 2:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("魔術研究を開始しました。");
                    is_syori_start = true;
                    break;
                case 3:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("技術研究を開始しました。");
                    is_syori_start = true;
                    break;
                case 4:
                    SetButai(GAMEGLOBAL.PlayerSeiryoku, GAMEGLOBAL.PrevSelectedPoint);
                    break;
                case 7:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("修復を開始しました。");
                    is_syori_start = true;
                    break;
                case 9:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("防衛体制に入ります。");
                    is_syori_start = true;
                    break;
                case 10:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊を迎撃します。");
                    is_syori_start = true;
                    break;
                case 11:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊を砲撃します。");
                    is_syori_start = true;
                    break;
                case 12:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("結界を張って被害を抑えます。");
                    is_syori_start = true;
                    break;
                case 13:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊に小競り合いを仕掛けます。");
                    is_syori_start = true;
                    break;
                case 14:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("隣接勢力と友好関係を深めます。");
                    is_syori_start = true;
                    break;
                case 15:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("隣接勢力と同盟を結び、より親交を深めます。");
                    is_syori_start = true;
                    break;
                case 16:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("隣接勢力との流通を図ります。");
                    is_syori_start = true;
                    break;
                case 21:
                    int damage1 = DdUtility.GetRandomNum(1, GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].GunjiGijyutu / 5);
                    if (damage1 > 20) {
                        damage1 = 20;
                    }
                    if (this.CheckTyouhouEffect(GAMEGLOBAL.PlayerSeiryoku, null, GAMEGLOBAL.MapPo[GAMEGLOBAL.PrevSelectedPoint])) {
                        damage1 = (int)(damage1 * 1.5f);
                    }
                    int sabun = GAMEGLOBAL.MapPo[GAMEGLOBAL.PrevSelectedPoint].Taikyuu - damage1;
                    if (sabun < 50) {
                        damage1 -= Math.Min(damage1, 50 - sabun);
                    }
                    GAMEGLOBAL.MapPo[GAMEGLOBAL.PrevSelectedPoint].Taikyuu -= damage1;

                    if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Shikin >= 1) {
                        GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Shikin -= 1;
                    }


                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵拠点の耐久値が" + damage1 + "下がりました。");
                    break;
                case 22:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊に射撃攻撃します。");
                    is_syori_start = true;
                    break;
                case 23:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊に奇襲を仕掛けます。");
                    is_syori_start = true;
                    break;
                case 24:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("隣接拠点からの救援を要請します。");
                    is_syori_start = true;
                    break;
                case 25:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("隣接勢力から援軍を要請します。");
                    break;
                case 26:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("隣接勢力との交流を開始します。");
                    is_syori_start = true;
                    break;
                case 27:
                    GAMEGLOBAL.MapPo[GAMEGLOBAL.PrevSelectedPoint].ActionNum = -1;
                    
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵拠点の行動を取り消しました。");
                    break;
                case 28:
                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("民衆を動員し、開発を進めます。");
                    is_syori_start = true;
                    break;
                default://未実装
                    if (CL17D.GetInt(FORMAT.ACTION,0,DACTION.TARGET,dat.CL17D_Num) <1) {
                        MsgBox.Show("実装されていない処理です。");
                    }
                    break;
            }
            if (is_syori_start == true) {
                GAMEGLOBAL.MapPo[GAMEGLOBAL.PrevSelectedPoint].ActionNum = dat.CL17D_Num;
            }
            if (CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TARGET, dat.CL17D_Num) == 3) {
                HeishiData targetunit = SearchHeishiForActionEnemy(GAMEGLOBAL.PlayerSeiryoku, GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit], GAMEGLOBAL.PrevSelectedUnit);
                GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit].DamageFunc(false, GAMEGLOBAL.PlayerSeiryoku, dat.CL17D_Num, targetunit, null, GAMEGLOBAL.PrevSelectedUnit, -1);
            }
            if (CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TYPE, dat.CL17D_Num) == 0) {
                GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].GunjiNaiseiPoint -= dat.CurCost;
            } else {
                GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].GaikouTyouryakuPoint -= dat.CurCost;
            }
            GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].SpecialPoint -= dat.NeedSpecialPointCost;
            dat.AfterSetFunc();
        }
        CurCtrl.Set(CursolSystem.CURMODE.NOTSELECT);
    }
    public void HeishiFunc(bool isfunc,float time_delta) {

        if (isfunc == false) {
            return;
        }
        for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
            for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++) {
                HeishiData dat = GAMEGLOBAL.SDataList[i].HeishiList[j];
                if (dat == null) {
                    continue;
                }
                switch (dat.Status) {
                    case HeishiData.HeishiStatus.SENTOU:
                        
                        dat.UnitActionTimer += time_delta ;
                        if (dat.UnitActionTimer >= dat.UnitActionMaxTime) {
                            //部隊の特殊行動
                            if (GAMEGLOBAL.MapPo[dat.Tar_PoNum].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU && dat.Seiryoku != CL17C.DOKURITU_SEIRYOKU) {
                                GAMEGLOBAL.ChangeYuukoudo(GAMEGLOBAL.MapPo[dat.Tar_PoNum].CurSeiryoku, dat.Seiryoku, -1);
                            }

                            if (GAMEGLOBAL.MapPo[dat.Tar_PoNum].ActionNum == 9) {
                                if (DdUtility.GetRandomTrue(50) == true) {
                                    GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu -= 1;
                                } else {
                                    GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu -= 2;
                                }
                            } else {
                                GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu -= 2;
                            }

                            if (GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu < 0) {
                                GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu = 0;
                            }

                            if (GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu != 0) {
                                dat.Seni--;
                            }

                            if(GAMEGLOBAL.MapPo[dat.Tar_PoNum].ActionNum == 12) {
                                int kekkai_rate = GAMEGLOBAL.SDataList[GAMEGLOBAL.MapPo[dat.Tar_PoNum].CurSeiryoku].MajyutuGijyutu;
                                if (kekkai_rate > 100) {
                                    kekkai_rate = 100;
                                }
                                if (DdUtility.GetRandomTrue(kekkai_rate)) {
                                    dat.Seni--;
                                }
                            }


                            

                            bool is_return = false;
                            if (dat.Seni <= 0) {
                                dat.Seni = 25;
                                dat.ArriveOrReturn(true, j);
                                is_return = true;
                            }

                            if (is_return == false) {
                                if (GAMEGLOBAL.MapPo[dat.Tar_PoNum].Taikyuu != 0) {


                                    dat.DamageFunc(true, -1, -1, null, GAMEGLOBAL.MapPo[dat.Tar_PoNum], j,-1);

                                    switch (GAMEGLOBAL.MapPo[dat.Tar_PoNum].ActionNum) {
                                        case 10:
                                        case 11:
                                        case 13:
                                        case 22:
                                        case 23:
                                        case 24:
                                            dat.DamageFunc(false, GAMEGLOBAL.MapPo[dat.Tar_PoNum].CurSeiryoku, GAMEGLOBAL.MapPo[dat.Tar_PoNum].ActionNum, null, GAMEGLOBAL.MapPo[dat.Tar_PoNum], j,-1);

                                            break;
                                        default:
                                            break;
                                    }



                                }
                            }
                            float cut = dat.GetHP() / 500;
                            GAMEGLOBAL.SDataList[dat.Seiryoku].Bussi -= cut;
                            if (GAMEGLOBAL.SDataList[dat.Seiryoku].Bussi < 0) {
                                if (dat.Seiryoku == GAMEGLOBAL.PlayerSeiryoku) {
                                    CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("物資がなくなったため部隊を撤退させます。");
                                }
                                GAMEGLOBAL.SDataList[dat.Seiryoku].Bussi = 0;
                                dat.ArriveOrReturn(true, j);
                                dat.Seni -= 50;
                                if (dat.Seni < 10) {
                                    dat.Seni = 10;
                                }
                            }
                            //行動時間変更
                            dat.UnitActionTimer=dat.UnitActionTimer - dat.UnitActionMaxTime;
                            
                        }
                        break;
                    case HeishiData.HeishiStatus.KUNREN:
                        dat.UnitActionMaxTime = 1.5f;
                        dat.UnitActionTimer += time_delta;
                        if (dat.UnitActionTimer > dat.UnitActionMaxTime) {
                            dat.UnitActionTimer -= dat.UnitActionMaxTime;
                            dat.Seni++;
                            if (dat.Seni >= 100) {
                                dat.Seni = 100;
                                dat.Status = HeishiData.HeishiStatus.NORMAL;
                            }
                        }
                        break;
                    case HeishiData.HeishiStatus.ASHIDOME:
                        if (time_delta != 0) {
                            if (DdUtility.GetRandomTrue(10)) {
                                dat.Seni--;
                                if (dat.Seni <= 0) {
                                    dat.Seni = 1;
                                }
                            }
                            dat.UnitActionTimer += time_delta;
                            if (dat.UnitActionTimer > dat.UnitActionMaxTime) {
                                dat.Status = HeishiData.HeishiStatus.NORMAL;
                                dat.UnitActionTimer = 0;
                                dat.UnitActionMaxTime = 0;
                            }
                        }
                        break;
                }
            }
        }

    }


    public void UnitAction(int page, int clicknum) {
        if (clicknum != -1) {
            ActionItemData dat = GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].ActionList[page*15 + clicknum];
            bool is_syori_start = false;
            switch (dat.CL17D_Num) {
                case 5:
                    UnitSetItfc.StartUnitSet(GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit]);
                    break;
                case 6:
                    GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit].ArriveOrReturn(true, GAMEGLOBAL.PrevSelectedUnit);

                    break;
                case 17:
                    break;
                case 8:
                    if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit].Seni != 100) {//部隊意志が100かどうか
                        GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit].Status = HeishiData.HeishiStatus.KUNREN;
                    } else {
                        GAMEGLOBAL.SDataList[GAMEGLOBAL.PrevSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.PrevSelectedUnit].Status = HeishiData.HeishiStatus.SAISYUUKETU;
                    }
                    break;
                case 18:
                case 19:
                case 20:
                case 25:
                    break;
                case 7:
                default:
                    if (CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TARGET, dat.CL17D_Num) > 1) {
                        MsgBox.Show("実装されていない処理です。");
                    }
                    break;
            }
            if (is_syori_start == true) {
                GAMEGLOBAL.MapPo[GAMEGLOBAL.PrevSelectedPoint].ActionNum = dat.CL17D_Num;
            }
        }
    }

    public void SetButai(int snum,int po_num) {

        HeishiData butai = new HeishiData(snum, po_num);
        SeiryokuData s = GAMEGLOBAL.SDataList[snum];

        for (int i = 0; i < CL17C.BUTAI_TATE;i++) {
            for (int j = 0; j < 2;j++) {
                int num = DdUtility.GetRandomNum(0,s.UnitList_Set.Count);
                UnitData t = s.UnitList_Set[num][0];
                butai.UnitList[j,i] = new UnitData(0, false);
                butai.UnitList[j, i].UnitSet(snum, t);
                butai.UnitList[j, i].MaxHP = t.HP_Base * 4;
                butai.UnitList[j, i].CurHP = t.HP_Base * 4;
            }

        }

        for (int i = 0; i < GAMEGLOBAL.SDataList[snum].HeishiList.Count; i++) {

            if (GAMEGLOBAL.SDataList[snum].HeishiList[i] == null) {
                GAMEGLOBAL.SDataList[snum].HeishiList[i] = butai;
                return;
            }
        }
        GAMEGLOBAL.SDataList[snum].HeishiList.Add(butai);
        
    }
    public void CheckCursolAndSelect(bool isselectmode,bool iscanclick) {
        int po_select_t = -1;
        int hei_select_snum_t = -1;
        int hei_select_t = -1;
        CurCtrl.UpDate();
        Point mou = GV.P_Input.GetCurPoint();
        if (GV.P_Input.IsCurMove() == true) {
            return;
        }

        if (iscanclick == false) {
            return;
        }
        if (isselectmode == false) {
            bool is_not_map_area = false;
            if (CL17G.Interface_Ref.RightMode != MainInterface.INTERFACE_MODE_RIGHT.OPTION) {
                is_not_map_area = true;
            }
            if (mou.X < 0 || mou.X > CL17G.WindowWidth || mou.Y < 0 || mou.Y > CL17G.WindowHeight) {
                is_not_map_area = true;
            }else if (mou.X < 895&&mou.Y< 45) {
                is_not_map_area = true;
            }else if (mou.X >1109&&mou.X< 1267&&mou.Y < 36) {
                is_not_map_area = true;
            }else if (mou.X < 210&&mou.Y>685) {
                is_not_map_area = true;
            }
            if (is_not_map_area == true) {
                return;
            }
        }
        //拠点の当たり判定
        for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) {
            int po_type = GAMEGLOBAL.MapPo[i].Type;
            int x = GAMEGLOBAL.MapPo[i].GetXOnDisplay();
            int y = GAMEGLOBAL.MapPo[i].GetYOnDisplay();
            if (DdUtility.GetDistance(mou.X, mou.Y, x + 23, y + 12) < 34 && po_type == -1) {
                po_select_t = i;

            } else if (DdUtility.GetDistance(mou.X, mou.Y, x + 44, y + 8) < 46 && po_type != -1) {
                po_select_t = i;

            }
        }
        if (isselectmode == true) {
            if (po_select_t != -1) {
                if (GAMEGLOBAL.MapPo[po_select_t].CurSeiryoku == CL17C.DOKURITU_SEIRYOKU) {//勢力を選ぶモードに置いて太地陸地を選択は出来ない
                    po_select_t = -1;
                }

            }
        }


        //兵士の当たり判定
        for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++) {
            if (isselectmode == true) {
                break;
            }
            for (int j = 0; j < GAMEGLOBAL.SDataList[i].HeishiList.Count; j++) {

                HeishiData hei = GAMEGLOBAL.SDataList[i].HeishiList[j];
                if (hei != null) {
                    int x = HeishiCtrl.GetXPosiOnDisplay(hei);
                    int y = HeishiCtrl.GetYPosiOnDisplay(hei);


                    if (hei.Status != HeishiData.HeishiStatus.PREPARATION) {
                        if (hei.Status == HeishiData.HeishiStatus.ASHIDOME) {
                            //何もしない
                        } else if (DdUtility.GetDistance(x + 20, y + 37, mou.X, mou.Y) < 28) {
                            hei_select_snum_t = i;
                            hei_select_t = j;
                        }
                    }
                    if (GAMEGLOBAL.CurSelectedUnit != -1) {
                        if (GAMEGLOBAL.CurSelectedUnit != hei_select_t|| GAMEGLOBAL.CurSelectedUnit_Seiryoku != hei_select_snum_t) {
                            hei_select_snum_t = -1;
                            hei_select_t = -1;
                        }
                    }
                }



                
            }
                if (po_select_t!=-1) {
                    CurCtrl.IsNotOnClickItem = false;

                }
                if (hei_select_t != -1) {
                    CurCtrl.IsNotOnClickItem = false;

                }

        }

        if (GV.P_Input.GetButtonData(BUTTONDATA.LEFT) == BUTTONSTATUS.PUSHED) {
            if (po_select_t != -1 && hei_select_t != -1) {
                if (CurCtrl.CurUnit == CursolSystem.CURSTATUS.CAN_SELECT) {
                    CurCtrl.SelectedHeishiNum = hei_select_t;
                    CurCtrl.SelectedHeishiSeiryokuNum = hei_select_snum_t;
                    CurCtrl.CursolHeishiNum = hei_select_t;
                    CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                    return;
                } else if (CurCtrl.CurUnit == CursolSystem.CURSTATUS.ONLY_SELECTEDITEM_SELECT) {
                    if ((GAMEGLOBAL.CurSelectedUnit_Seiryoku == hei_select_snum_t) && (GAMEGLOBAL.CurSelectedUnit == hei_select_t)) {
                        CurCtrl.SelectedHeishiNum = hei_select_t;
                        CurCtrl.SelectedHeishiSeiryokuNum = hei_select_snum_t;
                        CurCtrl.CursolHeishiNum = hei_select_t;
                        CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                        return;
                    }
                    if (CurCtrl.CurPoint == CursolSystem.CURSTATUS.ONLY_RINSETU_POINT) {
                        if (this.CheckRinsetuPointHantei(po_select_t)) {
                            CurCtrl.SelectedPointNum = po_select_t;
                            CurCtrl.CursolPointNum = po_select_t;
                        }

                    }
                } else if (CurCtrl.CurPoint == CursolSystem.CURSTATUS.CAN_SELECT) {
                    CurCtrl.SelectedPointNum = po_select_t;
                    CurCtrl.CursolPointNum = po_select_t;
                    return;
                }

            } else if (po_select_t != -1) {
                switch (CurCtrl.CurPoint) {
                    case CursolSystem.CURSTATUS.CAN_CURSOL:
                        CurCtrl.CursolPointNum = po_select_t;
                        break;
                    case CursolSystem.CURSTATUS.CAN_SELECT:
                        CurCtrl.SelectedPointNum = po_select_t;
                        CurCtrl.CursolPointNum = po_select_t;
                        break;
                    case CursolSystem.CURSTATUS.ONLY_RINSETU_POINT:
                        if (this.CheckRinsetuPointHantei(po_select_t)) {
                            CurCtrl.SelectedPointNum = po_select_t;
                            CurCtrl.CursolPointNum = po_select_t;
                        }
                        break;

                }
            } else if (hei_select_t != -1) {
                switch (CurCtrl.CurUnit) {
                    case CursolSystem.CURSTATUS.CAN_SELECT:
                        CurCtrl.SelectedHeishiNum = hei_select_t;
                        CurCtrl.SelectedHeishiSeiryokuNum = hei_select_snum_t;
                        CurCtrl.CursolHeishiNum = hei_select_t;
                        CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                        break;
                    case CursolSystem.CURSTATUS.ONLY_SELECTEDITEM_SELECT:
                        if ((GAMEGLOBAL.CurSelectedUnit_Seiryoku == hei_select_snum_t) && (GAMEGLOBAL.CurSelectedUnit == hei_select_t)) {
                            CurCtrl.SelectedHeishiNum = hei_select_t;
                            CurCtrl.SelectedHeishiSeiryokuNum = hei_select_snum_t;
                            CurCtrl.CursolHeishiNum = hei_select_t;
                            CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                        }
                        break;
                    case CursolSystem.CURSTATUS.CAN_CURSOL:
                        CurCtrl.CursolHeishiNum = hei_select_t;
                        CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                        break;

                }
            }
        } else {
            if (po_select_t != -1 && hei_select_t != -1) {
                if (CurCtrl.CurUnit == CursolSystem.CURSTATUS.CAN_SELECT) {
                    CurCtrl.CursolHeishiNum = hei_select_t;
                    CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                } else if (CurCtrl.CurPoint == CursolSystem.CURSTATUS.CAN_SELECT) {
                    CurCtrl.CursolPointNum = po_select_t;
                }
            } else if (po_select_t != -1) {
                switch (CurCtrl.CurPoint) {
                    case CursolSystem.CURSTATUS.CAN_CURSOL:
                        CurCtrl.CursolPointNum = po_select_t;
                        break;
                    case CursolSystem.CURSTATUS.CAN_SELECT:
                        CurCtrl.CursolPointNum = po_select_t;
                        break;
                }
            } else if (hei_select_t != -1) {
                switch (CurCtrl.CurUnit) {
                    case CursolSystem.CURSTATUS.CAN_CURSOL:
                        CurCtrl.CursolHeishiNum = hei_select_t;
                        CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                        break;
                    case CursolSystem.CURSTATUS.CAN_SELECT:
                        CurCtrl.CursolHeishiNum = hei_select_t;
                        CurCtrl.CursolHeishiSeiryokuNum = hei_select_snum_t;
                        break;

                }
            }
        }
    }

    public bool CheckRinsetuPointHantei(int tarpo) {
        HeishiData dat = GAMEGLOBAL.SDataList[GAMEGLOBAL.CurSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.CurSelectedUnit];
        if (dat.MoveRate != 0) {
            if (tarpo == dat.Tar_PoNum || tarpo == dat.Base_PoNum) {
                return true;
            }
        } else {
            List<int> next_po = GAMEGLOBAL.MapPo[dat.Base_PoNum].NextPoNum;
            for (int i = 0; i < next_po.Count; i++) {
                if (next_po[i] == tarpo) {
                    return true;
                }
            }
        }
        return false;
    }


    public void Enter(CUR_MODE before_mode ,int loadstatus) {
        
       
        switch (loadstatus) {
            case 0:
                FuncNumber = 1;
                CurMode = MODE.SELECT_SEIRYOKU_FADEIN;
                CL17G.Interface_Ref.ModeMove(CUR_MODE.SELECT_SEIRYOKU);
                FadeIn_Alpha = 255;
                break;
            case 1:
                FuncNumber = 2;
                CL17G.MusicCtrl.Play(MusicController.TYPE.FIELD_MUSIC, true);
                CL17G.Interface_Ref.ModeMove(CUR_MODE.SLG);
                break;
            default:
                FuncNumber = 2;
                CL17G.MusicCtrl.Play(MusicController.TYPE.FIELD_MUSIC, true);
                CL17G.Interface_Ref.ModeMove(CUR_MODE.SLG);
                break;
        }
    }
    public void GoOut(CUR_MODE next_mode) {
        CL17G.SLG_Task_Ref.GameClearOverCtrl.Init();
        this.LwrInfoWindowCtrl.Init();
        this.HeishiCtrl.UnitDirectionMode = false;
        this.FuncNumber = 0;
    }

    public void SetFadeOut(CUR_MODE nextmode) {
        if (nextmode == CUR_MODE.OPTION) {
            CurMode = MODE.FADEOUT_FOR_OPTION;
        } else {
            JaldaFen.MsgBox.Show("設定されていないモード移行です：" + nextmode.ToString());
        }
    }

    public void End() {
        if (this.Map != null) {
            this.Map.End();
        }
        if (this.MapPointCtrl != null) {
            this.MapPointCtrl.End();
        }
        
        if (this.HeishiCtrl != null) {
            this.HeishiCtrl.End();
        }
        if (this.UnitDrawCtrl != null) {
            this.UnitDrawCtrl.End();
        }
        if (this.MapPoUnitInfoCtrl != null) {
            this.MapPoUnitInfoCtrl.End();
        }
        if (this.AttackDrawCtrl != null) {
            this.AttackDrawCtrl.End();
        }
        if (this.BattleCtrl != null) {
            this.BattleCtrl.End();
        }
        if (this.BattleStrategy != null) {
            this.BattleStrategy.End();
        }
        
        if (this.UnitSetItfc != null) {
            this.UnitSetItfc.End();
        }
        if (this.GameClearOverCtrl != null) {
            this.GameClearOverCtrl.End();
        }
        if (this.LwrInfoWindowCtrl != null) {
            this.LwrInfoWindowCtrl.End();
        }

        this.Dispose();
    }

    public bool IsCanSelectAction_EnemyHeishi(int mysnum, int listnum, HeishiData tarheishi,int tarheishi_listnum) {
        
        if (tarheishi.Seiryoku == mysnum) {
            return false;
        }
        if (tarheishi.Status == HeishiData.HeishiStatus.PREPARATION) {
            return false;
        }
        
        int cl17dnum = GAMEGLOBAL.SDataList[mysnum].ActionList[listnum].CL17D_Num;
        int id = CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TARGET, cl17dnum);
        switch (id) {
            case 0:
                return false;
            case 1:
                return false;
            case 3:
                List<int> targetpoint = new List<int>();
                if (tarheishi.MoveRate != 0) {
                    if (GAMEGLOBAL.MapPo[tarheishi.Base_PoNum].CurSeiryoku == mysnum) {
                        targetpoint.Add(tarheishi.Base_PoNum);
                    }
                    if (GAMEGLOBAL.MapPo[tarheishi.Tar_PoNum].CurSeiryoku == mysnum) {
                        targetpoint.Add(tarheishi.Tar_PoNum);
                    }
                } else {
                    for (int i = 0; i < GAMEGLOBAL.MapPo[tarheishi.Base_PoNum].NextPoNum.Count; i++) {
                        int  next = GAMEGLOBAL.MapPo[tarheishi.Base_PoNum].NextPoNum[i];
                        if (next == -1) {
                            continue;
                        }
                        if (GAMEGLOBAL.MapPo[next].CurSeiryoku == mysnum) {
                            targetpoint.Add(next);
                        }
                    }
                }
                if (targetpoint.Count == 0) {
                    return false;
                }
                for (int i = 0; i < GAMEGLOBAL.SDataList[mysnum].HeishiList.Count;i++) {
                    if (GAMEGLOBAL.SDataList[mysnum].HeishiList[i] == null) {
                        continue;
                    }
                    int j;
                    for (j = 0; j < targetpoint.Count; j++) {
                        if (GAMEGLOBAL.SDataList[mysnum].HeishiList[i].Base_PoNum == targetpoint[j] || GAMEGLOBAL.SDataList[mysnum].HeishiList[i].Tar_PoNum == targetpoint[j]) {
                            break;
                        }
                    }
                    if (j == targetpoint.Count) {
                        continue;
                    }

                    HeishiData targetunit = GAMEGLOBAL.SDataList[mysnum].HeishiList[i];
                    if (DdUtility.GetDistance(this.HeishiCtrl.GetXPosi(targetunit), this.HeishiCtrl.GetYPosi(targetunit), this.HeishiCtrl.GetXPosi(tarheishi), this.HeishiCtrl.GetYPosi(tarheishi)) < 70) {
                        return true;
                    }
                }


                break;
        }

        return false;
    }

    public HeishiData SearchHeishiForActionEnemy(int mysnum, HeishiData tarheishi, int tarheishi_listnum) {

        HeishiData target_heishi = null;

        List<int> targetpoint = new List<int>();
        if (tarheishi.MoveRate != 0) {
            if (GAMEGLOBAL.MapPo[tarheishi.Base_PoNum].CurSeiryoku == mysnum) {
                targetpoint.Add(tarheishi.Base_PoNum);
            }
            if (GAMEGLOBAL.MapPo[tarheishi.Tar_PoNum].CurSeiryoku == mysnum) {
                targetpoint.Add(tarheishi.Tar_PoNum);
            }
        } else {
            for (int i = 0; i < GAMEGLOBAL.MapPo[tarheishi.Base_PoNum].NextPoNum.Count; i++) {
                int next = GAMEGLOBAL.MapPo[tarheishi.Base_PoNum].NextPoNum[i];
                if (next == -1) {
                    continue;
                }
                if (GAMEGLOBAL.MapPo[next].CurSeiryoku == mysnum) {
                    targetpoint.Add(next);
                }
            }
        }
        if (targetpoint.Count == 0) {
            MsgBox.Show("対象となる兵士データが見つかりません。：No.1");
        }

        for (int i = 0; i < GAMEGLOBAL.SDataList[mysnum].HeishiList.Count; i++) {
            if (GAMEGLOBAL.SDataList[mysnum].HeishiList[i] == null) {
                continue;
            }
            int j;
            for (j = 0; j < targetpoint.Count; j++) {
                if (GAMEGLOBAL.SDataList[mysnum].HeishiList[i].Base_PoNum == targetpoint[j] || GAMEGLOBAL.SDataList[mysnum].HeishiList[i].Tar_PoNum == targetpoint[j]) {
                    break;
                }
            }
            if (j == targetpoint.Count) {
                continue;
            }

            HeishiData targetunit = GAMEGLOBAL.SDataList[mysnum].HeishiList[i];
            if (DdUtility.GetDistance(this.HeishiCtrl.GetXPosi(targetunit), this.HeishiCtrl.GetYPosi(targetunit), this.HeishiCtrl.GetXPosi(tarheishi), this.HeishiCtrl.GetYPosi(tarheishi)) < 70) {
                target_heishi = targetunit;
            }
        }

        if (target_heishi == null) {
            MsgBox.Show("対象となる兵士データが見つかりません。:No.2");
        }

        return target_heishi;


    }

    public bool CheckTyouhouEffect(int snum0,HeishiData snum1_tarheishi, MapPoint snum1_tarpo) {
        if (snum1_tarheishi != null) {
            if (snum1_tarheishi.MoveRate != 0) {
                if (GAMEGLOBAL.MapPo[snum1_tarheishi.Base_PoNum].CurSeiryoku == snum0 && GAMEGLOBAL.MapPo[snum1_tarheishi.Base_PoNum].ActionNum == 29) {
                    return true;
                }
                if (GAMEGLOBAL.MapPo[snum1_tarheishi.Tar_PoNum].CurSeiryoku == snum0 && GAMEGLOBAL.MapPo[snum1_tarheishi.Tar_PoNum].ActionNum == 29) {
                    return true;
                }
            } else {
                MapPoint po = GAMEGLOBAL.MapPo[snum1_tarheishi.Base_PoNum];
                for (int i = 0; i < po.NextPoNum.Count;i++) {
                    if (GAMEGLOBAL.MapPo[po.NextPoNum[i]].CurSeiryoku == snum0 && GAMEGLOBAL.MapPo[po.NextPoNum[i]].ActionNum == 29) {
                        return true;
                    }
                }
            }
            return false;
        }else {
            for (int i = 0; i < snum1_tarpo.NextPoNum.Count; i++) {


                    MapPoint po = GAMEGLOBAL.MapPo[snum1_tarpo.NextPoNum[i]];
                    if (po.CurSeiryoku == snum0 && po.ActionNum == 29) {
                        return true;
                    }
                
            }
            return false;
        }
    }
    public int CalcEngunDamage(int snum0, HeishiData snum1_tarheishi) {

        int damage = 0;

        //相手の部隊がいるマス｜snum0 snum1
        if (snum1_tarheishi.MoveRate != 0) {
            if (GAMEGLOBAL.MapPo[snum1_tarheishi.Base_PoNum].CurSeiryoku == snum0) {
                damage += this.CalcEngunDamage_Rinsetu(snum1_tarheishi.Base_PoNum, snum0, snum1_tarheishi.Seiryoku);
            }
            if (GAMEGLOBAL.MapPo[snum1_tarheishi.Tar_PoNum].CurSeiryoku == snum0) {
                damage += this.CalcEngunDamage_Rinsetu(snum1_tarheishi.Tar_PoNum, snum0, snum1_tarheishi.Seiryoku);
            }
        } else {
            damage += this.CalcEngunDamage_Rinsetu(snum1_tarheishi.Base_PoNum, snum0, snum1_tarheishi.Seiryoku);
        }


        return damage;
    }

    private int CalcEngunDamage_Rinsetu(int ponum, int mysnum, int curbattle_snum) {
        int damage = 0;
        for (int i = 0; i < GAMEGLOBAL.MapPo[ponum].NextPoNum.Count; i++) {
            MapPoint po = GAMEGLOBAL.MapPo[GAMEGLOBAL.MapPo[ponum].NextPoNum[i]];
            int pseiryoku = po.CurSeiryoku;
            if (pseiryoku == CL17C.DOKURITU_SEIRYOKU || pseiryoku == mysnum || pseiryoku == curbattle_snum) {
                continue;
            }
            if (GAMEGLOBAL.Yuukoudo[mysnum, pseiryoku] < 50) {
                continue;
            }

            float rate = (GAMEGLOBAL.Yuukoudo[mysnum, pseiryoku] - 50) * 0.006f;

            damage += (int)(po.GetHeiryoku() * rate);
        }
        return damage;
    }
}
}
