using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SharedComponentsTests : TestBase
{
	[Fact]
	public void ButtonEventFiresWhenThePressIsReleasedOverIt()
	{
		var go = new GameObject("button");
		go.AddComponent<BoxCollider2D>();
		int pressed = 0;
		go.AddComponent<C4_UI_buttonEvent>().onPressedEvent += () => pressed++;
		EngineHost.Tap(go);
		Assert.Equal(1, pressed);
		EngineHost.Hold(go, 0.5f, new Vector3(50, 0, 0));
		Assert.Equal(1, pressed);
	}

	[Fact]
	public void AddSortedKeepsTheListInOrder()
	{
		var list = new List<int>();
		foreach (var i in new[] { 5, 1, 9, 3, 3, 7, 0 })
			list.AddSorted(i);
		Assert.Equal(new[] { 0, 1, 3, 3, 5, 7, 9 }, list);
	}
}
