/*
 * Declares integer-valued enumerations whose member order fixes their numbers, and the save code
 * writes CLEAR_CONDITION to disk as an int, so reordering members changes what stored values mean.
 */
using JaldaFen;

namespace GALRENEX
{
    public enum CATEGOLY : int
    {
        STANDARD,
        ADVANCE,
        MAKOUSYOU,
        KUROIKIRI
    }

    /// <summary>
    /// Saves write ClearCondition as (int) and loads cast it back, so these five must keep their
    /// order; a fresh save slot's default of 0 reads as TURN25.
    /// </summary>
    public enum CLEAR_CONDITION
    {
        TURN25,
        TURN50,
        TOP,
        HALF,
        ALL
    }

    public enum CUR_MODE
    {
        TITLE,
        SELECT_SEIRYOKU,
        LOAD,
        OPTION,
        SLG,
        END,
        ENDING,
        NONE
    }

    public enum DACTION
    {
        NAME,
        TYPE,
        TARGET,
        TOKUSYU,
        COMMENT
    }

    public enum DITEM
    {
        NAME,
        CATEGORY,
        TARGET,
        CANUSE,
        EFFECT,
        COMMENT
    }

    public enum DKYOTEN
    {
        AREA_NO,
        X,
        Y,
        RINSETSU0,
        NEXT_0 = RINSETSU0, CONNECT_0 = RINSETSU0,   // 隣接0の別名（続く RINSETSU1 は 4 のまま）
        RINSETSU1,
        RINSETSU2,
        RINSETSU3,
        RINSETSU4,
        /// <summary>
        /// TYPE is 8 and TIKEI 9, since both aliases reuse 3 instead of taking new values.
        /// </summary>
        TYPE,
        TIKEI
    }

    public enum DSEIRYOKU
    {
        NAME,
        TYPE,
        SETUMEI,
        SHIKIN,
        BUSSHI,
        GUNJI_GIJYUTU,
        MAJYUTU_GIJYUTU,
        NAISEI_GUNJI_POWER,
        GAIKOU_TYOURYAKU_POWER,
        /// <summary>
        /// POINT_0 through POINT_16 hold the consecutive values 9 to 25, so POINT_0 + n gives
        /// POINT_n for n from 0 to 16.
        /// </summary>
        POINT_0,
        POINT_1,
        POINT_2,
        POINT_3,
        POINT_4,
        POINT_5,
        POINT_6,
        POINT_7,
        POINT_8,
        POINT_9,
        POINT_10,
        POINT_11,
        POINT_12,
        POINT_13,
        POINT_14,
        POINT_15,
        POINT_16
    }

    public enum DSENJYUTU
    {
        NAME,
        COMMENT,
        COST_TOKUSYU,
        COST_TYOURYAKU,
        RATE,
        CAN_SOSHI,
        IPPOU
    }

    public enum DUNIT
    {
        NAME,
        NO,
        CATEGOLY,
        TYPE,
        ATTACK,
        DIFFENCE,
        TEIKOU,
        SOUND_TYPE
    }

    public enum FORMAT
    {
        KYOTEN,
        SEIRYOKU,
        MAKOUSYOU,
        UNIT,
        ACTION,
        ITEM,
        SENJYUTU
    }

    public enum UNIT_STATUS
    {
        SYAGEKI,
        KEKKAI,
        MAKOU,
        ISSEN,
        TEPPEKI,
        KONRAN,
        GOUKA,
        NORMAL
    }

}
