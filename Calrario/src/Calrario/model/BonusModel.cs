/*
 * Plain data holders: a bonus claim's index, money and extra data, and a bonus item's duration,
 * money and claim state.
 */
using Velleza;

namespace Calrario.Model
{
    public class BonusClaimInfo
    {
        public int Index;
        public long Money;
        public Dynamic Extra;
    }

    public class BonusItemModel
    {
        public int Duration;
        public long Money;
        public bool IsClaimed;
        public bool IsCurrent;
    }
}
