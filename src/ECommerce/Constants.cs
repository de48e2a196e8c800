/*
 * Fixed choices for who buys an item and its category.
 */
namespace Intuit.Dalvevik.Ttd.Views.ECommerce
{
    public enum BuyerTypes
    {
        self,
        spouse
    };

    public enum ItemCategories
    {
        per_install,
        per_return        

    }
}
