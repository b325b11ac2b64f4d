/*
 * Checks that the distance counter counts up as frames run, advances faster at a higher speed and
 * freezes, label included, while paused. The assembly attribute turns off parallel runs for every
 * test, since they all share the static engine, the environment variables and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CounterTests
{
	[Fact]
	public void DistanceCountsSixStepsASecondFasterAtSpeedTwoAndNotWhilePaused()
	{
		EngineHost.Reset();
		DistanceManager distance = Layouts.Widget<DistanceManager>("Distance");
		distance.distanceLabel = distance.gameObject.AddComponent<UILabel>();
		distance.Init();

		// Sixty frames make the first five label updates read 1 through 5 and leave the count at 5
		// or 6.
		EngineHost.RunFrames(60);
		Assert.Equal(new[] { "1", "2", "3", "4", "5" }, EngineHost.Lines.Where(l => l.StartsWith("label Distance: ")).Take(5).Select(l => l.Substring(16)));
		int second = distance.Distance;
		Assert.InRange(second, 5, 6);

		distance.Speed = 2;
		EngineHost.RunFrames(60);
		Assert.InRange(distance.Distance - second, 9, 12);

		distance.distanceState = DistanceManager.DistanceState.Pause;
		int paused = distance.Distance;
		EngineHost.RunFrames(60);
		Assert.Equal(paused, distance.Distance);
		Assert.Equal(paused.ToString("#,#"), distance.distanceLabel.text);
	}
}
