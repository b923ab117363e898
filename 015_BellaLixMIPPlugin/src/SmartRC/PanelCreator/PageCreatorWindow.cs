using System.Windows;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// The page creator for a panel page; it reaches the server at baseUrl with the credentials
    /// for the commands of its buttons.
    /// </summary>
    public class PageCreatorWindow : Window
    {
        private readonly PanelPage _panelPage;
        private readonly string _baseUrl;
        private readonly string _username;
        private readonly string _password;
        private readonly bool _httpAuthenticationNeeded;

        public PageCreatorWindow(PanelPage panelPage, string baseUrl, string username, string password, bool httpAuthenticationNeeded)
        {
            _panelPage = panelPage;
            _baseUrl = baseUrl;
            _username = username;
            _password = password;
            _httpAuthenticationNeeded = httpAuthenticationNeeded;
            Title = "Smart RC Page Creator - " + (string.IsNullOrEmpty(panelPage.PageTitle) ? "new page" : panelPage.PageTitle);
            Width = 900;
            Height = 650;
        }
    }
}
