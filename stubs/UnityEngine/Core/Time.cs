// Stand-in for UnityEngine.Time (Unity 4.6 engine): frame time advanced by Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta, fixedDelta = 0.02f;
		/// <summary>
		/// These are writable fields here, whereas in Unity only timeScale can be set.
		/// </summary>
		public static float time, unscaledTime, unscaledDeltaTime, realtimeSinceStartup, timeSinceLevelLoad, fixedTime, timeScale = 1f;
		public static int frameCount;
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDelta : frameDelta; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// realtimeSinceStartup grows only by the step's dt here, not by wall-clock time as in
			// Unity.
			realtimeSinceStartup += dt;
			frameDelta = dt * timeScale;
			time += frameDelta;
			timeSinceLevelLoad += frameDelta;
		}

		internal static void Reset()
		{
			time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = frameDelta = 0f;
			fixedDelta = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
