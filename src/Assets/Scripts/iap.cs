using UnityEngine;

// In-app purchases: terms names it; the purchase results come through terms.PurchaseSucceed and PurchaseFailed.
public class iap : MonoBehaviour
{
}
