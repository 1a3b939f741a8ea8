/*
 * Queues 100 actions from one producer thread and checks that they run in queue order on the
 * thread named GameThread. The list and set are unlocked because every action runs on that one
 * thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Velleza;
using Xunit;

namespace Tests.Core {
	[Collection("Core")]
	public class CoreThreadingTests {
		[Fact]
		public void ActionsFromAnyThreadRunInOrderOnTheGameThread() {
			var a = CoreDevice.Activity;
			var ran = new List<int>();
			var threads = new HashSet<string>();
			var producer = new Thread(() => {
				for (int i = 0; i < 100; i++) {
					int n = i;
					Threading.RunOnGameThread(() => { ran.Add(n); threads.Add(Thread.CurrentThread.Name); });
				}
			});
			producer.Start();
			// Joining first means all 100 actions are queued before the wait begins.
			producer.Join();
			Assert.True(CoreDevice.Until(() => ran.Count == 100));
			Assert.Equal(Enumerable.Range(0, 100), ran);
			Assert.Equal(new[] { "GameThread" }, threads);
		}
	}
}
