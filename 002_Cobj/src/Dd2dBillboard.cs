/*
 * Textured quad placed in 3D space, holding its position, size, per-vertex texture rectangles,
 * alpha and scale. Texture pixels come from the shared GV.G_Main.SystemTexture table, selected by
 * GlobalTexNum, or from its own TexData when GlobalTexNum is -1, as the path constructor sets.
 * Setters that change appearance raise IsChangeStatus, while position and scale changes do not.
 * End disposes the vertex buffer and then calls Dispose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
	// ビルボード
	public class BillBoard : IDisposable
	{
		public Vector3 Position; // 位置情報(いじれる)
		public Matrix MatWorld = Matrix.Identity;
		
		/// <summary>
		/// Per-vertex texture rectangle in normalized 0..1 coordinates, as start u/v and end u/v;
		/// both constructors size these by numvert and default each to the whole texture.
		/// </summary>
		private float[] tex_su = null;
		private float[] tex_sv = null;
		private float[] tex_eu = null;
		private float[] tex_ev = null;
		
		public Vector3[] PositionData = null;
		public VertexBuffer vertexBuffer = null;
		
		public int GlobalTexNum = -1;
		public int NumUseVert = 0;
		/// <summary>
		/// Separate from NumUseVert: NumUseVert sizes the UV arrays, while this count starts at 0
		/// and is only set by ChangeUseVertexNum.
		/// </summary>
		private int UseVertNum = 0; // 使用する頂点数
		
		private float Width = 0;
		private float Height = 0;
		/// <summary>
		/// Both start equal to the full size given to the constructor.
		/// </summary>
		private float cut_width = 0;
		private float cut_height = 0;
		
		private int Alpha = 255;
		public bool dest_one = false; // 使用後に描画情報から消すかどうか
		private bool IsChangeStatus = false; // 見た目が変わったらtrueにする
		
		public TexData Tex = null; // テクスチャ自分で設定する場合
		public bool IsBillboard = true;
		public float Scale = 1.0f; // 拡大率
		
		
		
		
		// コンストラクタ
		public BillBoard(int g_texnum, int numvert, float p_x, float p_y, float p_z, float s_x, float s_y, bool isdest)
		{
			GlobalTexNum = g_texnum;
			NumUseVert = numvert;
			Position.X = p_x;
			Position.Y = p_y;
			Position.Z = p_z;
			Width = s_x;
			Height = s_y;
			cut_width = s_x;
			cut_height = s_y;
			
			tex_su = new float[NumUseVert];
			tex_sv = new float[NumUseVert];
			tex_eu = new float[NumUseVert];
			tex_ev = new float[NumUseVert];
			for(int i = 0;i < NumUseVert;i++)
			{
				tex_su[i] = 0.0f;
				tex_sv[i] = 0.0f;
				tex_eu[i] = 1.0f;
				tex_ev[i] = 1.0f;
			}
			IsChangeStatus = true;
			
			PositionData = new Vector3[4];
			ParamSet();
			
			// dest_one already starts false, so false here keeps it; SetIsDest can change it
			// later.
			if(isdest) dest_one = true;
		}
		public BillBoard(string texpath, int texsize, int numvert, float p_x, float p_y, float p_z, float s_x, float s_y, bool isdest, bool isbillboard)
		{
			
			Tex = new TexData(texpath, texsize, texsize);
			GlobalTexNum = -1;
			NumUseVert = numvert;
			Position.X = p_x;
			Position.Y = p_y;
			Position.Z = p_z;
			Width = s_x;
			Height = s_y;
			cut_width = s_x;
			cut_height = s_y;
			
			tex_su = new float[NumUseVert];
			tex_sv = new float[NumUseVert];
			tex_eu = new float[NumUseVert];
			tex_ev = new float[NumUseVert];
			for(int i = 0;i < NumUseVert;i++)
			{
				tex_su[i] = 0.0f;
				tex_sv[i] = 0.0f;
				tex_eu[i] = 1.0f;
				tex_ev[i] = 1.0f;
			}
			IsChangeStatus = true;
			
			PositionData = new Vector3[4];
			
			IsBillboard = isbillboard;
			
			ParamSet();
			
			if(isdest) dest_one = true;
		}
		
		public void ChangePosition(float x, float y, float z)
		{
			Position.X = x;
			Position.Y = y;
			Position.Z = z;
		}
		public void ChangePosition(Vector3 v)
		{
			Position = v;
		}
		public void ChangePositionPlus(float dx, float dy, float dz)
		{
			Position.X += dx;
			Position.Y += dy;
			Position.Z += dz;
		}
		
		
		public void ChangeUseVertexNum(int vertnum)
		{
			UseVertNum = vertnum;
			IsChangeStatus = true;
		}
		/// <summary>
		/// Converts a pixel rectangle into normalized UVs by dividing by the texture size: on a
		/// 256-pixel-wide texture, te_su 64 and wid 32 give u from 0.25 to 0.375.
		/// </summary>
		public void SetTexUV(int vertnum, int te_su, int te_sv, int wid, int hei)
		{
			if(vertnum >= tex_eu.Length || vertnum < 0) MsgBox.Show("SetTexUVにおけるバーテックス番号が不正です");
			
			if(GlobalTexNum != -1)
			{
				tex_su[vertnum] = (float)te_su / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetWidth();
				tex_sv[vertnum] = (float)te_sv / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetHeight();
				tex_eu[vertnum] = ((float)te_su + (float)wid) / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetWidth();
				tex_ev[vertnum] = ((float)te_sv + (float)hei) / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetHeight();
			}
			else
			{
				tex_su[vertnum] = (float)te_su / (float)Tex.GetWidth();
				tex_sv[vertnum] = (float)te_sv / (float)Tex.GetHeight();
				tex_eu[vertnum] = ((float)te_su + (float)wid) / (float)Tex.GetWidth();
				tex_ev[vertnum] = ((float)te_sv + (float)hei) / (float)Tex.GetHeight();
			}
			IsChangeStatus = true;
		}
		public void SetAlpha(int alpha)
		{
			// Only a real change marks the billboard dirty; setting the same alpha again leaves
			// IsChangeStatus as it was.
			if(alpha != Alpha) IsChangeStatus = true;
			
			Alpha = alpha;
		}
		
		
		
		public void ParamSet()
		{
			if(vertexBuffer != null) vertexBuffer.Dispose();
			
			MsgBox.Show("未実装です：ParamSet()");
			
		}
		
		
		public void SetIsDest(bool isdest)
		{
			dest_one = isdest;
		}
		public void SetScale(float scale)
		{
			Scale = scale;
		}
		
		
		// 描画
		public void Draw(bool isnotlote_y)
		{
			MsgBox.Show("未実装です。Draw(bool isnotlote_y)");
		}
		
		
		
		// 終端
		public void End()
		{
			if(vertexBuffer != null)
				vertexBuffer.Dispose();

			Dispose();
		}
		public void Dispose()
		{
		}
	}
}
