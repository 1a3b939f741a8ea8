/*
 * Counts frames per scene and keeps a rolling average of the last 80 one-second frame counts;
 * Update must run once per frame. Frames are counted until more than 1000 units of
 * Platform.GetActualTimer pass, then the count goes into a ring buffer. When the current scene
 * changes, the previous scene's average is saved to Storage under a key built from that scene's
 * type name, and the buffer is reset. Pause stops counting, and resume restarts the one-second
 * window.
 */
using System;
using System.Linq;

using Velleza;

namespace Calrario
{
    public static class FPSCounter
    {
        /// <summary>
        /// Ring buffer of per-second frame counts, read together with TickIndex (next slot to
        /// write), TickCount (filled slots, at most 80) and TickSum (total of the filled slots).
        /// </summary>
        static int[] Ticklist = new int[MaxSamples];
        const int MaxSamples = 80;
        static int TickCount, TickIndex, TickSum;
        static long FPSTimer;
        static int FPS;

        static bool IsActive = true;

        static Scene2D LastScene;

        const string FPSStorageKey = "__fpscount__";

        public static void Init(string[] sceneNames)
        {
            GameActivity.PauseEvent += OnPause;
            GameActivity.ResumeEvent += OnResume;

            // Each listed scene's stored average is removed at startup, so saved values only cover
            // the current run.
            for (int i = 0; i < sceneNames.Length; i++)
            {
                string name = sceneNames[i];
                int storedFps = GetStorageFPS(name);

                Storage.Delete(FPSStorageKey + name);
            }
        }

        static int GetStorageFPS(string sceneName)
        {
            return Storage.Load(FPSStorageKey + sceneName, 0);
        }

        static void SaveStorageFPS(string sceneName, int fps)
        {
            Storage.Save(FPSStorageKey + sceneName, fps);
        }

        static void ResetTick()
        {
            Ticklist = new int[MaxSamples];
            TickCount = 0;
            TickIndex = 0;
            TickSum = 0;
            // The first sample counts a whole second from here.
            FPSTimer = Platform.GetActualTimer();
            FPS = 0;
        }

        /// <summary>
        /// Removes the value in the slot about to be overwritten from the sum, then adds the new
        /// one. For example, samples 60, 58 and 62 give TickSum 180 and TickCount 3, so the result
        /// is 60. Once 80 samples exist, each new sample replaces the oldest one. Integer division
        /// drops any fraction.
        /// </summary>
        static int CalcAverageTick(int newtick)
        {
            TickSum -= Ticklist[TickIndex];
            TickSum += newtick;
            Ticklist[TickIndex] = newtick;
            if (++TickIndex == MaxSamples)
                TickIndex = 0;
            TickCount = Math.Min(TickCount + 1, MaxSamples);

            return TickSum / TickCount;
        }

        /// <summary>
        /// Divides by TickCount, so callers need at least one sample; Update checks TickCount &gt;
        /// 0 first.
        /// </summary>
        static int CalcAverageTick()
        {
            return TickSum / TickCount;
        }

        public static void Update()
        {
            if (!IsActive)
                return;

            if (Scene2D.currentScene == null)
                return;

            // Runs on the first frame and on every scene switch. The old scene's average is stored
            // before ResetTick clears the buffer.
            if (LastScene != Scene2D.currentScene) {
                if (LastScene != null && TickCount > 0) {
                    SaveStorageFPS(LastScene.GetType().Name, CalcAverageTick());
                }

                ResetTick();
                LastScene = Scene2D.currentScene;
            }

            long time = Platform.GetActualTimer();
            // A window closes once more than 1000 timer units have passed since FPSTimer. Its
            // frame count becomes one sample, and counting starts again from zero.
            if (time - FPSTimer > 1000) {
                CalcAverageTick(FPS);
                FPS = 0;
                FPSTimer = time;
            } else
                FPS++;
        }

        static void OnPause()
        {
            IsActive = false;
        }

        static void OnResume()
        {
            IsActive = true;
            // Restarting the window means the time spent paused is not folded into the next
            // sample.
            FPSTimer = Platform.GetActualTimer();
            FPS = 0;
        }
    }
}
