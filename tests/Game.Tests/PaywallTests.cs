/*
 * Checks the paywall scene: its texts, price and logged purchase events while the game is unpaid,
 * the store message when product data is missing, and the way on to the map once the purchase is
 * marked. Each test opens the scene for a new profile through Open.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PaywallTests : GameTest
{
	/// <summary>
	/// Names of the Flurry events logged so far, in order, so a test can check the exact sequence.
	/// </summary>
	static string[] Logged() { return Flurry.Instance.Events.Select(e => e.Name).ToArray(); }
	static string Label(string button) { return GameObject.Find(button).GetComponentInChildren<TextMesh>().text; }

	static void Open()
	{
		Profile("Ann");
		Host.LoadScene("paywall");
		Host.Run(0.1f);
	}

	[Fact]
	public void ShowsTextsAndPriceAndKeepsThePlayerWhileUnpaid()
	{
		Open();
		// The labels are sorted top to bottom by y, so the text order matches the layout.
		TextMesh[] texts = UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.name == "paywallLabel(Clone)")
			.OrderByDescending(t => t.transform.position.y).ToArray();
		Assert.Equal(new[] { "You finished the free levels.", "Unlock the full game to go on.", "All chapters, no ads.", "One purchase, yours to keep." },
			texts.Select(t => t.text));
		Assert.Equal(200f, texts[0].transform.position.y);
		Assert.True(texts[1].transform.position.y < 200f - 10f && texts[3].transform.position.y < texts[2].transform.position.y);
		Assert.Equal("Unlock\nthe full game", Label("unlockNow"));
		Assert.Equal("$4.99", Label("price"));
		Assert.Equal(new[] { "IAP_Prompt" }, Logged());

		// Restore and purchase both answer unpaid: the player stays.
		Host.ClickObject(GameObject.Find("unlockNow"));
		Host.Run(0.2f);
		Assert.Equal("paywall", Application.loadedLevelName);
		Assert.Equal(new[] { "IAP_Prompt", "IAP_Initiated" }, Logged());

		Host.ClickObject(GameObject.Find("exit"));
		Host.Frame();
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.Equal("IAP_Cancelled", Logged().Last());
	}

	[Fact]
	public void WithoutProductDataUnlockShowsTheNetworkError()
	{
		// Setting IAP_STORE_OFFLINE leaves the store without product data, and the finally clears
		// it again for later tests.
		Environment.SetEnvironmentVariable("IAP_STORE_OFFLINE", "1");
		try
		{
			Open();
			// Without product data the price label has no text, and Unlock logs no IAP_Initiated.
			Assert.Null(Label("price"));
			Host.ClickObject(GameObject.Find("unlockNow"));
			TextMesh message = GameObject.Find("messageText").GetComponent<TextMesh>();
			Assert.Equal("No connection to the store.\nPlease try again later.", message.text);
			Assert.True(message.renderer.enabled);
			Assert.Equal(new[] { "IAP_Prompt" }, Logged());
			Assert.Equal("paywall", Application.loadedLevelName);
		}
		finally { Environment.SetEnvironmentVariable("IAP_STORE_OFFLINE", null); }
	}

	[Fact]
	public void BoughtGamePassesThePaywall()
	{
		Open();
		// With the purchase marked, Unlock goes straight on to levelMenu.
		IAPManager.Instance.MarkPurchasedForTest();
		Host.ClickObject(GameObject.Find("unlockNow"));
		Host.Frame();
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}
}
