// Stand-in for the app's main looper: one UI thread that runs posted actions in order.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.App
{
    internal static class UiThread
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static readonly Thread thread = Start();

        private static Thread Start()
        {
            var t = new Thread(() => { foreach (var action in queue.GetConsumingEnumerable()) action(); })
            {
                Name = "main",
                IsBackground = true,
            };
            t.Start();
            return t;
        }

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action now when called on the UI thread, else posts it.</summary>
        public static void Run(Action action)
        {
            if (Thread.CurrentThread == thread) action(); else Post(action);
        }
    }
}
