/*
 * Lets an item supply its own key; LookupList rebuilds its pairs from these keys after loading.
 */
namespace QuanoRen.Core.Helpers.Utilities
{
    public interface IHasKey<TKey>
    {
        TKey GetKey();
    }
}
