using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M12 Tilt maze: the ball falls along the gravity the maze is tilted to.
    public class TiltMazeTests : HostTest
    {
        [Fact]
        public void SetGravity_AcceleratesTheBallAlongTheNewGravity()
        {
            var ball = new GameObject("ball", typeof(Rigidbody));
            ball.SetGravity(new Vector3(3f, 0f, 0f));
            Engine.Tick(50);

            // Since v = g·t, 3 along x after 50 frames means those frames add up to one second.
            var v = ball.GetComponent<Rigidbody>().velocity;
            Assert.Equal(3f, v.x, 1);
            Assert.Equal(0f, v.y, 1);
            Assert.Equal(new Vector3(3f, 0f, 0f), ball.GetGravity());
        }
    }
}
