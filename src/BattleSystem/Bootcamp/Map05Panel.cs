/*
 * Last map step: half a second after entering, a dialog prompts the first battle, and dismissing
 * it pushes BootcampEndPanel, which ends the Map01 to Map05 chain.
 */
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Navigation;
using UnityEngine;

namespace CYVANO.BattleSystem.Bootcamp {
	public class Map05Panel : CanvasPage {
		public Map05Panel() {
		}

        public override void OnViewDidEnter()
        {
            DialogData dialog = new DialogData("Now get ready.. Hit the BADGE to start your first BATTLE!", DialogPosition.BOTTOM);
            PageManager.Wait(0.5f).Then(() =>
            {
                ModalPage page = pageManager.CreateModal("DialogModal", dialog, new ModalOptions()
                {
                    showBackdrop = false,
                    enableBackdropDismiss = true
                });
                // This is the only map step that leaves the sequence instead of pushing another
                // map panel.
                page.OnDidDismiss((object data) => pageManager.Push("BootcampEndPanel"));
                page.Present();
            });
        }
    }
}
