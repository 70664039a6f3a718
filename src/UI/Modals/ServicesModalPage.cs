/*
 * Opens a services modal and, when given a string, activates the child of Panel/Body with that
 * name; unknown names or a missing body are ignored.
 */
using UnityEngine;

namespace CYVANO.UI.Modals
{
    public class ServicesModalPage : CYVANO.Common.Components.ModalPage
    {
        Transform body;

        public override void OnViewPreLoad()
        {
            body = transform.Find("Panel/Body");
        }

        public override void OnViewDidEnter(object data)
        {
            if (body != null && data is string)
            {
                var target = body.Find((string)data);
                if (target != null)
                {
                    target.gameObject.SetActive(true);
                }
            }
        }
    }
}
