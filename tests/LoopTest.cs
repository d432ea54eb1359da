using System;
using System.IO;

using UnityEngine;
using UnityEngine.Advertisements;

using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts from the engine's and services' first state and reads what the stand-ins print.
/// </summary>
public abstract class LoopTest : IDisposable {
	protected readonly StringWriter Output = new StringWriter();
	private readonly TextWriter _console = Console.Out;

	protected LoopTest() {
		Console.SetOut( Output );
		Ixrito.Core.SoundManager.SoundOn = true;
		Social.localUser = new LocalUser();
		Advertisement.isInitialized = false;
		Time.timeScale = 1;
		PlayerLoop.ScreenWidth = 480;
		PlayerLoop.ScreenHeight = 800;
		PlayerLoop.Open( () => {} );
	}

	public void Dispose() {
		Console.SetOut( _console );
	}

	protected static Mesh Box( float x, float y, float z ) {
		return new Mesh { bounds = new Bounds( Vector3.zero, new Vector3( x, y, z ) ) };
	}

	// A field that the scene file sets, or the component's own state.
	protected static T Field<T>( object target, string name ) {
		return (T)target.GetType().GetField( name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic ).GetValue( target );
	}

	protected static void At( Vector3 expected, Vector3 actual ) {
		Assert.Equal( new[] { expected.x, expected.y, expected.z }, new[] { actual.x, actual.y, actual.z }, ( a, b ) => Mathf.Abs( a - b ) < 0.005f );
	}

	protected string[] Lines() {
		return Output.ToString().Split( '\n', StringSplitOptions.RemoveEmptyEntries );
	}
}
