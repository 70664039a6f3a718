/*
 * Shared list of the long-press buttons currently held down. Remove drops one matching entry, and
 * PressedCount counts entries rather than distinct buttons.
 */
using System.Collections.Generic;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Behaviours {
    public class ButtonLongPressRegistry : Singleton<ButtonLongPressRegistry> {
        public List<ButtonLongPress> buttons = new List<ButtonLongPress>();

        public void Register(ButtonLongPress button) {
            this.buttons.Add(button);
        }

        public void Unregister(ButtonLongPress button) {
            this.buttons.Remove(button);
        }

        public int PressedCount() {
            return this.buttons.Count;
        }
    }
}
