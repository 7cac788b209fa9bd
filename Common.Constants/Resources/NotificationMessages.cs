/*
 * Holds only a lazily created ResourceManager for the NotificationMessages resource and a settable
 * static Culture, with no typed accessors. Callers must pass keys to ResourceManager.GetString
 * themselves.
 */
using System.Globalization;
using System.Resources;

namespace Common.Constants.Resources
{
    public class NotificationMessages
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Common.Constants.Resources.NotificationMessages", typeof(NotificationMessages).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }
    }
}
