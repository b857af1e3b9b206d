/*
 * Drives the full-game purchase screen. Awake wires the named child buttons and stacks four
 * localized text labels. It also asks IAPManager to restore an earlier purchase and jumps to
 * levelMenu if the restore succeeds. Update keeps requesting product data until the full-game
 * product is known, then writes its price into the price object's text meshes whenever the price
 * changes. UnlockNow tries restore and then purchase, and shows a network-error message when
 * product data is missing. Exit returns to mainMenu. Analytics events mark the prompt, initiation,
 * confirmation and cancellation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Paywall : MonoBehaviour 
{
    public Vector2 m_LabelPosition;
    public float m_LabelVerticalOffset;
    public GameObject m_LabelPrefab;
    public Object m_MessageMenuPrefab;
	
	private GameObject m_PriceObject;
    private List<TextMesh> m_Texts = new List<TextMesh>();
    /// <summary>
    /// Sentinel price that stays until Update sees a different product.price, so the text meshes
    /// are rewritten only when the price changes.
    /// </summary>
    private string m_CurrentPrice = "-.-";
    private MessageMenu m_MessageMenu;

    private void Awake()
    {
        LangManager langMan = LangManager.Instance;
        // Children are matched by exact name. A missing price child leaves m_PriceObject null,
        // which Update dereferences once a product is available.
        foreach (Transform t in transform)
        {
            switch (t.name)
            {
                case "unlockNow":
                    foreach (Transform t2 in t.transform)
                    {
                        TextMesh tm = t2.GetComponent<TextMesh>();
                        if (tm != null)
                        {
                            tm.text = langMan.GetTextWithNewLines("paywallUnlock");
                        }
                    }
                    t.GetComponent<GuiBehavior>().OnMouseClick = delegate(GuiBehavior gui)
                    {
                        UnlockNow();
                    };
                    break;
                case "price":
					m_PriceObject = t.gameObject;
                    break;
                case "exit":
                    t.GetComponent<GuiBehavior>().OnMouseClick = delegate(GuiBehavior gui)
                    {
                        Exit();
                    };
                    break;
            }
        }

        AddText(langMan.GetTextWithNewLines("paywallText1"));
        AddText(langMan.GetTextWithNewLines("paywallText2"));
        AddText(langMan.GetTextWithNewLines("paywallText3"));
        AddText(langMan.GetTextWithNewLines("paywallText4"));

        // The prefab must instantiate as a GameObject with a MessageMenu in its hierarchy;
        // UnlockNow uses it for the network-error message.
        m_MessageMenu = (Instantiate(m_MessageMenuPrefab) as GameObject).GetComponentInChildren<MessageMenu>();

        // request the restore, the full game might be purchased...
        IAPManager.Instance.RestoreFullgamePurchase(delegate(bool restoreSuccess)
        {
            if (restoreSuccess)
            {
                Application.LoadLevel("levelMenu");
            }
        });

        Flurry.Instance.LogEvent("IAP_Prompt", false);
        // Both flags are checked so that a request already in flight is not duplicated; Update and
        // UnlockNow repeat the same guard.
        if (!IAPManager.Instance.HasProductsData && !IAPManager.Instance.IsRequestingProductsData)
        {
            IAPManager.Instance.RequestProductsData();
        }
    }

    private void UnlockNow()
    {
        if (IAPManager.Instance.IsFullgamePurchased)
        {
            Application.LoadLevel("levelMenu");
        }
        else
        {
            // Without product data a purchase cannot start, so the player gets a message whose
            // callback is empty, and a fresh request is made.
            if (!IAPManager.Instance.HasProductsData)
            {
                m_MessageMenu.setMessage(LangManager.Instance.GetTextWithNewLines("paywallNetworkError"), delegate(GuiBehavior gui) { });
                m_MessageMenu.show();
                
                if (!IAPManager.Instance.IsRequestingProductsData)
                {
                    IAPManager.Instance.RequestProductsData();
                }
                return;
            }

            // Restore runs first, and the purchase starts only when the restore fails. A failed
            // purchase leaves the player on this screen.
            IAPManager.Instance.RestoreFullgamePurchase(delegate(bool restoreSuccess)
            {
                if (restoreSuccess)
                {
                    Application.LoadLevel("levelMenu");
                }
                else
                {
                    Flurry.Instance.LogEvent("IAP_Initiated", false);
                    IAPManager.Instance.PurchaseFullgame(
                        delegate(bool purchaseSuccess)
                        {
                            if (purchaseSuccess)
                            {
                                Flurry.Instance.LogEvent("IAP_Confirmed", false);
                                Application.LoadLevel("levelMenu");
                            }
                        }
                    );
                }   
            });
        }
    }

    private void Exit()
    {
        Flurry.Instance.LogEvent("IAP_Cancelled", false);
        Application.LoadLevel("mainMenu");
    }

    private void Update()
    {
        IAPProduct product = IAPManager.Instance.ProductFullgameProduct;
		// While the product is not available, a request is made each frame, but only when no data
		// exists and no request is pending.
		if (product == null)
		{
            if (!IAPManager.Instance.HasProductsData && !IAPManager.Instance.IsRequestingProductsData)
            {
                IAPManager.Instance.RequestProductsData();
            }

			return;
		}
		
        if (product.price == m_CurrentPrice)
		{
            return;
		}

        string newText = product.price;
        foreach (Transform t2 in m_PriceObject.transform)
        {
            TextMesh tm = t2.GetComponent<TextMesh>();
            if (tm != null)
            {
                tm.text = newText;
            }
        }

        m_CurrentPrice = product.price;
    }

    private void AddText(string text)
    {
        // Each earlier label pushes this one down by its half height, that half height scaled by
        // lineSpacing, and m_LabelVerticalOffset. For example, one earlier label with extents.y
        // 0.5, lineSpacing 1 and offset 0.2 gives posOffset.y = -1.2.
        Vector2 posOffset = new Vector2(0.0f, 0.0f);

        foreach (var prevText in m_Texts)
        {
            posOffset.y -= prevText.renderer.bounds.extents.y + prevText.renderer.bounds.extents.y * prevText.lineSpacing + m_LabelVerticalOffset;
        }

        GameObject labelObject = Instantiate(m_LabelPrefab, new Vector2(m_LabelPosition.x + posOffset.x, m_LabelPosition.y + posOffset.y), Quaternion.identity) as GameObject;
        TextMesh[] textMeshes = labelObject.GetComponentsInChildren<TextMesh>();
        foreach (var textMesh in textMeshes)
        {
            textMesh.text = text;
        }

        // Only the first TextMesh is tracked for later offsets, so the label prefab needs at least
        // one TextMesh.
        m_Texts.Add(textMeshes[0]);
    }
}
