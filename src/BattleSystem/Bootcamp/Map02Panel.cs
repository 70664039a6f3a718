/*
 * Second map step: half a second after entering, it shows a hint about the menu, and dismissing
 * the hint pushes Map03Panel.
 */
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Navigation;
using UnityEngine;

namespace CYVANO.BattleSystem.Bootcamp {
    public class Map02Panel : CanvasPage {
        public Map02Panel() {
        }

        public override void OnViewDidEnter()
        {
            DialogData dialog = new DialogData("..tap the Radical sign to acces the MENU for features like SETTINGS and ACHIEVEMENTS.", DialogPosition.MIDDLE);
            PageManager.Wait(0.5f).Then(() =>
            {
                // The dialog sits at MIDDLE, unlike the BOTTOM position used by the other map
                // steps, and no backdrop is shown.
                ModalPage page = pageManager.CreateModal("DialogModal", dialog, new ModalOptions()
                {
                    showBackdrop = false,
                    enableBackdropDismiss = true
                });
                page.OnDidDismiss((object data) => pageManager.Push("Map03Panel"));
                page.Present();
            });
        }
    }
}
