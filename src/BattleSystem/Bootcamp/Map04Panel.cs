/*
 * Fourth map step: half a second after entering, it shows a dialog about the common badge types,
 * then pushes Map05Panel when the dialog is dismissed.
 */
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Navigation;
using UnityEngine;

namespace CYVANO.BattleSystem.Bootcamp {
	public class Map04Panel : CanvasPage {
		public Map04Panel() {
		}

        public override void OnViewDidEnter()
        {
            DialogData dialog = new DialogData("You will mostly cross REACTIVE, TRANSITION and PRECIOUS BADGES. Catch these to gain ENERGY and XP.", DialogPosition.BOTTOM);
            PageManager.Wait(0.5f).Then(() =>
            {
                // Same modal options as the other map steps: no backdrop, with backdrop dismissal
                // enabled.
                ModalPage page = pageManager.CreateModal("DialogModal", dialog, new ModalOptions()
                {
                    showBackdrop = false,
                    enableBackdropDismiss = true
                });
                page.OnDidDismiss((object data) => pageManager.Push("Map05Panel"));
                page.Present();
            });
        }
    }
}
