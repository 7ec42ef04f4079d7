using System;
using System.IO;
#if WINDOWS
using System.Windows.Forms;
#endif
using JaldaFen;

namespace GALRENEX
{
    public class SaveLoad
    {
        public SaveLoadData[] SaveDataList;
        int PrevSaveDataNum = -1;

        public SaveLoad()
        {
            SaveDataList = new SaveLoadData[CL17C.NUM_SAVEDATA];
            for (int i = 0; i < CL17C.NUM_SAVEDATA; ++i)
            {
                SaveDataList[i] = new SaveLoadData(i);
            }
            PrevSaveDataNum = -1;
        }

        public void InitData(int datanum)
        {
            InitControlData(datanum);
            SaveDataList[datanum].Init();
        }

        public void Save(int datanum)
        {
            SaveControlData(datanum);
            SaveDataList[datanum].Save();
        }

        public void Load(int datanum)
        {
            SaveDataList[datanum].Load();
        }

        private void InitControlData(int datanum)
        {
            DdSW sw = new DdSW("data/save/control.dat");
            SaveDataList[datanum].IsInit = true;
            CheckLatestData();

            for (int i = 0; i < CL17C.NUM_SAVEDATA; ++i)
            {
                SaveLoadData sd = SaveDataList[i];
                if (sd.IsInit)
                {
                    sw.Write("NewData"); continue;
                }

                sw.Write(SaveDataList[i].Year.ToString() + "," + SaveDataList[i].Month.ToString() + "," + SaveDataList[i].Date.ToString() + "," + SaveDataList[i].Hour.ToString() + "," + SaveDataList[i].Minute.ToString() + "," + SaveDataList[i].Second.ToString());
                sw.Write(SaveDataList[i].SeiryokuNum);
                sw.Write(SaveDataList[i].Phase);
                sw.Write(SaveDataList[i].Osendo);
                sw.Write(SaveDataList[i].GameLevel);
                sw.Write((int)SaveDataList[i].ClearCondition);
                if (sd.IsLatest)
                {
                    sw.Write("Latest"); continue;
                }
                sw.Write("NotLatest");
            }

            sw.End();
        }

        public void LoadControlData()
        {
            string savepath = JaldaFen.GV.DataPath + "data/save/control.dat";
            if (!System.IO.Directory.Exists(JaldaFen.GV.DataPath + "data"))
            {
                System.IO.Directory.CreateDirectory(JaldaFen.GV.DataPath + "data");
            }
            if (!System.IO.Directory.Exists(JaldaFen.GV.DataPath + "data/save"))
            {
                System.IO.Directory.CreateDirectory(JaldaFen.GV.DataPath + "data/save");
            }

            if (!System.IO.File.Exists(savepath))
            {
                for (int i = 0; i < CL17C.NUM_SAVEDATA; i++)
                {
                    InitControlData(i);
                }
            }

            DdSR sr = new DdSR("data/save/control.dat", false, false);

            for (int i = 0; i < CL17C.NUM_SAVEDATA; ++i)
            {
                SaveDataList[i].LoadInitData(sr);
            }
            sr.End();
        }

        private void SaveControlData(int datanum)
        {
            DdSW sw = new DdSW("data/save/control.dat");

            DateTime now = DateTime.Now;
            SaveDataList[datanum].IsInit = false;
            SaveDataList[datanum].Year = now.Year;
            SaveDataList[datanum].Month = now.Month;
            SaveDataList[datanum].Date = now.Day;
            SaveDataList[datanum].Hour = now.Hour;
            SaveDataList[datanum].Minute = now.Minute;
            SaveDataList[datanum].Second = now.Second;
            SaveDataList[datanum].SeiryokuNum = GAMEGLOBAL.PlayerSeiryoku;
            SaveDataList[datanum].Phase = GAMEGLOBAL.CurTurn;
            SaveDataList[datanum].Osendo = GAMEGLOBAL.Osendo;
            SaveDataList[datanum].GameLevel = GAMEGLOBAL.GameLevel;
            SaveDataList[datanum].ClearCondition = GAMEGLOBAL.ClearCondition;

            CheckLatestData();

            for (int i = 0; i < CL17C.NUM_SAVEDATA; ++i)
            {
                SaveLoadData sd = SaveDataList[i];
                if (sd.IsInit)
                {
                    sw.Write("NewData"); continue;
                }

                sw.Write(SaveDataList[i].Year.ToString() + "," + SaveDataList[i].Month.ToString() + "," + SaveDataList[i].Date.ToString() + "," + SaveDataList[i].Hour.ToString() + "," + SaveDataList[i].Minute.ToString() + "," + SaveDataList[i].Second.ToString());
                sw.Write(SaveDataList[i].SeiryokuNum);
                sw.Write(SaveDataList[i].Phase);
                sw.Write(SaveDataList[i].Osendo);
                sw.Write(SaveDataList[i].GameLevel);
                sw.Write((int)SaveDataList[i].ClearCondition);
                if (sd.IsLatest)
                {
                    sw.Write("Latest"); continue;
                }
                sw.Write("NotLatest");
            }

            sw.End();
        }

        private void Load_ControlData(int datanum)
        {

        }

        public void CheckLatestData()
        {
            for (int i = 0; i < CL17C.NUM_SAVEDATA; ++i)
            {
                SaveLoadData cur_data = SaveDataList[i];
                SaveDataList[i].IsLatest = false;
                if (cur_data.IsInit)
                {
                    continue;
                }
                bool IsDataLatest = true;
                for (int j = 0; j < CL17C.NUM_SAVEDATA; ++j)
                {
                    if (i == j) continue;
                    SaveLoadData check_data = SaveDataList[j];
                    if (check_data.IsInit) continue;
                    if (cur_data.Year < check_data.Year)
                    {
                        IsDataLatest = false;
                        break;
                    }
                    if (cur_data.Year > check_data.Year) continue;
                    if (cur_data.Month < check_data.Month)
                    {
                        IsDataLatest = false;
                        break;
                    }
                    if (cur_data.Month > check_data.Month) continue;
                    if (cur_data.Date < check_data.Date)
                    {
                        IsDataLatest = false;
                        break;
                    }
                    if (cur_data.Date > check_data.Date) continue;
                    if (cur_data.Hour < check_data.Hour)
                    {
                        IsDataLatest = false;
                        break;
                    }
                    if (cur_data.Hour > check_data.Hour) continue;
                    if (cur_data.Minute < check_data.Minute)
                    {
                        IsDataLatest = false;
                        break;
                    }
                    if (cur_data.Minute > check_data.Minute) continue;
                    if (cur_data.Second < check_data.Second)
                    {
                        IsDataLatest = false;
                        break;
                    }
                }
                if (IsDataLatest)
                {
                    for (int k = 0; k < CL17C.NUM_SAVEDATA; ++k)
                    {
                        if (k == i)
                        {
                            SaveDataList[k].IsLatest = true;
                        }
                        else
                        {
                            SaveDataList[k].IsLatest = false;
                        }
                    }
                    return;
                }
            }
            for (int i = 0; i < CL17C.NUM_SAVEDATA; ++i)
            {
                SaveDataList[i].IsLatest = false;
            }
        }

        public class SaveLoadData
        {
            public int DataNum = 0;
            public bool IsInit = false;
            public bool IsLatest = false;
            public int Year = 0;
            public int Month = 0;
            public int Date = 0;
            public int Hour = 0;
            public int Minute = 0;
            public int Second = 0;
            public int SeiryokuNum = -1;
            public int Phase = -1;
            public int Osendo = -1;
            public int GameLevel = -1;
            public CLEAR_CONDITION ClearCondition = 0;

            public SaveLoadData(int datanum)
            {
                DataNum = datanum;
            }

            public void Init()
            {
                IsInit = true;
                DdSW sw = new DdSW("data/save/" + DataNum.ToString() + ".dat");

                GAMEGLOBAL.Save(sw, true);

                sw.End();
            }

            public void Save()
            {
                DdSW sw = new DdSW("data/save/" + DataNum.ToString() + ".dat");

                GAMEGLOBAL.Save(sw, false);

                sw.End();
            }

            public void Load()
            {
                DdSR sr = new DdSR("data/save/" + DataNum.ToString() + ".dat", false, true);

                GAMEGLOBAL.Load(sr);

                sr.End();
            }

            public void LoadInitData(DdSR sr)
            {
                string[] str_Time = sr.ReadStringSet(1);
                if (str_Time[0] == "NewData")
                {
                    IsInit = true;
                    return;
                }
                IsInit = false;
                Year = int.Parse(str_Time[0]);
                Month = int.Parse(str_Time[1]);
                Date = int.Parse(str_Time[2]);
                Hour = int.Parse(str_Time[3]);
                Minute = int.Parse(str_Time[4]);
                Second = int.Parse(str_Time[5]);
                SeiryokuNum = sr.ReadInt(1);
                Phase = sr.ReadInt(1);
                Osendo = sr.ReadInt(1);
                GameLevel = sr.ReadInt(1);
                ClearCondition = (CLEAR_CONDITION)sr.ReadInt(1);
                sr.ReadString(1);
            }
        }
    }
}
