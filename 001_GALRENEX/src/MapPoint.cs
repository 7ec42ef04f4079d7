/*
 * Models one map point. Static data comes from KYOTEN row CL17Num: position, Type, AreaNo, Tikei
 * and up to five neighbour numbers. Live state (owner, action, action timer, Taikyuu) is persisted
 * by Save and Load in a fixed order. Income getters combine Type and ActionNum with Yuukoudo
 * toward neighbouring owners, and the neighbour list also drives route searches through
 * GAMEGLOBAL.MapPo. Soldier queries index SDataList by CurSeiryoku, so they need an owned point.
 */
using System.Collections.Generic;

namespace GALRENEX {
	public class MapPoint : System.IDisposable {
		//アクション
		public int ActionNum {
			get {
				return _ActionNum;
			}
			set {
				_ActionNum = value;
			}
		}
		/// <summary>
		/// -1 means no action. TimerFunc and DeleteActionCheck clear an action by setting it back
		/// to -1.
		/// </summary>
		public int _ActionNum = -1;

		public int CL17Num = -1;
		public int X = -1;
		public int Y = -1;
		/// <summary>
		/// Type -1 uses the small size in all screen maths. Type 1 gets a Taikyuu cap of 250
		/// instead of 100.
		/// </summary>
		public int Type = -1;
		public int AreaNo = -1;
		public int Tikei = -1;
		//拠点の勢力
		public int CurSeiryoku = -1;
		public int InitSeiryoku = -1;
		//拠点のActionのためのタイマー
		public float ActionTimer;
		public float ActionMaxTime;
		public int Taikyuu = 100;

		public List<int> NextPoNum;

		public MapPoint(int arraynum,int cl17num, int largenum) {
			CL17Num = cl17num;
			Init();
		}
		/// <summary>
		/// Re-reads the static row and resets Taikyuu and the timers, but leaves CurSeiryoku and
		/// ActionNum untouched.
		/// </summary>
		public void Init() {
			X = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.X, CL17Num);
			Y = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.Y, CL17Num);
			Type = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.TYPE, CL17Num);
			AreaNo = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.AREA_NO, CL17Num);
			Tikei = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.TIKEI, CL17Num);
			//Get_Next_Pos
			ActionTimer = 0;
			ActionMaxTime = 0;
			if (Type == 1) {
				Taikyuu = 250;
			}
			else {
				Taikyuu = 100;
			}


			NextPoNum = new List<int>();
			// Slots holding -1 are skipped, so NextPoNum holds only real point numbers and may
			// have fewer than five entries.
			for (int i = 0; i < 5; i++) {
				int nextnum = CL17D.GetIntExtend(FORMAT.KYOTEN, 0, DKYOTEN.NEXT_0 + i, CL17Num);
				if (nextnum != -1) {
					NextPoNum.Add(nextnum);
				}
			}

		}

		public void Save(JaldaFen.DdSW sw, bool isinit) {
			// With isinit, the point itself is reset and its owner set to InitSeiryoku, so the
			// record written is the starting state.
			if (isinit) {
				Init();
				CurSeiryoku = InitSeiryoku;
			}
			// The write order must match Load: int, int, float, float, int.
			sw.Write(CurSeiryoku);
			sw.Write(ActionNum);
			sw.Write(ActionTimer);
			sw.Write(ActionMaxTime);
			sw.Write(Taikyuu);
		}
		public void Load(JaldaFen.DdSR sr) {
			CurSeiryoku = sr.ReadInt(1);
			ActionNum = sr.ReadInt(1);
			ActionTimer = sr.ReadFloat(1);
			ActionMaxTime = sr.ReadFloat(1);
			Taikyuu = sr.ReadInt(1);
		}
		public void TimerFunc(float deltatime) {
			if (ActionNum == 7) {
				ActionMaxTime = 5;
				ActionTimer += deltatime;
				// At most one +2 step happens per call, and excess time stays in ActionTimer. For
				// example, a Type 0 point at 98 reaches 100, is clamped, and its action is
				// cleared.
				if (ActionTimer >= ActionMaxTime) {
					
					Taikyuu += 2;
					ActionTimer -= ActionMaxTime;
					if (Type != 1) {
						if (Taikyuu >= 100) {
							Taikyuu = 100;
							ActionNum = -1;
						}
					}
					else {
						if (Taikyuu >= 250) {
							Taikyuu = 250;
							ActionNum = -1;
						}
					}
				}
			}
			else {
				// Any other action holds the timer at zero, so a new action 7 starts a full
				// 5-second wait.
				ActionTimer = 0;
			}
			return;
		}
		public HeishiData GetOnHeishi() {
			for (int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList.Count; i++) {
				if (GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].Base_PoNum == CL17Num
					&& GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].IsONPoint()) {
					// As a side effect, stores the soldier's index within its owner's list for the
					// caller.
					GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].ListNum_Temp = i;
					return GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i];
				}
			}
			return null;
		}
		public float GetShikinSyuunyuu() {
			float shuunyuu = 0;
			switch (Type) {
				case 0:
					shuunyuu += 10;
					break;
				case 1:
					shuunyuu += 6;
					break;
				default:
					shuunyuu += 3;
					break;

			}
			//アクションによって収入変化
			if (ActionNum == 0) {
				shuunyuu *= 3;
			}
			else if (ActionNum == 1) {
				shuunyuu = (int)(shuunyuu * 1.3f);
			}else if(ActionNum == 28) {
				shuunyuu *= 4;
			}
			// Example: Type 0 with ActionNum 1 gives 10 × 1.3 = 13. One neighbour at Yuukoudo 70
			// makes the multiplier 1.1, giving 14.3.
			shuunyuu *= GetYuukoudoEffect(true);


			return shuunyuu;
		}
		public float GetBusshiSyuunyuu() {
			float shuunyuu = 0;
			switch (Type) {
				case 0:
					shuunyuu = 6;
					break;
				case 1:
					shuunyuu = 6;
					break;

				default:
					shuunyuu = 4;
					break;

			}
			//アクションによって収入変化
			if (ActionNum == 1) {
				// Here action 1 triples the base and action 0 adds 30 %, the reverse of
				// GetShikinSyuunyuu. A default-Type point with action 0 yields (int)(4 × 1.3) = 5.
				shuunyuu *= 3;
			}
			else if (ActionNum == 0) {
				shuunyuu = (int)(shuunyuu * 1.3f);
			}
			else if (ActionNum == 28) {
				shuunyuu *= 4;
			}
			shuunyuu *= GetYuukoudoEffect(true);

			
			return shuunyuu;
		}
		public float GetGunjiNaiseiUp() {
			float shuunyuu = 0;

			shuunyuu += GetYuukoudoEffect(false);
			
			return shuunyuu;
		}

		public float GetGaikouTyouryuakuUp() {
			float shuunyuu = 0;

			shuunyuu += GetYuukoudoEffect(false);


			return shuunyuu;
		}
		public int GetGunjiGijyutuUp() {
			int shuunyuu = 0;

			//アクションによって収入変化
			if (ActionNum == 3) {
				shuunyuu = 1;
			}else if(ActionNum == 15) {
				shuunyuu = 2;
			}
			return shuunyuu;
		}
		public int GetMajyutuGijyutuUp() {
			int shuunyuu = 0;

			//アクションによって収入変化
			if (ActionNum == 2) {
				shuunyuu = 1;
			}
			else if (ActionNum == 15) {
				shuunyuu = 2;
			}
			return shuunyuu;
		}
		/// <summary>
		/// With isnaisei_up, the result is a multiplier starting at 1.0; otherwise it is an
		/// additive bonus starting at 0. Only neighbours held by another faction, other than
		/// DOKURITU_SEIRYOKU, with Yuukoudo above 50 count.
		/// </summary>
		public float GetYuukoudoEffect(bool isnaisei_up) {
			float shuunyuu = 0;
			//拠点の効果で内政の上がり具合も変わる
			if (isnaisei_up) {
				shuunyuu = 1.0f;
			}
			for (int i = 0; i < NextPoNum.Count; i++) {
				int seiryoku = GAMEGLOBAL.MapPo[NextPoNum[i]].CurSeiryoku;
				if (seiryoku != CurSeiryoku && seiryoku != CL17C.DOKURITU_SEIRYOKU) {
					if (GAMEGLOBAL.Yuukoudo[CurSeiryoku, seiryoku] > 50) {//互いに友好関係ならおまけが付く
						// Each point above 50 adds 0.005. Yuukoudo 80 gives 0.15, and action 16
						// with Yuukoudo above 60 quadruples that to 0.6.
						float boni = (GAMEGLOBAL.Yuukoudo[CurSeiryoku, seiryoku] - 50) / 200f;
						if (isnaisei_up) {
							switch (ActionNum) {
								case 14://礼儀強化行動	伴天連役所活動
									boni *= 1.5f;
									break;
								case 15://軍事訓練	郷衆訓練
									if (GAMEGLOBAL.Yuukoudo[CurSeiryoku, seiryoku] > 60) {
										boni *= 3;
									}
									break;
								case 16://仕官所設置
									if (GAMEGLOBAL.Yuukoudo[CurSeiryoku, seiryoku] > 60) {
										boni *= 4;
									}
									break;
							}

							shuunyuu += boni;

						}
						else {
							// The additive form gives a flat 1.5 (action 15) or 4 (action 26) per
							// neighbour above 60. Neighbours above 50 but not above 60 add
							// nothing.
							switch (ActionNum) {
								case 15://軍事訓練	郷衆訓練
									if (GAMEGLOBAL.Yuukoudo[CurSeiryoku, seiryoku] > 60) {
										shuunyuu += 1.5f;
									}
									break;
								case 26://交易
									if (GAMEGLOBAL.Yuukoudo[CurSeiryoku, seiryoku] > 60) {
										shuunyuu += 4;
									}
									break;

							}
						}
					}
				}

			}
			return shuunyuu;
		}

		public void DeleteActionCheck(bool isquatertime) {
			bool kensa = false;
			// Actions 22 and 23 may end at random on quarter-time calls and also face the
			// neighbour check. Action 28 only ends at random. Actions 24, 25, 27 and any unlisted
			// action are never cleared here.
			switch (ActionNum) {
				case 14://礼儀強化行動
					kensa = true;
					break;
				case 15://軍事訓練
					kensa = true;
					break;
				case 16://仕官活動
					kensa = true;
					break;
				case 22: //長宗我部軍団巡察	1/4時間
					kensa = true;
					if (isquatertime && JaldaFen.DdUtility.GetRandomTrue(50)) {
						ActionNum = -1;
					}
					break;
				case 23: //今川勢追い出し	1/4時間
					kensa = true;
					if (isquatertime && JaldaFen.DdUtility.GetRandomTrue(50)) {
						ActionNum = -1;
					}
					break;
				case 28: //島津軍巡察	1/4時間
					if (isquatertime && JaldaFen.DdUtility.GetRandomTrue(10)) {
						ActionNum = -1;
					}
					break;

				case 26: //交易
					kensa = true;
					break;
				case 29: //貨物調査
					kensa = true;
					break;

				case 24: //真田軍巡察	手動で削除
					break;
				case 25: //飯田軍巡察	手動で削除
					break;
				case 27: //徳川軍巡察	手動で削除
					break;
				default:
					break;

			}
			if (kensa) {
				//周囲の拠点が全て自分の勢力になったら消える
				bool all_synupoint = true;
				// With no neighbours the loop does not run, so the action is cleared.
				for (int i = 0; i < NextPoNum.Count; i++) {
					if (GAMEGLOBAL.MapPo[NextPoNum[i]].CurSeiryoku != CurSeiryoku) {
						all_synupoint = false;
						break;
					}
				}
				if (all_synupoint) {
					ActionNum = -1;
				}

			}
		}

		//拠点内の兵力
		public int GetHeiryoku() {
			// Returns the HP of the first soldier of the owning faction whose SyozokuPoNum is this
			// point, or 0 if there is none.
			for (int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList.Count; i++) {
				if(GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].SyozokuPoNum == CL17Num) {
					return GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].GetHP();
				}
			}
			return 0;
		}
		public bool CanSetHeishi() {
			for (int i = 0; i < GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList.Count; i++) {
				if (GAMEGLOBAL.SDataList[CurSeiryoku].HeishiList[i].SyozokuPoNum == CL17Num) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// True when some neighbour is owned by another faction and Yuukoudo toward it is at least
		/// 60. Unowned neighbours are skipped, and exactly 60 qualifies here though not for the
		/// bonuses above 60.
		/// </summary>
		public bool CanEngun() {
			for (int i = 0; i < NextPoNum.Count; i++) {
				if (NextPoNum[i] != -1) {
					int nextseiryoku = GAMEGLOBAL.MapPo[NextPoNum[i]].CurSeiryoku;
					//拠点が勢力下にないなら"何もなし"

					if (nextseiryoku != -1) {
						//かつ拠点が自分の勢力でないなら探す
						if (CurSeiryoku != nextseiryoku) {
							//友好度足りないならリストに入れない
							if (GAMEGLOBAL.Yuukoudo[CurSeiryoku, nextseiryoku] >= 60) {
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public List<int> GetNextNextPointNum(int snum, bool isloop) {
			List<int> tmplist = new List<int>();
			for (int j = 0; j < NextPoNum.Count; j++) {
				if (NextPoNum[j] != -1) {
					int nextseiryoku = GAMEGLOBAL.MapPo[NextPoNum[j]].CurSeiryoku;
					if (nextseiryoku == snum) {
						tmplist.Add(NextPoNum[j]);
						// Expands from each matching neighbour through all of its neighbours,
						// whatever their owner, and adds their snum-owned neighbours too. Points
						// three steps away can therefore appear, and this point itself is not
						// excluded.
						if (isloop) {
							for (int k = 0; k < GAMEGLOBAL.MapPo[NextPoNum[j]].NextPoNum.Count; k++) {
								int nextnext_num = GAMEGLOBAL.MapPo[NextPoNum[j]].NextPoNum[k];
								List<int> tmplist2 = GAMEGLOBAL.MapPo[nextnext_num].GetNextNextPointNum(snum, false);
								for (int l = 0; l < tmplist2.Count; l++) {
									tmplist.Add(tmplist2[l]);
								}
							}
						}
					}
				}
			}
			// Drops duplicates and keeps the order in which entries were first seen.
			List<int> return_list = new List<int>();
			for (int j = 0; j < tmplist.Count; j++) {
				bool is_exist = false;
				for (int k = 0; k < return_list.Count; k++) {
					if (tmplist[j] == return_list[k]) {
						is_exist = true;
						break;
					}
				}
				if (!is_exist) {
					return_list.Add(tmplist[j]);
				}
			}

			tmplist.Clear();
			return return_list;
		}
		/// <summary>
		/// Returns the target number itself, not the intermediate neighbour, when the target is one
		/// or two steps away; otherwise -1. Example: with neighbours [3, 8] where 8 links to 12,
		/// SerchRoot(12) returns 12.
		/// </summary>
		public int SerchRoot(int tarpo_num) {
			int root_num = -1;

			for (int i = 0; i < NextPoNum.Count; i++) {
				//直ネクスト拠点にあった
				if (NextPoNum[i] == tarpo_num) {
					return tarpo_num;
				}
			}
			for (int j = 0; j < NextPoNum.Count; j++) {
				root_num = GAMEGLOBAL.MapPo[NextPoNum[j]].SerchRoot_Internal(tarpo_num);
				if (root_num != -1) {
					return root_num;
				}
			}
			return root_num;
		}
		private int SerchRoot_Internal(int tarpo_num) {
			for (int i = 0; i < NextPoNum.Count; i++) {
				//直ネクスト拠点にあった
				if (NextPoNum[i] == tarpo_num) {
					return tarpo_num;
				}
			}
			return -1;
		}


		public int GetX_Center() {
			if (Type == -1) {
				// The centre is X minus half the small size, plus a fixed 23; for large points,
				// half the large size plus 44.
				return X - CL17C.MAPPOINT_SIZE_SMALL_WIDTH / 2 +23;
			}
			else {
				return X - CL17C.MAPPOINT_SIZE_LARGE_WIDTH / 2 + 44;
			}
		}
		public int GetY_Center() {
			if (Type == -1) {
				return Y - CL17C.MAPPOINT_SIZE_SMALL_HIGHT / 2 +8;
			}
			else {
				return Y - CL17C.MAPPOINT_SIZE_LARGE_HIGHT / 2 +15;
			}
		}


		
		public int GetXOnDisplay() {
			if (Type == -1) {
				return X + GAMEGLOBAL.MapMove_X - CL17C.MAPPOINT_SIZE_SMALL_WIDTH / 2;
			}
			else {
				return X + GAMEGLOBAL.MapMove_X - CL17C.MAPPOINT_SIZE_LARGE_WIDTH / 2;
			}
		}

		public int GetYOnDisplay() {
			if (Type == -1) {
				return Y + GAMEGLOBAL.MapMove_Y - CL17C.MAPPOINT_SIZE_SMALL_HIGHT / 2;
			}
			else {
				return Y + GAMEGLOBAL.MapMove_Y - CL17C.MAPPOINT_SIZE_LARGE_HIGHT / 2;
			}
		}

		public int GetXOnDisplay_Center() {
			if (Type == -1) {
				return X + GAMEGLOBAL.MapMove_X - CL17C.MAPPOINT_SIZE_SMALL_WIDTH / 2 + 23;
			}
			else {
				return X + GAMEGLOBAL.MapMove_X - CL17C.MAPPOINT_SIZE_LARGE_WIDTH / 2 + 44;
			}
		}
		public int GetYOnDisplay_Center() {
			if (Type == -1) {
				return Y + GAMEGLOBAL.MapMove_Y - CL17C.MAPPOINT_SIZE_SMALL_HIGHT / 2 + 8;
			}
			else {
				return Y + GAMEGLOBAL.MapMove_Y - CL17C.MAPPOINT_SIZE_LARGE_HIGHT / 2 + 15;
			}
		}
		public bool  IsOnCursol(Microsoft.Xna.Framework.Point cur_po) {
			int sa_x = CL17C.MAPPOINT_SIZE_SMALL_WIDTH / 2;
			int sa_y = CL17C.MAPPOINT_SIZE_SMALL_HIGHT / 2; 
			if (Type != -1) {
				sa_x = CL17C.MAPPOINT_SIZE_LARGE_WIDTH / 2;
				sa_y = CL17C.MAPPOINT_SIZE_LARGE_HIGHT / 2;
			}
			// Counts as a hit within a 20-pixel radius of display corner plus half size. Example:
			// offsets 12 and 15 give √369 ≈ 19.2, which is a hit.
			int xsa = GetXOnDisplay() + sa_x - cur_po.X;
			int ysa = GetYOnDisplay() + sa_y - cur_po.Y;

			if (System.Math.Sqrt(xsa * xsa + ysa * ysa) < 20) {
				return true;
			}
			return false;
		}

		public void End() {
			// Afterwards the point has no neighbours, so bonuses, route searches and action checks
			// treat it as isolated.
			NextPoNum.Clear();
			Dispose();
		}
		public void Dispose() {
		}

	}
}
