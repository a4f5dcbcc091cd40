/*
 * Contract for refreshing statistics; callers omitting the argument pass sendRequest true.
 */
using System;

namespace norreria.Logic
{
    public interface IStatisticHolder
    {
        void UpdateStatistics(Boolean sendRequest = true);
    }
}
