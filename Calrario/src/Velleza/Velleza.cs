/*
 * Provides the Android side of a game: a soft-keyboard dialog driven by the static Keyboard
 * settings, the activity that hosts the game view and forwards lifecycle, back and intent events,
 * and HTTP and TCP networking that run on thread-pool threads. Work from the UI thread and from
 * worker threads reaches game code only through the Threading queue, and the game loop runs that
 * queue by calling ProcessGameThreadMethods. Keyboard.Show builds a KeyboardDialog on the UI
 * thread from the static fields. The dialog's submit, return key and dismiss paths all queue
 * Keyboard._Complete, which records the text or a cancel and then fires the one stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Java.Net;
using Javax.Net.Ssl;

using Application = Android.App.Application;
using Bundle = Android.OS.Bundle;
using Color = Android.Graphics.Color;
using Debug = System.Diagnostics.Debug;
using Stream = System.IO.Stream;
using Uri = Android.Net.Uri;

namespace Velleza {
	/// <summary>
	/// Dialog pinned to the bottom of the screen. Each Keyboard.Show creates a new one, and it
	/// reads the static Keyboard fields when it is built and when it is shown.
	/// </summary>
	internal class KeyboardDialog : Android.App.Dialog {
		private KeyboardEditText _editText;
		private Button _button;
		/// <summary>
		/// Set once a submit or editor action has already queued a completion, so the dismiss
		/// handler does not queue a second, cancelling one.
		/// </summary>
		private bool _dontCancel;
		private View _contentView;
		/// <summary>
		/// Expected text length after the current edit, taken from BeforeTextChanged and compared
		/// in AfterTextChanged.
		/// </summary>
		private int _keyCount;

		public KeyboardDialog(bool showTextBar = true) : base(GameActivity.I) {
			Window.SetGravity(GravityFlags.Bottom);
			Window.RequestFeature(WindowFeatures.NoTitle);
			Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
			// When AutoClose is off the window gets the NotTouchable flag, and no dismiss handler
			// is attached below.
			if (!Keyboard.AutoClose) {
				Window.SetFlags(WindowManagerFlags.NotTouchable, WindowManagerFlags.NotTouchable);
			}
			SetContentView(_contentView = CreateSoftInputView(showTextBar));
			// -1 and -2 are MatchParent width and WrapContent height, so the bar spans the screen
			// and is only as tall as its content.
			Window.SetLayout(-1, -2);
			Window.ClearFlags(WindowManagerFlags.DimBehind);
			if ((int)Build.VERSION.SdkInt >= 19) {
				Window.ClearFlags(WindowManagerFlags.TranslucentNavigation);
				Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
			}
			bool cancel = Keyboard.AutoClose;
			 SetCanceledOnTouchOutside(cancel);
			// With AutoClose, any pointer-down reported by TouchListener dismisses the dialog.
			// Without a submit, that dismissal ends in _Complete(null), which marks the input as
			// canceled.
			if (cancel) {
				TouchListener.PointerDownEvent += Dismiss;
				DismissEvent += delegate {
					TouchListener.PointerDownEvent -= Dismiss;
					if (Keyboard.Dialog != this) return; // replaced by a later Show, which owns the callback
					Keyboard.Dialog = null;
					Keyboard.Visible = false;
					if (!_dontCancel) {
						Threading.RunOnGameThread(() => {
							Keyboard._Complete(null);
						});
					}
				};
			}
			_editText.RequestFocus();
		}

		/// <summary>
		/// Example: AutoCorrect true with KeyboardType.Email gives TextFlagAutoCorrect | ClassText
		/// | TextVariationEmailAddress. Any type not listed, such as Normal, gets plain ClassText.
		/// </summary>
		static int BuildInputType() {
			int type;
			if (Keyboard.AutoCorrect) {
				type = (int)Android.Text.InputTypes.TextFlagAutoCorrect;
			} else {
				type = (int)Android.Text.InputTypes.TextFlagNoSuggestions;
			}
			switch (Keyboard.Type) {
				case KeyboardType.Numeric: 
					type |= (int)Android.Text.InputTypes.ClassNumber;
					break;
				case KeyboardType.Email: 
					type |= (int)(Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress);
					break;
				case KeyboardType.Url:
					type |= (int)(Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationUri);
					break;
				default: 
					type |= (int)Android.Text.InputTypes.ClassText;
					break;
			}
			return type;
		}
		
		/// <summary>
		/// Continue maps to ImeAction.None, and any unlisted value stays Unspecified. The
		/// editor-action handler treats both as a cancel, so those keys end input without saving
		/// the text.
		/// </summary>
		static ImeAction BuildReturnType() {
			ImeAction returnType = ImeAction.Unspecified;
			switch (Keyboard.ReturnKeyType) {
				case ReturnKeyType.Done: 
					returnType = ImeAction.Done;
					break;
				case ReturnKeyType.Next: 
					returnType = ImeAction.Next;
					break;
				case ReturnKeyType.Continue: 
					returnType = ImeAction.None;
					break;
				case ReturnKeyType.Send: 
					returnType = ImeAction.Send;
					break;
				case ReturnKeyType.Search:
					returnType = ImeAction.Search;
					break;
			}
			return returnType;
		}

		public void SetupAndShow(bool showTextBar = true) {
			// The field is filled only when Keyboard.Text is non-null. Otherwise the freshly built
			// dialog starts empty.
			if (Keyboard.Text != null) {
				_editText.Text = Keyboard.Text;
			}
			if (Keyboard.PlaceHolder != null) {
				_editText.Hint = Keyboard.PlaceHolder;
			}
			_editText.InputType = (Android.Text.InputTypes)BuildInputType();
			// NoFullscreen stops the IME from switching to its full-screen extracted editor, so
			// the bar stays visible.
			_editText.ImeOptions = BuildReturnType() | (ImeAction)ImeFlags.NoFullscreen;
			_editText.Clickable = true;
			if (Keyboard.ButtonText != null) {
				_button.Text = Keyboard.ButtonText;
			}
			if (_editText.Text != null) {
				 // Places the cursor after any preset text.
				 _editText.SetSelection(_editText.Text.Length);
			}
			// A MaxLength of 0 means no length filter is installed.
			if (Keyboard.MaxLength != 0) _editText.SetFilters(
				new Android.Text.IInputFilter[] {
					new Android.Text.InputFilterLengthFilter(Keyboard.MaxLength) 
				});
			Show();
		}

		public View CreateSoftInputView(bool showTextBar = true) {
			var contentView = new RelativeLayout(GameActivity.I) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
			 contentView.SetBackgroundColor(Color.White);
				
			_editText = new KeyboardEditText(this);
			 _editText.SetHintTextColor(new Color(0, 0, 0, 97));
			// Each time the field gains focus, the window asks for the soft keyboard to be shown.
			_editText.FocusChange += delegate(object sender, View.FocusChangeEventArgs e) {
				if (_editText != null && e.HasFocus) {
					Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
				}
			};
			_editText.EditorAction += delegate(object sender, TextView.EditorActionEventArgs e) {
				switch (e.ActionId) {
					case ImeAction.Unspecified:
					case ImeAction.None:
						// Queues a cancel; the typed text is not passed on.
						Threading.RunOnGameThread(() => {
							Keyboard._Complete(null);
						});
						break;
					case ImeAction.Search:
					case ImeAction.Send:
					case ImeAction.Next:
					case ImeAction.Done:
						string text = _editText.Text;
						Threading.RunOnGameThread(() => {
							Keyboard._Complete(text);
						});
						break;
				}
				 Dismiss();
				// Marks this dismissal as already handled, because a completion has just been
				// queued.
				_dontCancel = true;
			};
			_editText.BeforeTextChanged += delegate(object sender, Android.Text.TextChangedEventArgs e) {
				// Expects a single character inserted at the start position. Example: with "ab",
				// typing "c" gives start 2, so _keyCount is 3 and the new length 3 matches.
				_keyCount = e.Start + 1;
			};			
			_editText.AfterTextChanged += delegate {
				int count = _editText.Text.Length;
				// If the length does not match, the change is flagged. Example: dictating "hello"
				// into an empty field gives _keyCount 1 against length 5, which sets
				// VoiceSpeechUsed. Any other non-matching change, such as removing the last
				// character, sets it too.
				if (count > 0 && _keyCount != count) {
					Keyboard.VoiceSpeechUsed = true;
				}
				if (Keyboard.ChangeCallback != null) {
					// Runs directly on the UI thread, not through the game-thread queue.
					Keyboard.ChangeCallback(_editText.Text);
				}
			};
			RelativeLayout.LayoutParams layoutParams =
				new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.WrapContent);
			 layoutParams.AddRule(LayoutRules.CenterVertical);
			 layoutParams.AddRule(LayoutRules.LeftOf,
				1057292290);
			 _editText.LayoutParameters = layoutParams;
			 contentView.AddView(_editText);
				
			_button = new Button(GameActivity.I);
			// The id the text field's LeftOf rule names.
			_button.Id = 1057292290;
			if (Keyboard.ButtonText != null) {
				_button.Text = Keyboard.ButtonText;
			}
			_button.Click += delegate {
				// The flag is set before Dismiss so that the dismiss handler sees the submit as
				// already reported.
				_dontCancel = true;
				Dismiss();
				string text = _editText.Text;
				Threading.RunOnGameThread(() => {
					Keyboard._Complete(text);
				});
			};
			layoutParams =
				new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
					ViewGroup.LayoutParams.WrapContent);
			 layoutParams.AddRule(LayoutRules.CenterVertical);
			 layoutParams.AddRule(LayoutRules.AlignParentRight);
			 _button.LayoutParameters = layoutParams;
			 _button.SetBackgroundColor(Color.Transparent);
			 contentView.AddView(_button);
			// The same views are built either way. Only the padding differs: 16 on every side with
			// the text bar, and a large negative inset without it.
			if (showTextBar) {
				contentView.SetPadding(16, 16, 16, 16);
			} else {
				contentView.SetPadding(-300, -300, -300, -300);
			}
			return contentView;
		}
	}

	/// <summary>
	/// Static settings read by the next KeyboardDialog, plus the result state (Text, Canceled,
	/// Visible, VoiceSpeechUsed) written back when input ends.
	/// </summary>
	public static class Keyboard {
		public static KeyboardType Type = KeyboardType.Normal;
		public static ReturnKeyType ReturnKeyType = ReturnKeyType.Done;
		public static String ButtonText = "Ok";
		public static String Text;
		public static String PlaceHolder;
		public static bool Fixed;
		public static int MaxLength;
		public static bool AutoCorrect = true;
		public static bool AutoClose = true;
		public static int MinLength;
		public static bool VoiceSpeechUsed;

		public static bool Visible {
			get;
			internal set;
		}

		public static bool Canceled {
			get; 
			internal set;
		}

		internal static KeyboardDialog Dialog;
		internal static Action<int> OnKeyboardShow;
		internal static Action Callback;
		internal static Action<string> ChangeCallback;
		
		/// <summary>
		/// Runs on the UI thread. Any open dialog is dismissed, with exceptions ignored. The stored
		/// callbacks are then overwritten, so a callback passed to an earlier Show that has not yet
		/// completed is dropped and never invoked.
		/// </summary>
		public static void Show(Action callback = null, Action<string> changeCallback = null, bool showTextBar = true, Action<int> onKeyboardShow = null) {
			GameActivity.I.RunOnUiThread(() => {
				if (Dialog != null) {
					try {
						Dialog.Dismiss();
						Dialog = null;
					} catch (Exception) {
					}
				}
				OnKeyboardShow = onKeyboardShow;
				Callback = callback;
				ChangeCallback = changeCallback;
				Canceled = false;
				Keyboard.Visible = true;
				VoiceSpeechUsed = false;
				Dialog = new KeyboardDialog(showTextBar);
				Dialog.SetupAndShow(showTextBar);
			});
		}
		
		/// <summary>
		/// Completes synchronously on the caller's thread, with a null text that marks the input as
		/// canceled. It does nothing unless the keyboard is visible and a dialog exists.
		/// </summary>
		internal static void HideAndCallback() {
			if (Visible && Dialog != null) {
				Dialog.Dismiss();
				Keyboard._Complete(null);
			}
		}

		/// <summary>
		/// A null text means canceled and leaves Text unchanged. Both callbacks are cleared after
		/// the call, so each Show's callback fires at most once.
		/// </summary>
		internal static void _Complete(string text) {
			Visible = false;
		    if (text != null) {
		    	Text = text;
		    	Canceled = false;
		    } else {
		    	Canceled = true;
		    }
		    if (Callback != null) {
		    	Callback();
		    }
			Callback = null;
			ChangeCallback = null;
		}

		/// <summary>
		/// Only dismisses the dialog. Any completion comes from the dialog's dismiss handler, which
		/// is attached only when AutoClose is on.
		/// </summary>
		public static void _Dismiss() {
			VoiceSpeechUsed = false;
			if (Dialog != null) Dialog.Dismiss();
		}
	}
	
	/// <summary>
	/// Single activity hosting the game. Most hooks into its lifecycle are exposed as static events
	/// for other code to subscribe to.
	/// </summary>
	public class GameActivity : Android.App.Activity {

		public static Game Game;
		public GameView GameView;
		public static GameActivity I {
			get; internal set;
		}
		public delegate void OnCreateEvent(Android.OS.Bundle savedInstanceState);
		public static event OnCreateEvent CreateEvent;
		protected override void OnCreate(Bundle savedInstanceState) {
			// Forces en-US for the current thread and as the default for new threads, so number
			// and date formatting does not vary with the device locale.
			var culture = new CultureInfo("en-US");
			CultureInfo.DefaultThreadCurrentUICulture = culture;
			CultureInfo.DefaultThreadCurrentCulture = culture;
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
			I = this;
			RequestWindowFeature(WindowFeatures.NoTitle);
			Window.DecorView.SystemUiVisibility = StatusBarVisibility.Hidden;
			SetImmersive();
			base.OnCreate(savedInstanceState);
			// CreateEvent subscribers run before the game view exists.
			if (CreateEvent != null) CreateEvent(savedInstanceState);
			var am = GetSystemService(Context.ActivityService) as Android.App.ActivityManager;
			// ReqGlEsVersion packs the major version in the high 16 bits, so 0x20000 means OpenGL
			// ES 2.0. On older devices no GameView is created.
			if (am.DeviceConfigurationInfo.ReqGlEsVersion >= 0x20000) {
				GameView = new GameView(this);
				SetContentView(GameView);
			}
		}

		public delegate void OnDeepLinkEvent(Android.Content.Intent intent);
		public static event OnDeepLinkEvent DeepLinkEvent;
		protected override void OnNewIntent(Intent intent) {
			base.OnNewIntent(intent);
			// Only intents whose data carries both a host and a query string reach DeepLinkEvent.
			if (intent.Data ==  null || intent.Data.Host == null || intent.Data.Query == null) return;
			
			if (DeepLinkEvent != null) DeepLinkEvent(intent);
		}

		public Android.Content.Intent GetIntent() {
			return Intent;
		}
		
		public override void OnWindowFocusChanged(bool hasFocus) {
			base.OnWindowFocusChanged(hasFocus);
			// Reapplies the immersive flags each time the window regains focus.
			if (hasFocus) SetImmersive();
		}

		public delegate void OnActivityResultEvent(int requestCode, Android.App.Result resultCode, Android.Content.Intent data);
		public static event OnActivityResultEvent ActivityResultEvent;

		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data) {
			base.OnActivityResult(requestCode, resultCode, data);
			if (ActivityResultEvent != null) ActivityResultEvent(requestCode, resultCode, data);
		}

		/// <summary>
		/// Hides the status and navigation bars on API 19 and later. Any exception while setting
		/// the flags is ignored.
		/// </summary>
		void SetImmersive() {
			try {
				if ((int)Build.VERSION.SdkInt >= 19) {
					Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(
						SystemUiFlags.LayoutStable |
						SystemUiFlags.LayoutHideNavigation |
						SystemUiFlags.LayoutFullscreen |
						SystemUiFlags.HideNavigation |
						SystemUiFlags.Fullscreen |
						SystemUiFlags.ImmersiveSticky);
				}
			} catch {}
		}

		public delegate void OnPauseEvent();
		public static event OnPauseEvent PauseEvent;
		public delegate void OnResumeEvent();
		public static event OnResumeEvent ResumeEvent;
		public delegate void OnDestroyEvent();
		public static event OnDestroyEvent DestroyEvent;

		public static bool IsPaused { get; internal set; }

		protected override void OnPause() {
			base.OnPause();
			IsPaused = true;
			Platform.Pause();
			if (PauseEvent != null) PauseEvent();
		}

		protected override void OnResume() {
			base.OnResume();
			I = this;
			IsPaused = false;
			Platform.Resume();
			if (ResumeEvent != null) ResumeEvent();
		}

		protected override void OnDestroy() {
			if (DestroyEvent != null) DestroyEvent();
			base.OnDestroy();
			// After the destroy subscribers and the base call, the whole process exits.
			Java.Lang.JavaSystem.Exit(0);
		}

		public static event System.Action BackPressedEvent;
		public override  void OnBackPressed() {
			try {
				if (BackPressedEvent != null && BackPressedEvent.GetInvocationList().Length > 0) {
					BackPressedEvent();
				}
				// The game decides on the game thread whether it handled Back. Only when
				// BackPressed returns false does the default handling run, back on the UI thread.
				// If the game is not initialized, Back only raises BackPressedEvent.
				if (GameActivity.Game != null && GameView.GameInitialized) {
					Threading.RunOnGameThread(() => {
						if (!Game.BackPressed()) {
							RunOnUiThread(() => {
								try {
									base.OnBackPressed();
								} catch(Exception) {
								}
							});
						}
					});
				}
			} catch (Exception) {
			}
		}
	}

	/// <summary>
	/// One-shot HTTP GET or POST. The result is delivered to callback on the game thread as a
	/// string, a byte array, or null.
	/// </summary>
	public class HttpRequest {
		private HttpURLConnection connection;
		
		public String url;
		public System.Action<string,object> callback;
		public String postData = null;
		public bool cache;
		public bool canceled;
		public bool isBinary = false;
		
		public void Start() {
			ThreadPool.QueueUserWorkItem(Run);
		}
		
		/// <summary>
		/// Disconnecting aborts a connection that is still transferring. Once canceled, no callback
		/// is delivered.
		/// </summary>
		public void Cancel() {
			if (!canceled) {
				canceled = true;
				if (connection != null) {
					try {
						connection.Disconnect();
					} catch (Exception) {
					}
				}
			}
		}

		void Run(object state) {
			if (canceled) return;
			byte[] response = null;
			try {
				const string sslPrefix = "https:";
				var requestUrl = url.StartsWith("//") ? sslPrefix + url : url;

				// On API 19 and below, the connection is cast to HttpsURLConnection and given a
				// TLSSocketFactory.
				if ((int)Build.VERSION.SdkInt <= 19) {
					connection = (HttpsURLConnection) new URL(requestUrl).OpenConnection();
				} else {
					connection = (HttpURLConnection) new URL(requestUrl).OpenConnection();
				}
				if ((int)Build.VERSION.SdkInt <= 19) {
					(connection as HttpsURLConnection).SSLSocketFactory = new TLSSocketFactory();
				}
				// A non-null postData turns the request into a POST, with its UTF-8 bytes as the
				// body and their byte count as Content-Length.
				if (postData != null) {
					connection.DoOutput = true;
					connection.RequestMethod = "POST";
					byte[] bytes = Encoding.UTF8.GetBytes(postData);
					connection.SetRequestProperty("Content-Length", string.Format("{0}", bytes.Length));
					using (MemoryStream ms = new MemoryStream(bytes)) {
						 ms.CopyTo(connection.OutputStream);
					}
					 connection.OutputStream.Flush();
				}
				
				// Only a 200 response is read. Any other status, and any exception, leaves
				// response null.
				if ((int)connection.ResponseCode == 200 && !canceled) {
					using (MemoryStream ms = new MemoryStream()) {
						 connection.InputStream.CopyTo(ms);
						response = ms.ToArray();
					}
				}
			} catch (Exception) {
			} finally {
				connection?.Disconnect();
			}
			if (!canceled) {
				Threading.RunOnGameThread(() => {
					this.Complete(response);
				});
			}
		}

		protected void Complete(byte[] result) {
			if (!canceled && callback != null) {
				// The body is decoded as UTF-8 unless isBinary is set. Clearing callback
				// afterwards limits delivery to a single call.
				if (result != null) callback(url, !isBinary ? Encoding.UTF8.GetString(result) : (object)result); else callback(url, null);
			}
			callback = null;
		}
	}

	/// <summary>
	/// TCP client whose blocking reads run on a pool thread and whose writes are drained by a
	/// single flush worker. All events are raised on the game thread.
	/// </summary>
	public class TCPSocket {
		private Java.Net.Socket socket;
		private bool closed;
		private bool flushing;
		private List<ByteArray> writeBuffers = new List<ByteArray>();
		private Stream input;
		private Stream output;

		private const int CONNECT = 0;
		private const int DISCONNECT = 1;
		private const int PACKET = 2;
		
		public Action onConnect;
		public Action onDisconnect;
		public Action onError;
		public Action<Dynamic> onPacket;
		public Func<ByteArray, object> decodePacket;

		public void connect(string host, int port) {
			ThreadPool.QueueUserWorkItem(loop, new object[] { host, port});
		}

		internal void loop(object state) {
			try {
				string host = (string)((object[])state)[0];
				int port = (int)((object[])state)[1];
				socket = new Java.Net.Socket(host, port);
				// A read that blocks for 30000 ms throws. The catch below turns that into a
				// disconnect.
				socket.SoTimeout = 30000;
				socket.TcpNoDelay = true;
				socket.KeepAlive = true;
				input = socket.InputStream;
				output = socket.OutputStream;
				PostEvent(CONNECT);
				ByteArray input_buffer = new ByteArray(128 * 1024);
				Dynamic packet;
				while (!closed) {
					input_buffer.EnsureCapacity(128);
					// Appends into the free space after Length, so bytes of a partial packet kept
					// from an earlier read stay in front of the new data.
					int read = input.Read(input_buffer.Buffer, input_buffer.Length, input_buffer.Capacity - input_buffer.Length);
					if (read <= 0) break;
					input_buffer.Length += read; 
					if(decodePacket !=null && onPacket !=null){
						// Decodes as many whole packets as the buffer holds. The buffer is cleared
						// only when every byte has been consumed, so a trailing partial packet
						// waits for more data.
						while (input_buffer.Available > 0 && (packet = decodePacket(input_buffer) as Dynamic) != null) {
							PostEvent(PACKET, packet);
						}
						if (input_buffer.Available <= 0) {
							input_buffer.Clear();
						}
					}else{
						// Without both a decoder and a packet handler, received bytes are
						// discarded.
						input_buffer.Clear();
					}
				}
			} catch (Exception) {
			}
			// A socket closed through close() already has closed set, so it raises no disconnect
			// event.
			if (!closed) PostEvent(DISCONNECT);
			close();
		}

		/// <summary>
		/// Takes buffers one at a time under the lock and writes them outside it. The flushing flag
		/// is cleared under the same lock, so at most one worker runs.
		/// </summary>
		internal void Flush() {
			while (!closed) {
				ByteArray buffer = null;
				lock (writeBuffers) {
					if (writeBuffers.Count > 0) {
						buffer = writeBuffers[0];
						writeBuffers.RemoveAt(0);
					} else {
						flushing = false;
						break;
					}
				}
				if (buffer == null) break;
				try {
					// Writes from Position to Length. A buffer is released only after its write
					// succeeds.
					output.Write(buffer.Buffer, buffer.Position, buffer.Length - buffer.Position);
					ByteArray.Release(buffer);
				} catch (Exception) {
				}
			}
		}
		
		public void write(ByteArray buffer) {
			if (closed) return;
			// Null or empty buffers are ignored, and the first queued buffer starts a flush
			// worker.
			if (buffer == null || buffer.Available <= 0) return;
			lock (writeBuffers) {
				 writeBuffers.Add(buffer);
				if (!flushing) {
					flushing = true;
					ThreadPool.QueueUserWorkItem(state => {
						Flush();
					});
				}
			}
		}
		
		public void close() {
			// Setting closed first stops the read loop and suppresses any later events.
			closed = true;
			if (socket != null) {
				try {
					socket.Close();
				} catch (Exception) {
				}
			}
			socket = null;
			if (input != null) {
				try {
					input.Close();
				} catch (Exception) {
				}
			}
			input = null;
			if (output != null) {
				try {
					output.Close();
				} catch (Exception) {
				}
			}
			output = null;
		}

		private void PostEvent(int type, Dynamic packet = null) {
			// The closed check happens when the event is posted, not when the game thread runs it.
			if (!closed) {
				Threading.RunOnGameThread(delegate() {
					switch (type) {
						case CONNECT:
							if (onConnect != null) onConnect();
							break;
						case DISCONNECT:
							if (onDisconnect != null) onDisconnect();
							break;
						case PACKET:
							if (onPacket != null) onPacket(packet);
							break;
					}
				});
			}
		}
	}

	/// <summary>
	/// Queue of actions that other threads hand to the game loop.
	/// </summary>
	public static class Threading {
		private static Queue<Action> _queue = new Queue<Action>();

		public static void RunOnGameThread(Action method) {
			if (method == null) return;
			lock (_queue) {
				 _queue.Enqueue(method);
			}
		}

		public static void ProcessGameThreadMethods() {
			// The count is checked without the lock as a quick skip. Actions run while the lock is
			// held, so other threads calling RunOnGameThread wait until the drain ends. An action
			// that queues more work from this thread re-enters the lock, and that work runs in the
			// same drain.
			if (_queue.Count > 0) {
				lock (_queue) {
					while (_queue.Count > 0) {
						Action action = _queue.Dequeue();
						action();
					}
				}
			}
		}

		/// <summary>
		/// Returns the live queue itself, not a copy.
		/// </summary>
		public static Queue<Action> GetQueue() {
			return _queue;
		}
	}
}
