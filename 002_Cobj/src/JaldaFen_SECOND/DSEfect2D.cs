/*
 * DsEffectGra plays a frame-numbered 2D effect. It either loads an .efd text description or builds
 * itself from a numbered run of PNG sheets, and it cuts each sheet into a grid of cells. Each
 * DrawObject layer turns the global frame into a sheet index and a cell index, then applies
 * fade-in and fade-out alpha and draws through the shared Tex2D list. DsInterfaceBase keeps two
 * lists of DsTileTex templates, one picked for large panels and one for small ones; IfTex2D and
 * IfButton wrap a template with their own colours. DsScript reads "Tex2D" and "int" declarations
 * from text into name and value lists.
 */
using System;
using System.Collections.Generic;

using JaldaFen;

namespace JaldaFen_SECOND
{
	public class DsEffectGra:IDisposable
	{
		/// <summary>
		/// Base path with no extension: ".efd" is appended for the description, and the sheet index
		/// (plus ".png" when needed) is appended for each texture.
		/// </summary>
		private String DataPath = "";

		private List<Tex2D> Tex = null;
		public List<DrawObject> DrawObj = null;


		/// <summary>
		/// Cells per sheet, used as the divisor that maps a frame to a sheet and cell, so it must
		/// be non-zero before drawing; e.g. a 256 sheet cut into 64×64 cells gives 4×4 = 16.
		/// </summary>
		private int VertNumInOneTex = 0;



		private int TexSize_Part_X = 0;
		private int TexSize_Part_Y = 0;

		public int MaxFrame = 0;
		/// <summary>
		/// IsLastFrame reads this, but nothing in this class assigns it, so the caller keeps it
		/// current.
		/// </summary>
		public int CurFrame = 0;

		public enum D_TYPE
		{
			NORMAL,
			LOOP,
			RESET_TIME
		}

		/// <summary>
		/// DrawObj is created before DataLoad because DataLoad appends one layer per Draw line.
		/// </summary>
		public DsEffectGra(String folder)
		{
			this.DataPath = folder;
			this.DrawObj = new List<DrawObject>();
			this.DataLoad();

		}

		/// <summary>
		/// Builds the effect from folderpath + "0.png", "1.png" and so on, with one white layer
		/// covering every frame. Frames are mapped to cells by dividing by numvert_inonetex, while
		/// UVs are set for texnum_part_x × texnum_part_y cells per sheet.
		/// </summary>
		public DsEffectGra(String folderpath,int maxframe,int numvert_inonetex,
			int texsize_all,int texsize_part_x,int texsize_part_y,
			int texnum_part_x,int texnum_part_y)
		{
			this.DataPath = folderpath;
			this.MaxFrame = maxframe;

			this.TexSize_Part_X = texsize_part_x;
			this.TexSize_Part_Y = texsize_part_y;

			this.VertNumInOneTex = numvert_inonetex;

			int i = 0;
			
		
		
			//テクスチャ複数用意///
			this.Tex = new List<Tex2D>();

			// Stops at the first missing number; if "0.png" does not exist, Tex stays empty.
			while(true)
			{
				String s = folderpath + i.ToString() + ".png";
				if(!System.IO.File.Exists(s)) break;
				this.Tex.Add(new Tex2D(this.VertNumInOneTex, s, texsize_all, texsize_all, 0, 0, texsize_part_x, texsize_part_y));
				//エフェクタで読んだ時に4分割するので同じ設定//
				for (int j = 0; j < texnum_part_y; j++)
				{
					// Cells are numbered row by row: index j * texnum_part_x + k has its origin at
					// (k * width, j * height). With 2 columns, row 1 column 0 is cell 2 at (0,
					// height).
					for (int k = 0; k < texnum_part_x; k++)
						Tex[i].SetTexUV(j * texnum_part_x + k, k * texsize_part_x, j * texsize_part_y, texsize_part_x, texsize_part_y);
				}
				i++;
			}
			this.DrawObj = new List<DrawObject>();
			// Fade-in end 0 and fade-out start equal to the end frame disable both fade branches
			// in DrawObject.Draw, so alpha stays 255.
			this.DrawObj.Add(new DrawObject(0, this.MaxFrame, 0, this.MaxFrame, 0, 0, new Microsoft.Xna.Framework.Color(255, 255, 255), this));

		}

	
		/// <summary>
		/// The four header lines are read by position, not by key name: only par[1], and par[2] for
		/// the cell size, are parsed. The order matches what SaveData writes: frame count, sheet
		/// count, sheet size, cell size.
		/// </summary>
		public void DataLoad()
		{
			DdSR sr = new DdSR(this.DataPath + ".efd",false,true);
			String[] par = null;

			par = sr.ReadStringSet(1);
			this.MaxFrame = int.Parse(par[1]);


			par = sr.ReadStringSet(1);
			int texnum = int.Parse(par[1]);

			par = sr.ReadStringSet(1);
			int texsize = int.Parse(par[1]);

			par = sr.ReadStringSet(1);
			this.TexSize_Part_X = int.Parse(par[1]);
			// Integer division drops any remainder; e.g. a sheet of 256 with cells of 64 × 64
			// gives 4 × 4, so VertNumInOneTex is 16.
			int yomipernum_x = texsize / this.TexSize_Part_X;
			this.TexSize_Part_Y = int.Parse(par[2]);
			int yomipernum_y = texsize / this.TexSize_Part_Y;
			this.VertNumInOneTex = yomipernum_x * yomipernum_y;

			

			//テクスチャ取得///
			this.Tex = new List<Tex2D>();
			for (int i = 0; i < texnum; i++)
			{

				String s = "";
				// The ".png" file path is used only when GV.ContentUseType is NONE; otherwise the
				// path is passed without an extension.
				if (GV.ContentUseType == GV.CONTENT_USE_TYPE.NONE) s = this.DataPath + i.ToString() + ".png";
				else s = this.DataPath + i.ToString();
				this.Tex.Add(new Tex2D(this.VertNumInOneTex, s, texsize, texsize, 0, 0, this.TexSize_Part_X, this.TexSize_Part_Y));
				//エフェクタで読んだ時に4分割するので同じ設定//
				for (int j=0;j< yomipernum_y; j++)
                {
					for (int k=0;k < yomipernum_x; k++) 
						this.Tex[i].SetTexUV(j * yomipernum_x + k,k * this.TexSize_Part_X, j * this.TexSize_Part_Y, this.TexSize_Part_X, this.TexSize_Part_Y);
                }
			}

			//エディタ情報読み取り:頂点数を使用//
			if (sr.ReadString(1) != "DrawStart") MsgBox.Show("描画開始の命令がありません");
			// Reads layer lines until one starts with "End". Lines whose first field is neither
			// "Draw" nor "End" are skipped.
			while (true)
			{
				// Everything from the first '/' on is dropped, which removes the trailing comment
				// SaveData writes. The space left after the last number is accepted because
				// int.Parse allows surrounding whitespace by default.
				par = sr.ReadString(1).Split('/');
				par = par[0].Split(',');

				if (par[0] == "Draw")
				{
					// Fields 7 to 9 are R, G and B; fields 1 to 6 are the frame and position
					// values passed below.
					Microsoft.Xna.Framework.Color c = new Microsoft.Xna.Framework.Color(int.Parse(par[7]), int.Parse(par[8]), int.Parse(par[9]));
					
					DrawObject o = new DrawObject(
						int.Parse(par[1]), //startframe
						int.Parse(par[2]), //endframe
						int.Parse(par[3]), //fadein_end_frame
						int.Parse(par[4]), //fadeout_start_frame
						int.Parse(par[5]), //posi_x
						int.Parse(par[6]), //posi_y
						c, //col
						this//ベースクラス参照用
						);

					this.DrawObj.Add(o);

				}
				else if (par[0] == "End") break;

			}


			sr.End();
		}

		/// <summary>
		/// Writes the layout DataLoad reads, with one Draw line per layer in list order. TEX_SIZE
		/// comes from the first sheet's base width, so Tex must hold at least one sheet.
		/// </summary>
		public void SaveData()
		{
			DdSW w = new DdSW(this.DataPath + ".efd");
			w.Write("// エフェクト情報 //////////////////////////////////////////////////////");
			w.Write("// 基本パラメータ ////////////////////////////////////////");
			w.Write("MAX_ANIMFRAME," + this.MaxFrame.ToString());
			w.Write("TEX_NUM," + this.Tex.Count.ToString());
			w.Write("TEX_SIZE," + this.Tex[0].TexSize_Base_X.ToString());//一枚のテクスチャが縦のサイズと等しい＝正方形
			w.Write("VERT_SIZE," + this.TexSize_Part_X.ToString() + "," + this.TexSize_Part_Y.ToString());
			w.Write("// 描画処理ここから //////////////////////////////////////");
			w.Write("DrawStart");
		
			for(int i=0;i< this.DrawObj.Count;i++)
			{
				DrawObject o = this.DrawObj[i];
				String s = "Draw,";
				s = s + o.StartFrame.ToString() + "," + o.EndFrame.ToString() + "," + o.Fadein_End_Frame.ToString() + "," + o.Fadeout_Start_Frame.ToString() + "," +
					o.Posi_X.ToString() + "," + o.Posi_Y.ToString() + "," + o.Col.R.ToString() + "," + o.Col.G.ToString() + "," + o.Col.B.ToString();
				// This comment starts with '/', so DataLoad's split removes it before parsing the
				// numbers.
				s = s + " // Draw(開始,終了,Fadein,Fadeout,X,Y,R,G,B,不使用)";
				w.Write(s);
			}

			w.Write("End");

			w.End();
		}

		//これに入る前にテクスチャ座標、座標、カラーを要求していること//
		public bool Draw(int x,int y,int frame)
		{
			// Returns true without drawing once frame reaches MaxFrame, and false after drawing
			// every layer, so true means the effect has finished.
			if (this.MaxFrame <= frame) return true;

			for (int i=0;i< this.DrawObj.Count;i++)
			{
				this.DrawObj[i].Draw(frame,x,y);
			}

			return false;
		}

		//描画直接アルファ指定//
		public bool Draw(int x, int y, int frame,float alpha)
		{
			// Like the method above, but each layer starts from the given alpha instead of 255
			// before fades scale it.
			if (this.MaxFrame <= frame) return true;

			for (int i = 0; i < this.DrawObj.Count; i++)
			{
				this.DrawObj[i].Draw(frame, x, y,alpha);
			}

			return false;
		}

		public bool IsLastFrame()
		{
			// True only when CurFrame is exactly MaxFrame - 1.
			if (this.CurFrame == this.MaxFrame - 1) return true;
			return false;
		}

		public void Dispose()
		{
		
		}

		public void End()
		{
			// Clears the layers, then releases the sheets through DdUtility.End.
			for(int i=0;i< this.DrawObj.Count;i++)this.DrawObj.Clear();
			DdUtility.End(this.Tex);
			this.Dispose();
		}

		/// <summary>
		/// One layer of the effect, drawn at its own offset and tint for frames counted from
		/// StartFrame.
		/// </summary>
		public class DrawObject
		{
			//描写タイミング//
			public int StartFrame = 0;
			//描画座標//
			public int Posi_X = 0;
			public int Posi_Y = 0;
			//テイント(乗算色)//
			public Microsoft.Xna.Framework.Color Col = Microsoft.Xna.Framework.Color.White;

			///テイント//
			public int Fadein_End_Frame = 0;
			public int Fadeout_Start_Frame = 0;

			//描写終了タイミング//
			public int EndFrame = 0;

			//親オブジェクト経由//////////////////////////////////////////////
			private DsEffectGra BaseGra = null;

			/// <summary>
			/// base_effect supplies the shared sheets and the cells-per-sheet count that Draw
			/// divides by.
			/// </summary>
			public DrawObject(int start_frame, int end_frame,int fadein_end_frame,int fadeout_start_frame,  int p_x, int p_y, Microsoft.Xna.Framework.Color col,DsEffectGra base_effect)
			{
				this.BaseGra = base_effect;
				this.StartFrame = start_frame;
				this.EndFrame = end_frame;
				this.Fadein_End_Frame = fadein_end_frame;
				this.Fadeout_Start_Frame = fadeout_start_frame;
				this.Posi_X = p_x;
				this.Posi_Y = p_y;
				this.Col = col;
			}

			public void Draw(int cur_frame,int x,int y)
			{
				// -1 marks "not started yet" and makes the method return before any texture
				// access.
				int local_frame = -1;
				int vert_num = -1;
				int tex_num = 0;

				//開始処理//
				if (cur_frame >= this.StartFrame)
				{
					local_frame = cur_frame-this.StartFrame;

					// Example: with 16 cells per sheet, StartFrame 10 and cur_frame 47,
					// local_frame is 37, so sheet 2, cell 5.
					tex_num = local_frame / this.BaseGra.VertNumInOneTex;
					vert_num = local_frame % this.BaseGra.VertNumInOneTex;
				}
		
				//描画しない条件なら//
				if (local_frame == -1) return;
				// EndFrame is compared with frames since StartFrame, not with the global frame,
				// and is inclusive: the layer draws for local frames 0 to EndFrame.
				if (local_frame > this.EndFrame) return;

				//描画する条件(描画中)//
				int alpha = 255;
				//テイント処理//
				//フェードイン//
				if (this.Fadein_End_Frame!=0)
				{
					if (local_frame < this.Fadein_End_Frame)
					{
						// With Fadein_End_Frame 4, local frame 0 gives 1/5 and alpha 51, and local
						// frame 3 gives 4/5 and alpha 204; from frame 4 on the alpha is full. A
						// value of 0 turns fade-in off.
						float f = (float)(local_frame+1)/ (float)(this.Fadein_End_Frame+1);
						alpha = (int)(alpha * f);
					}
				}//フェードアウト//
				if (this.Fadeout_Start_Frame != this.EndFrame)
				{
					if(local_frame > this.Fadeout_Start_Frame)
					{
						// With EndFrame 20 and fade-out start 16, local frame 17 gives 4/5 and
						// alpha 204, and frame 20 gives 1/5 and alpha 51. If the fade-in and
						// fade-out windows overlap, both factors multiply.
						float f = (float)(this.EndFrame-local_frame +1)/ (float)(this.EndFrame - this.Fadeout_Start_Frame+1);
						alpha = (int)(alpha * f);
					}
				}

				///内板ポリゴン描写処理///
				this.BaseGra.Tex[tex_num].SetTexColor((int)this.Col.R, (int)this.Col.G, (int)this.Col.B);
				// The colour set above, this cell choice and the draw run together for each layer
				// because all layers share the sheets in BaseGra.Tex, so each layer must set its
				// own colour and cell right before it draws.
				this.BaseGra.Tex[tex_num].ChangeUseVertexNum(vert_num);
				this.BaseGra.Tex[tex_num].Draw(this.Posi_X + x, this.Posi_Y + y, alpha);

			}

			/// <summary>
			/// Same steps as the method above, but the starting alpha is alpha_ext truncated to int
			/// (128.9 becomes 128) before the fades scale it.
			/// </summary>
			public void Draw(int cur_frame, int x, int y,float alpha_ext)
			{
				int local_frame = -1;
				int vert_num = -1;
				int tex_num = 0;

				//開始処理//
				if (cur_frame >= this.StartFrame)
				{
					local_frame = cur_frame - this.StartFrame;

					tex_num = local_frame / this.BaseGra.VertNumInOneTex;
					vert_num = local_frame % this.BaseGra.VertNumInOneTex;
				}

				//描画しない条件なら//
				if (local_frame == -1) return;
				if (local_frame > this.EndFrame) return;

				//描画する条件(描画中)//
				int alpha = (int)alpha_ext;
				//テイント処理//
				//フェードイン//
				if (this.Fadein_End_Frame != 0)
				{
					if (local_frame < this.Fadein_End_Frame)
					{
						float f = (float)(local_frame + 1) / (float)(this.Fadein_End_Frame + 1);
						alpha = (int)(alpha * f);
					}
				}//フェードアウト//
				if (this.Fadeout_Start_Frame != this.EndFrame)
				{
					if (local_frame > this.Fadeout_Start_Frame)
					{
						float f = (float)(this.EndFrame - local_frame + 1) / (float)(this.EndFrame - this.Fadeout_Start_Frame + 1);
						alpha = (int)(alpha * f);
					}
				}

				///内板ポリゴン描写処理///
				this.BaseGra.Tex[tex_num].SetTexColor((int)this.Col.R, (int)this.Col.G, (int)this.Col.B);
				this.BaseGra.Tex[tex_num].ChangeUseVertexNum(vert_num);
				this.BaseGra.Tex[tex_num].Draw(this.Posi_X + x, this.Posi_Y + y, alpha);

			}
		}

	}

	/// <summary>
	/// List 0 holds the large templates and list 1 the small ones. SetInterface adds one template
	/// to each list, so a style number indexes the same style in both.
	/// </summary>
	public class DsInterfaceBase:IDisposable
	{
		private List<List<DsTileTex>> BaseTileList = null;

		public DsInterfaceBase(int globaltexnum)
		{
			this.BaseTileList = new List<List<DsTileTex>>();
			this.BaseTileList.Add(new List<DsTileTex>());
			this.BaseTileList.Add(new List<DsTileTex>());

			// Registration order sets the style numbers: this call is style 0 and the next is
			// style 1.
			this.SetInterface(globaltexnum, 0, 0, 256, 0, 5);
			this.SetInterface(globaltexnum, 384, 0, 640, 0, 1);
		}

		public void SetInterface(int g_texnum,int l_x,int l_y,int s_x,int s_y,int round)
		{
			this.BaseTileList[0].Add(new DsTileTex(g_texnum,192,192,l_x,l_y,64,64,round));
			this.BaseTileList[1].Add(new DsTileTex(g_texnum, 96,96, s_x, s_y,32,32, round));
		}

		public DsTileTex GetTileData(int style,int width,int height)
		{
			// The large template is used only when both sides are at least 128; e.g. 200 × 100
			// gets the small one. A style with no entry makes the List indexer throw
			// ArgumentOutOfRangeException.
			if (width >= 128 && height >= 128) return this.BaseTileList[0][style];
			return this.BaseTileList[1][style];
		}

		public void End()
		{
			DsFunc.End(this.BaseTileList);
			this.Dispose();
		}

		public void Dispose()
		{ }


	}

    //TEX2D/////////////////////////////////
	public class IfTex2D:IDisposable
	{
		private DsInterfaceBase Interface_Ref = null;
		private DsTileTex Tex = null;
		private int StyleNum = -1;
		private Microsoft.Xna.Framework.Color Col = Microsoft.Xna.Framework.Color.White;


		/// <summary>
		/// Col starts as White, so only RGB is replaced and alpha stays 255. The byte casts keep
		/// only the low 8 bits, so 256 becomes 0.
		/// </summary>
		public IfTex2D(int width, int height, int style, int r,int g,int b, DsInterfaceBase itfc_ref)
		{
			this.Interface_Ref = itfc_ref;
			this.StyleNum = style;
			this.Tex = new DsTileTex(width, height, this.Interface_Ref.GetTileData(style, width, height));
			this.Col.R = (byte)r;
			this.Col.G = (byte)g;
			this.Col.B = (byte)b;


		}

		/// <summary>
		/// Copies the style and colour of another instance at a new size. The template is chosen
		/// again for the new size, so a copy can move between the large and small lists.
		/// </summary>
		public IfTex2D(int width, int height,IfTex2D dis_tex2d_same)
		{
			this.Interface_Ref = dis_tex2d_same.Interface_Ref;
			this.StyleNum = dis_tex2d_same.StyleNum;
			this.Tex = new DsTileTex(width, height, dis_tex2d_same.Interface_Ref.GetTileData(this.StyleNum, width, height));
			this.Col = dis_tex2d_same.Col;
		}


		public void Draw(int x, int y)
		{
			this.Tex.SetColor(this.Col);
			this.Tex.Draw(x, y, 255);
		}

		public void Draw(int x,int y,int alpha)
        {
			this.Tex.SetColor(this.Col);
			this.Tex.Draw(x, y,alpha);
		}

		public void End()
        {
			DsFunc.End(this.Tex);
			this.Dispose();
        }

		public void Dispose()
		{ }

	}

	////BUTTON////////////////////////
	public class IfButton : IDisposable
	{
		private DsInterfaceBase Interface_Ref = null;
		private DsTileButton ButtonData = null;
		private int StyleNum = -1;
		private Microsoft.Xna.Framework.Color NormalCol = Microsoft.Xna.Framework.Color.White;
		private Microsoft.Xna.Framework.Color OnColor = Microsoft.Xna.Framework.Color.White;


		/// <summary>
		/// Normal and on colours keep White's alpha and take their RGB from the arguments. The
		/// template is chosen by size, as in IfTex2D.
		/// </summary>
		public IfButton(int width, int height, int style, int n_r, int n_g, int n_b, int o_r, int o_g, int o_b, DsInterfaceBase itfc_ref,Sound sound)
		{
			this.Interface_Ref = itfc_ref;
			this.StyleNum = style;
			this.NormalCol.R = (byte)n_r;
			this.NormalCol.G = (byte)n_g;
			this.NormalCol.B = (byte)n_b;
			this.OnColor.R = (byte)o_r;
			this.OnColor.G = (byte)o_g;
			this.OnColor.B = (byte)o_b;

			this.ButtonData = new DsTileButton(itfc_ref.GetTileData(style, width, height), width, height, this.NormalCol, this.OnColor,sound);
		}

		public DdButton.ButtonStatus GetButtonStatusAndDraw(int x,int y,int alpha)
        {
			// Status check and drawing both happen inside DsTileButton in this single call.
			return this.ButtonData.GetButtonStatusAndDraw(x, y, alpha);
        }
	
		public void End()
        {
			DsFunc.End(this.ButtonData);
			this.Dispose();
        }

		public void Dispose()
		{ }

	}

	/// <summary>
	/// ValueName and Values are appended together, so a name's index matches its value. TexDataName
	/// gets a name even when no texture is created, so its indices can run ahead of TexData.
	/// </summary>
	public class DsScript:IDisposable
    {
		public enum VALUE_TYPE
        {
			INT,
			FLOAT,
			STRING,
			BOOL,
        }
		private List<Tex2D> TexData = null;
		private List<String> TexDataName = null;

		private List<Object> Values = null;
		private List<String> ValueName = null;

		private CodeParts Codes = null;
		public DsScript()
        {
			this.TexData = new List<Tex2D>();
			this.TexDataName = new List<string>();
			this.Values = new List<object>();
			this.ValueName = new List<string>();
		}

		//テキストコード読み込み/////
		public void Load(String code)
        {
			// Splits on '\n' and tokenises each line with DdString.DevineString. Empty lines and
			// "GLOBAL---" are skipped, and the loop ends at the "DRAW---" marker, leaving the
			// lines after it unread.
			String[] hairetu = code.Split('\n');
			int j = 0;
			while(true)
            {
				String[] hairetu_sep = DdString.DevineString(hairetu[j]);
				if (hairetu_sep.Length == 0) { j++; continue; }

				if (hairetu_sep[0] == "GLOBAL---") { j++; continue; }
				if (hairetu_sep[0]== "DRAW---") { j++; break; }

				//InitialValue//
				if(hairetu_sep[0] == "Tex2D")
                {
					// Expected form: "Tex2D name = size nx ny num sx sy". The texture is created
					// only when token 3 parses as an int; otherwise only the name is stored.
					if (hairetu_sep[2] != "=") MsgBox.Show("コードエラーです：" + hairetu_sep[2]);
					this.TexDataName.Add(hairetu_sep[1]);

					int data = 0;
					if(int.TryParse(hairetu_sep[3],out data))
                    {
						int texsize = int.Parse(hairetu_sep[3]);
						int texnum_x = int.Parse(hairetu_sep[4]);
						int texnum_y = int.Parse(hairetu_sep[5]);
						int texnum = int.Parse(hairetu_sep[6]);
						int texsize_x = int.Parse(hairetu_sep[7]);
						int texsize_y = int.Parse(hairetu_sep[8]);
						this.TexData.Add(new Tex2D(texsize,texnum_x,texnum_y,texnum,texsize_x,texsize_y));//サイズのみの指定/////
					}
				}
				else if(hairetu_sep[0] == "int")
                {
					// Expected form: "int name = value". The value is boxed into Values as an int.
					if (hairetu_sep[2] != "=") MsgBox.Show("コードエラーです：" + hairetu_sep[2]);
					this.Values.Add(int.Parse(hairetu_sep[3]));
					this.ValueName.Add(hairetu_sep[1]);
                }
				else { MsgBox.Show("コードエラーです：" + hairetu_sep[0]); }

				// Any other first token shows an error message and parsing moves on to the next
				// line.
				j++;
			}
        }

		public void Run()
        {
			
        }

		/// <summary>
		/// Releases each texture and clears all four lists, so the same object can Load a new
		/// script.
		/// </summary>
		public void Reset()
        {
			if (this.TexData != null)
            {
				for (int i = 0; i < this.TexData.Count; i++) DdUtility.End(this.TexData[i]);
				this.TexData.Clear();
            }
			this.TexDataName.Clear();
			if ( this.Values != null) this.Values.Clear();
			this.ValueName.Clear();
        }

		public void End()
        {
			this.Dispose();
        }

		public void Dispose()
        {

        }


		/// <summary>
		/// A tree node with parent, sibling and child links. End recurses into the child and then
		/// the next sibling, never the parent, so ending a node ends its subtree and every later
		/// sibling.
		/// </summary>
		public class CodeParts:IDisposable
        {
			DsScript BaseScript = null;

			CodeParts ParentScriptPart = null;
			CodeParts SibScriptPart = null;
			CodeParts ChildScriptPart = null;

			public CodeParts(DsScript basescript)
            {
				this.BaseScript = basescript;
            }

			public void Dispose()
            {
            }

			public void End()
            {
				this.Dispose();
				if (this.ChildScriptPart != null) this.ChildScriptPart.End();
				if (this.SibScriptPart != null) this.SibScriptPart.End();
            }


        }
    }

	/// <summary>
	/// Four distinct values, 0 to 3. Every extra name below is an alias of one of the last three,
	/// and none is an alias of ONE.
	/// </summary>
	public enum DS_MULTITEX_TYPE
	{
		ONE,
		TWO_RIGHT_AND_LEFT,
		TWO_TOP_AND_BUTTOM,
		FOUR,
		//ゲーム側の呼び名（2枚を左右に並べる／上下に並べる。8引数のコンストラクタでは種別は使われない）
		LINE_HORIZON128 = TWO_RIGHT_AND_LEFT, NORMAL_MODE = TWO_RIGHT_AND_LEFT, NORMAL = TWO_RIGHT_AND_LEFT, X_SIDE = TWO_RIGHT_AND_LEFT,
		NO_CHENGE_PICTURE = TWO_RIGHT_AND_LEFT, XXXX = TWO_RIGHT_AND_LEFT, SET_POINT_IN_CENTER = TWO_RIGHT_AND_LEFT, TWO_SLIDE_HORIZONTAL = TWO_RIGHT_AND_LEFT,
		LINE_HORIZON256 = TWO_TOP_AND_BUTTOM, DOWN = TWO_TOP_AND_BUTTOM, SCRATCH_MODE = TWO_TOP_AND_BUTTOM, TWO_SLIDE_VERTICAL = TWO_TOP_AND_BUTTOM,
		SINGLE_NORMAL = TWO_TOP_AND_BUTTOM, XYXY = TWO_TOP_AND_BUTTOM,
		CENTER_MODE = FOUR, UP_LEFT = FOUR, TWO_EXTEND_VERTICAL = FOUR, CHENGE_PICTURE_BUT_NORMAL_SIZE = FOUR, SINGLE_SYAKEI = FOUR,
		YYYY = FOUR, VECTORALSINGLECOLOR = FOUR, NO_CENTER = FOUR
	}
}
