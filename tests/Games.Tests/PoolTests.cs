using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Job 22: CPoolManager makes its pools on enable and hands out and takes back items.</summary>
	public class PoolTests : EngineTest
	{
		private GameObject m_Coin;

		/// <summary>The scene: an inactive "Coin" prefab (with a child) and the pool manager holding two of them, run one frame.</summary>
		private CPoolManager Build()
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			m_Coin = Make("Coin", root);
			Make("Shine", m_Coin);
			m_Coin.SetActive(false);
			CPoolManager pool = Make("Pool", root).AddComponent<CPoolManager>();
			pool.m_Prefabs.Add(new CPoolPrefab { m_Name = "Coin", m_ID = 3, m_Object = m_Coin });
			pool.m_PrefabPools.Add(new CInitialisePoolItem { m_Name = "COIN", m_Amount = 2 });
			root.SetActive(true);
			Engine.Frame();
			return pool;
		}

		[Fact]
		public void PoolHandsOutItemsAndTakesThemBack()
		{
			CPoolManager pool = Build();
			Assert.Same(pool, CPoolManager.Instance);
			Assert.Equal(2, pool.transform.childCount);
			Assert.All(pool.m_CompletePrefabArray, item =>
			{
				Assert.Equal(3, item.m_ID);
				Assert.False(item.m_Object.activeSelf);
				Assert.NotSame(m_Coin, item.m_Object);
				Assert.Equal("Shine", item.m_Object.transform.GetChild(0).name);
			});

			CPoolItem first = pool.GetObjectByID(3);
			first.m_Enabled = true;
			first.m_Object.SetActive(true);
			CPoolItem second = pool.GetObjectByID(3);
			Assert.NotSame(first, second);
			second.m_Enabled = true;
			Assert.Null(pool.GetObjectByID(3));
			Assert.Null(pool.GetObjectByID(4));

			// Returned after a time: still out until it has passed.
			pool.DisableItem(first, 0.5f);
			Engine.Run(0.4f);
			Assert.True(first.m_Object.activeSelf);
			Assert.Null(pool.GetObjectByID(3));
			Engine.Run(0.2f);
			Assert.False(first.m_Object.activeSelf);
			Assert.Same(first, pool.GetObjectByID(3));

			// Returned now.
			second.m_Object.SetActive(true);
			pool.DisableItem(second, 0.0f);
			Assert.False(second.m_Object.activeSelf);
			Assert.False(second.m_Enabled);
		}
	}
}
