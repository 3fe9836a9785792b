// J34: the value helpers that most jobs rest on, driven over frames by a script in the loop.
using UnityEngine;
using Xunit;

public class ValueHelperTests : World
{
    class Driver : MonoBehaviour
    {
        public Timer timer = new Timer { every = 0.5f };
        public int fired;
        void Update() { timer.Update(); if (timer.current) fired++; }
    }

    [Fact]
    public void TimerFiresEveryInterval()
    {
        var d = Make("driver").AddComponent<Driver>();
        Run(60); // one second at 60 frames a second
        Assert.Equal(2, d.fired);
        Assert.Empty(Engine.Errors);
    }
}
