namespace JaldaFen
{
    //効果音
    public class Sound
    {
        public Sound(string wavpath, string contentname, float volume, int n) { }
        public void Play() { }
        public void End() { }
    }

    //効果音システム全体の初期化・開放
    public static class SoundController
    {
        public static void Init() { }
        public static void End() { }
    }

    //BGM(mp3)の再生・フェード
    public class MusicController
    {
        public string CurFilePath = "";
        public void SetDataAndPlay(string file, bool isfadein) { CurFilePath = file; }
        public void FadeOutCalc() { }
    }
}
