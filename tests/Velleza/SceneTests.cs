/*
 * Drives Stage2D frames by hand against a fresh Scene2D to check the order of work inside one
 * frame, pointer hit testing and arc meshes. Show adds the sprites to a new scene and makes it
 * current.
 */
using System.Collections.Generic;
using System.Linq;
using Velleza;
using Velleza.Graphics;
using Xunit;

// The stage and the current scene are shared, so every test that runs frames lives here; the
// game view's own frames are paused meanwhile.
public class SceneTests : System.IDisposable
{
	/// <summary>
	/// xUnit constructs the class once per test, so each test pauses the platform and waits 50 ms
	/// before driving frames itself, and Dispose resumes it.
	/// </summary>
	public SceneTests()
	{
		Platform.Pause();
		System.Threading.Thread.Sleep(50);
	}

	public void Dispose() { Platform.Resume(); }

	/// <summary>
	/// Logs Init and each UpdateBehaviours call so the frame order can be read back.
	/// </summary>
	class Probe : Sprite2D
	{
		public List<string> Log;
		public override void Init() { Log.Add("init"); }
		public override void UpdateBehaviours(float time, bool isParentVisible) { Log.Add("update"); }
	}

	static Scene2D Show(params Sprite2D[] sprites)
	{
		var scene = new Scene2D();
		foreach (var s in sprites) scene.AddChild(s);
		Scene2D.currentScene = scene;
		return scene;
	}

	[Fact]
	public void FrameRunsDeferredActionsDueTimersThenTheSprites()
	{
		var log = new List<string>();
		Show(new Probe { Log = log });
		Stage2D.I.InvokeLater(() => log.Add("later"));
		Timer.delay(() => log.Add("due"), 0);
		Timer.delay(() => log.Add("not due"), 600000);
		Assert.Empty(log);

		// The first frame runs the InvokeLater action, then the timer due at 0, then the sprite's
		// Init and update. The second frame only updates, and the 600000 timer stays pending.
		Stage2D.I.Update();
		Stage2D.I.Update();
		Assert.Equal(new[] { "later", "due", "init", "update", "update" }, log);
	}

	[Fact]
	public void PointerDownReachesTheSpriteHitAndItsAncestors()
	{
		var label = new Label { X = 10, Y = 10, Width = 50, Height = 20 };
		var group = new Group2D { X = 100 };
		group.AddChild(label);
		Show(group, new Sprite2D { Width = 20, Height = 20 });
		var hits = new List<(Sprite2D, Sprite2D)>();
		label.OnPointerDown += s => hits.Add((label, s));
		group.OnPointerDown += s => hits.Add((group, s));

		// (30,5) misses the 20 by 20 sprite at the origin. (115,15) falls inside the label, whose
		// box is 110..160 by 10..30 once the group's X of 100 is added. The label's handler runs
		// before its group's, and both receive the label.
		Stage2D.I.PointerDown(30, 5);
		Stage2D.I.PointerDown(115, 15);
		Assert.Equal(new[] { ((Sprite2D)label, (Sprite2D)label), (group, label) }, hits);
	}

	[Fact]
	public void ArcMeshIsAPieRebuiltWhenItsRatioIsAnimated()
	{
		var arc = new Arc { Width = 40, Height = 40, Radius = 10, EndAngle = 90 };
		Show(arc);
		Stage2D.I.Update();
		// Reaches looks for a vertex within 0.01 of a point; every vertex must lie within the
		// radius of 10 around the centre (20,20).
		Mesh mesh = arc.Canvas.Meshes.Single().Mesh;
		bool Reaches(float x, float y) => mesh.Vertices.Take(mesh.VertexCount)
			.Any(v => Point2D.calculateLength(v.Pos.X - x, v.Pos.Y - y) < 0.01f);
		Assert.Equal(42, mesh.VertexCount);
		Assert.All(mesh.Vertices.Take(mesh.VertexCount),
			v => Assert.True(Point2D.calculateLength(v.Pos.X - 20, v.Pos.Y - 20) <= 10.01f));
		Assert.False(Reaches(20, 30));

		// A Ratio of 0.5 through the animation accessor sets StartAngle to -90, half a turn before
		// EndAngle 90. The next Update rebuilds the mesh so that it reaches (20,30).
		Animation.Accessors["Arc.Ratio"](arc, new Vec3(0.5f, 0, 0));
		Stage2D.I.Update();
		Assert.Equal(-90, arc.StartAngle);
		Assert.True(Reaches(20, 30));
	}
}
