/*
 * Drives the game through a HostSession using scripted commands such as "click", "drag", "wait"
 * and "show", then checks the rendered screen text and game state read back as dynamic objects.
 * Each test opens a session on a new data path and disposes it at the end, so gold and unlocks
 * start from the same state every time. The tests cover skins, cheers, ad gold, drag scrolling,
 * store purchases and the random cheer.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>The shop, the ad for gold and store purchases.</summary>
public class ShopTests
{
	/// <summary>
	/// Returns each CardSkinShopControl's skin name in the order Find yields them; the order checks
	/// show that an unlocked skin moves ahead of the locked ones.
	/// </summary>
	static string[] SkinRows(HostSession host)
	{
		return host.Find("CardSkinShopControl").Select(c => (string)c.CardSkin.name).ToArray();
	}

	[Fact]
	public void BuyingASkinUnlocksUsesAndChargesItAndTooLittleGoldOpensThePopup()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var screen = host.Do("click ButtonShop", "show");
			Assert.Equal(new[] { "", "Default", "Wood", "Marble", "Gold" }, SkinRows(host));
			Assert.Contains("Unlocked: 1 of 4 cards unlocked", screen);
			Assert.Contains("MissingGoldPopup/Title: Not enough gold", host.Do("click SkinRow#2/ButtonBuy", "show"));
			// The ad adds 50 gold to the starting 50, which gives the 100 checked next.
			screen = host.Do("click MissingGoldPopup/ButtonOk", "click ButtonAdForGold", "show");
			Assert.Contains("Gold: 100", screen);
			Assert.Contains("[RewardWindow]\n  Gold: 50 gold", screen);
			Assert.DoesNotContain("ButtonAdForGold (disabled)", screen);
			// Gold is set directly so the 200-gold Marble unlock is affordable, and 300 - 200
			// leaves the 100 checked afterwards.
			host.Game.Gold = 300;
			Assert.Contains("Unlock this card for 200 gold?", host.Do("click RewardWindow/ButtonOk", "click SkinRow#3/ButtonBuy", "show"));
			screen = host.Do("click BuyCardPopup/ButtonBuy", "show");
			Assert.Contains("Gold: 100", screen);
			Assert.Contains("Unlocked: 2 of 4 cards unlocked", screen);
			Assert.Contains("[CardUnlockWindow]", screen);
			Assert.Equal(new[] { "", "Default", "Marble", "Wood", "Gold" }, SkinRows(host));
			Assert.Equal("Marble", (string)host.Game.CurrentCardSkin.name);
			Assert.Contains("SkinRow#2/Use: [x]", screen);
			host.Do("click CardUnlockWindow/ButtonOk", "click SkinRow#1/Use");
			Assert.Equal("Default", (string)host.Game.CurrentCardSkin.name);
		}
	}

	[Fact]
	public void ACheerIsBoughtUsedAndPreviewed()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			// The leftward drag from x 800 to x 200 brings the cheer rows into view before they
			// are clicked.
			host.Do("click ButtonShop", "drag DragArea 800 900 200 900", "wait 1");
			Assert.Contains("Unlocked: 0 of 3 sounds unlocked", host.Do("show"));
			var screen = host.Do("click CheerRow#1/ButtonBuy", "click BuyCheerPopup/ButtonBuy", "show");
			Assert.Contains("[CheerUnlockWindow]", screen);
			Assert.Contains("Unlocked: 1 of 3 sounds unlocked", screen);
			Assert.Equal("Applause", (string)host.Game.Player.Cheer.name);
			// The first cheer costs all 50 starting gold.
			Assert.Equal(0, (int)host.Game.Gold);
			host.Do("click CheerUnlockWindow/ButtonOk", "click CheerRow#1/ButtonPlay");
			Assert.Contains(host.Find("UnityEngine.AudioSource"), a => a.isPlaying && a.clip != null && a.clip.name == "Applause");
		}
	}

	[Fact]
	public void ADragThatTurnsBeforeTheThresholdScrollsThePages()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			host.Do("click ButtonShop");
			dynamic drag = host.Find("DragSelector")[0];
			var events = host.Static("UnityEngine.EventSystems.EventSystem", "current");
			// Builds pointer data bound to the current EventSystem at a given position, so the
			// drag handlers can be called directly without real input.
			dynamic At(float x, float y)
			{
				dynamic data = Activator.CreateInstance(host.Type("UnityEngine.EventSystems.PointerEventData"), new object[] { events });
				data.position = (dynamic)Activator.CreateInstance(host.Type("UnityEngine.Vector2"), x, y);
				return data;
			}
			drag.OnInitializePotentialDrag(At(500, 500));
			// The pointer first moves 20 units vertically, then turns left by 40 units, and the
			// horizontal scroll target must end with its normalized x above 0.
			drag.OnDrag(At(500, 520));
			drag.OnDrag(At(470, 520));
			drag.OnDrag(At(460, 520));
			Assert.True((float)drag.VTarget.normalizedPosition.x > 0);
		}
	}

	[Fact]
	public void AStorePurchaseFailsUnpaidAndAddsTheGoldWhenPaid()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var screen = host.Do("click ButtonShop", "click ButtonGold", "show");
			Assert.Contains("GoldShop/Gold/small/Price: 0.99 USD", screen);
			// With no Pay hook set, buying the small pack leaves gold at the starting 50.
			host.Do("click GoldShop/Gold/small");
			Assert.Equal(50, (int)host.Game.Gold);
			// Replaces the static Pay delegate with one that approves every SKU, so the promo
			// pack's 500 gold is added to 50, giving 550.
			host.Type("OnePF.OpenIAB").GetField("Pay").SetValue(null, (Func<string, bool>)(sku => true));
			screen = host.Do("click GoldShop/PromoGold/promo1", "show");
			Assert.Equal(550, (int)host.Game.Gold);
			Assert.Contains("[RewardWindow]\n  Gold: 500 gold", screen);
			Assert.Contains("Gold: 550", screen);
			Assert.Equal(new[] { "promo1" }, (string[])host.Static("GoldPromoProduct", "BoughtPacks"));
		}
	}

	[Fact]
	public void RandomCheerPicksOnlyUnlockedCheersAndKeepsItsUse()
	{
		using (var host = new HostSession(HostSession.NewDataPath()))
		{
			var random = host.Game.RandomCheer;
			random.Randomize();
			// With no cheer unlocked, Randomize leaves the name empty and the clip null.
			Assert.Equal("", (string)random.name);
			Assert.Null(random.Clip);
			// Unlocking only the third cheer makes it the single candidate, so Randomize must pick
			// Drums.
			host.Game.Cheers[2].IsUnlocked = true;
			random.Randomize();
			Assert.Equal("Drums", (string)random.name);
			Assert.Equal("Drums", (string)random.Clip.name);
			// Using the random cheer makes it the current cheer without marking the cheer it
			// picked as used.
			random.IsUsed = true;
			Assert.True(random.IsUsed);
			Assert.False(host.Game.Cheers[2].IsUsed);
			Assert.Same(random, host.Game.CurrentCheer);
			random.Reset();
			Assert.Equal("", (string)random.name);
			// After Reset clears the pick, turning use off leaves no current cheer.
			random.IsUsed = false;
			Assert.Null(host.Game.CurrentCheer);
		}
	}
}
