// Stand-in for the Unity player loop: Frame() runs one frame of 1/60 s: input, Start and Update, coroutines, tweens.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 1f / 60f;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        public static void Frame()
        {
            frameCount++;
            // Passes a fixed 1/60 s per frame, whatever real time has gone by; Unity's frames
            // follow the real clock.
            Time.Advance(FrameSeconds);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.RunStart();
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb))
                {
                    mb.Send("Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.IsDead)
                {
                    c.done = true;
                }
                if (c.Ready)
                {
                    c.Advance();
                }
            }
            DG.Tweening.Tween.Step(Time.deltaTime);
            Input.EndFrame();
            coroutines.RemoveAll(c => c.done);
            behaviours.RemoveAll(mb => mb.IsDead);
            gameObjects.RemoveAll(go => go.IsDead);
        }

        public static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameSeconds)
            {
                Frame();
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.IsDead && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void StopCoroutinesUnder(GameObject go)
        {
            foreach (Coroutine c in coroutines)
            {
                for (Transform t = c.owner.transform; t != null; t = t.parent)
                {
                    if (t.gameObject == go)
                    {
                        c.done = true;
                    }
                }
            }
        }

        internal static void DestroyScene()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.isAsset)
                {
                    go.DestroyTree();
                }
            }
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
        }
    }
}
