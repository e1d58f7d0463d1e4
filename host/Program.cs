using System;
using UnityEngine;

// dotnet run --project host: the scene, then the input script from standard input until quit or its end
public static class Program
{
	public static void Main()
	{
		Scene.Build();
		Engine.Run(Console.In);
	}
}
