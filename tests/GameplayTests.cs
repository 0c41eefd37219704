/*
 * Drives three scripts by hand with no engine loop: the trigger's enter and exit handlers, the
 * countdown timer under pause, rewind and a count set in the field, and the head bob over 40
 * frames. Each test builds its own GameObjects and reads what the scripts write into the stub
 * components.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameplayTests {
	static Collider MakeCollider(string name, string tag) {
		var gameObject = new GameObject(name) { tag = tag };
		gameObject.AddComponent<Animation>();
		return gameObject.AddComponent<Collider>();
	}

	[Fact]
	public void TriggerLogsEveryColliderAndPlaysOnlyAnEnemysAnimationWhileInside() {
		var trigger = new GameObject("Trigger").AddComponent<CheckIfInRadiusAndChangeAnimation>();
		Collider enemy = MakeCollider("Ghoul", "Enemy"), crate = MakeCollider("Crate", "Untagged");
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured so the names the trigger logs can be compared, and restored
		// in finally so a failed call leaves other tests' output alone.
		Console.SetOut(log);
		try {
			trigger.OnTriggerEnter(enemy);
			trigger.OnTriggerEnter(crate);
		} finally {
			Console.SetOut(console);
		}
		Assert.Equal("Ghoul" + Environment.NewLine + "Crate" + Environment.NewLine, log.ToString());
		Assert.True(enemy.animation.isPlaying);
		Assert.False(crate.animation.isPlaying);

		// Started by hand so the exit of a non-enemy can be seen to leave it playing.
		crate.animation.Play();
		trigger.OnTriggerExit(enemy);
		trigger.OnTriggerExit(crate);
		Assert.False(enemy.animation.isPlaying);
		Assert.True(crate.animation.isPlaying);
	}

	[Fact]
	public void TimerCountsDownPausesRewindsAndIsDoneWhenTheCountRunsOut() {
		var gameObject = new GameObject("Timer");
		var text = gameObject.AddComponent<GUIText>();
		var timer = gameObject.AddComponent<CountdownTimer>();
		timer.setTime(2);
		timer.Start();
		// From 2 s, one half-second Update leaves 1.5.
		Time.deltaTime = 0.5f;
		timer.Update();
		Assert.Equal("1.5 seconds.", text.text);

		timer.pauseTimer();
		timer.Update();
		Assert.Equal("", text.text);
		timer.startTimer();
		timer.Update();
		Assert.Equal("1.0 seconds.", text.text);

		timer.stopTimer();
		timer.startTimer();
		// stopTimer rewinds the count, so four half-second Updates are needed to use up the 2 s.
		for (int i = 0; i < 4; i++) {
			Assert.False(timer.isDone());
			timer.Update();
		}
		Assert.True(timer.isDone());
		timer.Update();
		Assert.Equal("", text.text);
		timer.startTimer();
		Assert.False(timer.isDone());

		var set = new GameObject("Set in the inspector");
		text = set.AddComponent<GUIText>();
		timer = set.AddComponent<CountdownTimer>();
		timer.startCount = 4;
		// deltaTime is still 0.5, so the count of 4 shows 3.5.
		timer.Awake();
		timer.Start();
		timer.Update();
		Assert.Equal("3.5 seconds.", text.text);
	}

	[Fact]
	public void HeadHeightStaysWithinTheBobbingAmountAndMovesEveryFrame() {
		var head = new GameObject("Head").AddComponent<Headbobbing>();
		float last = float.NaN;
		for (int frame = 0; frame < 40; frame++) {
			head.Update();
			float y = head.transform.localPosition.y;
			Assert.InRange(y, head.midpoint - head.bobbingAmount, head.midpoint + head.bobbingAmount);
			Assert.NotEqual(last, y);
			last = y;
		}
	}
}
