/*
 * Checks, through the Example scene, what a wreck does to the ragdoll. The ragdoll should stay
 * hidden until DoWreck, then appear with each part on its visible counterpart. Each part should
 * move at the given velocity, capped at a speed of 75, and be joined by fixed or zero-limit
 * character joints that break at 1000. The tests also check that GetPos first reports the rocket
 * and then follows the rocket's movement from the skier's root, and that a scope enum keeps its
 * integer values. Each test builds its own Example, so no state carries over.
 */
using System;
using UnityEngine;
using Xunit;

public class WreckTests
{
	// For each part, the part its joint connects to (-1: none), as WreckRigidbodies joins them.
	static readonly int[] kConnected = { -1, 0, 0, 2, 3, 0, 5, 6, 7, 12, 11, 14, 15, 12, 0, 0, 0 };
	/// <summary>
	/// These are the parts whose joint must be a FixedJoint (Head, LeftSki, RightHand, RightSki,
	/// Rocket); every other part from index 1 on must have some other joint.
	/// </summary>
	static readonly int[] kFixed = { 1, 8, 10, 13, 16 };

	[Fact]
	public void WreckShowsRagdollOnVisiblePartsAtCappedSpeed()
	{
		Example scene = new Example();
		Assert.False(scene.mRagdoll.activeSelf);

		scene.mWreck.DoWreck(scene.mVisRoot, new Vector3(100f, 0f, 0f));

		Assert.True(scene.mRagdoll.activeSelf);
		for (int i = 0; i < scene.mParts.Length; i++)
		{
			Assert.Equal(scene.mVisParts[i].position, scene.mParts[i].position);
			Assert.Equal(scene.mVisParts[i].rotation, scene.mParts[i].rotation);
			// A speed of 100 is over the cap, so it is scaled along its direction: (100, 0, 0)
			// becomes (75, 0, 0) on every part.
			Assert.Equal(new Vector3(75f, 0f, 0f), scene.mParts[i].GetComponent<Rigidbody>().velocity);
			// Gives null for the Body, whose entry is -1 because it has no joint.
			Assert.Equal(kConnected[i] < 0 ? null : scene.mParts[kConnected[i]].name, scene.mParts[i].GetComponent<Joint>()?.connectedBody.name);
		}
	}

	[Fact]
	public void SpeedUnderCapStays()
	{
		Example scene = new Example();
		scene.mWreck.DoWreck(scene.mVisRoot, new Vector3(3f, 4f, 0f));
		// The speed is sqrt(3² + 4²) = 5, under the cap, so the velocity comes through unchanged.
		Assert.Equal(new Vector3(3f, 4f, 0f), scene.mParts[0].GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void JointsAreFixedOrHeldAtZeroAndBreakAt1000()
	{
		Example scene = new Example();
		scene.mWreck.DoWreck(scene.mVisRoot, new Vector3());
		// Starts at 1 because the Body has no joint to check.
		for (int i = 1; i < scene.mParts.Length; i++)
		{
			Joint joint = scene.mParts[i].GetComponent<Joint>();
			Assert.Equal(Array.IndexOf(kFixed, i) >= 0, joint is FixedJoint);
			Assert.Equal(1000f, joint.breakForce);
			Assert.Equal(1000f, joint.breakTorque);
			if (joint is CharacterJoint character)
			{
				// new float[4] is four zeros, so every twist and swing limit must be 0.
				Assert.Equal(new float[4], new[] { character.lowTwistLimit.limit, character.highTwistLimit.limit, character.swing1Limit.limit, character.swing2Limit.limit });
			}
		}
	}

	[Fact]
	public void PosRequestGivesRocketThenFollowsIt()
	{
		Example scene = new Example();
		Transform rocket = scene.mParts[16];
		rocket.position = new Vector3(1f, 2f, 3f);
		Assert.Equal(rocket.position, scene.mWreck.GetPos());

		scene.mWreck.DoWreck(scene.mVisRoot, new Vector3());
		rocket.position = rocket.position + new Vector3(0f, 5f, 0f);
		// The skier root sits at (5, 0, 0), so a rise of 5 must give (5, 5, 0).
		Assert.Equal(scene.mVisRoot.position + new Vector3(0f, 5f, 0f), scene.mWreck.GetPos());
	}

	[Fact]
	public void LeaderboardScopesKeepTheirIntegers()
	{
		Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)LeaderboardTimeScope.Today, (int)LeaderboardTimeScope.Week, (int)LeaderboardTimeScope.AllTime });
	}
}
