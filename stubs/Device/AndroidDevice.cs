// Stand-in for the Android device (the host's part): it launches the app's launcher activity as its
// AndroidManifest.xml names it, runs the activity's lifecycle and UI actions on the UI thread (the game
// view runs its own game thread), and stands in for the screen and the touch keyboard with text commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Calrario;
using Velleza;

namespace StandIn
{
	public class AndroidDevice
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.IgnoreCycles };

		readonly TextWriter output;
		readonly List<string> raised = new List<string>();
		readonly Dictionary<string, Sprite2D> modules = new Dictionary<string, Sprite2D>();
		string keyboard;

		public GameActivity Activity { get; private set; }

		public AndroidDevice(TextWriter output) {
			this.output = output;
			Velleza.Device.OpenUrl = url => Raised("open " + url);
		}

		/// <summary>Creates the manifest's MAIN/LAUNCHER activity from the app and takes it through create, resume and focus.</summary>
		public void Launch(string manifestPath) {
			var launcher = XDocument.Load(manifestPath).Descendants("activity").First(a => a.Descendants("intent-filter").Any(f =>
				f.Elements("action").Any(e => (string)e.Attribute(android + "name") == "android.intent.action.MAIN") &&
				f.Elements("category").Any(e => (string)e.Attribute(android + "name") == "android.intent.category.LAUNCHER")));
			var type = typeof(GameActivity).Assembly.GetType((string)launcher.Attribute(android + "name"), true);
			Activity = (GameActivity)Activator.CreateInstance(type);
			OnUi(() => {
				Activity.PerformCreate(null);
				Activity.PerformResume();
				Activity.OnWindowFocusChanged(true);
			});
			keyboard = KeyboardState();
		}

		/// <summary>Waits for the login to reach GlobalModel and prints the player.</summary>
		public bool AwaitLogin(int millis) {
			for (var end = DateTime.UtcNow.AddMilliseconds(millis); GlobalModel.myId == 0; Thread.Sleep(10))
				if (DateTime.UtcNow > end) {
					output.WriteLine("not logged in");
					return false;
				}
			output.WriteLine("logged in: id " + GlobalModel.myId + ", nick " + GlobalModel.myNick);
			return true;
		}

		/// <summary>One command; false once the activity is gone.</summary>
		public bool Run(string line) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			string rest = line.Trim().Substring(words[0].Length).TrimStart();
			string[] args = words.Skip(1).ToArray();
			try {
				switch (words[0]) {
					case "open": Open(args[0], args.Skip(1).ToArray()); break;
					case "call": Call(Module(args[0]), args[1], args.Skip(2).ToArray()); break;
					case "show": Show(args[0]); break;
					case "scene": OnGame(() => Scene2D.currentScene = new Scene2D()); break;
					case "type": OnUi(() => Edit().Type(rest)); break;
					case "ok": OnUi(() => OkButton().PerformClick()); break;
					case "done": OnUi(() => Edit().OnEditorAction(Edit().ImeOptions & ImeAction.ImeMaskAction)); break;
					case "cancel": OnUi(() => Activity.GameView.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0))); break;
					case "back": OnUi(Activity.OnBackPressed); break;
					case "pause": OnUi(() => { Activity.PerformPause(); Activity.OnWindowFocusChanged(false); }); break;
					case "resume": OnUi(() => { Activity.PerformResume(); Activity.OnWindowFocusChanged(true); }); break;
					case "wait": Thread.Sleep(int.Parse(rest)); break;
					case "quit": Destroy(); return false;
					default: output.WriteLine("unknown command " + words[0]); return true;
				}
			} catch (Exception e) {
				while (e.InnerException != null) e = e.InnerException;
				output.WriteLine("error: " + e.Message);
			}
			Settle();
			Report();
			if (!Activity.IsFinishing) return true;
			output.WriteLine("activity finished");
			Destroy();
			return false;
		}

		void Destroy() {
			OnUi(() => {
				if (!GameActivity.IsPaused) Activity.PerformPause();
				Activity.PerformDestroy();
			});
		}

		// A module of the app by class name, created as a screen's layout would: script args, its layout
		// fields, callbacks heard, added to the current scene, whose next frame inits it.
		void Open(string name, string[] args) {
			var type = new[] { "Calrario.Module." + name, name }.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)))
				.FirstOrDefault(t => t != null && typeof(Sprite2D).IsAssignableFrom(t)) ?? throw new ArgumentException("no module " + name);
			// Name=value sets the module's field or property of that name, as the screen's XML attributes do;
			// a Binding's value, as a text view bound to it does.
			var layout = args.Where(a => a.Contains('=') && type.GetMember(a.Split('=')[0]).Length > 0).ToArray();
			object[] script = args.Except(layout).Select(a => Json.parse(a) ?? a).ToArray();
			Sprite2D module = null;
			OnGame(() => {
				Script.Args = script;
				module = (Sprite2D)Activator.CreateInstance(type);
				foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					string raised = type.Name + "." + f.Name;
					if (f.FieldType == typeof(Action<Sprite2D>))
						f.SetValue(module, (Action<Sprite2D>)f.GetValue(module) + (s => Raised(raised)));
					else if (f.FieldType == typeof(Action))
						f.SetValue(module, (Action)f.GetValue(module) + (() => Raised(raised)));
					else if (f.GetValue(module) != null)
						continue;
					else if (f.FieldType == typeof(string) && f.Name.EndsWith("Xml"))
						f.SetValue(module, type.Name + "Item.xml");
					else if (typeof(Sprite2D).IsAssignableFrom(f.FieldType)) {
						var view = (Sprite2D)Activator.CreateInstance(f.FieldType.IsAssignableFrom(typeof(Group2D)) ? typeof(Group2D) : f.FieldType);
						f.SetValue(module, view);
						(module as Group2D)?.AddChild(view);
					}
				}
				foreach (var a in layout) {
					string member = a.Substring(0, a.IndexOf('=')), text = a.Substring(a.IndexOf('=') + 1);
					var f = type.GetField(member);
					if (f?.GetValue(module) is Binding binding) binding.Value = text;
					else if (f != null) f.SetValue(module, Convert(text, f.FieldType));
					else type.GetProperty(member).SetValue(module, Convert(text, type.GetProperty(member).PropertyType));
				}
				if (Scene2D.currentScene == null) Scene2D.currentScene = new Scene2D();
				Scene2D.currentScene.AddChild(module);
			});
			modules[type.Name] = module;
		}

		Sprite2D Module(string name) {
			return modules.TryGetValue(name, out var module) ? module : throw new ArgumentException(name + " is not open");
		}

		// A tap on a control bound to a method: a Sprite2D parameter left out gets the module; a model
		// parameter given as a number gets that row (from 0) of the module's ListBinding, as a tap on the row.
		void Call(Sprite2D module, string name, string[] args) {
			var method = module.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length &&
				m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue || typeof(Sprite2D).IsAssignableFrom(p.ParameterType)))
				?? throw new ArgumentException("no method " + name + " taking " + args.Length + " args");
			object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Row(module, args[i], p.ParameterType) ?? Convert(args[i], p.ParameterType)
				: p.HasDefaultValue ? p.DefaultValue : module).ToArray();
			object result = null;
			OnGame(() => result = method.Invoke(module, values));
			if (method.ReturnType != typeof(void) && !(result is Task)) output.WriteLine("= " + ToJson(result));
		}

		static object Row(Sprite2D module, string text, Type type) {
			var rows = (module.GetType().GetField("ListBinding")?.GetValue(module) as Binding)?.Value as System.Collections.IList;
			return rows != null && type.IsClass && type != typeof(string) && int.TryParse(text, out int row) && row >= 0 && row < rows.Count
				&& type.IsInstanceOfType(rows[row]) ? rows[row] : null;
		}

		static object Convert(string text, Type type) {
			if (type == typeof(string)) return text;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			object value = Json.parse(text) ?? text;
			return type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// Each public Binding field or property of the module with its value, as the views bound to it see it.
		void Show(string name) {
			var module = Module(name);
			var shown = new List<string>();
			const BindingFlags all = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
			OnGame(() => {
				foreach (var f in module.GetType().GetFields(all).Where(f => typeof(Binding).IsAssignableFrom(f.FieldType)))
					shown.Add(JsonSerializer.Serialize(f.Name) + ": " + ToJson((f.GetValue(module) as Binding)?.Value));
				foreach (var p in module.GetType().GetProperties(all).Where(p => typeof(Binding).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
					shown.Add(JsonSerializer.Serialize(p.Name) + ": " + ToJson((p.GetValue(module) as Binding)?.Value));
			});
			output.WriteLine(name + " {" + string.Join(", ", shown) + "}");
		}

		static string ToJson(object value) {
			try {
				return JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), json);
			} catch (Exception) {
				return JsonSerializer.Serialize(value.ToString());
			}
		}

		// The open keyboard: the dialog on top, its text field (focused) and its button.
		static EditText Edit() {
			return Window.Front?.CurrentFocus as EditText ?? throw new InvalidOperationException("no keyboard open");
		}

		static Button OkButton() {
			Edit();
			return (Button)((ViewGroup)((ViewGroup)Window.Front.DecorView).GetChildAt(0)).GetChildAt(1);
		}

		void Raised(string name) {
			lock (raised) raised.Add(name);
		}

		/// <summary>Lets the UI and game threads run until nothing new is raised for a while (at most 2 s).</summary>
		void Settle() {
			int seen = -1, quiet = 0;
			for (var end = DateTime.UtcNow.AddSeconds(2); quiet < 3 && DateTime.UtcNow < end; Thread.Sleep(50)) {
				OnUi(() => { });
				if (!Platform.Paused) OnGame(() => { });
				int count;
				lock (raised) count = raised.Count;
				quiet = count == seen ? quiet + 1 : 0;
				seen = count;
			}
		}

		// What changed since the last command: callbacks raised, the keyboard dialog's state.
		void Report() {
			lock (raised) {
				foreach (var name in raised) output.WriteLine("raised " + name);
				raised.Clear();
			}
			string state = KeyboardState();
			if (state != keyboard) output.WriteLine("keyboard " + state);
			keyboard = state;
		}

		string KeyboardState() {
			string state = null;
			OnUi(() => {
				var edit = Window.Front?.CurrentFocus as EditText;
				state = edit != null ? "open " + JsonSerializer.Serialize(edit.Text) + " hint " + JsonSerializer.Serialize(edit.Hint) + " button " + JsonSerializer.Serialize(OkButton().Text)
					: "closed" + (Keyboard.Canceled ? ", canceled" : ", text " + JsonSerializer.Serialize(Keyboard.Text));
			});
			return state;
		}

		void OnUi(Action action) {
			Wait(done => Activity.RunOnUiThread(done), action);
		}

		// On the game thread; while the platform is paused no frames run, so here.
		static void OnGame(Action action) {
			if (Platform.Paused) action();
			else Wait(Threading.RunOnGameThread, action);
		}

		static void Wait(Action<Action> post, Action action) {
			Exception error = null;
			using (var done = new ManualResetEventSlim()) {
				post(() => {
					try { action(); } catch (Exception e) { error = e; }
					done.Set();
				});
				if (!done.Wait(10000)) throw new TimeoutException("thread stuck");
			}
			if (error != null) throw error;
		}
	}
}
