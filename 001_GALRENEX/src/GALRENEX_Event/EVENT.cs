namespace GALRENEX.GALRENEX_Event
{
    //敵思考が探すアクション（値は ACTION の行番号）
    public enum EVENT
    {
        Ha_TAXBREAK = 0,        //町開発（資金収入）
        Ha_BREAKDOWN = 1,       //農地開発（物資収入）
        Ha_IDEOLOGY_DSST = 2,   //魔術研究
        Ha_PEACEFUL_RISE = 3,   //技術研究
        M_RECRUIT = 4,          //部隊設置（SetButai）
        M_SORTIE = 5,           //部隊編成（UnitSetInterface：空き枠へのユニット配置）
        /// <summary>
        /// Shares value 5 with M_SORTIE, so both names point at the same ACTION row and cannot be
        /// told apart by value, for example as two cases of one switch.
        /// </summary>
        Ha_STRENGTHEN = 5,      //同じく部隊編成（ユニットの追加・強化）
        Ha_SPY_KILL = 7,        //修復（耐久値の減った拠点に使う）
        M_TRAINING = 8,         //訓練・再集結
        /// <summary>
        /// Values are ACTION rows, so 6, 9, 11 to 16 and 21 have no name here.
        /// </summary>
        M_BREAKOUT = 10,        //歩兵支援（攻城中の敵部隊へ反撃）
        M_JAMMING = 17,         //撹乱（敵部隊へ）
        M_PERSUADE = 18,        //戦意低下
        M_TAKINGAWAY = 19,      //足止め
        M_INJUSTICE = 20,       //遠隔魔法
        M_PLANNINGATTACK = 22,  //陽動部隊
        M_ASSAULT = 23,         //強陽動部隊
        M_ALLOUT = 24,          //火砲兵器
        M_SABOTAGE = 25,        //火薬攻撃
    }
}
