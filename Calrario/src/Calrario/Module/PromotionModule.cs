/*
 * Consumes pending promotions on Init, then relays PromotionManager's ready callback to OnReady.
 */
using System;
using Velleza;

namespace Calrario.Module
{
    public class PromotionModule : UISprite, IBindingContext
    {
        public Action<Sprite2D> OnReady;
        public override void Init()
        {
            base.Init();
            Consume();
            // Assigning replaces any earlier handler, so only the most recently initialized module
            // is notified.
            PromotionManager.OnReady = () => {
                OnReady?.Invoke(this);
            };
        }
        public void Consume()
        {
            PromotionManager.Consume();
        }
    }
}
