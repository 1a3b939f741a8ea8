using System;
using System.Collections.Generic;

namespace Velleza
{
	/// <summary>
	/// A node of the display tree. Positions are in the parent's space; the stage initialises each
	/// sprite (Init) before its first update, then updates and draws it every frame.
	/// </summary>
	public class Sprite2D
	{
		public float X, Y, Width, Height;
		/// <summary>Tint, ARGB; opaque white by default.</summary>
		public uint Color = 0xFFFFFFFF;
		public bool KeyboardSensitive;
		public string Tag;
		/// <summary>Raised with the sprite that was hit, on it and on each of its ancestors.</summary>
		public Action<Sprite2D> OnPointerDown;
		/// <summary>Names of the animations queued on this sprite, oldest first.</summary>
		public readonly List<string> QueuedAnimations = new List<string>();

		bool _initialized;
		readonly List<PeriodicBehaviour> _behaviours = new List<PeriodicBehaviour>();

		public Sprite2D Parent { get; internal set; }

		public string QueueAnimation {
			set { QueuedAnimations.Add(value); }
		}

		public virtual void Init() {
		}

		public virtual void Draw() {
		}

		public virtual void Dispose() {
		}

		/// <summary>Called every frame; time is the milliseconds since the previous frame.</summary>
		public virtual void UpdateBehaviours(float time, bool isParentVisible) {
			for (int i = 0; i < _behaviours.Count; i++)
				_behaviours[i].Update(time);
		}

		public void AddBehaviour(PeriodicBehaviour behaviour) {
			_behaviours.Add(behaviour);
		}

		public Point2D GlobalToLocal(float x, float y) {
			for (Sprite2D s = this; s != null; s = s.Parent) {
				x -= s.X;
				y -= s.Y;
			}
			return new Point2D { x = x, y = y };
		}

		internal void Frame(float time, bool isParentVisible) {
			if (!_initialized) {
				_initialized = true;
				Init();
			}
			UpdateBehaviours(time, isParentVisible);
		}

		/// <summary>The topmost sprite under (x, y), given in the parent's space, or null.</summary>
		internal virtual Sprite2D HitTest(float x, float y) {
			x -= X;
			y -= Y;
			return x >= 0 && y >= 0 && x < Width && y < Height ? this : null;
		}
	}

	/// <summary>A sprite drawn from a canvas that RebuildContent refills whenever the content is marked invalid.</summary>
	public class UISprite : Sprite2D
	{
		bool _contentInvalid = true;

		public Canvas Canvas { get; set; }

		public virtual void RebuildContent() {
		}

		public void MarkContentInvalid() {
			_contentInvalid = true;
		}

		public override void Draw() {
			if (_contentInvalid) {
				_contentInvalid = false;
				RebuildContent();
			}
		}
	}

	public class Label : UISprite
	{
		public string Text = "";
		public float Size;
		/// <summary>Extra advance per character.</summary>
		public float Kerning;
		/// <summary>Horizontal alignment: 0 left, above 0 centred or right.</summary>
		public int HAlign;
	}

	/// <summary>A sprite holding children; later children lie on top.</summary>
	public class Group2D : Sprite2D
	{
		public readonly List<Sprite2D> Children = new List<Sprite2D>();

		public void AddChild(Sprite2D child) {
			child.Parent = this;
			Children.Add(child);
		}

		public override void UpdateBehaviours(float time, bool isParentVisible) {
			base.UpdateBehaviours(time, isParentVisible);
			for (int i = 0; i < Children.Count; i++)
				Children[i].Frame(time, isParentVisible);
		}

		public override void Draw() {
			for (int i = 0; i < Children.Count; i++)
				Children[i].Draw();
		}

		internal override Sprite2D HitTest(float x, float y) {
			for (int i = Children.Count - 1; i >= 0; i--) {
				Sprite2D hit = Children[i].HitTest(x - X, y - Y);
				if (hit != null)
					return hit;
			}
			return base.HitTest(x, y);
		}
	}

	public class Scene2D : Group2D
	{
		/// <summary>The scene the stage updates, draws and sends pointer events to.</summary>
		public static Scene2D currentScene;
	}

	/// <summary>
	/// The stage: the game view calls Update once a frame and PointerDown on a touch, on the game
	/// thread.
	/// </summary>
	public class Stage2D
	{
		public static readonly Stage2D I = new Stage2D();

		public List<Sprite2D> _screenshotStack = new List<Sprite2D>();

		readonly List<Action> _later = new List<Action>();
		long _lastFrame = -1;

		/// <summary>Runs action at the start of the next frame.</summary>
		public void InvokeLater(Action action) {
			lock (_later)
				_later.Add(action);
		}

		/// <summary>
		/// One frame: the actions passed to InvokeLater before it, the due Timer.delay callbacks, then
		/// the current scene's updates and drawing.
		/// </summary>
		public void Update() {
			long now = Platform.GetActualTimer();
			float elapsed = _lastFrame < 0 ? 0 : now - _lastFrame;
			_lastFrame = now;

			Action[] later;
			lock (_later) {
				later = _later.ToArray();
				_later.Clear();
			}
			foreach (Action action in later)
				action();
			Timer.RunDue(now);

			Scene2D scene = Scene2D.currentScene;
			if (scene == null)
				return;
			scene.Frame(elapsed, true);
			Render2D.Clear();
			scene.Draw();
		}

		/// <summary>A touch at screen point (x, y): OnPointerDown of the sprite hit and of its ancestors.</summary>
		public void PointerDown(float x, float y) {
			Sprite2D target = Scene2D.currentScene?.HitTest(x, y);
			for (Sprite2D s = target; s != null; s = s.Parent)
				s.OnPointerDown?.Invoke(target);
		}
	}

	public static class Timer
	{
		static readonly List<KeyValuePair<long, Action>> _pending = new List<KeyValuePair<long, Action>>();

		/// <summary>Runs callback on the game thread at the first frame at least ms milliseconds later.</summary>
		public static void delay(Action callback, int ms) {
			lock (_pending)
				_pending.Add(new KeyValuePair<long, Action>(Platform.GetActualTimer() + ms, callback));
		}

		internal static void RunDue(long now) {
			List<Action> due = new List<Action>();
			lock (_pending) {
				for (int i = 0; i < _pending.Count; i++) {
					if (_pending[i].Key <= now) {
						due.Add(_pending[i].Value);
						_pending.RemoveAt(i--);
					}
				}
			}
			foreach (Action callback in due)
				callback();
		}
	}

	/// <summary>Named setters through which animations drive sprite properties.</summary>
	public static class Animation
	{
		public static readonly Dictionary<string, Action<Sprite2D, Vec3>> Accessors = new Dictionary<string, Action<Sprite2D, Vec3>>();

		public static void RegisterAccessor(string name, Action<Sprite2D, Vec3> accessor) {
			lock (Accessors)
				Accessors[name] = accessor;
		}
	}
}
