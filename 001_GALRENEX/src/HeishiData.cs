/*
 * Holds the state of one group owned by a side (Seiryoku) on the point map: a grid of UnitData,
 * its Seni value, its current leg between two points and its HeishiStatus. SetMoveData starts a
 * leg and sets Distance. ArriveOrReturn ends it, either taking the target point or sending the
 * group back to SyozokuPoNum to wait out PREPARATION. DamageFunc and SetDamage lower unit CurHP in
 * place and call ArriveOrReturn when the grid's HP reaches zero, while TimerFunc and
 * TimerFunc_HPHeal restore Seni and HP over time. Shared state lives in GAMEGLOBAL.SDataList and
 * GAMEGLOBAL.MapPo, indexed by side and point numbers, and Save and Load must keep the same field
 * order.
 */
using System;
using System.Text;
using JaldaFen;
namespace GALRENEX {
public class HeishiData : IDisposable {
    public enum HeishiStatus {
        NORMAL = 0,
        TAIKI = NORMAL, //待機（通常）の別名
        KUNREN = 1,
        SENTOU = 2,
        PREPARATION = 3,
        ASHIDOME = 4,
        SAISYUUKETU = 5
    }
    private HeishiStatus _Status;
    /// <summary>
    /// Index into GAMEGLOBAL.SDataList for the owning side; it is compared with
    /// MapPo[...].CurSeiryoku to decide who owns a point.
    /// </summary>
    public int Seiryoku = -1;
    /// <summary>
    /// Capped at 100 by TimerFunc and reset to 100 by Init; DamageFunc action 18 lowers it.
    /// </summary>
    public int Seni = 100;
    /// <summary>
    /// Home point of the group: ArriveOrReturn(true) sends the group back here, and a capture moves
    /// it to the captured point.
    /// </summary>
    public int SyozokuPoNum = -1;
    /// <summary>
    /// Base_PoNum and Tar_PoNum are the two ends of the current leg; Tar_PoNum is -1 while the
    /// group is not moving.
    /// </summary>
    public int Base_PoNum = -1;
    public int Tar_PoNum = -1;
    public float PreparationWaitTimer;
    public float Distance;
    /// <summary>
    /// MoveRate is the fraction of Distance already covered, so with Distance 200 and MoveRate
    /// 0.25, DistanceFromBase is 50 and DistanceToTarget is 150.
    /// </summary>
    public float MoveRate;
    public float DistanceToTarget { get { return (1.0f - this.MoveRate) * this.Distance; } }
    public float DistanceFromBase {
        get {
            // Without a target the group sits on Base_PoNum, so a leftover MoveRate is ignored
            // here, though DistanceToTarget still uses it.
            if( this.Tar_PoNum == -1 ) { return 0.0f; }
            return this.MoveRate * this.Distance;
        }
    }
    public HeishiStatus Status {
        get { return _Status; }
        set {
            _Status = value;
        }
    }
    public int ActionNum = -1; //アクション番号(-1)
    /// <summary>
    /// UnitActionTimer and UnitActionMaxTime are filled by DamageFunc action 19 when the status
    /// becomes ASHIDOME; SetMoveData and ArriveOrReturn reset both to zero.
    /// </summary>
    public float UnitActionTimer; //演習時の秒数カウント用
    public float UnitActionMaxTime; //演習時の終了秒数
    /// <summary>
    /// Set by SetMoveData to 0 to 3 from the quadrant of the move direction.
    /// </summary>
    public int VertNum; //移動アニメ出力時　上下用
    public int AttackTargetPoNum = -1;
    public int AttackTargetPoNum_Rinsetu = -1;
    /// <summary>
    /// Passed as listnum when this group is damaged as the occupant of a point in DamageFunc, so it
    /// must match its index in its side's HeishiList for ArriveOrReturn to skip it correctly.
    /// </summary>
    public int ListNum_Temp = -1;
    /// <summary>
    /// Grid indexed [BUTAI_YOKO, BUTAI_TATE]; null cells are empty slots, while a unit at CurHP 0
    /// stays in its cell and is skipped by the living-unit loops.
    /// </summary>
    public UnitData[,] UnitList;
    public HeishiData( int seiryoku, int base_ponum ) {
        Init( seiryoku, base_ponum, -1, 0.0f, HeishiStatus.NORMAL );
    }
    /// <summary>
    /// Replaces UnitList with a new empty grid, so units held before are dropped;
    /// PreparationWaitTimer, Distance, VertNum, ActionNum and ListNum_Temp keep their values.
    /// </summary>
    public void Init(  int seiryoku, int base_ponum, int tar_ponum, float moverate, HeishiStatus status  ) {
        Seiryoku = seiryoku;
        SyozokuPoNum = base_ponum;
        Base_PoNum = base_ponum;
        Tar_PoNum = tar_ponum;
        MoveRate = moverate;
        Status = HeishiStatus.NORMAL;
        UnitList = new UnitData[CL17C.BUTAI_YOKO, CL17C.BUTAI_TATE];
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                UnitList[j,i] = null;
            }
        }
        
        this.UnitActionMaxTime = 0.0f;
        this.UnitActionTimer = 0.0f;
        this.AttackTargetPoNum = -1;
        this.AttackTargetPoNum_Rinsetu = -1;
        this.Seni = 100;
        
    }
    /// <summary>
    /// Adds CurHP over every non-null cell, so a result of 0 means no living unit, which SetDamage
    /// uses to detect a wiped group.
    /// </summary>
    public int GetHP() {
        int hp_total = 0;
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    hp_total += this.UnitList[j,i].CurHP;
                }
            }
        }
        return hp_total;
    }
    public int GetMaxHP() {
        int hp_total = 0;
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    hp_total += this.UnitList[j,i].MaxHP;
                }
            }
        }
        return hp_total;
    }
    /// <summary>
    /// Counts only units whose TYPE string from CL17D.GetString equals type; DamageFunc passes "魔術"
    /// to size action 20.
    /// </summary>
    public int GetHP( string type ) {
        int hp_total = 0;
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    if( CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, this.UnitList[j,i].CL17D_Num)==type ) {
						hp_total += this.UnitList[j,i].CurHP;
					}
                }
            }
        }
        return hp_total;
    }
    /// <summary>
    /// Applies an effect to this group and returns the HP it removed. With isdiffence true,
    /// enemy_point gives the opposing side; otherwise a non-null enemy_heishi selects an action by
    /// actionnum, and a non-null enemy_point selects one by the point's own ActionNum.
    /// </summary>
    public int DamageFunc( bool isdiffence, int snum_action, int actionnum, HeishiData enemy_heishi, MapPoint enemy_point, int myheishi_listnum, int enemyheishi_listnum ) {
        int damage = 0;
        int hp = this.GetHP();
        if( isdiffence ) {
            // Difference of the two sides' MajyutuGijyutu, clamped to 5..100; for 40 against 70
            // the raw -30 becomes 5.
            int def_ability = GAMEGLOBAL.SDataList[this.Seiryoku].MajyutuGijyutu - GAMEGLOBAL.SDataList[enemy_point.CurSeiryoku].MajyutuGijyutu; //敵との格差
            if( def_ability<5 ) { def_ability = 5; }
            if( def_ability>100 ) { def_ability = 100; }
            for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
                for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                    if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                        // A living unit is hit only when GetRandomTrue(95) and then
                        // GetRandomTrue(def_ability) both come out false.
                        if( DdUtility.GetRandomTrue( 95 ) == false ) {
                            if( !DdUtility.GetRandomTrue( def_ability ) ) {
                                // The per-hit ceiling scales with the group's total HP before any
                                // hit: 150 HP gives 6, 300 HP gives 12, clamped to 8.
                                int damage_max = (int)( hp * 0.04f );
                                if( damage_max<=2 ) { damage_max = 2; }
                                if( damage_max>8 ) { damage_max = 8; }
                                int damage_temp = DdUtility.GetRandomNum( 1, damage_max );
                                // Capping each hit at the unit's CurHP keeps CurHP from going
                                // negative and makes damage count only HP actually removed.
                                if( damage_temp>this.UnitList[j,i].CurHP ) { damage_temp=this.UnitList[j,i].CurHP; }
                                damage+=damage_temp;
                                this.UnitList[j,i].CurHP -= damage_temp;
                            }
                        }
                    }
                }
            }
        }else{
            if( enemy_heishi != null ) { //攻撃元が部隊
                // When true, the rates below are raised by 1.4, 1.8 or 1.5 depending on the
                // action.
                bool tyouhoueffect = CL17G.SLG_Task_Ref.CheckTyouhouEffect( snum_action, this, null );
                switch( actionnum ) {
                    case 17: //撹乱
                        // Rate from this side's MajyutuGijyutu: 60 gives 12, boosted to 16, with a
                        // ceiling of 20.
                        int mprate = GAMEGLOBAL.SDataList[this.Seiryoku].MajyutuGijyutu / 5; if( tyouhoueffect ) mprate = (int)(mprate*1.4f);
                        if( mprate>20 ) { mprate = 20; }
                        bool issuccess = false;
                        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
                            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                                    if( DdUtility.GetRandomTrue( mprate ) ) {
                                        // TimerFunc may return the unit to NORMAL on each later
                                        // tick.
                                        this.UnitList[j,i].Status = UNIT_STATUS.KONRAN;
                                        issuccess = true;
                                    }
                                }
                            }
                        }
                        if( issuccess ) {
                            CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊の撹乱に成功しました");
                        }else{
                            CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊の撹乱に失敗しました");
                        }
                        break;
                    case 18: //戦意低下
                        // MajyutuGijyutu 70 gives 70/3.5 = 20, so the drop is drawn between 2 and
                        // 20 and capped at 16; the boost comes after the cap, so it can reach 22.
                        int mprate2 = DdUtility.GetRandomNum( 2, (int)(GAMEGLOBAL.SDataList[this.Seiryoku].MajyutuGijyutu / 3.5f) );
                        if( mprate2>16 ) { mprate2 = 16; }
                        if( tyouhoueffect ) mprate2 = (int)(mprate2*1.4f);
                        int seni_before = this.Seni;
                        this.Seni -= mprate2;
                        if( this.Seni<0 ) { this.Seni = 1; }
                        // Reports the actual change, seni_before minus Seni, rather than mprate2.
                        CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊の戦意を"+(seni_before-this.Seni).ToString()+"下げました。");
                        break;
                    case 19: //足止め
                        // MajyutuGijyutu 60 gives 15, boosted to 27; max_timer is 27/6 = 4, so
                        // UnitActionMaxTime is drawn between 4 and 27.
                        int mprate3 = GAMEGLOBAL.SDataList[this.Seiryoku].MajyutuGijyutu / 4; if( mprate3>30 ) { mprate3 = 30; }
                        if( tyouhoueffect ) mprate3 = (int)(mprate3*1.8f);
                        if( mprate3<1 ) { mprate3=1; }
                        int max_timer = mprate3/6;
                        this.Status = HeishiStatus.ASHIDOME;
                        this.UnitActionTimer = 0;
                        this.UnitActionMaxTime = DdUtility.GetRandomNum( max_timer, mprate3 );
                        CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("敵部隊を足止めします");
                        break;
                    case 20: //遠隔魔法
                        // An enemy with 200 HP of "魔術" units gives 40, which becomes 60 when
                        // boosted; the final value is drawn between half and the full amount.
                        int mprate4 = enemy_heishi.GetHP("魔術") / 5;
                        if( tyouhoueffect ) mprate4 = (int)(mprate4*1.5f);
                        mprate4 = DdUtility.GetRandomNum( (int)(mprate4*0.5f), mprate4 );

                        // Damage is capped at this group's HP, and SetDamage's return, the HP
                        // actually removed, replaces damage so the message shows the real figure.
                        if( this.GetHP()>mprate4 ) {
                            damage = mprate4;
                            damage = SetDamage( damage, myheishi_listnum );
                        }else{
                            damage = this.GetHP();
                            damage = SetDamage( damage, myheishi_listnum );
                        }
                        CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("遠隔魔法により敵部隊に"+damage.ToString()+"のダメージを与えました。");
                        break;
                    case 25: //火薬攻撃
                        int mprate5 = CL17G.SLG_Task_Ref.CalcEngunDamage( snum_action, this );
                        // Reuses mprate4 and follows the same cap-then-SetDamage steps as action
                        // 20, with the base amount from CalcEngunDamage.
                        mprate4 = DdUtility.GetRandomNum( (int)(mprate5*0.5f), mprate5 );
                        if( this.GetHP()>mprate4 ) {
                            damage = mprate4;
                            damage = SetDamage( damage, myheishi_listnum );
                        }else{
                            damage = this.GetHP();
                            damage = SetDamage( damage, myheishi_listnum );
                        }
                        CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing("援軍からの攻撃により敵部隊に"+damage.ToString()+"のダメージを与えました。");
                        break;
                }
            }else if( enemy_point != null ) { //攻撃元がポイント
                
                // damage_enemy_point is dealt to this group; damage_enemy_heishi is dealt back to
                // the group standing on enemy_point.
                int damage_enemy_point = 0;
                int damage_enemy_heishi = 0;
                bool exec_action = false;
                HeishiData enemy_point_heishi = enemy_point.GetOnHeishi();
                switch( enemy_point.ActionNum ) {
                    case 10: //歩兵支援
                        // GunjiGijyutu 80 gives 20, plus an occupant with 400 HP adding 20, for
                        // 40; if this group has 600 HP the occupant takes 15.
                        damage_enemy_point = GAMEGLOBAL.SDataList[enemy_point.CurSeiryoku].GunjiGijyutu / 4;
                        if( enemy_point_heishi != null ) {
                            damage_enemy_point+=enemy_point_heishi.GetHP()/20;
                        }
                        damage_enemy_heishi = this.GetHP()/40;
                        exec_action = true;
                        break;
                    case 11: //弓兵
                        damage_enemy_point = GAMEGLOBAL.SDataList[enemy_point.CurSeiryoku].GunjiGijyutu / 3;
                        exec_action = true;
                        break;
                    case 13: //魔導兵砲
                        if( enemy_point_heishi != null ) {
                            damage_enemy_point = enemy_point_heishi.GetHP()/15;
                            damage_enemy_heishi = this.GetHP()/20;
                        }
                        exec_action = true;
                        break;
                    case 22: //陽動部隊
                        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
                            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                                    if( DdUtility.GetRandomTrue( 95 ) == false ) {
                                        // Uses the acting side's GunjiGijyutu: 100 gives 5,
                                        // clamped to 2..15.
                                        int damage_max = GAMEGLOBAL.SDataList[snum_action].GunjiGijyutu / 20;
                                        if( damage_max<=2 ) { damage_max = 2; }
                                        if( damage_max>15 ) { damage_max = 15; }
                                        int damage_temp = DdUtility.GetRandomNum( 1, damage_max );
                                        if( damage_temp>this.UnitList[j,i].CurHP ) { damage_temp=this.UnitList[j,i].CurHP; }
                                        damage+=damage_temp;
                                        this.UnitList[j,i].CurHP -= damage_temp;
                                    }
                                }
                            }
                        }
                        // The point's action may stop at random after each hit; action 23 uses 50
                        // instead of 20.
                        if( DdUtility.GetRandomTrue( 20 ) ) {
                            enemy_point.ActionNum = -1;
                        }
                        break;
                    case 23: //強陽動部隊
                        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
                            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                                    if( DdUtility.GetRandomTrue( 85 ) == false ) {
                                        int damage_temp = DdUtility.GetRandomNum( 1, 20 );
                                        if( damage_temp>this.UnitList[j,i].CurHP ) { damage_temp=this.UnitList[j,i].CurHP; }
                                        damage+=damage_temp;
                                        this.UnitList[j,i].CurHP -= damage_temp;
                                    }
                                }
                            }
                        }
                        if( DdUtility.GetRandomTrue( 50 ) ) {
                            enemy_point.ActionNum = -1;
                        }
                        break;
                    case 24: //火砲兵器
                        damage_enemy_point = CL17G.SLG_Task_Ref.CalcEngunDamage( snum_action, this );
                        exec_action = true;
                        break;
                }
                // SetDamage runs after every case, even when damage_enemy_point is 0, and its
                // return is not added to damage, so the value returned for point actions counts
                // only the per-unit hits of actions 22 and 23.
                SetDamage( damage_enemy_point, myheishi_listnum );
                if( enemy_point_heishi != null ) {
                    enemy_point_heishi.SetDamage( damage_enemy_heishi, enemy_point_heishi.ListNum_Temp );
                }
                // Actions that set exec_action fire once and then clear the point's ActionNum.
                if( exec_action ) {
                    enemy_point.ActionNum = -1;
                }
            }
        }
        
        return damage;
    }
    /// <summary>
    /// Spreads damage evenly over the living units and returns the HP actually removed. With 10
    /// damage and 3 living units, each takes 10/3+1 = 4, and a unit with 3 HP left gives up only 3.
    /// </summary>
    public int SetDamage( int damage, int listnum ) {
        int living_unitnum = 0;
        int damage_total = 0;
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                    living_unitnum++;
                }
            }
        }
        // With no living units nothing is removed and ArriveOrReturn is not called.
        if( living_unitnum==0 ) { return 0; }
        int damage_ave = damage/living_unitnum + 1;
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                    if( this.UnitList[j,i].CurHP>damage_ave ) {
                        this.UnitList[j,i].CurHP -= damage_ave;
                        damage_total+=damage_ave;
                    }else{
                        damage_total+=this.UnitList[j,i].CurHP;
                        this.UnitList[j,i].CurHP = 0;
                    }
                }
            }
        }
        // A wiped group is sent back home to wait in PREPARATION.
        if( this.GetHP()==0 ) {
            this.ArriveOrReturn( true, listnum );
            
        }
        return damage_total;
    }
    /// <summary>
    /// Counts units with CurHP above 0, matching the living-unit test used elsewhere.
    /// </summary>
    public int GetUnitNum() {
        int num = 0;
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    if( this.UnitList[j,i].CurHP>0 ) {
                        num++;
                    }
                }
            }
        }
        return num;
    }
    /// <summary>
    /// Clears the support bookkeeping without restoring MaxHP or CurHP, so it leaves any support
    /// already added by SetSupportHP in place.
    /// </summary>
    public void ResetSupportHP() {
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    this.UnitList[j,i].SupportHP = 0;
                    this.UnitList[j,i].PrevCurHP = 0;
                    this.UnitList[j,i].PrevMaxHP = 0;
                }
            }
        }
    }
    /// <summary>
    /// Splits support_hp over the living units, with at least 1 each: 100 over 3 gives 33, and
    /// units whose CATEGOLY is "発展" get 80% of that, 26.
    /// </summary>
    public void SetSupportHP( int support_hp  ) {
        int unit_num = 0;
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                    unit_num++;
                }
            }
        }
        int support_hp_ave = support_hp/unit_num;
        if( support_hp_ave<=0 ) { support_hp_ave = 1; }
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0 ) {
                    if( CL17D.GetString(FORMAT.UNIT, 0, DUNIT.CATEGOLY, this.UnitList[j,i].CL17D_Num) == "発展" ) {
                        this.UnitList[j,i].SupportHP = (int)(support_hp_ave*0.8f);
                    }else{
                        this.UnitList[j,i].SupportHP = support_hp_ave;
                    }
                    // Saving the previous values before raising MaxHP and CurHP lets
                    // RemoveSupportHP restore them.
                    this.UnitList[j,i].PrevMaxHP = this.UnitList[j,i].MaxHP;
                    this.UnitList[j,i].PrevCurHP = this.UnitList[j,i].CurHP;
                    this.UnitList[j,i].MaxHP += this.UnitList[j,i].SupportHP;
                    this.UnitList[j,i].CurHP += this.UnitList[j,i].SupportHP;
                }
            }
        }
    }
    /// <summary>
    /// Takes the support back only when senjyutu is 3; for any other value the raised MaxHP and
    /// CurHP remain.
    /// </summary>
    public void RemoveSupportHP( int senjyutu ) {
        
        if( senjyutu != 3 ) { return; }
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    // A unit that died while supported goes back to its old MaxHP at 0 HP.
                    if( this.UnitList[j,i].CurHP == 0 ) {
                        this.UnitList[j,i].SupportHP = 0;
                        this.UnitList[j,i].MaxHP = this.UnitList[j,i].PrevMaxHP;
                        this.UnitList[j,i].CurHP = 0;
                    }else{
                        // Net loss is scaled by the unpaid share. PrevCur 80, Support 20, Cur 70
                        // gives damage -30, rate 0.2, so -24 and a new CurHP of 56.
                        int damage = this.UnitList[j,i].CurHP - this.UnitList[j,i].PrevCurHP - this.UnitList[j,i].SupportHP;
                        float rate = (float)this.UnitList[j,i].SupportHP/(this.UnitList[j,i].PrevCurHP+this.UnitList[j,i].SupportHP);
                        damage = (int)(damage * (1.0f-rate));
                        this.UnitList[j,i].SupportHP = 0;
                        this.UnitList[j,i].MaxHP = this.UnitList[j,i].PrevMaxHP;
                        this.UnitList[j,i].CurHP = this.UnitList[j,i].PrevCurHP + damage;
                        if( this.UnitList[j,i].CurHP>this.UnitList[j,i].MaxHP ) {
                            this.UnitList[j,i].CurHP=this.UnitList[j,i].MaxHP;
                        }
                    }
                    // Clearing these marks that no support is applied any more.
                    this.UnitList[j,i].PrevMaxHP = 0;
                    this.UnitList[j,i].PrevCurHP = 0;
                }
            }
        }
        
    }
    public int GetSeni() {
        return this.Seni;
    }
    public void SetMoveData( int tar_po ) {
        if( this.Tar_PoNum != -1 ) { //移動中あたらしい拠点に行こうとしている場合
            if( Tar_PoNum == tar_po ) { return; } //移動先が前と同じ場合は何もしない
            // Retargeting while moving from A to B at MoveRate 0.3 makes B the new base with
            // MoveRate 0.7, and Distance is then recomputed for the leg from B to the new target.
            this.Base_PoNum = Tar_PoNum;
            this.MoveRate = 1.0f - this.MoveRate;
            //移動率を反転させて反対から移動しているかのように偽装する
            //ただし移動率は保存される
        }
        
        this.Tar_PoNum = tar_po;
        // Point coordinates come from the KYOTEN table keyed by point number.
        int base_x = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.X, this.Base_PoNum);
        int base_y = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.Y, this.Base_PoNum);
        int target_x = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.X, this.Tar_PoNum);
        int target_y = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.Y, this.Tar_PoNum);
        this.Distance = DdUtility.GetDistance( base_x, base_y, target_x, target_y );
        
        // Starting a leg clears ASHIDOME and its timers.
        this.Status = HeishiStatus.NORMAL;
        this.UnitActionTimer = 0.0f;
        this.UnitActionMaxTime = 0.0f;
        
        //倍率によって、画像の上下を決定する
        if( target_x - base_x >= 0 ) {
			if( target_y - base_y >= 0 ) {
				this.VertNum = 2;
			}else{
				this.VertNum = 1;
			}
		}else{
			if( target_y - base_y >= 0 ) {
				this.VertNum = 0;
			}else{
				this.VertNum = 3;
			}
		}
    }
    /// <summary>
    /// Ends the current leg. isreturn true sends the group back to SyozokuPoNum; false means it
    /// arrived at Tar_PoNum, taking the point if another side owns it.
    /// </summary>
    public void ArriveOrReturn( bool isreturn, int listnum ) {
        if( !isreturn ) {
            if( this.Seiryoku != GAMEGLOBAL.MapPo[this.Tar_PoNum].CurSeiryoku ) {
                int prev_seiryoku = GAMEGLOBAL.MapPo[this.Tar_PoNum].CurSeiryoku;
                
                // Every group the previous owner has stationed on the point is ended and removed;
                // --i keeps the loop from skipping the entry that moves into slot i after
                // RemoveAt.
                for( int i=0; i<GAMEGLOBAL.SDataList[prev_seiryoku].HeishiList.Count; ++i ) {
                    if( GAMEGLOBAL.SDataList[prev_seiryoku].HeishiList[i].SyozokuPoNum == this.Tar_PoNum ) {
                        GAMEGLOBAL.SDataList[prev_seiryoku].HeishiList[i].End();
                        GAMEGLOBAL.SDataList[prev_seiryoku].HeishiList.RemoveAt( i );
                        --i;
                    }
                }
                // Runs before CurSeiryoku is overwritten, so the message receives the previous
                // owner.
                CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing_PointClear( this.Seiryoku, GAMEGLOBAL.MapPo[this.Tar_PoNum].CurSeiryoku );
                // Other groups of this side heading for the same point are sent home; listnum
                // keeps the loop from sending this group back too.
                for( int i=0; i<GAMEGLOBAL.SDataList[this.Seiryoku].HeishiList.Count; ++i ) {
                    HeishiData heishi_data = GAMEGLOBAL.SDataList[this.Seiryoku].HeishiList[i];
                    if( heishi_data!= null && heishi_data.Tar_PoNum == this.Tar_PoNum && i!=listnum ) {
                        heishi_data.ArriveOrReturn( true, i );
                    }
                }
                // Durability is reset for the new owner: 250 for points of Type 1 and 100 for the
                // rest.
                if (GAMEGLOBAL.MapPo[this.Tar_PoNum].Type != 1)
                    GAMEGLOBAL.MapPo[this.Tar_PoNum].Taikyuu = 100;
                else
                    GAMEGLOBAL.MapPo[this.Tar_PoNum].Taikyuu = 250; 
                GAMEGLOBAL.MapPo[this.Tar_PoNum].CurSeiryoku = this.Seiryoku;
                GAMEGLOBAL.MapPo[this.Tar_PoNum].ActionNum = -1;
                this.Status = HeishiStatus.NORMAL;
                this.UnitActionMaxTime = 0.0f;
                this.UnitActionTimer = 0.0f;
                //到着したので
                this.SyozokuPoNum = this.Tar_PoNum;
                // Checked only after ownership has changed, so the new map state is counted.
                CL17G.SLG_Task_Ref.GameClearOverCtrl.CheckGameClearOrGameOver();
            }
        }
        if( isreturn ) {
            this.Base_PoNum = SyozokuPoNum;
            this.PreparationWaitTimer = 10.0f;
            this.UnitActionMaxTime = 0.0f;
            this.UnitActionTimer = 0.0f;
            this.Status = HeishiStatus.PREPARATION; //出陣待機
        }else{
            this.Base_PoNum = this.Tar_PoNum;
        }
        // Tar_PoNum is cleared only here, after both branches have read it.
        this.MoveRate = 0.0f;
        this.Distance = 0.0f;
        this.Tar_PoNum = -1;
    }
    /// <summary>
    /// Seni recovers faster when low: 8 becomes 11, 20 becomes 22, 50 gains 1 or 2, and 95 becomes
    /// 96, all capped at 100.
    /// </summary>
    public void TimerFunc() {
        if( this.Seni < 10 ) {
            this.Seni+=3;
        }else if( this.Seni < 30 ) {
            this.Seni+=2;
        }else if( this.Seni < 70 ) {
            if( DdUtility.GetRandomTrue(50) ) {
                this.Seni+=2;
            }else{
                this.Seni+=1;
            }
        }else{ //70-99
            this.Seni+=1;
        }
        
        if( this.Seni>100 ) { this.Seni = 100; }
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP!=0) {
                    if( this.UnitList[j,i].Status == UNIT_STATUS.KONRAN ) {
                        if( DdUtility.GetRandomTrue(50) ) {
                            this.UnitList[j,i].Status = UNIT_STATUS.NORMAL;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Heals only while IsONPoint holds, so a moving group or one at a point owned by another side
    /// gains nothing.
    /// </summary>
    public void TimerFunc_HPHeal( int snum ) {
        if( this.IsONPoint() == false ) { return; }
        if( this.Seni < 80 ) {
            if( DdUtility.GetRandomTrue(33) ) {
                this.Seni+=2;
            }else{
                this.Seni+=1;
            }
        }
        // Starts at 20, or 30 at Seni 100; a 15 action at the home point adds 10 when
        // GetYuukoudoEffect exceeds 1.0, and a 28 action adds 20.
        int healrate = 20; //戦意100で30%になる
        if( Seni == 100 ) { healrate = 30; }
        if( this.IsONPoint() ) { //拠点にいる場合
            // Looks up the action on SyozokuPoNum, while IsONPoint checks Base_PoNum.
            switch( GAMEGLOBAL.MapPo[SyozokuPoNum].ActionNum ) {
                case 15: //酒場
                    if( GAMEGLOBAL.MapPo[SyozokuPoNum].GetYuukoudoEffect(false)>1.0f ) {
                        healrate+=10;
                    }
                    break;
                case 28: //辻斬り
                    healrate+=20;
                    break;
            }
        }
        
        for( int j=0; j<this.UnitList.GetLength(0); ++j ) {
            for( int i=0; i<this.UnitList.GetLength(1); ++i ) {
                if( this.UnitList[j,i]!=null && this.UnitList[j,i].CurHP<this.UnitList[j,i].MaxHP ) {
                    // Heals 1% of the missing HP, at least 1: MaxHP 500 and CurHP 250 gives 2; in
                    // SAISYUUKETU the heal is a fixed 3.
                    int heal_hp = (this.UnitList[j,i].MaxHP - this.UnitList[j,i].CurHP)/100;
                    if( heal_hp == 0 ) { heal_hp = 1; }
                    if( this.Status == HeishiStatus.SAISYUUKETU ) {
                        heal_hp = 3;
                    }
                    // A side with Shikin 0 gets no healing. A heal sometimes costs 1 Shikin, or 5
                    // in SAISYUUKETU, and Shikin never drops below 0.
                    if( DdUtility.GetRandomTrue( healrate ) && GAMEGLOBAL.SDataList[snum].Shikin!=0 ) {
                        this.UnitList[j,i].CurHP+=heal_hp;
                        if( this.UnitList[j,i].CurHP>this.UnitList[j,i].MaxHP ) {
                            this.UnitList[j,i].CurHP = this.UnitList[j,i].MaxHP;
                        }
                        if( DdUtility.GetRandomTrue( 33 ) ) {
                            GAMEGLOBAL.SDataList[snum].Shikin--;
                            if( this.Status == HeishiStatus.SAISYUUKETU ) {
                                GAMEGLOBAL.SDataList[snum].Shikin-=4;
                            }
                            if( GAMEGLOBAL.SDataList[snum].Shikin<0) {
                                GAMEGLOBAL.SDataList[snum].Shikin = 0;
                            }
                        }
                    }
                }
            }
        }
        // SAISYUUKETU ends once the whole grid is back to full HP.
        if( this.GetHP()>=this.GetMaxHP() ) {
            if( this.Status == HeishiStatus.SAISYUUKETU ) {
                this.Status = HeishiStatus.NORMAL;
            }
        }
    }
    /// <summary>
    /// True when the group is within 30 of its base and its side owns that base; a group with no
    /// target counts as distance 0.
    /// </summary>
    public bool IsONPoint() {
        if( this.DistanceFromBase<30.0f && GAMEGLOBAL.MapPo[this.Base_PoNum].CurSeiryoku == this.Seiryoku ) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks only the first two columns of the grid, in every row, and counts units even at 0 HP;
    /// CanMajyutu below does the same for "魔術".
    /// </summary>
    public bool CanSyageki() {
        for( int j=0; j<2; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    if( CL17D.GetString( FORMAT.UNIT, 0, DUNIT.TYPE, this.UnitList[j,i].CL17D_Num ) == "間接" ) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public bool CanMajyutu() {
        for( int j=0; j<2; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( this.UnitList[j,i]!=null ) {
                    if( CL17D.GetString( FORMAT.UNIT, 0, DUNIT.TYPE, this.UnitList[j,i].CL17D_Num ) == "魔術" ) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Counts down the 10.0 set by ArriveOrReturn and returns the group to NORMAL at zero; once the
    /// timer is 0 it stays idle.
    /// </summary>
    public void MainFunc_CalcWaitTimer( float delta_timer ) {
        if( this.PreparationWaitTimer != 0.0f ) {
            PreparationWaitTimer -= delta_timer;
            if( PreparationWaitTimer <= 0.0f ) {
                PreparationWaitTimer = 0.0f;
                this.Status = HeishiStatus.NORMAL;
            }
        }
    }
    /// <summary>
    /// With isinit, Init runs first, so the leg and timers are reset and the grid is emptied; every
    /// cell is then written as "NoUnit", while PreparationWaitTimer, Distance and VertNum are
    /// written as they stood.
    /// </summary>
    public void Save( DdSW sw, bool isinit ) {
        if( isinit ) {
            Init( Seiryoku, Base_PoNum, -1, 0.0f, HeishiStatus.NORMAL );
        }
        sw.Write( this.Seiryoku );
        sw.Write( this.Seni );
        sw.Write( this.SyozokuPoNum );
        sw.Write( this.Base_PoNum );
        sw.Write( this.Tar_PoNum );
        sw.Write( this.PreparationWaitTimer );
        sw.Write( this.Distance );
        sw.Write( this.MoveRate );
        sw.Write( (int)this.Status );
        sw.Write( this.UnitActionTimer );
        sw.Write( this.UnitActionMaxTime );
        sw.Write( this.VertNum );
        // Each cell gets a marker string first so Load knows whether a UnitData follows.
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
                if( UnitList[j,i] == null ) {
                    sw.Write("NoUnit");
                }else{
                    sw.Write( "Unit" );
                    UnitList[j,i].Save( sw, isinit );
                }
            }
        }
        sw.Write( this.AttackTargetPoNum );
        sw.Write( this.AttackTargetPoNum_Rinsetu );
    }
    /// <summary>
    /// Reads fields in the order Save writes them and expects UnitList already allocated, as the
    /// constructor does through Init.
    /// </summary>
    public void Load( JaldaFen.DdSR sr ) {
        Seiryoku = sr.ReadInt(1);
		Seni = sr.ReadInt(1);
        SyozokuPoNum = sr.ReadInt(1);
        Base_PoNum = sr.ReadInt(1);
		Tar_PoNum = sr.ReadInt(1);
		PreparationWaitTimer = sr.ReadFloat(1);
		Distance = sr.ReadFloat(1);
		MoveRate = sr.ReadFloat(1);
        Status = (HeishiStatus)(int)sr.ReadFloat(1);
		UnitActionTimer = sr.ReadFloat(1);
		UnitActionMaxTime = sr.ReadFloat(1);
        VertNum = sr.ReadInt(1);
        for( int j=0; j<CL17C.BUTAI_YOKO; ++j ) {
            for( int i=0; i<CL17C.BUTAI_TATE; ++i ) {
				string unit_mark = sr.ReadString(1);
                if( unit_mark == "Unit" ) {
                    // A placeholder unit is created and then filled from the stream.
                    UnitList[j,i] = new UnitData( 0, 0, 0 );
                    UnitList[j,i].Load( sr );
                }else{
                    UnitList[j,i] = null;
                }
            }
        }
		AttackTargetPoNum = sr.ReadInt(1);
        AttackTargetPoNum_Rinsetu = sr.ReadInt(1);
    }
    /// <summary>
    /// ArriveOrReturn calls this before removing a group from its side's list.
    /// </summary>
    public void End() {
        this.Dispose();
        
    }
    public void Dispose() {
        
    }
}
}
