// Stand-in for UnityAsync (muckSponge): awaitable instructions resumed on the loop's frames (checked in EngineLoop.onFrame).
using System;
using UnityEngine;

namespace UnityAsync
{
    public static class Await
    {
        public static WaitForFrames NextUpdate() => new WaitForFrames(1);
        public static AwaitSeconds Seconds(float seconds) => new AwaitSeconds(seconds);
        public static AwaitUntil Until(Func<bool> condition) => new AwaitUntil(condition);
    }

    public struct WaitForFrames : IAwaitInstruction
    {
        readonly int finishFrame;
        public WaitForFrames(int count) => finishFrame = Time.frameCount + count;
        bool IAwaitInstruction.IsCompleted() => Time.frameCount >= finishFrame;
    }

    public struct AwaitSeconds : IAwaitInstruction
    {
        readonly float finishTime;
        public AwaitSeconds(float seconds) => finishTime = Time.time + seconds;
        bool IAwaitInstruction.IsCompleted() => Time.time >= finishTime;
    }

    public struct AwaitUntil : IAwaitInstruction
    {
        readonly Func<bool> condition;
        public AwaitUntil(Func<bool> condition) => this.condition = condition;
        bool IAwaitInstruction.IsCompleted() => condition();
    }
}
