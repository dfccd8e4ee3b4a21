// Stand-in for the app-store in-app purchase plug-in used by the Unlock popup (Public/Unlock.cs): an IAPButton on the
// popup's buy button asks the Store for its product when clicked and runs its inspector events with the answer
// (onPurchaseComplete -> Unlock.Unlock1/Unlock2(credits), onPurchaseFailed -> Unlock.FailedPurchase). There is no store
// here: every purchase answers unpaid. Only a test's own call to Store.AnswerPaidForTest() makes the next answer paid.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Store
{
    static bool paidForTest;

    public static void AnswerPaidForTest()
    {
        paidForTest = true;
    }

    public static bool Purchase(string productId)
    {
        bool paid = paidForTest;
        paidForTest = false;
        return paid;
    }
}

public class IAPButton : MonoBehaviour
{
    public string productId;
    public UnityEvent onPurchaseComplete = new UnityEvent();
    public UnityEvent onPurchaseFailed = new UnityEvent();

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(PurchaseProduct);
    }

    void PurchaseProduct()
    {
        if (Store.Purchase(productId)) onPurchaseComplete.Invoke();
        else onPurchaseFailed.Invoke();
    }
}
