/*
 * Hands out one shared AppResource instance through a property, so XAML bindings can reach
 * localized texts.
 */
namespace GroupSMSProMobi
{
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {
        }

        private static AppResource localizedResources = new AppResource();

        public AppResource Localizedresources
        {
            get
            {
                return localizedResources;
            }
        }
    }
}
