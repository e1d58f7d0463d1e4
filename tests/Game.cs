using System.IO;
using UnityEngine;
using Xunit;

// the engine is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the scene as the host builds it, seeded, with what the screen shows written to a string
static class Game
{
	public static StringWriter Start(int seed = 1)
	{
		// Reset before seeding and building, so nothing of the last test is left.
		Engine.Reset();
		// Seeded before the build, so whatever the build draws comes from the seed.
		Random.InitState(seed);
		var output = new StringWriter();
		// Output is set before Build, so what the build writes is captured too.
		Engine.Out = output;
		Scene.Build();
		return output;
	}

	public static string Run(string script, int seed = 1)
	{
		var output = Start(seed);
		Engine.Run(new StringReader(script));
		return output.ToString();
	}

	public static T Field<T>(object o, string name)
	{
		// Only non-public instance fields of the object's own type are found; a wrong name makes
		// GetField return null and the call throw.
		return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
	}

	public static T JS<T>() where T : Component { return GameObject.Find("JS").GetComponent<T>(); }
}
