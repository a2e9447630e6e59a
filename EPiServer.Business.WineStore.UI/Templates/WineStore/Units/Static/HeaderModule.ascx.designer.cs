namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class HeaderModule
    {
        protected Logo logo;

        protected LocalStore localStore;

        protected HeaderCommands headerCommands;

        protected Basket basket;

        protected MainMenu MainMenu;
    }
}
