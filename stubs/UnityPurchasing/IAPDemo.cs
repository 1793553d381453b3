// Stand-in for the IAPDemo sample script shipped with Unity IAP: only the Unity Channel error types the game
// reads with JsonUtility.
using System;

public class IAPDemo
{
    [Serializable]
    public class UnityChannelPurchaseError
    {
        public string error;
        public UnityChannelPurchaseInfo purchaseInfo;
    }

    [Serializable]
    public class UnityChannelPurchaseInfo
    {
        public string productCode;
        public string gameOrderId;
        public string orderQueryToken;
    }
}
