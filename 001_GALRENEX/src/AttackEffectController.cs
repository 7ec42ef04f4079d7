/*
 * Plays short frame-based effect animations at screen positions. StartEffect and StartEffectCure
 * create an AttackEffectParam, and its constructor adds itself to ParamSet. DrawAll, called each
 * frame, advances every entry from elapsed time, draws it with its unit-type graphic or the cure
 * graphic, and drops finished entries. IsAnimationEnd lets callers wait for running effects, and
 * End releases graphics and entries.
 */
using System.Collections.Generic;

namespace GALRENEX {
	public class AttackEffectController:System.IDisposable {
		public class AttackEffectParam : System.IDisposable {
			public int X;
			public int Y;
			public float CurFrameTimer;
			public int CurFrame;
			public int MaxFrame;
			public int Unit_type = -1;

			public bool IsCure;


			/// <summary>
			/// Registers itself in the controller's ParamSet. u_type indexes EffectSet, so it must
			/// be below the number of unit graphics loaded, or the List indexer throws.
			/// </summary>
			public AttackEffectParam(int u_type, int x, int y, AttackEffectController base_ctrl) {
				
				Unit_type = u_type;

				X = x;
				Y = y;
				CurFrame = 0;
				MaxFrame = base_ctrl.EffectSet[Unit_type].MaxFrame;
				base_ctrl.ParamSet.Add(this);
			}
			public AttackEffectParam(bool iscure ,int x, int y, AttackEffectController base_ctrl) {
				IsCure = true;
				X = x;
				Y = y;
				CurFrame = 0;
				MaxFrame = base_ctrl.CureEffect.MaxFrame;
				base_ctrl.ParamSet.Add(this);
			}

			public void End() {
				Dispose();
			}

			public void Dispose() {
			}
		}

		List<JaldaFen_SECOND.DsEffectGra> EffectSet;

		List<AttackEffectParam> ParamSet;

		JaldaFen_SECOND.DsEffectGra CureEffect;

		public AttackEffectController() {
			EffectSet = new List<JaldaFen_SECOND.DsEffectGra>();

			for (int i = 0; i < CL17D.GetDataNum(FORMAT.UNIT, 0); i++) {
				EffectSet.Add(null);
				SetData(i);
			}
			CureEffect = new JaldaFen_SECOND.DsEffectGra(CL17G.DataPathForGameData + "effect/cure");

			ParamSet = new List<AttackEffectParam>();
		}

		/// <summary>
		/// Loads the graphic for one unit type only while its slot is still null. The slot must
		/// already exist in EffectSet.
		/// </summary>
		public void SetData(int unit_type) {
			if (EffectSet[unit_type] != null) {
				return;
			}

			EffectSet[unit_type] = new JaldaFen_SECOND.DsEffectGra(CL17G.DataPathForGameData + "effect/" + CL17D.GetString(FORMAT.UNIT, 0, DUNIT.NO, unit_type));


		}
		
		public void StartEffect(int x, int y, int unittype) {
			new AttackEffectParam(unittype,x,y,base_ctrl:this );	//コンストラクタが一覧に加える
		}
		public void StartEffectCure(int x, int y) {
			new AttackEffectParam(iscure:true, x, y, base_ctrl:this);
		}
		public bool IsAnimationEnd() {
			if (ParamSet.Count == 0) {
				return true;
			}
			bool returnb = true;

			for (int i = 0; i < ParamSet.Count; i++) {
				// An entry counts as unfinished until it passes 30 frames before its end. With
				// MaxFrame 60, the result stays false while any CurFrame is 30 or less.
				if (ParamSet[i].CurFrame <= ParamSet[i].MaxFrame - 30) {
					returnb = false;
				}
			}
			return returnb;
		}
		public bool IsAnimationEnd(int lastbefore_flame) {
			if (ParamSet.Count == 0) {
				return true;
			}
			bool returnb = true;

			for (int i = 0; i < ParamSet.Count; i++) {
				// lastbefore_flame moves the threshold earlier. With MaxFrame 60 and a value of
				// 10, the result becomes true once every CurFrame exceeds 20.
				if (ParamSet[i].CurFrame <= ParamSet[i].MaxFrame - 30 - lastbefore_flame) {
					returnb = false;
				}
			}
			return returnb;
		}

		public void DrawAll() {
			float deltatime = JaldaFen.GV.P_Timer.GetDeltaTime();
			for (int i = 0; i < ParamSet.Count; i++) {
				ParamSet[i].CurFrameTimer += deltatime;
				// Frames advance at a fixed 0.0333 s each, whatever the frame rate. A delta of 0.1
				// s adds three frames and carries the small remainder to the next call.
				while(ParamSet[i].CurFrameTimer >= 0.0333f) {
					ParamSet[i].CurFrameTimer -= 0.0333f;
					ParamSet[i].CurFrame++;
				}

				if (ParamSet[i].CurFrame >= ParamSet[i].MaxFrame){
					ParamSet[i].End();
					// Removal happens before drawing, so MaxFrame itself is never drawn. i-- keeps
					// the entry that shifts into this index from being skipped.
					ParamSet.RemoveAt(i);
					i--;
				}
				else if (!ParamSet[i].IsCure) {
					EffectSet[ParamSet[i].Unit_type].Draw(ParamSet[i].X, ParamSet[i].Y, ParamSet[i].CurFrame);
				}
				else {
					CureEffect.Draw(ParamSet[i].X, ParamSet[i].Y, ParamSet[i].CurFrame);
				}

			}
		}

		public void End() {
			JaldaFen_SECOND.DsFunc.End(EffectSet);
			JaldaFen_SECOND.DsFunc.End(CureEffect);

			if (ParamSet != null) {
				for (int i = 0; i < ParamSet.Count; i++) {
					ParamSet[i].End();
				}
				ParamSet.Clear();
			}
			Dispose();
		}

		public void Dispose() {
		}
	}
}
