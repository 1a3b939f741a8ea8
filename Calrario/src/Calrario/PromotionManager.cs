using System;
using System.Collections.Generic;
using Velleza;

namespace Calrario
{
	/// <summary>Promotions the server sends: each is ready when it arrives, and shown as a notice when consumed.</summary>
	public static class PromotionManager
	{
		static readonly Queue<Dynamic> _ready = new Queue<Dynamic>();

		public static Action OnReady;

		public static void Add(Dynamic promotion) {
			_ready.Enqueue(promotion);
			OnReady?.Invoke();
		}

		/// <summary>Shows the oldest ready promotion, if any.</summary>
		public static void Consume() {
			if (_ready.Count > 0) Notification.Singleton?.ShowInformation(_ready.Dequeue());
		}
	}
}
