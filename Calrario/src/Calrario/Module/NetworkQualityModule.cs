/*
 * Flags the connection as unstable when GameNetwork reports a packet sent longer ago than
 * LatencyThreshold, and as stable once that flag clears. A two-state machine polled in
 * UpdateBehaviours fires OnStable or OnUnStable only on a transition, not every frame. Init starts
 * stable and fires OnStable once.
 */
using System;
using Velleza;
using Calrario.Net;

namespace Calrario.Module
{
    public class NetworkQualityModule : UISprite, IBindingContext
    {
        public long LatencyThreshold { get; set; }

        public Action<Sprite2D> OnStable;
        public Action<Sprite2D> OnUnStable;

        private const int _stable = 0;
        private const int _unstable = 1;
        private int _state;

        public override void Init()
        {
            base.Init();
            _state = _stable;
            OnStable?.Invoke(this);
        }

        public override void UpdateBehaviours(float time, bool isParentVisible)
        {
            base.UpdateBehaviours(time, isParentVisible);
            switch (_state)
            {
                case _stable:
                    if (GameNetwork.PacketSend)
                    {
                        // This is the elapsed time since the send in Platform.RealTime units, so
                        // LatencyThreshold must use the same unit. E.g. sent at 1000, now 1600,
                        // threshold 500: waitTime 600 exceeds it and the state flips.
                        var waitTime = Platform.RealTime - GameNetwork.PacketSendAt;
                        if (waitTime > LatencyThreshold)
                        {
                            _state = _unstable;
                            OnUnStable?.Invoke(this);
                        }
                    }
                    break;
                case _unstable:
                    if (GameNetwork.PacketSend == false)
                    {
                        OnStable?.Invoke(this);
                        _state = _stable;
                    }
                    break;
            }
        }
    }
}
