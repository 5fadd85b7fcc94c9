// Stand-in for Unity's Time: not Unity's code. Advanced by StandIn.Engine.Tick.
namespace UnityEngine
{
    public static class Time
    {
        static float m_TimeScale = 1f, m_Delta, m_FixedDelta = 0.02f;
        internal static bool inFixed;
        public static float timeScale { get => m_TimeScale; set => m_TimeScale = value < 0 ? 0 : value; }
        public static float deltaTime => inFixed ? m_FixedDelta : m_Delta;
        public static float fixedDeltaTime { get => m_FixedDelta; set => m_FixedDelta = value; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            // The step is not capped here, unlike Unity, which limits deltaTime by
            // Time.maximumDeltaTime.
            m_Delta = dt * m_TimeScale;
            time += m_Delta;
            realtimeSinceStartup += dt;
        }
        internal static void Reset()
        {
            m_TimeScale = 1f; m_Delta = 0; m_FixedDelta = 0.02f;
            time = realtimeSinceStartup = 0; frameCount = 0;
        }
    }
}
