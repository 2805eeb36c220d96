/*
 * Popup icon type; its init override only forwards to the base setup, adding no behavior.
 */
using UnityEngine;

namespace CrossPromo {
    public class PopupIcon : CrossPromoIcon {

        public PopupIcon () {
        }

        public override void InitCrossPromoIcon (ICrossPromoView controller, float scaleSize) {
            base.InitCrossPromoIcon (controller, scaleSize);
        }
    }
}
