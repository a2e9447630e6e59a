/*
 * Contract that maps a translation key, such as "/WineStore/Service/NoCatalogNode", to text.
 */
namespace EPiServer.Business.WineStore.Services
{
    public interface ILanguageManager
    {
       string Translate(string key);
    }
}
