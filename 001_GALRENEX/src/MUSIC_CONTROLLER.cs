/*
 * Maps each TYPE to a music file name and hands it to GV.P_Music. The call is skipped when that
 * file is already the current one, so a repeated request does not restart the track.
 */
using JaldaFen;

namespace GALRENEX
{
    public class MusicController
    {
        public enum TYPE
        {
            OPENING_MUSIC = 0,
            FIELD_MUSIC,
            BATTLE_MUSIC,
            ENDING_MUSIC,
        }

        public string CurDataPath = "";

        public MusicController()
        {

        }

        public void Play(TYPE type, bool isfadein)
        {
            switch (type)
            {
                case TYPE.OPENING_MUSIC:
                    CurDataPath = "kanashimi.mp3";
                    break;
                case TYPE.FIELD_MUSIC:
                    CurDataPath = "makuragi.mp3";
                    break;

                case TYPE.BATTLE_MUSIC:
                    CurDataPath = "19_zaiakukan.mp3";
                    break;

                case TYPE.ENDING_MUSIC:
                    CurDataPath = "hidamari.mp3";
                    break;
            }

            // A TYPE outside the four cases keeps the previous CurDataPath, so the call is skipped
            // if that file is still current.
            if (GV.P_Music.CurFilePath != CurDataPath)
            {
                GV.P_Music.SetDataAndPlay(CurDataPath, isfadein);
            }
        }



        public void End()
        {
        }

    }
}
