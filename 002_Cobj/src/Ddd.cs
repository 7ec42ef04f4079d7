using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
/// <summary>
/// タスクを管理する
/// </summary>
public class TaskManager
{
	private static Task TopTask = null;
	private static Task TailTask = null;
	public static int numTask = 0;

	//--------------------------------------------------------------------
	/// <summary>
	/// TaskManagerの初期化
	/// 先頭タスクと末尾タスクを置いている
	/// </summary>
	public static bool Init()
	{
		TopTask = new TopTask();
		TopTask.Type = TaskType.SYSTEM;
		TopTask.State = TaskState.SYSTEM;
		TopTask.Prio = (int)TaskPrio.SYSTEM_TOP;
		TopTask.PrevTask = null;

		numTask++;

		TailTask = new TailTask();
		TailTask.Type = TaskType.SYSTEM;
		TailTask.State = TaskState.SYSTEM;
		TailTask.Prio = (int)TaskPrio.SYSTEM_TAIL;
		TailTask.PrevTask = TopTask;
		TailTask.NextTask = null;

		TopTask.NextTask = TailTask;

		numTask++;
		return true;
	}

	/// <summary>
	/// タスクの追加
	/// first_taskから順にたどって、優先度でソートして追加する
	/// </summary>
	public static void Add(Task task , TaskType type , int prio)
	{
		Task	top_task = TopTask;

		task.State = TaskState.OFF;
		task.Type = type;
		task.Prio = prio;

		while(top_task != null )
		{
			if( top_task.Prio > prio || top_task == TailTask )
			{
				task.PrevTask = top_task.PrevTask;
				task.NextTask = top_task;

				top_task.PrevTask.NextTask = task;
				top_task.PrevTask = task;

				break;
			}
			top_task = top_task.NextTask;
		}
		numTask++;

	}


	/// <summary>
	/// タスクの実行制御
	/// 一巡するとタスクをkillする
	/// </summary>
	public static void Loop()
	{
		//時間の計算はTaskのProcの開始直前が良い

		//プログラムフロー
		//最優先：入力状況の設定　
		//UIの計算　それを加味してゲームの計算、実行

		Task	task = TopTask;

		//パーツのProcを実行する
		while(task != null)
		{
			if( task.State == TaskState.ON || task.State == TaskState.SYSTEM )
			{
				task.Proc();
			}
			task = task.NextTask;
		}

		//最初から次ターンで処理を行うように順番を付けておく
		task = TopTask;

		//パーツの有効化を行う
		//（今のターンでは無効だったものを実行することが出来るようにする）
		while(task != null)
		{
			if( task.State == TaskState.OFF ) task.State = TaskState.ON;
			task = task.NextTask;
		}

		//最初から次ターンで処理を行うように順番を付けておく
		task = TopTask;

		//パーツのキャンセルを行う
		Task next;
		while(task != null)
		{
			next = task.NextTask;

			if( task.State == TaskState.KILL )
			{
				numTask--;
				task.State = TaskState.OFF;

				task.PrevTask.NextTask = task.NextTask;
				task.NextTask.PrevTask = task.PrevTask;

				//派生クラスのEndを呼び出し
				task.End();

				task = null;
			}
			task = next;
		}
	}

	/// <summary>
	/// プライオリティでタスクを絞ってKill
	/// </summary>
	public static void PrioKill(int prio)
	{
		Task	task = TopTask;

		while(task != null)
		{
			if( task.State == TaskState.ON )
			{
				if( task.Prio == prio ) task.State = TaskState.KILL;
			}
				task = task.NextTask;
		}
	}

	/// <summary>
	/// Typeでタスクを絞ってKill
	/// </summary>
	public static void TypeKill(TaskType type)
	{
		Task	task = TopTask;

		while(task != null)
		{
			if( task.State == TaskState.ON )
			{
				if( task.Type == type ) task.State = TaskState.KILL;
			}
			task = task.NextTask;
		}
	}

	/// <summary>
	/// タスクKill (そのタスクのState==ONの時のみ実行する)
	/// </summary>
	public static void TargetKill(Task task )
	{
		if( task.State == TaskState.ON ) task.State = TaskState.KILL;
	}

	public static void PrioKillAllGameTask()
	{
		Task	task = TopTask;

		while(task != null)
		{
			if( task.State == TaskState.ON )
			{
				if( task.Type == TaskType.GAMEPARTS ) task.State = TaskState.KILL;
			}
			task = task.NextTask;
		}
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 全タスク削除と解放
	/// ゲームのリスタートなどで使用する
	/// </summary>
	public static void AllTaskKillAndDelete()
	{
		Task	task = TopTask;
		Task	next;

		while( task != null )
		{
			next = task.NextTask;

			//各タスクを解放する
			task.End();

			//GCさせる & スキップ
			task = null;
			task = next;
		}
	}

}

/// <summary>
/// 基本タスククラス
/// ディフォルトの機能を一通り包含したクラス
/// </summary>
public class Task  : IDisposable
{
	public TaskState	State;
	public int			Prio;
	public TaskType	Type;
	public Task		PrevTask;
    public  Task		NextTask;

	public taskMainFunc[]		MainFunc  = null;
	public int			FuncNumber = 0;

    public int          IsRewriteTexture = -1;
    

	#region IDisposable メンバ

	public void Dispose()
	{
	}
    #endregion


	#region 派生クラス用修飾

	//継承関数たち
	//オーバーライドして使う
	//メンバ変数、関数を派生させたい場合、Newをつけて再定義する

	//削除の時に呼ばれる
	public virtual void End()
	{
		//ここで関数の解放を行っている
		Dispose();
	}

	public virtual void Proc()
	{
		MainFunc[FuncNumber]();
	}
    #endregion

}

/// <summary>
/// システム先頭タスク
/// </summary>
public class TopTask : Task
{
	public TopTask() : base()
	{
		MainFunc = new taskMainFunc[1];
		MainFunc[0] = new taskMainFunc( Proc_0 );
	}

	public void Proc_0()
	{
		GV.P_Timer.CalcTime();

		GV.P_Input.CheckInput();
		GV.P_Music.FadeOutCalc();
	}
}

public class TailTask : Task
{
	public TailTask() : base()
	{
		MainFunc = new taskMainFunc[1];
		MainFunc[0] = new taskMainFunc(Proc_0);
	}

	public void Proc_0()
	{
	}
}


/// <summary>
/// DdClass
/// ゲームで使う要素をプールしておく所
/// クラスが解放される（ゲーム終了時など）すべてまとめて解放させる
/// </summary>
public abstract class DdClass
{
    /// <summary>
    /// FromFileで読み込む
    /// </summary>
    /// <param name="g_texnum">テクスチャ番号</param>
    /// <param name="numvert">頂点数</param>
    /// <param name="p_x">描画位置 X</param>
    /// <param name="p_y">描画位置 Y</param>
    /// <param name="width">画像横サイズ</param>
    /// <param name="height">画像縦サイズ</param>
    public Tex2D SetTexture(int g_texnum , int numvert , int p_x , int p_y , int width , int height)
	{
		if( TexList == null) TexList = new List<Tex2D>();

		Tex2D	tex = new Tex2D( g_texnum  , numvert , p_x , p_y , width , height);
		TexList.Add( tex );

		return tex;
	}

    public Tex2D SetTexture(int numvert, string texpath, int origtex_width, int origtex_height, int p_x, int p_y, int s_x, int s_y)
    {
        if (TexList == null) TexList = new List<Tex2D>();

        Tex2D tex = new Tex2D( numvert, texpath, origtex_width, origtex_height, p_x, p_y, s_x, s_y);
        TexList.Add(tex);

        return tex;
    }

    public DdButton SetDdButton(int g_texnum , int posi_x , int posi_y , int tex_width , int tex_height , int button_width , int button_height , Sound sound)
	{
		if(ButtonList == null) ButtonList = new List<DdButton>();

		DdButton	dd = new DdButton( g_texnum , posi_x , posi_y , tex_width , tex_height , button_width , button_height ,  sound );

		ButtonList.Add( dd );

		return dd;
	}

	public DdGage SetDdGage(int g_texnum , int numvert , int posi_x , int posi_y , int gage_width , int gage_height , int maxnum )
	{
		if( GageList == null) GageList = new List<DdGage>();

		DdGage	dd = new DdGage( g_texnum ,numvert,  posi_x , posi_y , gage_width , gage_height , maxnum );
		GageList.Add( dd );

		return dd;
	}


	//マネージド領域を参照しているクラスたちを解放する
	public void End()
	{
		DdUtility.End( TexList );
		DdUtility.End( ButtonList );
		DdUtility.End( GageList );
	}

	private List < Tex2D >			TexList = null;
	private List < DdButton >	 ButtonList = null;
	private List < DdGage >       GageList = null;
}


public class DdGage : IDisposable
{	
	private Tex2D		GageTex		= null;

	private float		MaxWidth				= 0;

	private int			GageHight				= 0;

	private float		MaxNum				= 0;
	private float		CurrentNum			= 0;

	private int	Alpha = 255;

	private int X = 0;
	private int Y = 0;


	//コンストラクタ
	public DdGage( int g_texnum  , int numvert , int posi_x , int posi_y , int gage_width , int gage_height , int maxnum )
	{
		GageTex = new Tex2D( g_texnum ,numvert, posi_x , posi_y , gage_width , gage_height );

		MaxNum = maxnum;
		MaxWidth = gage_width;

		GageHight = gage_height;

		X = posi_x;
		Y = posi_y;
	}
	public void ChangeUseVertexNum(int vertnum )
	{
		GageTex.ChangeUseVertexNum(vertnum);
	}

	//情報変更系
	public void SetTexUV(int vertnum ,int te_su , int te_sv , int wid , int hei )
	{
		GageTex.SetTexUV(vertnum ,te_su , te_sv , wid , hei  );
	}

	/// <summary>
	/// マックスの値（float型）設定
	/// </summary>
	public void SetMaxValue( float maxnum )
	{
		MaxNum = maxnum;
	}
	/// <summary>
	/// マックスのサイズ設定
	/// </summary>
	public void SetMaxWidth( float maxwidth )
	{
		MaxWidth = maxwidth;
	}

	/// <summary>
	/// num = 0～MaxNum（float型）
	/// </summary>
	public void SetValue(float num)
	{
		if (num < 0) num = 0;
	    if ( num == -1 ) MsgBox.Show( "入力された数値が-1以下です：" + num + "  :DdGage" );

		CurrentNum = num;
	}

	/// <summary>
	/// 今のゲージの値の取得
	/// </summary>
	public float GetValue()
	{
		return CurrentNum;
	}

	/// <summary>
	/// draw位置の設定
	/// </summary>
	public void SetPosition( int x , int y )
	{
		X = x;
		Y = y;
	}

	//描画系
	//チェック用に、本来書くべき場所よりも広く描いている所もある
	//あくまで、ゲージの色分けのために分割しているに過ぎず、値と描画大きさが均等の時のみ
	//規定の大きさになることに注意！
	public void Draw()
	{  
	    int cur_width = (int)((CurrentNum / MaxNum) * MaxWidth);

		int	drawn_width = 0;
		int divisor = 1;
		while(true)
		{
			 if( cur_width >= 1024 ) MsgBox.Show( "ゲージサイズが大きすぎます:DdGage::Draw()" );
			if( cur_width - drawn_width == 0 ) return;

			if( (cur_width - drawn_width) < (1024 / divisor) )
			{
				divisor *= 2;
			}
			else
			{
				GageTex.ChangeSize( 1024/divisor , -1 );
				GageTex.ChangePosition( X + drawn_width , Y );
				GageTex.Draw(Alpha);

				drawn_width += (1024/divisor);
				if( divisor > 1 ) divisor *= 2;//1024ずつは残りが1024未満になるまで続ける
			}
		}
	}

	public void SetAlpha(int alpha)
	{
		Alpha = alpha;
	}

	/// <summary>
	/// xyのみポジション設定
	/// </summary>
	/// <param name="x">X座標の設定</param>
	/// <param name="y">Y座標の設定</param>
	public void Draw(int x, int y)
	{
		SetPosition(x, y);
		Draw();
	}

	/// <summary>
	/// xy位置とゲージの値を同時に設定して描画
	/// </summary>
	public void Draw( int x, int y , float value)
	{

		this.SetPosition(x, y);

		this.SetValue(value);

		Draw();
	}

	/// <summary>
	/// xy位置、透明度とゲージの値を同時に設定して描画
	/// </summary>
	public void Draw( int x, int y , int alpha , float value)
	{
		Alpha = alpha;

		this.SetPosition(x, y);

		this.SetValue(value);

		Draw();
	}

	/// <summary>
	/// 現在の値を指定したゲージで描画できるように調整して返却する・
	/// 大きい数字を返却しても大丈夫
	///0～MaxNum
	/// </summary>
	/// <param name="cur_po">現在のポインタ</param>
	/// <returns>描画に使用できる値</returns>
	public int GetGageBurXPosi( Point cur_po )
	{
		float	cur_po_x_fix = cur_po.X - X;

		float	bairitsu = (cur_po_x_fix / MaxWidth);

		return (int)(MaxNum * bairitsu);
	}


	/// <summary>
    /// マウスポインター（ｘ,x）がゲージの上にあるかどうかを判定する
    /// 
    /// 位置だけで判定する
    /// tolerance:公差の意味
    /// </summary>
	public bool IsOnCursolOnGage(int tolerance_x_min , int tolerance_x_max , int tolerance_y_min , int tolerance_y_max , Point cur_po )
	{
		if( (X - tolerance_x_min) < cur_po.X && cur_po.X < (X + MaxWidth + tolerance_x_max) 
			&& ( Y - tolerance_y_min ) < cur_po.Y && cur_po.Y < (Y + GageHight + tolerance_y_max ) )
			return true;
		else
			return false;
	}


	//解放系
    #region IDisposable メンバ

    public void Dispose()
    {
    }
    #endregion

    //削除の時に呼ばれる
	public void End()
	{

	    //ここで関数の解放を行っている
		Dispose();
	}
}


public class DdButton : IDisposable
{

	#region ボタンのステータス列挙型
	public enum ButtonStatus
	{
		NORMAL = 0,
		NORMAL2,
		NORMAL3,
		ON,
		DOWN,
		NOUSE_0 ,
		NOUSE_1 ,
		CLICK ,
		SELECTED ,
		NOTSELECTED ,
		NOTDRAW ,
		//ゲーム側の呼び名（番号はUVの頂点番号を兼ねる）
		MOUSE_MOUNT = ON, CURSOLED_NOTPUSH = ON, CURSOL = ON, PRESS = ON, BS_SELECT = ON,
		TRG_MOUNT = DOWN, CURSOLED_PUSHING = DOWN, PUSHING = DOWN, PUSH = DOWN, BOTH_PRESS = DOWN,
		PUSH_UP = CLICK, CLICKED = CLICK, TOUCH = CLICK, RELEASE = CLICK, MOUSE_ON = CLICK, BS_PRESS = CLICK,
		NOT_PRESSED = NORMAL, BS_NORMAL = NORMAL, CANNOT_USE = NOUSE_0, NO = NOUSE_0, BS_DISABLE = NOUSE_0,
		CURSOL_PARTS = SELECTED,
	}
	#endregion

	private Tex2D       ButtonGraph = null;

	//ボタンの下の部分のサーフェイス
	private List<Tex2D>			InterfaceTex		= null;

	//変更前情報保存系
	//初期位置保存用（あんまり変更しないで）
	public int				 Posi_X = 0;
	public int			     Posi_Y = 0;

	private int				SurfaceTex_Posi_X_Hosei = 0;
	private int				SurfaceTex_Posi_Y_Hosei = 0;

	//テクスチャの大きさを保存する配列 （サーフェイス生成時に使用）
	private int				Tex_Width = 0;
	private int				Tex_Height = 0;

	//ボタンの大きさ  （カーソルの判定時に使用する大きさ）
	public  int			    Button_Width = 0;
	public  int				Button_Height = 0;

    //現在参照しているボタンの下の部分のサーフェイスの参照元
	private int				CurInterfaceTexNum = -1;

	//現在のボタンのモード
	private ButtonStatus		CurrentStatus = ButtonStatus.NORMAL;

	private int				IsFirstOn = 0;

	//三段階で描画できるボタン用に作られた変数
	private int			NoUseNum = 0;
	private int			CurrentNormalMode	= 0;	//常に固定するの場合

	private bool                IsCurTurnSoundPlay = false;

	public int                  Alpha = 255; 

	Sound               Sound = null;

	//スマートフォン対応系
	private bool IsSmartPhone = false;
	private bool IsCurPushed_SmartPhone = false;
	private ButtonStatus PrevStatus_SmartPhone = ButtonStatus.NORMAL;

	/// <summary>
	/// Buttonクラス初期化
	/// Drawメソッド時にステータスを変更する
	/// </summary>
	public DdButton(int g_texnum , int posi_x , int posi_y , int tex_width , int tex_height , int button_width , int button_height , Sound sound = null )
	{
		ButtonGraph = new Tex2D( g_texnum , 9 ,  posi_x , posi_y , tex_width , tex_height );


		Posi_X = posi_x;
		Posi_Y = posi_y;

		Tex_Width = tex_width;
		Tex_Height = tex_height;

		Button_Width = button_width;
		Button_Height = button_height;

		Sound = sound;

	}

	public void SetInterfaceTex(Tex2D tex , int hosei_x , int hosei_y )
	{
		//現在参照しているボタンの下の部分のサーフェイスの参照元を設定しておく
		CurInterfaceTexNum = 0;

		if( InterfaceTex == null ) InterfaceTex = new List<Tex2D>();

		InterfaceTex.Add( tex );

		SurfaceTex_Posi_X_Hosei = hosei_x;
		SurfaceTex_Posi_Y_Hosei = hosei_y;
	}

	public void ChangePosition(int x , int y )
	{
		Posi_X = x;
		Posi_Y = y;

		ButtonGraph.ChangePosition( x , y );

		if( InterfaceTex != null )
		{
			for(int i = 0 ; i < InterfaceTex.Count ; i++ ) InterfaceTex[i].ChangePosition( x + SurfaceTex_Posi_X_Hosei, y + SurfaceTex_Posi_Y_Hosei); ;
		}
	}

	//最初の座標の取得
	public int GetPosiX()
	{
	    return Posi_X;
	}
	public int		getPosiY()
	{
	    return Posi_Y;
	}

	public void ChangePositionPlus(int dx , int dy )
	{
		Posi_X += dx;
		Posi_Y += dy;

		ButtonGraph.ChangePosition( Posi_X, Posi_Y);
		if( InterfaceTex != null)
		{
			for(int i = 0 ; i < InterfaceTex.Count ; i++ ) InterfaceTex[i].ChangePositionPlus(dx , dy);
		}
	}

	public void SetNoUseNum(int numnouse)
	{
		NoUseNum = numnouse;
	}

	public void SetTexUV(ButtonStatus status , int u , int v)
	{
		ButtonGraph.SetTexUV( (int)status , u , v , Tex_Width , Tex_Height );
	}

	public void SetNormalModeNum(int normalmodenum)
	{
		CurrentNormalMode = normalmodenum;
		if( InterfaceTex != null )CurInterfaceTexNum = normalmodenum;
	}

	public int GetNormalModeNum()
	{
		return CurrentNormalMode;
	}

	public void ChangeColor(int red , int green , int blue )
	{
		ButtonGraph.SetTexColor(red,green,blue);
	}

	public void SetButtonStatus(ButtonStatus bs)
	{
		if( bs == ButtonStatus.NORMAL )
		{
			CurrentStatus = bs;
			ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL);
		}

		if( bs != ButtonStatus.NORMAL ) CurrentStatus = bs;
		else if(CurrentStatus == ButtonStatus.NOUSE_0 || CurrentStatus == ButtonStatus.NOUSE_1 ) CurrentStatus = bs;
		else if(CurrentStatus == ButtonStatus.SELECTED ) CurrentStatus = bs;
	}

	public Point GetCenterPoint()
	{
		return new Point(Posi_X + (Button_Width/2) , Posi_Y + (Button_Height/2));
	}

	public void OnlyDraw()
	{
		if( CurrentStatus == ButtonStatus.NOUSE_0 ) ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_0);
		else if( CurrentStatus == ButtonStatus.NOUSE_1 ) ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_1);
		else if( CurrentStatus == ButtonStatus.SELECTED ) ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.SELECTED);
		else if( CurrentStatus == ButtonStatus.NOTSELECTED )
		{
			if( NoUseNum == 0 ) ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_0);
			else if( NoUseNum == 1 ) ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_1);
			else
			{
				switch( CurrentNormalMode )
				{
				case 0 : ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL); break;
				case 1 : ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL2); break;
				case 2 : ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL3); break;
				}
			}
		}
		else ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL);

		ButtonGraph.Draw(Alpha);
    }
	public void OnlyDraw(int vertnum )
	{
		ButtonGraph.ChangeUseVertexNum( vertnum );
		ButtonGraph.Draw();


		if( InterfaceTex != null)
		{
			if( InterfaceTex.Count > CurInterfaceTexNum ) InterfaceTex[CurInterfaceTexNum].Draw();
			else InterfaceTex[0].Draw(Alpha);
		}
	}

	public void OnlyDraw(int vertnum , int x , int y )
	{
		ButtonGraph.ChangeUseVertexNum( vertnum );
		ButtonGraph.Draw(x,y,Alpha);

		ButtonGraph.ChangePosition( Posi_X , Posi_Y );


		if( InterfaceTex != null)
		{
			if( InterfaceTex.Count > CurInterfaceTexNum ) InterfaceTex[CurInterfaceTexNum].Draw( x + SurfaceTex_Posi_X_Hosei, y + SurfaceTex_Posi_Y_Hosei );
			else InterfaceTex[0].Draw(x + SurfaceTex_Posi_X_Hosei, y + SurfaceTex_Posi_Y_Hosei,Alpha);
		}
	}

	public void OnlyDraw(ButtonStatus status , int x , int y , float alpha = 255) { OnlyDraw((int)status , x , y , alpha); }
	public void OnlyDraw(int vertnum , int x , int y , float alpha)
	{
		Alpha = (int)alpha;
		OnlyDraw(vertnum , x , y );
	}

	//ボタンの状況を計算して返して、ボタンを描画する

	//他の処理でもc[.Xや、cur_po.Yを取得したり、
	//入力に関わる処理が分散してしまう　ボタンクラスにそういう機能は入れないほうがいいかも
	private ButtonStatus CalcButtonStatus()
	{ 
		ButtonStatus	bs = ButtonStatus.NORMAL;

		Point	cur_po = GV.P_Input.GetCurPoint();

		bool b3DButton = false;	//3Dボタンの時だけtrueにする

		if( CurrentStatus == ButtonStatus.NOUSE_0 || CurrentStatus == ButtonStatus.NOUSE_1 )
		{
			if( NoUseNum == 0 ) bs = ButtonStatus.NOUSE_0;
			else if( NoUseNum == 1 ) bs = ButtonStatus.NOUSE_1;
		}
		else if( CurrentStatus == ButtonStatus.SELECTED )
		{
			bs = ButtonStatus.SELECTED;
		}
		else if( CurrentStatus == ButtonStatus.NOTSELECTED )
		{
			if( NoUseNum == 0 ) bs = ButtonStatus.NOUSE_0;
			else if( NoUseNum == 1 ) bs = ButtonStatus.NOUSE_1;
		}
		else if( cur_po.X >= Posi_X && cur_po.X <= Posi_X + Button_Width 
			&& cur_po.Y >= Posi_Y && cur_po.Y <= Posi_Y + Button_Height )
		{

			IsFirstOn++;
			if( IsFirstOn > 10000 ) IsFirstOn = 10000;

			switch( GV.P_Input.GetButtonData(BUTTONDATA.MOUSELEFT) )
			{
			case BUTTONSTATUS.OFF :		bs = ButtonStatus.ON; break;
			case BUTTONSTATUS.ON :		bs = ButtonStatus.DOWN ; break;
			case BUTTONSTATUS.LEFT :
				if( CurrentStatus == ButtonStatus.DOWN )
				{
					//判定は入力を判定するタイミングの精度によって起こるかもしれない誤動作防止判定
					//マウスカーソルがボタンの上を移動し始めて、すぐ次のタイミングで判定するので、条件を複数付けても誤差はほとんどない
					//精度が低い場合を考慮して、もし、値が若干異なっていたも同じ結果、大体動作はできるようにしている
					if( GV.P_Input.GetIsCursolMove() == false ) bs = ButtonStatus.CLICK;
					else bs = ButtonStatus.ON;
				}
				else bs = ButtonStatus.ON;
				break;
			default :	MsgBox.Show("この状態は未実装です: CalcButtonStatus()");	break;
			}
		}
		else
		{
			bs = ButtonStatus.NORMAL;
			IsFirstOn = 0;
		}

		return bs;
	}

	//マウスカーソルが上に乗っているかどうかを判断する
	//描画を行わない関数
	public bool IsCursolOn()
	{
		Point	cur_po = GV.P_Input.GetCurPoint();
		if( cur_po.X >= Posi_X && cur_po.X <= Posi_X + Button_Width 
			&& cur_po.Y >= Posi_Y && cur_po.Y <= Posi_Y + Button_Height )
			return true;
		else
			return false;
	}

	public bool IsOnCursol()
	{
		Point	cur_po = GV.P_Input.GetCurPoint();
		if( cur_po.X >= Posi_X && cur_po.X <= Posi_X + Button_Width 
			&& cur_po.Y >= Posi_Y && cur_po.Y <= Posi_Y + Button_Height )
			return true;
		else
			return false;
	}
	
	//ボタン描画時のボタンステータス
	public ButtonStatus GetButtonStatusAndDraw()
	{
		ButtonStatus	bs = ButtonStatus.NORMAL;
		Point	cur_po = GV.P_Input.GetCurPoint();


		if( CurrentStatus == ButtonStatus.NOUSE_0 || CurrentStatus == ButtonStatus.NOUSE_1 )
		{
			if( NoUseNum == 0 )
			{
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_0);
				bs = ButtonStatus.NOUSE_0;
			}
			else if( NoUseNum == 1 )
			{
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_1);
				bs = ButtonStatus.NOUSE_1;
			}
		}
		//選択肢専用
		else if( CurrentStatus == ButtonStatus.SELECTED )
		{
			ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.SELECTED);
			bs = ButtonStatus.SELECTED;
		}
		//選択肢専用
		else if( CurrentStatus == ButtonStatus.NOTSELECTED )
		{
			if( NoUseNum == 0 )
			{
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_0);
				bs = ButtonStatus.NOUSE_0;
			}
			else if( NoUseNum == 1 )
			{
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_1);
				bs = ButtonStatus.NOUSE_1;
			}
			else
			{
				MsgBox.Show("未定義のNoUseNum番号です");
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NOUSE_0);
				bs = ButtonStatus.NOUSE_0;
			}
		}
		else if( cur_po.X >= Posi_X && cur_po.X <= Posi_X + Button_Width 
			&& cur_po.Y >= Posi_Y && cur_po.Y <= Posi_Y + Button_Height )
		{
			IsFirstOn++;
			if( IsFirstOn > 10000 ) IsFirstOn = 10000;
			
			switch( GV.P_Input.GetButtonData(BUTTONDATA.MOUSELEFT)  )
			{
			case BUTTONSTATUS.OFF :
				if( IsSmartPhone )
				{
					ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL);
					bs = ButtonStatus.NORMAL;
				}
				else
				{
					ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.ON);
					bs = ButtonStatus.ON;
				}
				break;
			case BUTTONSTATUS.ON :
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.DOWN);
				bs = ButtonStatus.DOWN ;
				break;
			case BUTTONSTATUS.LEFT :
				if( CurrentStatus == ButtonStatus.DOWN )
				{
					ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.DOWN);
					//追加判定
					//判定は入力を判定するタイミングの精度によって起こるかもしれない誤動作防止判定
					//マウスカーソルがボタンの上を移動し始めて、すぐ次のタイミングで判定するので、条件を複数付けても誤差はほとんどない
					//精度が低い場合を考慮して、もし、値が若干異なっていたも同じ結果、大体動作はできるようにしている
					if( GV.P_Input.GetIsCursolMove() == false ) 
					{
						bs = ButtonStatus.CLICK;
						if(Sound != null)Sound.Play();
					}
					else bs = ButtonStatus.ON;
				}
				else
				{
					ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.ON);
					bs = ButtonStatus.ON;
					break;
				}
				break;
			case BUTTONSTATUS.PUSH :
				ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.DOWN);
				bs = ButtonStatus.DOWN ;
				break;
			default :	MsgBox.Show("この状態は未実装です:DdButton:GetButtonStatus");	break;
			}
		}
		else
		{
			switch( CurrentNormalMode )
			{
			case 0: ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL); CurInterfaceTexNum = 0; break;
			case 1: ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL2); CurInterfaceTexNum = 1; break;
			case 2: ButtonGraph.ChangeUseVertexNum((int)ButtonStatus.NORMAL3); CurInterfaceTexNum = 2; break;
	}

			bs = ButtonStatus.NORMAL;
			IsFirstOn = 0;
		}

		ButtonGraph.Draw(Alpha);
		if( InterfaceTex != null)
		{
            if (InterfaceTex.Count > CurInterfaceTexNum)
            {
                InterfaceTex[CurInterfaceTexNum].Draw(Alpha);
            }
		    else
            {
                InterfaceTex[0].Draw(Alpha);
            }
		}
		
		if( CurrentStatus == ButtonStatus.DOWN && bs == ButtonStatus.NORMAL )
		{
		}

		CurrentStatus = bs;
		return bs;
	}

	public ButtonStatus GetButtonStatusAndDraw(int x, int y, float alpha = 255)
	{
		Posi_X = x;
		Posi_Y = y;
		ButtonGraph.ChangePosition( x , y );

		if( InterfaceTex != null)
		{
			for(int i = 0 ; i < InterfaceTex.Count ; i++ ) InterfaceTex[i].ChangePosition( x + SurfaceTex_Posi_X_Hosei, y + SurfaceTex_Posi_Y_Hosei); ;
		}

		Alpha = (int)alpha;
		return GetButtonStatusAndDraw();
	}

	//描画機能付き　（スマートフォン対応でさらに色を変えるときは色を変えて判定する）
	public ButtonStatus GetButtonStatusAndDraw(int x , int y , float alpha , bool can_input )
	{
		Posi_X = x;
		Posi_Y = y;
		ButtonGraph.ChangePosition( x , y );

		Alpha = (int)alpha;

		//ブラー専用関数です
		if( can_input ) return GetButtonStatusAndDraw();
		else
		{
			OnlyDraw();
			return ButtonStatus.NORMAL;
		}
	}


	//現在のときの透明度を指定する
	//スクロールテキストのときは、外からα値をしていないとおかしくなるのでいるかも
	public ButtonStatus GetButtonStatusAndDraw(float alpha)
	{
		Alpha = (int)alpha;

		return GetButtonStatusAndDraw();
	}

	public ButtonStatus GetButtonStatus()
	{
		return CurrentStatus;
	}

	//ボタンの上にカーソルを合わせて、最初の時だけ描画するために作られた関数
	public bool IsCursolOnFirstTime()
	{
		if( IsFirstOn == 1) return true;
		else return false;
	}

	//解放系
	public void End()
	{
		if( ButtonGraph != null)ButtonGraph.End();
		if( InterfaceTex != null) { for(int i = 0 ; i < InterfaceTex.Count ; i++ ) InterfaceTex[i].End(); }
		Dispose();
	}
	public void Dispose()
	{
	}
}

public class TexData : IDisposable
{

	public class DestOneBlend : BlendState
	{
		public DestOneBlend()
		{
			AlphaBlendFunction			= BlendFunction.Add;

			ColorBlendFunction			= BlendFunction.Add;

			ColorDestinationBlend		= Blend.One;

			AlphaDestinationBlend		= Blend.One;

			ColorSourceBlend			= Blend.One;

			AlphaSourceBlend			= Blend.One;
		}
	}

	private string		Path;
	public Texture2D	Tex = null;

	private int			Width =0;
	private int			Height = 0;

    public TexData(string path, int hei, int wid)
    {
        Path = path;
        Width = wid;
        Height = hei;

#if WINDOWS
        string pdGetPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        string[] pdGetfile = System.IO.Directory.GetDirectories(pdGetPath);
#endif
        var fileStream = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        Tex = Texture2D.FromStream(GV.G_Main.GraphicManager.GraphicsDevice, fileStream);
        fileStream.Dispose();
    }


	public void ReloadTexture()
	{
	    Tex.Dispose();

	    var fileStream = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        Tex = Texture2D.FromStream(GV.G_Main.GraphicManager.GraphicsDevice, fileStream);
		fileStream.Dispose();

	}
	

	/// <summary>
	/// テクスチャの参照先Widthを取得
	/// </summary>
    public int GetWidth()
    {
        return Width;
    }

	/// <summary>
	/// テクスチャの参照先Heightを取得
	/// </summary>
	public int GetHeight()
    {
        return Height;
    }


	public void Draw(Tex2D vdata, Tex2D.DrawParam pa)
	{
		if(  GV.G_Main.GraphicManager.GraphicsDevice == null ) return;
		if( Tex == null ) return;

		if( GV.G_Main.IsCurDestDraw )
		{
			if(pa.IsDest_One == true)
			{
			}
			else
			{
				GV.G_Main.SpriteBatch.End();
				GV.G_Main.GraphicManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
				GV.G_Main.SpriteBatch.Begin( SpriteSortMode.Deferred , BlendState.AlphaBlend , null , null , null , null );
				GV.G_Main.IsCurDestDraw = false;
			}
		}
		else
		{
			if( pa.IsDest_One )
			{
				GV.G_Main.SpriteBatch.End();
				GV.G_Main.GraphicManager.GraphicsDevice.BlendState = new DestOneBlend();
				GV.G_Main.SpriteBatch.Begin( SpriteSortMode.Deferred , BlendState.Additive , null , null , null , null );

				GV.G_Main.IsCurDestDraw = true;
			}
			else
			{
			}
		}


		//描画の大きさと、区切られた範囲
		float scale_x = (float)pa.DrawArea.Width / (float)vdata.BaseTexCutArea[pa.UseVertNum].Width;
		float scale_y = (float)pa.DrawArea.Height / (float)vdata.BaseTexCutArea[pa.UseVertNum].Height;

		Vector2 SizeChange_Vector2;
		SizeChange_Vector2 = Vector2.One;
		SizeChange_Vector2.X = scale_x * pa.DrawSize.X;
		SizeChange_Vector2.Y = scale_y * pa.DrawSize.Y;

		//取り出す際の、切りだし位置
		Rectangle RecArea = vdata.BaseTexCutArea[pa.UseVertNum];

		//色のα値が範囲を超えていた時の処理
		pa.TexColor.A = (byte)pa.Alpha;
		if( pa.TexColor.A < 0 )pa.TexColor.A = 0;
		else if( pa.TexColor.A > 255 )pa.TexColor.A = 255;

		GV.P_Timer.BaseDdMain.SpriteBatch.Draw(

		  Tex,
		  pa.DrawStartPosi,							//オブジェクトの座標、第２引数
		  RecArea,				//どの範囲の画像を描画するか
		  pa.TexColor,							//Colorは(0～255 , 0～255 , 0～255 , 0～255)
		  pa.RoteRadius ,						//角度
		  pa.RoteCenter,						//回転の中心ベクトル（ローカル座標）
		  SizeChange_Vector2,					//画像の大きさ倍率（X,Y）	Vector2.Oneは(1、1)です
		  SpriteEffects.None,					//反転フラグ		Noneは反転なし　他に縦・横・その両方を選択できる[左上から右下に伸びる反転なのかな？]
		  1.0f									//深度
			);
	}
	public void Draw()
	{
		if( Tex == null ) return;

		MsgBox.Show("未実装です： Draw()" );
	}

	public void Draw(BillBoard vdata)
	{

		if( Tex == null ) return;

		MsgBox.Show("未実装です： Draw(BillBoard vdata)" );

	}

	public void DrawBill(BillBoard vdata)
	{
		if( Tex == null ) return;

		MsgBox.Show("未実装です： DrawBill(BillBoard vdata)" );
		}


	public void Draw(BillBoardFix vdata)
	{
		if( Tex == null ) return;

		MsgBox.Show("未実装です：Draw(BillBoardFix vdata)");
		}
	

	public void End()
	{
		if( Tex != null) Tex.Dispose();
		Dispose();
	}

	public void Dispose()
	{
	}
}
}
