// Stand-in for the Gley ads plug-in's no-ads payment handler interface.
using UnityEngine.Events;

namespace GleyPlugins.Torvotor
{
    public interface INoAdsPayments
    {
        void StartNoAdsPayment(UnityAction<bool> result);

        void RestorePurchases();
    }
}
