/*
 * Runs HttpRequest and TCPSocket against servers on the loopback interface and checks what reaches
 * their callbacks and on which thread. The HTTP server answers each request on its own thread, so
 * a slow request can be held while the others finish. The TCP peer writes split frames to show
 * that packets are reassembled across reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Velleza;
using Xunit;

namespace Tests.Core {
	[Collection("Core")]
	public class CoreNetTests {
		[Fact]
		public void HttpGetsAndPostsOnLoopbackAndCallsBackOnTheGameThread() {
			var a = CoreDevice.Activity;
			// Binding a TcpListener to port 0 picks a free port, which is released again so
			// HttpListener can take it, because its prefix needs an explicit port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using var server = new HttpListener();
			server.Prefixes.Add($"http://127.0.0.1:{port}/");
			server.Start();
			ManualResetEventSlim release = new ManualResetEventSlim(), arrived = new ManualResetEventSlim(), answered = new ManualResetEventSlim();
			new Thread(() => {
				while (server.IsListening) {
					HttpListenerContext c;
					try { c = server.GetContext(); } catch { return; }
					new Thread(() => {
						try {
							var path = c.Request.Url.AbsolutePath;
							// The slow request signals that it arrived and then blocks until
							// released, so it can be cancelled while still in flight.
							if (path == "/slow") { arrived.Set(); release.Wait(); }
							// Echo returns up to 64 bytes of the posted body; other paths return
							// the method name and a non-ASCII character to test UTF-8 decoding.
							byte[] body = path == "/echo" ? new BinaryReader(c.Request.InputStream).ReadBytes(64) : Encoding.UTF8.GetBytes(c.Request.HttpMethod + " ü");
							c.Response.StatusCode = path == "/missing" ? 404 : 200;
							c.Response.OutputStream.Write(body);
							c.Response.Close();
						} catch (System.Exception) {
						}
						if (c.Request.Url.AbsolutePath == "/slow") answered.Set();
					}).Start();
				}
			}) { IsBackground = true }.Start();
			var got = new Dictionary<string, object>();
			string thread = null;
			HttpRequest Start(string path, string post = null, bool binary = false) {
				var r = new HttpRequest { url = $"http://127.0.0.1:{port}/{path}", postData = post, isBinary = binary,
					callback = (url, result) => { thread = Thread.CurrentThread.Name; lock (got) got[url.Split('/').Last()] = result; } };
				r.Start();
				return r;
			}
			var slow = Start("slow");
			Start("text");
			Start("echo", "a=1", true);
			Start("missing");
			// Callbacks for text, echo and missing must arrive. The slow request's callback must
			// never come after Cancel, even once the server answers.
			Assert.True(CoreDevice.Until(() => got.Count == 3) && arrived.Wait(5000));
			slow.Cancel();
			release.Set();
			Assert.True(answered.Wait(5000));
			CoreDevice.Settle();
			Assert.Equal("GET ü", got["text"]);
			Assert.Equal(Encoding.UTF8.GetBytes("a=1"), got["echo"]);
			Assert.Null(got["missing"]);
			Assert.False(got.ContainsKey("slow"));
			Assert.Equal("GameThread", thread);
			server.Stop();
		}

		/// <summary>
		/// Prefixes the UTF-8 text with a two-byte length whose high byte is 0, so it only holds
		/// texts under 256 bytes; "two" becomes 0,3,'t','w','o'.
		/// </summary>
		static byte[] Frame(string text) {
			var bytes = Encoding.UTF8.GetBytes(text);
			return new byte[] { 0, (byte)bytes.Length }.Concat(bytes).ToArray();
		}

		static object Decode(ByteArray b) {
			// Returns null until the length prefix and the whole body are buffered, reading the
			// low length byte at Position+1.
			if (b.Available < 2 || b.Available < 2 + b.Buffer[b.Position + 1]) return null;
			return new Dynamic { ["m"] = b.ReadUTF(b.readShort()) };
		}

		[Fact]
		public void TcpPacketsSpanReadsWritesFlushAndOnlyThePeerClosingDisconnects() {
			var a = CoreDevice.Activity;
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			int port = ((IPEndPoint)server.LocalEndpoint).Port;
			var log = new List<string>();
			TCPSocket Connect(string name) {
				var s = new TCPSocket { decodePacket = Decode, onConnect = () => log.Add(name + ":connect"),
					onPacket = p => log.Add(name + ":" + p["m"]), onDisconnect = () => log.Add(name + ":disconnect") };
				s.connect("127.0.0.1", port);
				return s;
			}
			var sock = Connect("a");
			using var peer = server.AcceptTcpClient();
			var stream = peer.GetStream();
			Assert.True(CoreDevice.Until(() => log.Count == 1));
			byte[] two = Frame("two");
			// The first write holds "one" and the first three bytes of "two", so only "one" is
			// decoded until the last two bytes arrive.
			stream.Write(Frame("one").Concat(two.Take(3)).ToArray());
			Assert.True(CoreDevice.Until(() => log.Count == 2));
			stream.Write(two.Skip(3).ToArray());
			Assert.True(CoreDevice.Until(() => log.Count == 3));
			for (int i = 0; i < 3; i++) {
				var packet = new ByteArray(16);
				// Each frame of "w0" to "w2" is 4 bytes, so the peer must read exactly 12 bytes in
				// write order.
				packet.WriteBytes(Frame("w" + i), 0, 4);
				sock.write(packet);
			}
			var written = new byte[12];
			for (int n = 0; n < 12;) n += stream.Read(written, n, 12 - n);
			Assert.Equal(Frame("w0").Concat(Frame("w1")).Concat(Frame("w2")), written);
			peer.Close();
			Assert.True(CoreDevice.Until(() => log.Count == 4));

			var closed = Connect("b");
			using var peer2 = server.AcceptTcpClient();
			Assert.True(CoreDevice.Until(() => log.Count == 5));
			// Closing locally gives no onDisconnect. The peer reads end of stream, and the late
			// frame it sends is never delivered.
			closed.close();
			peer2.ReceiveTimeout = 5000;
			Assert.Equal(0, peer2.GetStream().Read(new byte[1]));
			peer2.GetStream().Write(Frame("late"));
			peer2.Close();
			CoreDevice.Settle();
			Assert.Equal(new[] { "a:connect", "a:one", "a:two", "a:disconnect", "b:connect" }, log);
			server.Stop();
		}
	}
}
