// Stand-in for the platform SDK: billing (products are registered, and every purchase fails:
// unpaid) and the exit dialog (there is none, so it never completes and the game asks itself).
using System;
using UnityEngine;

namespace Gravity.Platform
{
    public class ServiceProviderManager
    {
        public static ServiceProviderManager Instance { get; } = new ServiceProviderManager();

        public ProductCollection Products { get; } = new ProductCollection();

        public event Action<PurchaseArgs> PurchaseSucceeded;
        public event Action<PurchaseArgs, string> PurchaseFailed;
        public event Action<PurchaseArgs> RestoreProductItem;
        public event Action<bool> OnGameExitComplete;

        public void Init()
        {
        }

        /// <summary>
        /// Nothing is paid here: the purchase fails.
        /// </summary>
        public void Purchase(PurchaseArgs args)
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed(args, "unpaid");
            }
        }

        public void ExitGame()
        {
            Debug.Log("ServiceProviderManager.ExitGame");
        }
    }
}
