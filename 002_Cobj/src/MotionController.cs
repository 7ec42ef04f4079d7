using System.Collections.Generic;
#if WINDOWS
using System.Windows.Forms;
#endif
using Microsoft.Xna.Framework;
namespace JaldaFen
{
 
    
    public class MotionController
    {

        public enum KEYTYPE
        {
            ROTATION = 0,
            SCALE = 1,
            TRANLATE = 2,
        };

        public enum KEYTYPEA
        {
            POSITION_X = 0,
            POSITION_Y = 1,
            POSITION_Z = 2,
            ROTE_YAW = 3,
            ROTE_PITCH = 4,
            ROTE_ROLL = 5,
            SCALE_X = 6,
            SCALE_Y = 7,
            SCALE_Z = 8,
            ALPHA = 9,
        };
        
        public class KeySet
        {
            /// <summary>
            /// Key数は本来であれば3であるが、念のためにこの様にする
            /// </summary>
            public Key[] KeyData = null;
            /// <summary>
            /// 対象のアニメーションのナンバー
            /// </summary>
            public int TargetAnimNum = -1;

            public KeySet(int animnum)
            {
                TargetAnimNum = animnum;
                KeyData = new Key[3];

                for (int a = 0; a < KeyData.Length; a++)
                    KeyData[a] = new Key((KEYTYPE)a);
            }

            public class Key
            {
                public KEYTYPE Type = KEYTYPE.ROTATION;
                public Matrix Data = Matrix.Identity;
              

                public Key(KEYTYPE type)
                {
                    Type = type;
                }

                public void Calc(int framenum_b, int framenum_a, float frametime, Animation anim)
                {
                    switch(Type)
                    {
                        case KEYTYPE.ROTATION:
                            Data = Matrix.CreateFromQuaternion(Quaternion.Slerp(anim.Key.rotaKey[framenum_b], anim.Key.rotaKey[framenum_a], frametime));
                            break;
                        case KEYTYPE.SCALE:
                            Data = anim.Key.scaleKey[framenum_b] * (1 - frametime) + anim.Key.scaleKey[framenum_a] * frametime;
                            break;
                        case KEYTYPE.TRANLATE:
                            Data = anim.Key.posiKey[framenum_b] * (1 - frametime) + anim.Key.posiKey[framenum_a] * frametime;
                            break;
                    }
                }
            }
            public void Calc(int framenum_b, int framenum_a, float frametime,AnimationSet animset)
            {
                //キーを計算して変形行列を出す
                //Rotation Scale Translateの順に入っている

                Animation anim = animset.AnimData[TargetAnimNum];

                for (int a = 0; a < KeyData.Length; a++)
                    KeyData[a].Calc(framenum_b, framenum_a, frametime, anim);
       
            }
            public Matrix GetCalcedKey()
            {
                Matrix ans = KeyData[(int)KEYTYPE.SCALE].Data * KeyData[(int)KEYTYPE.ROTATION].Data;
                ans *= KeyData[(int)KEYTYPE.TRANLATE].Data;
                return ans;
            }
        }

        private List<AnimationSet> AnimSet = null;
        public int CurAnimSetNum = 0;
        /// <summary>
        /// 補完したKeyDataを格納するリスト
        /// </summary>
        private List<KeySet> CalcedKey = null;

        public MotionController(List<AnimationSet> animset)
        {
            AnimSet = animset;

            CalcedKey = new List<KeySet>();
            for (int a = 0; a < AnimSet[0].AnimData.Length; a++)
                CalcedKey.Add(new KeySet(a));

        }

        public int GetMaxFrameNum()
        {
            return AnimSet[CurAnimSetNum].AnimData[0].Key.NumKey;
        }

        public void Calc(int framenum_b,int framenum_a, float frametime)
        {
            for (int a = 0; a < CalcedKey.Count; a++)
                CalcedKey[a].Calc(framenum_b, framenum_a,frametime, AnimSet[CurAnimSetNum]);
        }

        public Matrix GetCalcedMatrix(int animnum)
        {
            return CalcedKey[animnum].GetCalcedKey();
        }
    }
}
