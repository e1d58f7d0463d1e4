using System.Collections;
using UnityEngine;
using Xunit;

// js5Root runs one current behaviour (a coroutine) at a time; how it ends decides whether its rollback runs
public class RootTests
{
	readonly js5Root _root;
	int _steps, _rollbacks;

	public RootTests()
	{
		Game.Start();
		Engine.Frame();
		_root = Game.JS<js5Root>();
		_root.RootPause = true;		// the JS's own main loop starts none of its behaviours
		// No behaviour runs when a test starts, so -1 and the counters only reflect the test's own
		// StartCo calls.
		_root.StopCurrentCo();
	}

	IEnumerator Steps()
	{
		while (true)
		{
			_steps++;
			yield return null;
		}
	}

	IEnumerator Once()
	{
		_steps++;
		yield return null;
	}

	/// <summary>
	/// Every rollback of a started behaviour adds one to _rollbacks.
	/// </summary>
	int Start() { return _root.StartCo(Steps(), () => _rollbacks++); }

	static void Frames(int n) { for (; n > 0; n--) Engine.Frame(); }

	[Fact]
	public void StartCoReplacesTheCurrentOneAndRollsItBack()
	{
		int first = Start();
		Frames(3);
		int steps = _steps;
		int second = _root.StartCo(Once(), () => _rollbacks++);
		// Each StartCo returns a new ID. IsRunningCoID gives -1 when none is running.
		Assert.NotEqual(first, second);
		Assert.Equal(1, _rollbacks);
		Assert.Equal(second, _root.IsRunningCoID());
		Frames(3);
		Assert.Equal(steps + 1, _steps);		// only the new one stepped, once
		Assert.Equal(-1, _root.IsRunningCoID());	// ran to its end, which rolls it back too
		Assert.Equal(2, _rollbacks);
	}

	[Fact]
	public void EndOfCoAndContinueOfCoEndWithoutRollback()
	{
		Start();
		_root.EndOfCo();
		Start();
		_root.ContinueOfCo();
		int steps = _steps;
		Frames(3);
		Assert.Equal(steps, _steps);
		Assert.Equal(0, _rollbacks);
		Assert.Equal(-1, _root.IsRunningCoID());
	}

	[Fact]
	public void AbotOfCoAndStopCoRollBack()
	{
		Start();
		_root.AbotOfCo("stop");
		int id = Start();
		_root.StopCo(id + 1);			// not the current one: nothing happens
		Assert.Equal(id, _root.IsRunningCoID());
		// Stopping the current behaviour by its own ID rolls it back, which makes the second
		// rollback after the abort.
		_root.StopCo(id);
		Assert.Equal(2, _rollbacks);
		Assert.Equal(-1, _root.IsRunningCoID());
	}

	[Fact]
	public void PauseCurrentCoStopsAdvancingUntilResumed()
	{
		int id = Start();
		_root.PauseCurrentCo();
		int steps = _steps;
		Frames(5);
		Assert.Equal(steps, _steps);
		Assert.Equal(id, _root.IsRunningCoID());
		_root.ResumeCurrentCo();
		Frames(2);
		Assert.True(_steps > steps);
	}
}
