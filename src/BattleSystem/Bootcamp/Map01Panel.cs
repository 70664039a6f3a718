/*
 * First map step of the bootcamp: on entering, it shows a hint about the profile, and dismissing
 * the hint moves on to Map02Panel.
 */
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Navigation;

namespace CYVANO.BattleSystem.Bootcamp {
	public class Map01Panel : CanvasPage {
		public Map01Panel() {
		}

        public override void OnViewDidEnter()
        {
            DialogData dialog = new DialogData("Hey rook, here’s some intel before you continue. Open your PROFILE to check out your RANK, ENERGY and MORE..", DialogPosition.BOTTOM);
            // After a half-second wait, the dialog opens with no backdrop but with backdrop
            // dismissal enabled. Each entry to this page schedules a new dialog.
            PageManager.Wait(0.5f).Then(() =>
            {
                ModalPage page = pageManager.CreateModal("DialogModal", dialog, new ModalOptions()
                {
                    showBackdrop = false,
                    enableBackdropDismiss = true
                });
                page.OnDidDismiss((object data) => pageManager.Push("Map02Panel"));
                page.Present();
            });
        }
	}
}
