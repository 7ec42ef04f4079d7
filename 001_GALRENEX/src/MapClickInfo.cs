/*
 * Records what a map click hit: the map point and/or unit, the cursor position, and whether that
 * object belongs to the player's faction.
 */
namespace GALRENEX {
	public class MapClickInfo{
		public bool IsPlayerObject = false;
		public Microsoft.Xna.Framework.Point ClickPoint;
		//MAP_POの場合　0以上
		public int PointNum = -1;
		//部隊の場合	０以上
		public int UnitNum = -1;
		public int UnitNum_Seiryoku = -1;
		public MapClickInfo(int mappo, int unitnum_seiryoku, int unitnum) {
			PointNum = mappo;
			ClickPoint = JaldaFen.GV.P_Input.GetCurPoint();

			//プレイヤーかどうか調べる
			if (mappo != -1) {
				if (GAMEGLOBAL.MapPo[mappo].CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku) {
					IsPlayerObject = true;
				}
				else {
					IsPlayerObject = false;
				}
			}
			UnitNum = unitnum;
			UnitNum_Seiryoku = unitnum_seiryoku;

			//プレイヤーかどうか調べる
			if (unitnum != -1) {
				// This check runs after the map-point check, so when both are given, the unit's
				// faction decides IsPlayerObject.
				if (unitnum_seiryoku == GAMEGLOBAL.PlayerSeiryoku) {
					IsPlayerObject = true;
				}
				else {
					IsPlayerObject = false;
				}

			}


		}
	}
}
