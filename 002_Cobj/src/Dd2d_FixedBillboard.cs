/*
 * Fixed-size variant of the billboard with the same position, size and per-vertex UV state, plus a
 * MatTrans matrix. Its texture always comes from GV.G_Main.SystemTexture at GlobalTexNum, so the
 * constructor must be given a valid index before SetTexUV is called. End disposes the vertex
 * buffer and then calls Dispose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
	// ビルボードのサイズ固定のやつ
	public class BillBoardFix : IDisposable
	{
		public Vector3 Position; // 位置情報(いじれる)
		public Matrix MatWorld = Matrix.Identity;
		/// <summary>
		/// Extra matrix kept next to MatWorld; both start as identity.
		/// </summary>
		public Matrix MatTrans = Matrix.Identity;
		
		/// <summary>
		/// Normalized UV start and end per vertex, sized by numvert and defaulting to the full 0..1
		/// texture.
		/// </summary>
		private float[] tex_su = null;
		private float[] tex_sv = null;
		private float[] tex_eu = null;
		private float[] tex_ev = null;
		
		public VertexBuffer vertexBuffer = null;
		
		public int GlobalTexNum = -1;
		public int NumUseVert = 0;
		/// <summary>
		/// Starts at 0 and is only changed by ChangeUseVertexNum, independently of NumUseVert,
		/// which sized the UV arrays.
		/// </summary>
		private int UseVertNum = 0; // 使用する頂点数
		
		private float Width = 0;
		private float Height = 0;
		private float cut_width = 0;
		private float cut_height = 0;
		
		private int alpha = 255;
		public bool dest_one = false; // 使用後に描画情報から消すかどうか
		private bool IsChangeStatus = false; // 見た目が変わったらtrueにする
		
		
		
		
		// コンストラクタ
		public BillBoardFix(int g_texnum, int numvert, float p_x, float p_y, float p_z, float s_x, float s_y)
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
			
			MsgBox.Show("未実装です：BillBoardFix(int g_texnum, int numvert, float p_x, float p_y, float p_z, float s_x, float s_y)");
		}
		public void ChangePosition(float x, float y, float z)
		{
			Position.X = x;
			Position.Y = y;
			Position.Z = z;
			MsgBox.Show("未実装です：ChangePosition(float x, float y, float z)");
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
			MsgBox.Show("未実装です：ChangePositionPlus(float dx, float dy, float dz)");
		}
		
		
		
		// 表示する頂点数を変更する
		public void ChangeUseVertexNum(int vertnum)
		{
			UseVertNum = vertnum;
			IsChangeStatus = true;
		}
		/// <summary>
		/// Divides the pixel rectangle by the texture size: te_sv 32 and hei 64 on a 128-pixel-high
		/// texture give v from 0.25 to 0.75. Unlike ChangeUseVertexNum, it does not set
		/// IsChangeStatus.
		/// </summary>
		public void SetTexUV(int vertnum, int te_su, int te_sv, int wid, int hei)
		{
			if(vertnum >= tex_eu.Length || vertnum < 0) MsgBox.Show("SetTexUVにおけるバーテックス番号が不正です");
			
			tex_su[vertnum] = (float)te_su / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetWidth();
			tex_sv[vertnum] = (float)te_sv / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetHeight();
			tex_eu[vertnum] = ((float)te_su + (float)wid) / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetWidth();
			tex_ev[vertnum] = ((float)te_sv + (float)hei) / (float)GV.G_Main.SystemTexture[GlobalTexNum].GetHeight();
		}
		
		
		// テクスチャを描画する直前にやる
		public void ParamSet()
		{
			MsgBox.Show("未実装です：ParamSet()");

		}
		
		
		// ワールド変換・座標変換を固定する部分
		public void Draw()
		{
			MsgBox.Show("未実装です： Draw()");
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
