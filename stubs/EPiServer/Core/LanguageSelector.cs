// Stand-in for the CMS host library (EPiServer.Core): selects the language branch a page is loaded in.
namespace EPiServer.Core
{
    public class LanguageSelector
    {
        public LanguageSelector(string languageBranch)
        {
            LanguageBranch = languageBranch;
        }

        public string LanguageBranch { get; private set; }
    }
}
