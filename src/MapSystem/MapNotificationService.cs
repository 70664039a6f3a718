/*
 * Throttles map notifications: each object triggers at most one notification per 120 s, and
 * notifications for different objects are spaced more than 5 s apart. A forced call bypasses both
 * limits. Entries older than 120 s are pruned at the start of every Notify.
 */
using System;
using System.Collections.Generic;
using CYVANO.Common.DesignPatterns;
using UnityEngine;

namespace CYVANO.MapSystem
{
    public class MapNotificationService : Singleton<MapNotificationService>
    {
        public List<MapNotificationEntry> notificationRegistry = new List<MapNotificationEntry>();
        DateTime lastNotification;
        int minimumPauseTime = 5;
        int maximumStorageTime = 120;
        public MapNotificationBehaviour mapNotificationBehaviour;

        void Start()
        {
            mapNotificationBehaviour = FindObjectOfType<MapNotificationBehaviour>();
        }

        public void Notify(object obj, bool force = false)
        {
            Cleanup();

            if (force)
            {
                mapNotificationBehaviour.Notify();
                return;
            }

            // Lookup by reference equality. A registered object is ignored until its entry ages
            // out, so A at 0 s and again at 60 s notifies once, but at 121 s it notifies again.
            MapNotificationEntry mapNotificationEntry = notificationRegistry.Find((MapNotificationEntry notificationEntry) =>
            {
                return notificationEntry.obj == obj;
            });

            if (mapNotificationEntry == null)
            {
                notificationRegistry.Add(new MapNotificationEntry(obj, DateTime.Now));
                // lastNotification starts at DateTime.MinValue, so the first call always passes.
                // An object arriving inside the pause is still registered, so it stays silent for
                // 120 s.
                if ((DateTime.Now - lastNotification).TotalSeconds > minimumPauseTime)
                {
                    mapNotificationBehaviour.Notify();
                    lastNotification = DateTime.Now;
                }
            }
        }

        void Cleanup()
        {
            List<MapNotificationEntry> toRemove = notificationRegistry.FindAll((MapNotificationEntry notificationEntry) =>
            {
                return (DateTime.Now - notificationEntry.registered).TotalSeconds > maximumStorageTime;
            });

            toRemove.ForEach((MapNotificationEntry notificationEntry) =>
            {
                notificationRegistry.Remove(notificationEntry);
            });
        }
    }
}
