/*
 * Runs a window where the player picks a difficulty and a clear condition from two rows of five
 * buttons, then confirms with OK. DrawAndMainFunc is called once per frame and steps through a
 * small state machine: reset, fade in, take input, fade out, report completion. Choices are
 * written straight into GAMEGLOBAL.GameLevel and GAMEGLOBAL.ClearCondition. The hovered or
 * selected button in each row picks the description drawn under that row. IsCanSelect tells
 * callers whether the window is idle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
	public class GameLevelAndClearConditionWindow : IDisposable
	{
		/// <summary>
		/// -1 means waiting to start, 0 fading in, 1 taking input and 2 fading out. These are the
		/// only values assigned.
		/// </summary>
		int Status = -1;
		/// <summary>
		/// Fade-in accumulator. Only its integer part feeds Alpha, and it is cleared when the
		/// fade-out finishes.
		/// </summary>
		float FirstTimer;
		int Alpha = 0;

       DsMultiTex WindowTex, FrontTex;
		List<DdButton> LevelButtonList;
		List<DdButton> ClerConditionButtonList;
		DdOrgTextDraw MessageText;

		DdButton OKButton;

		public GameLevelAndClearConditionWindow()
		{
			WindowTex = new DsMultiTex(13, 1, DS_MULTITEX_TYPE.UP_LEFT, true, 512, 256, 256, 128);
			WindowTex.SetTexUV(0, 0, 1024);

            FrontTex = new DsMultiTex(13, 2, DS_MULTITEX_TYPE.NORMAL, 512, 64, 256, 64);
			FrontTex.SetTexUV(0, 768, 1024);
			FrontTex.SetTexUV(1, 768, 1152);


			LevelButtonList = new List<DdButton>();
			for (int i = 0; i < 5; i++)
			{
                LevelButtonList.Add(new DdButton(13, 0, 0, 128, 64, 124, 54));
				LevelButtonList[i].SetTexUV(DdButton.ButtonStatus.NOT_PRESSED, 768, 1088);
				LevelButtonList[i].SetTexUV(DdButton.ButtonStatus.CURSOLED_NOTPUSH, 896, 1088);
				LevelButtonList[i].SetTexUV(DdButton.ButtonStatus.CURSOLED_PUSHING, 896, 1088);
				LevelButtonList[i].SetTexUV(DdButton.ButtonStatus.CLICKED, 896, 1088);
				LevelButtonList[i].SetTexUV(DdButton.ButtonStatus.SELECTED, 1024, 1088);
			}

			ClerConditionButtonList = new List<DdButton>();
			for (int i = 0; i < 5; i++)
			{
                ClerConditionButtonList.Add(new DdButton(13, 0, 0, 128, 64, 124, 54));
				ClerConditionButtonList[i].SetTexUV(DdButton.ButtonStatus.NOT_PRESSED, 768, 1088);
				ClerConditionButtonList[i].SetTexUV(DdButton.ButtonStatus.CURSOLED_NOTPUSH, 896, 1088);
				ClerConditionButtonList[i].SetTexUV(DdButton.ButtonStatus.CURSOLED_PUSHING, 896, 1088);
				ClerConditionButtonList[i].SetTexUV(DdButton.ButtonStatus.CLICKED, 896, 1088);
				ClerConditionButtonList[i].SetTexUV(DdButton.ButtonStatus.SELECTED, 1024, 1088);
			}

			OKButton = new DdButton(13, 0, 0, 256, 64, 191, 43);
			OKButton.SetTexUV(DdButton.ButtonStatus.NOT_PRESSED, 768, 1216);
			OKButton.SetTexUV(DdButton.ButtonStatus.CURSOLED_NOTPUSH, 1024, 1216);
			OKButton.SetTexUV(DdButton.ButtonStatus.CURSOLED_PUSHING, 1024, 1216);
			OKButton.SetTexUV(DdButton.ButtonStatus.CLICKED, 1024, 1216);


			MessageText = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(59, 59, 59), 60, 24);

		}

		/// <summary>
		/// Call once per frame. Returns true only on the frame the fade-out ends; Status is then
		/// back at -1, so the next call runs StartFunc again.
		/// </summary>
		public bool DrawAndMainFunc()
		{
			switch (Status)
			{
				case -1:
					StartFunc();
					Status = 0;
					break;
				case 0:
					// The step is truncated to an int before it is added. At 1/60 s per frame it
					// adds about 5, so FirstTimer passes 255 in roughly 52 frames.
					FirstTimer += (int)(GV.P_Timer.GetDeltaTime() * 300);
					if (FirstTimer > 255)
					{
						// Status 1 takes effect in this same frame, so the button loops below
						// already accept input.
						Status = 1;
					}
					Alpha = Math.Min(255, (int)FirstTimer);
					break;

				case 2://終了中
					// Fades out at 300 alpha per second. Once Alpha goes below zero, the state is
					// reset for the next opening and true is returned without drawing.
					Alpha -= (int)(GV.P_Timer.GetDeltaTime() * 300);
					if (Alpha < 0)
					{
						FirstTimer = 0;
						Alpha = 0;
						Status = -1;
						return true;//終了したことをいう
					}
					break;
			}

			// Index of the level whose description is shown. -1 matches no case, so the level text
			// stays empty.
			int current_level = -1;		//現在の難易度選択
			int pos_y = 200;	//上からの座標

			WindowTex.Draw(305, pos_y, Alpha);

			for (int i = 0; i < LevelButtonList.Count; i++)
			{
				// While fading, buttons are drawn from the global choice without reading input, so
				// no click can change it mid-fade.
				if (Status == 0 || Status == 2)
				{
					//最初の描画も終了時の描画
					current_level = GAMEGLOBAL.GameLevel;

					LevelButtonList[i].Alpha = Alpha;
					if (current_level == i)
					{
						// Buttons sit 131 pixels apart starting at x 315: 315, 446, 577, 708 and
						// 839.
						LevelButtonList[i].OnlyDraw(DdButton.ButtonStatus.SELECTED, 315 + i * 131, pos_y + 62);
					}
					else
					{
						LevelButtonList[i].OnlyDraw(DdButton.ButtonStatus.NOT_PRESSED, 315 + i * 131, pos_y + 62);
					}
				}
				else
				{
					DdButton.ButtonStatus r = LevelButtonList[i].GetButtonStatusAndDraw(315 + i * 131, pos_y + 62, Alpha);
					if (r == DdButton.ButtonStatus.CLICKED)
					{
						CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);

						// The old button is cleared before the new one is marked, so only one
						// level button stays SELECTED. GameLevel must already be 0–4 for this
						// index.
						LevelButtonList[GAMEGLOBAL.GameLevel].SetButtonStatus(DdButton.ButtonStatus.NOT_PRESSED);
						GAMEGLOBAL.GameLevel = i;
						LevelButtonList[GAMEGLOBAL.GameLevel].SetButtonStatus(DdButton.ButtonStatus.SELECTED);
					}

					// With no hover, the first button that reports SELECTED supplies the
					// description.
					if (r == DdButton.ButtonStatus.SELECTED && current_level == -1)
					{
						//すでにボタンがonである状態だったもの
						current_level = i;
					}

					// A hovered button overrides the selected one for the description. This is
					// skipped on touch screens.
					if (LevelButtonList[i].IsCursolOn() && GV.IsTouchScreen == false)
					{
						//マウスが乗っかってたものを表示
						current_level = i;
					}
				}
			}

			// Picks FrontTex's first UV region from the constructor; the second region is picked
			// before the later Draw.
			FrontTex.ChangeUseVertexNum(0);
			FrontTex.Draw(331, pos_y + 75, Alpha);

			int current_clear_condiotion = -1;		//勝利条件
			for (int i = 0; i < ClerConditionButtonList.Count; i++)
			{
				if (Status == 0 || Status == 2)
				{
					//最初の描画も終了時の描画
					current_clear_condiotion = (int)GAMEGLOBAL.ClearCondition;

					ClerConditionButtonList[i].Alpha = Alpha;
					if (current_clear_condiotion == i)
					{
						ClerConditionButtonList[i].OnlyDraw(DdButton.ButtonStatus.SELECTED, 315 + i * 131, pos_y + 189);
					}
					else
					{
						ClerConditionButtonList[i].OnlyDraw(DdButton.ButtonStatus.NOT_PRESSED, 315 + i * 131, pos_y + 189);
					}
				}
				else
				{
					DdButton.ButtonStatus r = ClerConditionButtonList[i].GetButtonStatusAndDraw(315 + i * 131, pos_y + 189, Alpha);
					if (r == DdButton.ButtonStatus.CLICKED)
					{
						CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);

						// Same swap as for levels, indexed by the ClearCondition enum cast to int.
						ClerConditionButtonList[(int)GAMEGLOBAL.ClearCondition].SetButtonStatus(DdButton.ButtonStatus.NOT_PRESSED);
						GAMEGLOBAL.ClearCondition = (CLEAR_CONDITION)i;
						ClerConditionButtonList[(int)GAMEGLOBAL.ClearCondition].SetButtonStatus(DdButton.ButtonStatus.SELECTED);
					}

					if (r == DdButton.ButtonStatus.SELECTED && current_clear_condiotion == -1)
					{
						//すでにボタンがonである状態だったもの
						current_clear_condiotion = i;
					}

					if (ClerConditionButtonList[i].IsCursolOn()&&GV.IsTouchScreen==false)
					{
						//マウスが乗っかってたものを表示
						current_clear_condiotion = i;
					}
				}
			}

			FrontTex.ChangeUseVertexNum(1);
			FrontTex.Draw(326, pos_y + 200, Alpha);


			// The OK button takes no input while fading, and during fade-out it is drawn in its
			// clicked look.
			switch (Status)
			{
				case 0:
					OKButton.OnlyDraw(DdButton.ButtonStatus.NOT_PRESSED, 782, pos_y + 331, Alpha);
					break;

				case 2:
					OKButton.OnlyDraw(DdButton.ButtonStatus.CLICKED, 782, pos_y + 331, Alpha);
					break;

				default:
					if (OKButton.GetButtonStatusAndDraw(782, pos_y + 331, Alpha) == DdButton.ButtonStatus.CLICKED)
					{
						CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
						// Starts the fade-out. The choices already stored in GAMEGLOBAL are kept.
						Status = 2;
					}
					break;
			}


			string mes = "";

			switch (current_level)
			{
				case 0:
					mes = "最も低い難易度です。敵勢力の行動が控えめになります。\n軽くプレイしたい人におすすめです。";
					break;
				case 1:
					mes = "比較的簡単な難易度です。プレイヤー勢力へのアクションが若干少なくなります。\n始めてこのゲームをプレイする方や、さくさくゲームを進めたい方におすすめです。";
					break;
				case 2:
					mes = "標準的なゲーム難易度です。敵勢力は積極的に勢力を広げようと動いてきます。\nじっくりとSLGをプレイするのが好きな方におすすめです。";
					break;
				case 3:
					mes = "高難度なゲーム難易度です。敵勢力はプレイヤー勢力を目の敵にして行動します。\n既にこのゲームをプレイしたことがある方におすすめです。";
					break;
				case 4:
					mes = "最高のゲーム難易度です。敵勢力には各パラメータに補正がかかる上、プレイヤー\n勢力に容赦なく行動してきます。難度の高いゲームが好きな方におすすめです。";
					break;
			}

			MessageText.Draw(mes, 323, pos_y + 133, Alpha);

			switch (current_clear_condiotion)
			{
				case 0:
					mes = "25ターン経過時にもっとも多くの拠点を所有しているとゲームクリアとなります。\n短い時間でプレイしたい人向けの条件です。";
					break;
				case 1:
					mes = "50ターン経過時にもっとも多くの拠点を所有しているとゲームクリアとなります。\nそこそこじっくりプレイしたい人向けの条件です。";
					break;
				case 2:
					mes = "自勢力の所有数が全勢力の中で最多かつ2位と20以上の差があるとゲームクリア\nとなります。このゲームにおける標準的なクリア条件です。";
					break;
				case 3:
					mes = "リーゼルファ島の半分の拠点を占拠したときにゲームクリアとなります。\nじっくりプレイしたい人向けのクリア条件です。";
					break;
				case 4:
					mes = "リーゼルファ島の全拠点を占拠したときにゲームクリアとなります。時間がかかる\nので完全にやりきらないと気がすまないプレイヤー以外にはおすすめできません。";
					break;
			}

			MessageText.Draw(mes, 323, pos_y + 260, Alpha);


			return false;
		}
		/// <summary>
		/// Sets both globals back to NORMAL and TOP and marks only those two buttons SELECTED, so
		/// earlier choices are discarded each time the window opens.
		/// </summary>
		public void StartFunc()
		{
			GAMEGLOBAL.GameLevel = (int)GAMELEVEL.NORMAL;
			GAMEGLOBAL.ClearCondition = CLEAR_CONDITION.TOP;

			for (int i = 0; i < LevelButtonList.Count; i++)
			{
				LevelButtonList[i].SetButtonStatus(DdButton.ButtonStatus.NOT_PRESSED);
			}
			LevelButtonList[(int)GAMELEVEL.NORMAL].SetButtonStatus(DdButton.ButtonStatus.SELECTED);

			for (int i = 0; i < ClerConditionButtonList.Count; i++)
			{
				ClerConditionButtonList[i].SetButtonStatus(DdButton.ButtonStatus.NOT_PRESSED);
			}
			ClerConditionButtonList[(int)CLEAR_CONDITION.TOP].SetButtonStatus(DdButton.ButtonStatus.SELECTED);
		}

		/// <summary>
		/// True only while Status is -1, which is before the first frame of a run or after the
		/// fade-out has finished.
		/// </summary>
		public bool IsCanSelect()
		{
			if (Status == -1)
			{
				return true;
			}
			return false;
		}

       /// <summary>
       /// Releases the textures, both button lists, the OK button and the text drawer, then calls
       /// the empty Dispose.
       /// </summary>
       public void End()
       {
			DsFunc.End(this.FrontTex);
			DsFunc.End(this.WindowTex);
			DdUtility.End(this.LevelButtonList);
			DdUtility.End(this.ClerConditionButtonList);
			DdUtility.End(this.OKButton);
			DdUtility.End(this.MessageText);

			Dispose();
		}

		public void Dispose()
		{
		}

	}

}
