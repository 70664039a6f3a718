using System;

namespace CYVANO.MapSystem
{
    /// <summary>
    /// When an object was last notified.
    /// </summary>
    public class MapNotificationEntry
    {
        public object obj;
        public DateTime registered;

        public MapNotificationEntry(object obj, DateTime registered)
        {
            this.obj = obj;
            this.registered = registered;
        }
    }
}
