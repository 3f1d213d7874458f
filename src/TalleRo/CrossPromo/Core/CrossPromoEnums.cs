/*
 * Lifecycle states of the cross-promo feature, held in LittleBitMore.CrossPromoStatus.
 */
namespace TalleRo.CrossPromo.Core
{
    public class CrossPromoEnums
    {
        public enum CrossPromoStatus
        {
            Offline,
            Loading,
            Playing
        }
    }
}
