/*
 * Defines event delegate shapes for UI components, plus protected helpers that raise those events
 * with this component as the sender.
 */
using System;


using UnityEngine;
using UnityEngine.EventSystems;

using CYVANO.Common.Navigation;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Components
{
    public class BaseComponent : MonoBehaviour
    {
        public delegate void BaseEvent(System.Object sender);
        /// <summary>
        /// target defaults to null, so handlers must accept clicks that carry no target object.
        /// </summary>
        public delegate void ClickEvent(System.Object sender, UnityEngine.Object target = null);
        public delegate void DataEvent<T>(System.Object sender, T data);
        public delegate void ChangeEvent<T>(System.Object sender, T newValue, T oldValue);

        protected virtual void DispatchEvent(BaseEvent evt)
        {
            // A null delegate means no subscribers, so dispatching does nothing instead of
            // throwing.
            if (evt != null) evt.Invoke(this);
        }

        protected virtual void DispatchClickEvent(ClickEvent evt, UnityEngine.Object target = null)
        {
            if (evt != null) evt.Invoke(this, target);
        }

        protected virtual void DispatchDataEvent<T>(DataEvent<T> evt, T data)
        {
            if (evt != null) evt.Invoke(this, data);
        }

        protected virtual void DispatchChangeEvent<T>(ChangeEvent<T> evt, T newValue, T oldValue)
        {
            if (evt != null) evt.Invoke(this, newValue, oldValue);
        }
    }
}
