/*
 * Checks that WaitForRealSeconds counts real time, not scaled time. With timeScale at zero, a
 * one-second wait still ends after two half-second frames, and a zero wait ends on its first
 * MoveNext.
 */
using Gravity.ColorRoad;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WaitForRealSecondsTests
    {
        [Fact]
        public void EndsOnceTheRealClockPassesTheDeadlineEvenWhenTimeIsPaused()
        {
            Engine.Reset();
            Time.timeScale = 0f;
            var wait = new WaitForRealSeconds(1f);
            Assert.True(wait.MoveNext());
            Engine.Frame(0.5f);
            Assert.True(wait.MoveNext());
            Engine.Frame(0.5f);
            Assert.False(wait.MoveNext());
            Assert.False(new WaitForRealSeconds(0f).MoveNext());
            Engine.Reset();
        }
    }
}
