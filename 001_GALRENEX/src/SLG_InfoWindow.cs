/*
 * Draws the one-line message bar of the SLG screen. LWR_MessagePart holds the current text, its
 * kind, its fade alpha and its timers, and its SetMessage rules decide which kind may replace
 * which. The StartDrawing methods push system or action messages. Each frame, Draw advances the
 * fades and refreshes hover information about a map point or unit. Once the bar has been empty for
 * a second, Draw shows how far the player is from the clear condition.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
	public class LWR_SLGInfoWindow:IDisposable
	{
		//上の行のメッセージ用
		public class LWR_MessagePart
		{
			public string MessageForDraw="";
			public int TextAlpha = 255;
			public int Type = -1;		//-1なら待機状態。0ならアクションメッセージ、1ならシステムメッセージ、2ならユニット,拠点情報メッセージを示す。
			/// <summary>
			/// Hold time for system messages: 2 seconds before the fade starts.
			/// </summary>
			float TimerForMessage;
			/// <summary>
			/// Delay before an action message fades (0.3 s), or the time left since hover info was
			/// last refreshed (0.05 s).
			/// </summary>
			float TimerForActionMessageChange;
			//ゲームクリアに必要な情報。特に何も必要ない場合は1を設定しておく。ターン開始時に0に戻す。
			public float TimerForClearCondition = 1;
			
			public LWR_MessagePart()
			{
				Init();
			}

			public void Init()
			{
				MessageForDraw = "";
				TextAlpha = 255;
				Type = -1;
				TimerForClearCondition = 0;
			}

			/// <summary>
			/// Every call, even one that is ignored, restarts the clear-condition wait. Idle or
			/// hover-info slots accept any kind. An action message accepts action or system text
			/// but not hover info. A system message accepts only another system message, which
			/// restarts its 2 seconds.
			/// </summary>
			public void SetMessage(string mes, int type)
			{
				TimerForClearCondition = 0;
				switch (Type)
				{
					case -1:
						MessageForDraw = mes;
						TextAlpha = 255;
						Type = type;

						if (type == 0)
						{
							TimerForActionMessageChange = 0.3f;
						}
						else if (type == 1)
						{
							TimerForMessage = 2;
						}
						else if (type == 2)
						{
							TimerForActionMessageChange = 0.05f;
						}
						break;
					case 0:
						if (type != 2)
						{
							MessageForDraw = mes;
							TextAlpha = 255;
							Type = type;


							if (type == 0)
							{
								TimerForActionMessageChange = 0.3f;
							}
							else if (type == 1)
							{
								TimerForMessage = 2;
							}
						}
						break;
					case 1:
						if (type != 0 && type != 2)
						{
							MessageForDraw = mes;
							TextAlpha = 255;
							TimerForMessage = 2;
							Type = 1;
						}
						break;
					case 2:
						MessageForDraw = mes;
						TextAlpha = 255;

						Type = type;

						if (type == 0)
						{
							TimerForActionMessageChange = 0.3f;
						}
						else if (type == 1)
						{
							TimerForMessage = 2;
						}
						else if (type == 2)
						{
							TimerForActionMessageChange = 0.05f;
						}
						break;
				}


			}

			/// <summary>
			/// Fades at 1500 alpha per second, truncated each frame. At 1/60 s that is 25 per step,
			/// so full alpha is gone in 11 frames. Reaching zero clears the text and returns the
			/// slot to idle.
			/// </summary>
			public void Calc()
			{
				if (MessageForDraw == "")
				{
					return;
				}

				switch (Type)
				{
					case 0:
						TimerForActionMessageChange -= GV.P_Timer.GetDeltaTime();
						if (TimerForActionMessageChange <= 0)
						{
							TextAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 1500);
							if (TextAlpha <= 0)
							{
								Type = -1;
								TextAlpha = 0;
								MessageForDraw = "";
							}
						}
						break;
					case 1:
						TimerForMessage -= GV.P_Timer.GetDeltaTime();
						if (TimerForMessage <= 0)
						{
							TimerForMessage = 0;
							TextAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 1500);
							if (TextAlpha <= 0)
							{
								Type = -1;
								TextAlpha = 0;
								MessageForDraw = "";
							}
						}

						break;
					case 2://ユニットと拠点情報表示から抜けるときはちょっとだけフェードアウト
						// Draw re-sets hover info every frame while the cursor stays on something,
						// refilling the 0.05 s. The fade only starts on the frame after the timer
						// has been clamped to exactly 0, so it begins shortly after the hover
						// ends.
						if (TimerForActionMessageChange == 0)
						{
							TextAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 1500);
							if (TextAlpha <= 0)
							{
								Type = -1;
								TextAlpha = 0;
								MessageForDraw = "";
							}
						}
						TimerForActionMessageChange -= GV.P_Timer.GetDeltaTime();
						if (TimerForActionMessageChange <= 0)
						{
							TimerForActionMessageChange = 0;
						}
						break;
				}
			}

			public string GetClearConditionMessage()
			{
				string mes="";

				// Number of further points the player needs, taken from the clear/over controller.
				int need_point = CL17G.SLG_Task_Ref.GameClearOverCtrl.GetNeedAditionalPointForClear();
				switch (GAMEGLOBAL.ClearCondition)
				{
					case CLEAR_CONDITION.TURN25:
						// For the turn-limit conditions, zero or less is reported as the player's
						// faction being the largest, instead of a count.
						if (need_point <= 0)
						{
							mes = "現在、" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, GAMEGLOBAL.PlayerSeiryoku) + "が最大勢力となっています。";
						}
						else
						{
							mes = "ゲームクリアまでにあと" + need_point.ToString() + "拠点の占拠が必要です。";
						}
						break;

					case CLEAR_CONDITION.TURN50:
						if (need_point <= 0)
						{
							mes = "現在、" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, GAMEGLOBAL.PlayerSeiryoku) + "が最大勢力となっています。";
						}
						else
						{
							mes = "ゲームクリアまでにあと" + need_point.ToString() + "拠点の占拠が必要です。";
						}
						break;

					// All other conditions always use the count form.
					default:
						mes = "ゲームクリアまでにあと" + need_point.ToString() + "拠点の占拠が必要です。";
						break;
				}

				return mes;
			}
		}

		//インフォメーションのテクスチャ
		Tex2D BackTex;
		DdOrgTextDraw TextDraw;

		/// <summary>
		/// The single message slot shared by every StartDrawing method and by Draw.
		/// </summary>
		LWR_MessagePart MesPart;


		public LWR_SLGInfoWindow()
		{
			BackTex = new Tex2D(10, 1, 0, 0, 1024, 32);
			BackTex.SetTexUV(0, 0, 1536, 1024, 32);

			TextDraw = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(59, 59, 59), 150);

			MesPart = new LWR_MessagePart();
		}

		public void StartDrawing(string mes)
		{
			MesPart.SetMessage(mes, 1);
		}

		public void StartDrawing_ActionExplanation(int snum, int listnum)
		{
			MesPart.SetMessage(CL17D.GetString(FORMAT.ACTION, 0, DACTION.COMMENT, GAMEGLOBAL.SDataList[snum].ActionList[listnum].CL17D_Num), 0);
		}

		//ひとつの拠点を占拠したと聞いたら
		public void StartDrawing_PointClear(int heishi_snum, int po_snum)
		{
			// Only captures involving the player are reported: as attacker first, otherwise as
			// defender, each with its own sound. Other captures change nothing.
			bool write = false;
			string mes = "";
			if (heishi_snum == GAMEGLOBAL.PlayerSeiryoku)
			{
				CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_AREACLEAR);
				mes = CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, heishi_snum) + "が" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, po_snum) + "の拠点を攻略しました。";
				write = true;
			}
			else if (po_snum == GAMEGLOBAL.PlayerSeiryoku)
			{
				CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.STRATEGY_FAULT);
				mes = CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, heishi_snum) + "によりの自勢力拠点を攻略されました。";
				write = true;
			}
			if (write)
			{
				StartDrawing(mes);
			}
		}

		public void Init()
		{
			MesPart.Init();
		}

		public void Draw()
		{
			// Calc runs before mes and alpha are read, and both are read before the hover block.
			// So hover text set below first shows on the next frame.
			MesPart.Calc();
			string mes = MesPart.MessageForDraw;
			int alpha = MesPart.TextAlpha;

			#region SLG情報表示
			// Hover info is shown only when no action or system message holds the slot, and only
			// in the OPTION right-hand mode.
			if (MesPart.Type == -1 || MesPart.Type == 2)
			{
				//「何をしていいのか分からない」を回避するために、 選択中の部分があるなら
				//何かしらの情報を表示している

				//1,「インターフェース」では選択中の部分があるので、使いたい
				if (CL17G.Interface_Ref.RightMode == MainInterface.INTERFACE_MODE_RIGHT.OPTION)
				{
					//マウスオンの表示メッセージ
					string mes2 = "いいよ";
					//3,拠点情報
					if (GAMEGLOBAL.CurCursoledPoint != -1)
					{
						// A hovered map point takes precedence over a hovered unit.
						MapPoint po = GAMEGLOBAL.MapPo[GAMEGLOBAL.CurCursoledPoint];

						//拠点がマウスオンされていたら
						mes2 = "所属:" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, po.CurSeiryoku) + ", 耐久値:" + po.Taikyuu;
						if (po.CurSeiryoku != GAMEGLOBAL.PlayerSeiryoku && po.CurSeiryoku != CL17C.DOKURITU_SEIRYOKU)
						{
							//拠点の勢力がプレイヤーの現在の勢力でもなく、独立でもなければ、友好度も書く
							mes2 = mes2 + ", 友好度:" + GAMEGLOBAL.Yuukoudo[GAMEGLOBAL.PlayerSeiryoku, po.CurSeiryoku];
						}

						if (po.ActionNum != -1)
						{
							mes2 = mes2 + ", 実行中のアクション:" + CL17D.GetString(FORMAT.ACTION, 0, DACTION.NAME, po.ActionNum);
						}

						MesPart.SetMessage(mes2, 2);
					}
					else if (GAMEGLOBAL.CurCursoledUnit != -1)
					{
						//ユニット情報
						HeishiData u = GAMEGLOBAL.SDataList[GAMEGLOBAL.CurCursoledUnit_Seiryoku].HeishiList[GAMEGLOBAL.CurCursoledUnit];

						//マウスが乗っかっているのなら表示
						mes2 = "所属:" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, u.Seiryoku) + ", 現在の兵力:" + u.GetHP() + ", 最大兵力:" + u.GetMaxHP() + ", 戦意:" + u.Seni;
						// Status is added only when the unit is not TAIKI. Statuses other than the
						// three listed fall back to the default label.
						if (u.Status != HeishiData.HeishiStatus.TAIKI)
						{
							string s = "待機中";
							switch (u.Status)
							{
								case HeishiData.HeishiStatus.KUNREN:
									s = "訓練";
									break;
								case HeishiData.HeishiStatus.SAISYUUKETU:
									s = "再集結";
									break;
								case HeishiData.HeishiStatus.SENTOU:
									s = "攻城";
									break;
							}
							mes2 = mes2 + ", 状態:" + s;
						}
						MesPart.SetMessage(mes2, 2);
					}
				}

			}

			#endregion


			// After the bar has been empty for a full second, the clear-condition line replaces it
			// at full alpha. It stays until the next SetMessage or Init resets the wait to 0.
			if (MesPart.TimerForClearCondition >= 1)
			{
				mes = MesPart.GetClearConditionMessage();
				alpha = 255;
			}

			BackTex.Draw(229, 694);


			TextDraw.Draw(mes, 238, 699, alpha);

			// The wait grows only while nothing is drawn and is capped at 1, which is exactly the
			// threshold checked above.
			if (mes == "")
			{
				MesPart.TimerForClearCondition += GV.P_Timer.GetDeltaTime();
				if (MesPart.TimerForClearCondition > 1)
				{
					MesPart.TimerForClearCondition = 1;
				}
			}

		}

		public void Dispose()
		{
		}



		/// <summary>
		/// Releases the background texture and the text drawer, then calls the empty Dispose.
		/// </summary>
		public void End()
		{
			DdUtility.End(this.BackTex);
			DdUtility.End(this.TextDraw);

			Dispose();
		}




	}
}
