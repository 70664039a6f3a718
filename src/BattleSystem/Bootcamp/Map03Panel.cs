/*
 * Third map step: after a half-second delay, it shows a dialog about exclusive badges, and
 * dismissing it pushes Map04Panel.
 */
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Navigation;
using UnityEngine;

namespace CYVANO.BattleSystem.Bootcamp {
    public class Map03Panel : CanvasPage {
        public Map03Panel() {
        }

        public override void OnViewDidEnter()
        {
            DialogData dialog = new DialogData("If you’re lucky you’ll run into one of these EXCLUSIVE BADGES. Defeat them to win tickets, meet & greets and merchandise.", DialogPosition.BOTTOM);
            PageManager.Wait(0.5f).Then(() =>
            {
                ModalPage page = pageManager.CreateModal("DialogModal", dialog, new ModalOptions()
                {
                    showBackdrop = false,
                    enableBackdropDismiss = true
                });
                // Each entry to this page schedules a new dialog, and each dismissal of that
                // dialog pushes Map04Panel.
                page.OnDidDismiss((object data) => pageManager.Push("Map04Panel"));
                page.Present();
            });
        }
    }
}
