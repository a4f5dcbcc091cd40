/*
 * Callbacks report either a price text or a failure reason, separately for one-year and lifetime
 * prices.
 */
using System;

namespace norreria.Logic
{
    public interface IPriceListener
    {
        void PriceReceivedOneYear(String priceTxt);
        void PriceNotReceivedOneYear(String reason);

        void PriceReceivedLifeTime(String priceTxt);
        void PriceNotReceivedLifeTime(String reason);

    }
}
