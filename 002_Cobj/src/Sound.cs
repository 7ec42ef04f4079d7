/*
 * Plays sound effects and looping BGM through MonoGame audio. Each Sound loads a SoundEffect from
 * a wav file or the content pipeline, chosen by GV.ContentUseType. On success it registers in
 * SoundController.SoundList, and SoundController.End ends every listed sound. MusicController
 * holds a current Track and one fading-out Track. FadeOutCalc must run every frame: it moves both
 * volumes and refills each track with decoded MP3 data, keeping up to three buffers pending. A
 * load failure shows a message box and leaves the object silent instead of throwing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using NLayer;

namespace JaldaFen
{
    //効果音
    public class Sound
    {
        public SoundEffect Se = null;
        private float Volume = 1.0f;
        private bool IsRaw = true;

        //RAW_DATAはwavファイル、NORMAL_XNA_DATAはContent.Load。nは呼び出し側がすべて0で未使用
        public Sound(string wavpath, string contentname, float volume, int n)
        {
            Volume = volume;
            IsRaw = GV.ContentUseType == GV.CONTENT_USE_TYPE.RAW_DATA;
            try
            {
                if (IsRaw) Se = SoundEffect.FromFile(wavpath);
                else Se = GV.G_Main.Content.Load<SoundEffect>(contentname);
                // Registration happens only after a successful load. On failure Se stays null, so
                // Play does nothing.
                SoundController.SoundList.Add(this);
            }
            catch (Exception e)
            {
                MsgBox.Show("効果音を読み込めません:" + wavpath + " " + e.Message);
            }
        }

        public void Play()
        {
            if (Se != null) Se.Play(Volume, 0.0f, 0.0f);
        }

        public void End()
        {
            //Content.Loadしたものはコンテンツマネージャが開放する
            if (Se != null && IsRaw) Se.Dispose();
            Se = null;
            // End removes the sound from the list, so calling it again is harmless.
            SoundController.SoundList.Remove(this);
        }
    }

    //効果音システム全体の初期化・開放
    public static class SoundController
    {
        //開放されていない効果音
        public static List<Sound> SoundList = new List<Sound>();

        public static void Init()
        {
            SoundList.Clear();
        }

        public static void End()
        {
            while (SoundList.Count > 0) SoundList[SoundList.Count - 1].End();
            if (GV.P_Music != null) GV.P_Music.End();
        }
    }

    //BGM(mp3)の再生・フェード data/music/のmp3をNLayerで少しずつ読みDynamicSoundEffectInstanceでループ再生する
    public class MusicController
    {
        public const float FADE_SEC = 1.0f;//フェードにかける秒数
        public string CurFilePath = "";//最後に渡されたファイル名
        internal Track Cur = null;//再生中の曲
        internal Track Old = null;//フェードアウト中の曲

        //同じ曲が再生中なら何もしない。前の曲はフェードアウトさせる
        public void SetDataAndPlay(string file, bool isfadein)
        {
            // The early return needs Cur to be set. If the previous load failed, asking for the
            // same file tries it again.
            if (file == CurFilePath && Cur != null) return;
            CurFilePath = file;
            // Only one fading track is kept. One still fading out is cut off at once when another
            // switch arrives.
            if (Old != null) Old.End();
            Old = Cur;
            Cur = null;
            try
            {
                // Starting at volume 0 lets FadeOutCalc raise it to full over FADE_SEC.
                Cur = new Track("data/music/" + file, isfadein ? 0.0f : 1.0f);
            }
            catch (Exception e)
            {
                MsgBox.Show("BGMを読み込めません:" + file + " " + e.Message);
            }
        }

        //毎フレーム：フェードとバッファの補充
        public void FadeOutCalc()
        {
            // d is the fraction of a full fade for this frame. At 60 fps that is about 0.0167, so
            // 0→1 takes one second.
            float d = GV.P_Timer.GetDeltaTime() / FADE_SEC;
            // Update returns false once the volume reaches 0, and the faded track is then
            // released.
            if (Old != null && !Old.Update(-d))
            {
                Old.End();
                Old = null;
            }
            // Volume is clamped at 1, so a track started at full volume stays there.
            if (Cur != null) Cur.Update(d);
        }

        public void End()
        {
            if (Old != null) Old.End();
            if (Cur != null) Cur.End();
            Old = Cur = null;
        }

        //1曲分の再生
        internal class Track
        {
            private MpegFile Mp3 = null;
            private DynamicSoundEffectInstance Inst = null;
            private float[] FBuf = null;
            private byte[] BBuf = null;
            private float Volume = 1.0f;

            public Track(string path, float volume)
            {
                Mp3 = new MpegFile(path);
                Inst = new DynamicSoundEffectInstance(Mp3.SampleRate, Mp3.Channels == 1 ? AudioChannels.Mono : AudioChannels.Stereo);
                // One buffer holds 0.1 s. At 44100 Hz stereo that is 8820 floats, and BBuf is
                // 17640 bytes of 16-bit PCM.
                FBuf = new float[Mp3.SampleRate / 10 * Mp3.Channels];//0.1秒分
                BBuf = new byte[FBuf.Length * 2];
                Volume = volume;
                // Queues audio before Play so playback does not start on an empty queue.
                Update(0.0f);
                Inst.Play();
            }

            //音量を変えてバッファを補充する。音量が0になったらfalse
            public bool Update(float dvolume)
            {
                Volume = MathHelper.Clamp(Volume + dvolume, 0.0f, 1.0f);
                Inst.Volume = Volume;
                while (Inst.PendingBufferCount < 3)
                {
                    int n = Read();
                    // A read of 0 even after rewinding stops the loop, so a file with no samples
                    // cannot spin forever.
                    if (n == 0) break;
                    Inst.SubmitBuffer(BBuf, 0, n * 2);
                }
                return Volume > 0.0f;
            }

            //16bitPCMにして返す（終わりまで来たら先頭に戻る）
            private int Read()
            {
                int n = Mp3.ReadSamples(FBuf, 0, FBuf.Length);
                if (n == 0)
                {
                    // Rewinding at the end is what makes the BGM loop.
                    Mp3.Position = 0;
                    n = Mp3.ReadSamples(FBuf, 0, FBuf.Length);
                }
                // Trims to whole frames across channels. For example, 8821 stereo samples become
                // 8820.
                n -= n % Mp3.Channels;
                for (int i = 0; i < n; i++)
                {
                    // Float to signed 16-bit, little-endian. For example, 0.5 becomes 16383
                    // (0x3FFF), stored as bytes 0xFF then 0x3F.
                    short s = (short)(MathHelper.Clamp(FBuf[i], -1.0f, 1.0f) * 32767);
                    BBuf[i * 2] = (byte)s;
                    BBuf[i * 2 + 1] = (byte)(s >> 8);
                }
                return n;
            }

            public void End()
            {
                Inst.Stop();
                Inst.Dispose();
                Mp3.Dispose();
            }
        }
    }
}
