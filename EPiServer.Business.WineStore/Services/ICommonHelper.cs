namespace EPiServer.Business.WineStore.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// Compare-list state in cookies, keyed by a meta class name; the methods return int counts.
    /// </summary>
    public interface ICommonHelper
    {
        int SetCompareCookie(string productId, string metaClassName);

        int RemoveProductFromCookie(string productId, string metaClassName);

        IList<int> GetCompareProductsIds(string metaClassName);

        int GetCompareProductsAmount(string metaClassName);
    }
}
