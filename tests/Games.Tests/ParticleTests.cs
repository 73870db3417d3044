/*
 * Runs the particle helpers in a test scene: AutoDestroyParticleSystem removes an object once the
 * system on its own object has finished, which the tests expect between 4.9 and 5.1 seconds, and
 * CParticleSystemSortingLayer copies a sorting layer name onto the renderer of its system's
 * object.
 */
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 30: AutoDestroyParticleSystem and CParticleSystemSortingLayer.</summary>
	public class ParticleTests : EngineTest
	{
		[Fact]
		public void FinishedSystemDestroysItsObject()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			GameObject sparks = Make("Sparks", root);
			sparks.AddComponent<ParticleSystem>();
			sparks.AddComponent<AutoDestroyParticleSystem>();
			root.SetActive(true);

			// Alive at 4.9 s, gone by 5.1 s, while the parent root is left in place.
			Engine.Run(4.9f);
			Assert.True(sparks != null);
			Engine.Run(0.2f);
			Assert.True(sparks == null);
			Assert.True(root != null);
		}

		[Fact]
		public void NamedObjectIsDestroyedAndNoSystemMeansNoDestroy()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			GameObject explosion = Make("Explosion", root);
			GameObject smoke = Make("Smoke", explosion);
			GameObject sparks = Make("Sparks", explosion);
			sparks.AddComponent<ParticleSystem>();
			// m_DestroyOnFinish names another object to remove instead, here the parent, which
			// takes smoke and sparks with it.
			sparks.AddComponent<AutoDestroyParticleSystem>().m_DestroyOnFinish = explosion;
			GameObject empty = Make("NoSystem", root);
			// With no ParticleSystem on its object, the component destroys nothing even after six
			// seconds.
			empty.AddComponent<AutoDestroyParticleSystem>();
			root.SetActive(true);

			Engine.Run(5.1f);
			Assert.True(explosion == null);
			Assert.True(smoke == null);
			Assert.True(sparks == null);
			Engine.Run(1.0f);
			Assert.True(empty != null);
		}

		[Fact]
		public void SortingLayerIsSetOnTheSystemsRenderer()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			GameObject sparks = Make("Sparks", root);
			ParticleSystem system = sparks.AddComponent<ParticleSystem>();
			Renderer renderer = sparks.AddComponent<Renderer>();
			CParticleSystemSortingLayer layer = Make("Layer", root).AddComponent<CParticleSystemSortingLayer>();
			// The name goes to the Renderer on the system's object, not on the Layer object
			// holding this component.
			layer.m_System = system;
			layer.m_SortingLayer = "Foreground";
			root.SetActive(true);

			Engine.Frame();

			Assert.Equal("Foreground", renderer.sortingLayerName);
		}
	}
}
