/*
 * Checks the map registry: one SetMaps call fills it, lookups by key return a map or null, exactly
 * one map counts as multiplayer, and a second SetMaps call throws.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GO.Tests
{
	public class MapTests
	{
		[Fact]
		public void SetMapsFillsTheRegistryOnceAndFindsTheMultiplayerMaps()
		{
			Map.SetMaps();

			Assert.Equal("Area 27", Map.Get("M-Area27").Name);
			Assert.True(Map.Get("T-Level-1").Tutorial);
			Assert.Null(Map.Get("nope"));
			Map[] multi = Map.find_multiplayer();
			Assert.Single(multi);
			Assert.Equal("M-Area27", multi[0].Key);
			Assert.Throws<UnityEngine.UnityException>(() => Map.SetMaps());
		}
	}
}
