/*
 * Runs the ball scene with half a second of waiting and one show, then steps it 600 frames. It
 * checks at least three bounce peaks above height 2, each lower than the last, and a rest height
 * of 1.2 to 1.4 with the ball still moving in x. The shadow must stay within 5 units and be
 * smaller at the first peak than at rest, the label must read the ball's z, and the spin per frame
 * must not change.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BallTests
	{
		/// <summary>
		/// The absolute dot product of the rotations one frame apart is 1 for no turn, and it is
		/// the same for q and -q, which are one rotation.
		/// </summary>
		static float Giro(Transform ball)
		{
			Quaternion a = ball.rotation;
			Player.Program.Wait(Time.deltaTime);
			Quaternion b = ball.rotation;
			return Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
		}

		[Fact]
		public void BallBouncesLowerThenSlidesWithItsShadowAndLabel()
		{
			StringWriter output = new StringWriter();
			Player.Program.Run("ball", new StringReader("wait 0.5\nshow\n"), output);
			Transform ball = GameObject.Find("ball").transform;
			Transform shadow = ball.FindChild("shadow_01");
			Assert.Contains("text \"" + ball.position.z + "\"", output.ToString());
			// The spin of a frame, which stays the same.
			float giro = Giro(ball);

			List<float> peaks = new List<float>();
			float previous = ball.position.z, climbing = 1;
			float highScale = 0;
			for (int frame = 0; frame < 30 * 20; frame++)
			{
				Player.Program.Wait(Time.deltaTime);
				float z = ball.position.z;
				// A peak is the last height before z starts to fall after climbing, counted only
				// above 2, so small wobbles near rest are not bounces.
				if (climbing > 0 && z < previous && previous > 2) peaks.Add(previous);
				if (peaks.Count == 1 && highScale == 0) highScale = shadow.localScale.x;
				climbing = z - previous;
				previous = z;
				Assert.InRange(shadow.position.x - ball.position.x, -5f, 5f);
				Assert.InRange(shadow.position.y - ball.position.y, -5f, 5f);
			}
			Assert.True(peaks.Count >= 3, "bounces: " + peaks.Count);
			for (int i = 1; i < peaks.Count; i++) Assert.True(peaks[i] < peaks[i - 1], "bounce " + i + " is not lower");
			Assert.InRange(ball.position.z, 1.2f, 1.4f);
			float x = ball.position.x;
			Player.Program.Wait(1);
			Assert.NotEqual(x, ball.position.x);
			Assert.True(highScale < shadow.localScale.x, "the shadow is not smaller when the ball is high");
			Assert.Equal(ball.position.z.ToString(), GameObject.Find("label").GetComponent<GUIText>().text);
			Assert.Equal(giro, Giro(ball), 4);
		}
	}
}
