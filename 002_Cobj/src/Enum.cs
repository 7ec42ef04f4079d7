/*
 * Shared enumerations and small value structs for the JaldaFen namespace: task states and
 * priorities, keyboard keys, mouse buttons and button states, camera, cursor, shader and frame
 * kinds, plus plain vertex layouts for 3D meshes. Several enums give extra names that are aliases
 * of earlier members, so those names share one numeric value.
 */
namespace JaldaFen
{
	//Taskのステイト種別///
	public enum TaskState {
		SYSTEM,//0:単純なシステムタスク(間並列ラインをここに置く)//
		ON,//1: task実行中状態(プログラムの起動停止が高速でできるように用意)//
		OFF,//2: taskが一時停止//
		WAIT,//3: taskが一時停止中 + 生存中(時間で使えるように戻れるようにする）//
		KILL//4:情報割り当て解除して削除//
	}

	/// <summary>
	/// Class for Delegete
	/// </summary>
	public delegate void taskMainFunc();

	///優先度――type///
	///優先度の定義///
	public enum TaskType
	{
		SYSTEM,//0:ずっと保持しているもの
		GAMEPARTS,//1:初期化専用タスク(III:外部画像管理タスク、IV:ゲーム画像タスク、V:その他ゲーム固有管理)//
	}

	/// <summary>
	/// Game用に定義した優先度
	/// </summary>
	public enum TaskPrio
	{
		/// <summary>
		/// Values count up from SYSTEM_TOP = 0 to SYSTEM_TAIL = 6 in declaration order.
		/// </summary>
		SYSTEM_TOP,
		SYSTEM_INIT,
		SYSTEM_GAMEFIRST,
		SYSTEM_GAMEMAIN,
		SYSTEM_DEBUGMESSAGE,
		SYSTEM_GAMETAIL,
		SYSTEM_TAIL,
	}

	public enum KEYBOARDDATA
	{
		//standard///
		UP,
		DOWN,
		RIGHT,
		LEFT,
		BACK_SPACE,
		SPACE,
		Z,
		X,
		C,
		A,
		B,
		D,
		E,
		F,
		G,
		H,
		I,
		J,
		S,
		Q,
		W,
		V,
		F1,
		/// <summary>
		/// These aliases take the values of UP (0) and DOWN (1), so UPARROW == UP and DOWNARROW ==
		/// DOWN compare equal.
		/// </summary>
		UPARROW = UP, DOWNARROW = DOWN	//ゲーム側の呼び名
	}

	public enum CAMERADATA
	{
		TARGET,
		POSITION
	}


	public enum BUTTONDATA
	{
		MOUSELEFT,
		MOUSERIGHT,
		/// <summary>
		/// ANY_CLICK is 2; every name after it is an alias equal to MOUSELEFT (0) or MOUSERIGHT
		/// (1), so a switch cannot list an alias and its target as separate cases.
		/// </summary>
		ANY_CLICK,//どちらかのボタン（離したときLEFT）//
		//ゲーム側の呼び名//
		LEFT_MOUSE = MOUSELEFT, LEFTCLICK = MOUSELEFT, MAINCLICK = MOUSELEFT, LEFT = MOUSELEFT, A = MOUSELEFT,
		POINTER_BUTTON1 = MOUSELEFT, L = MOUSELEFT, SYSTEM_A = MOUSELEFT, BTN_OK = MOUSELEFT,
		RIGHT_MOUSE = MOUSERIGHT, RIGHTCLICK = MOUSERIGHT, B = MOUSERIGHT, SYSTEM_B = MOUSERIGHT
	}

	///計算カウントステイタス///
	public enum BUTTONSTATUS
	{
		OFF,//押されていない状態//
		ON,//ボタンが押されたとき//
		PUSH,//ボタンがはなされたとき//
		LEFT,//おされて離したとき//
		//ゲーム側の呼び名//
		DOWN = ON, ON_COMBO = ON, NG = OFF,
		/// <summary>
		/// DOWN and ON_COMBO equal ON (1), NG equals OFF (0), and the release-style names below all
		/// equal LEFT (3); no alias maps to PUSH (2).
		/// </summary>
		UP = LEFT, PULLOFF = LEFT, ON_FRAME = LEFT, SHORT = LEFT, RELEASE = LEFT, PUSHED = LEFT, TRG_DOWN_NOW = LEFT
	}

	public enum CURSOL_HANTEI
    {
		NO,
		ABOVE,
		RIGHT_KEEP,
		RIGHT_UP,
		LEFT_KEEP,
		LEFT_UP,
    }

	public enum SHADER_TYPE
	{
		NORMAL,
		SKIN
	}

	//3dのアニメーション種別//
	public enum MotionType { Stand, Walk, Run };

	//３D空間で使用するものを定義///
	public struct NormalMesh
    {
		public Microsoft.Xna.Framework.Vector3 p;
		public Microsoft.Xna.Framework.Vector3 n;
		public Microsoft.Xna.Framework.Vector2 tex1;
		public Microsoft.Xna.Framework.Vector2 tex2;
    }

	//３Dの影付きオブジェクトで使用する要素///
	public struct NormalMeshShadow
    {
		public Microsoft.Xna.Framework.Vector3 p;
		public Microsoft.Xna.Framework.Vector3 n;
		public int col;
    }

	//Vector3iがない////////////////
	public struct IntVector3
	{
		public int X;
		public int Y;
		public int Z;
	}

	public enum FrameType
	{
		NORMAL,
		ANIMATION,//使っていない//
		SKINNNEDMESH,//使っていない///
		SIB_NORMAL
	}
}
