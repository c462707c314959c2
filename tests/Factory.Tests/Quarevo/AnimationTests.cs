using Quarevo.Animations;
using Quarevo.Logger;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// A machine part moved by its clip as the exercise tools drive it (WFCanterController,
	/// WFCartSpeed): MbAnimatedObject measures the travel, MbAnimation plays by normalized time and
	/// speed, pauses, jumps to a position and stops at the clip's start.
	/// </summary>
	public class AnimationTests
	{
		[Fact]
		public void PlayPauseSetPositionAndPlayBackToTheStart()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				MbAnimatedObject lJaws = null;
				Engine.RegisterScene(0, "Simu", () =>
				{
					var lMachine = new GameObject("Canter");
					var lPart = new GameObject("Jaws");
					lPart.transform.SetParent(lMachine.transform, false);
					var lClip = new AnimationClip();
					lClip.SetCurve("Jaws", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 2f, 10f));
					lMachine.AddComponent<Animation>().AddClip(lClip, "Close");
					lJaws = new MbAnimatedObject("Close", "Jaws", new MbAnimations(lMachine), 100f);
				});
				Engine.LoadFirstScene("Simu");
				MbAnimation lAnimation = lJaws.Animation;
				Assert.Equal(1000f, lJaws.AnimationDistance, 2);
				Assert.True(lAnimation.isAtStart());

				// Speed 1 runs the whole clip in one second, whatever its length: 30 frames of 1/60 s.
				lAnimation.play(1f);
				for (int i = 0; i < 30; i++) Engine.Step();
				Assert.Equal(0.5f, lAnimation.getPosition(), 3);
				Assert.Equal(1f, lAnimation.getSpeed(), 3);

				lAnimation.pause();
				Engine.Step();
				Assert.False(lAnimation.isPlaying());
				Assert.Equal(0.5f, lAnimation.getPosition(), 3);
				lAnimation.setPositionImmediately(0.25f);

				lAnimation.play(-2f);
				Assert.True(lAnimation.isPlayingBackward());
				for (int i = 0; i < 3; i++) Engine.Step();
				Assert.Equal(0.15f, lAnimation.getPosition(), 3);
				for (int i = 0; i < 6; i++) Engine.Step();
				Assert.True(lAnimation.isAtStart());
				Assert.False(lAnimation.isPlaying());
			}
		}
	}
}
