namespace EPiServer.Business.WineStore.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// Compare-list state in cookies, keyed by an mcId; the methods return int counts.
    /// </summary>
    public interface ICommonHelper
    {
        int SetCompareCookie(string productId, string mcId);

        int RemoveProductFromCookie(string productId, string mcId);

        IList<int> GetCompareProductsIds(string mcId);

        int GetCompareProductsAmount(string mcId);
    }
}
