/*
 * Loads one Sound per SOUNDTYPE member at construction and plays them by enum value through Play.
 * PlayAttackSound turns a unit's stored sound number into a battle SOUNDTYPE. Every field is
 * assigned only in the constructor, so construction must come before any Play call, and End calls
 * End on each loaded Sound. Values that match no Play case show a message box, while unmatched
 * numbers in PlayAttackSound play nothing.
 */
using JaldaFen;

namespace GALRENEX
{
    public class SoundController
    {
        /// <summary>
        /// Twenty members, each matched by its own case in Play; PlayAttackSound maps numbers to
        /// the battle members in an order that differs from their order here.
        /// </summary>
        public enum SOUNDTYPE
        {
            SYSTEM_SELECT = 0,
            SYSTEM_SELECT_CHIME,
            SYSTEM_CANCEL,
            SLG_UNITAREASELECT,
            SLG_UNITAREACANCEL,
            SLG_HEISHI_BATTLESTART,
            SLG_GAMECLEAR,
            SLG_AREACLEAR,
            STRATEGY_SUCCESS,
            STRATEGY_FAULT,
            BATTLE_UNITSELECT,
            BATTLE_UNITSET,
            BATTLE_UNITMOVE,
            BATTLE_CUT,
            BATTLE_ARROW,
            BATTLE_GUN,
            BATTLE_MAGIC0,
            BATTLE_MAGIC1,
            BATTLE_DAGEKI,
            BATTLE_HOUGEKI,
        }

        //System
        private Sound Sound_Select;
        private Sound Sound_SelectChime;
        private Sound Sound_Cancel;
        private Sound Sound_AreaClear;
        private Sound Sound_UnitAreaSelect;
        private Sound Sound_UnitAreaCancel;
        private Sound Sound_BattleStart;
        private Sound Sound_GameClear;
        private Sound Sound_StrategySuccess;
        private Sound Sound_StrategyFault;
        private Sound Sound_UnitSelect;
        private Sound Sound_UnitSet;
        private Sound Sound_UnitMove;


        /// <summary>
        /// Battle effect sounds, chosen through PlayAttackSound.
        /// </summary>
        private Sound Sound_Battle_Cut;
        private Sound Sound_Battle_Arrow;
        private Sound Sound_Battle_Gun;
        private Sound Sound_Battle_Magic0;
        private Sound Sound_Battle_Magic1;
        private Sound Sound_Battle_Dageki;
        private Sound Sound_Battle_Hougeki;

        public SoundController()
        {
            // Each Sound gets a .wav path under data/ and a second path without that prefix or the
            // extension; the two numeric arguments are the same for all twenty.
            Sound_Select = new Sound("data/sound/button58.wav","sound/button58",0.5f,0);
            Sound_SelectChime = new Sound("data/sound/button84.wav", "sound/button84", 0.5f, 0);
            Sound_AreaClear = new Sound("data/sound/button82.wav", "sound/button82", 0.5f, 0);
            Sound_Cancel = new Sound("data/sound/button47.wav", "sound/button47", 0.5f, 0);
            Sound_UnitAreaSelect = new Sound("data/sound/se_maoudamashii_system48.wav", "sound/se_maoudamashii_system48", 0.5f, 0);
            Sound_UnitAreaCancel = new Sound("data/sound/se_maoudamashii_system42.wav", "sound/se_maoudamashii_system42", 0.5f, 0);
            Sound_BattleStart = new Sound("data/sound/one12.wav", "sound/one12", 0.5f, 0);
            Sound_GameClear = new Sound("data/sound/button81.wav", "sound/button81", 0.5f, 0);
            Sound_StrategySuccess = new Sound("data/sound/se_maoudamashii_system46.wav", "sound/se_maoudamashii_system46", 0.5f, 0);
            Sound_StrategyFault = new Sound("data/sound/button83.wav", "sound/button83", 0.5f, 0);
            Sound_UnitSelect = new Sound("data/sound/button45.wav", "sound/button45", 0.5f, 0);
            Sound_UnitSet = new Sound("data/sound/button63.wav", "sound/button63", 0.5f, 0);
            // UnitSelect and UnitMove load the same button45 file as two separate Sound objects.
            Sound_UnitMove = new Sound("data/sound/button45.wav", "sound/button45", 0.5f, 0);
            Sound_Battle_Cut = new Sound("data/sound/cutting_with_a_katana1.wav", "sound/cutting_with_a_katana1", 0.5f, 0);
            Sound_Battle_Arrow = new Sound("data/sound/swish1.wav", "sound/swish1", 0.5f, 0);
            Sound_Battle_Gun = new Sound("data/sound/launcher1.wav", "sound/launcher1", 0.5f, 0);
            Sound_Battle_Magic0 = new Sound("data/sound/magic1.wav", "sound/magic1", 0.5f, 0);
            Sound_Battle_Magic1 = new Sound("data/sound/magic4.wav", "sound/magic4", 0.5f, 0);
            Sound_Battle_Dageki = new Sound("data/sound/middle_punch1.wav", "sound/middle_punch1", 0.5f, 0);
            Sound_Battle_Hougeki = new Sound("data/sound/small_explosion1.wav", "sound/small_explosion1", 0.5f, 0);
        }

        /// <summary>
        /// Dispatches on type to the matching field's Play; each enum member has its own case.
        /// </summary>
        public void Play(SOUNDTYPE type)
        {
            switch (type)
            {
                case SOUNDTYPE.SYSTEM_SELECT:
                    Sound_Select.Play();
                    break;

                case SOUNDTYPE.SYSTEM_SELECT_CHIME:
                    Sound_SelectChime.Play();
                    break;

            
                case SOUNDTYPE.SYSTEM_CANCEL:
                    Sound_Cancel.Play();
                    break;

                case SOUNDTYPE.SLG_AREACLEAR:
                    Sound_AreaClear.Play();
                    break;

                case SOUNDTYPE.SLG_UNITAREASELECT:
                    Sound_UnitAreaSelect.Play();
                    break;

                case SOUNDTYPE.SLG_UNITAREACANCEL:
                    Sound_UnitAreaCancel.Play();
                    break;

                case SOUNDTYPE.SLG_HEISHI_BATTLESTART:
                    Sound_BattleStart.Play();
                    break;

                case SOUNDTYPE.SLG_GAMECLEAR:
                    Sound_GameClear.Play();
                    break;

                case SOUNDTYPE.STRATEGY_SUCCESS:
                    Sound_StrategySuccess.Play();
                    break;

                case SOUNDTYPE.STRATEGY_FAULT:
                    Sound_StrategyFault.Play();
                    break;

                case SOUNDTYPE.BATTLE_UNITSELECT:
                    Sound_UnitSelect.Play();
                    break;

                case SOUNDTYPE.BATTLE_UNITSET:
                    Sound_UnitSet.Play();
                    break;

                case SOUNDTYPE.BATTLE_UNITMOVE:
                    Sound_UnitMove.Play();
                    break;

                case SOUNDTYPE.BATTLE_CUT:
                    Sound_Battle_Cut.Play();
                    break;

                case SOUNDTYPE.BATTLE_ARROW:
                    Sound_Battle_Arrow.Play();
                    break;

                case SOUNDTYPE.BATTLE_GUN:
                    Sound_Battle_Gun.Play();
                    break;

                case SOUNDTYPE.BATTLE_MAGIC0:
                    Sound_Battle_Magic0.Play();
                    break;

                case SOUNDTYPE.BATTLE_MAGIC1:
                    Sound_Battle_Magic1.Play();
                    break;

                case SOUNDTYPE.BATTLE_DAGEKI:
                    Sound_Battle_Dageki.Play();
                    break;

                case SOUNDTYPE.BATTLE_HOUGEKI:
                    Sound_Battle_Hougeki.Play();
                    break;





                // Reached only by a value cast from outside the declared members, such as
                // (SOUNDTYPE)20.
                default:
       
                    MsgBox.Show("設定されていない音です");
                    break;
            }
        }


        //UnitのB_SoundTypeを考慮して
        public void PlayAttackSound(int unitnum)
        {
            // Reads the unit's DUNIT.SOUND_TYPE value: 0 BATTLE_CUT, 1 BATTLE_ARROW, 2
            // BATTLE_MAGIC0, 3 BATTLE_MAGIC1, 4 BATTLE_GUN, 5 BATTLE_DAGEKI, 6 BATTLE_HOUGEKI. Any
            // other value plays nothing, because there is no default case.
            switch(CL17D.GetInt(FORMAT.UNIT,0,DUNIT.SOUND_TYPE,unitnum))
            {
                case 0:
                    this.Play(SOUNDTYPE.BATTLE_CUT);
                    break;

                case 1:
                    this.Play(SOUNDTYPE.BATTLE_ARROW);
                    break;

                case 2:
                    this.Play(SOUNDTYPE.BATTLE_MAGIC0);
                    break;

                case 3:
                    this.Play(SOUNDTYPE.BATTLE_MAGIC1);
                    break;

                case 4:
                    this.Play(SOUNDTYPE.BATTLE_GUN);
                    break;

                case 5:
                    this.Play(SOUNDTYPE.BATTLE_DAGEKI);
                    break;

                case 6:
                    this.Play(SOUNDTYPE.BATTLE_HOUGEKI);
                    break;


            }           
        
        }

        /// <summary>
        /// Calls End on all twenty Sound fields, including both button45 instances.
        /// </summary>
        public void End()
        {
            Sound_Select.End();
            Sound_SelectChime.End();
            Sound_Cancel.End();
            Sound_UnitAreaSelect.End();
            Sound_UnitAreaCancel.End();
            Sound_BattleStart.End();
                Sound_GameClear.End();
            Sound_AreaClear.End();
            Sound_StrategySuccess.End();
            Sound_StrategyFault.End();
            Sound_UnitSelect.End();
            Sound_UnitSet.End();
            Sound_UnitMove.End();
            Sound_Battle_Cut.End();
            Sound_Battle_Arrow.End();
            Sound_Battle_Gun.End();
            Sound_Battle_Magic0.End();
            Sound_Battle_Magic1.End();
            Sound_Battle_Dageki.End();
            Sound_Battle_Hougeki.End();
        }
    }
}
