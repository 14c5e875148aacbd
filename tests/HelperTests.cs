/*
 * Tests the small helper components in a simulated engine. Each test builds objects with Make,
 * steps the engine host by frames or seconds, and then checks transforms, materials, children or
 * rigidbody velocities. Eye places a camera tagged MainCamera. The visibility tests depend on it:
 * objects near the origin are in view, and objects at x = 50 are off screen. The atlas test writes
 * its frame data under the Resources folder before the first step.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : EngineTest
{
	/// <summary>
	/// Creates an object named after T at (x, 0, 0) with the extra component types, then adds T
	/// after them, so those components already exist when T is added.
	/// </summary>
	static T Make<T>(float x, params System.Type[] more) where T : Component
	{
		return Scenes.Make(typeof(T).Name, new Vector3(x, 0f, 0f), more).AddComponent<T>();
	}

	/// <summary>
	/// Adds a camera at the given point and tags it MainCamera so that Camera.main finds it.
	/// </summary>
	static void Eye(Vector3 at)
	{
		Scenes.Make("Cam", at, typeof(Camera)).tag = "MainCamera";
	}

	[Fact]
	public void OrbitorTurnsWhileVisibleOrAlwaysRotate()
	{
		Eye(Vector3.zero);
		// The camera is at the origin looking along +z. At x = 2 moon is in view; at x = 50 far is
		// off screen, so far does not self-rotate on the first step.
		TALTADOROrbitor moon = Make<TALTADOROrbitor>(2f, typeof(MeshRenderer)), far = Make<TALTADOROrbitor>(50f, typeof(MeshRenderer));
		moon.Pivot = far.Pivot = Scenes.Make("Pivot", Vector3.zero);
		moon.Angle = 90f;
		far.SelfRotate = true;
		far.SelfAngles = new Vector3(0f, 0f, 10f);
		EngineHost.Step();
		// A 90-degree turn about a pivot at the origin takes (2, 0, 0) to (0, 0, -2) in one step.
		Assert.Equal(new Vector3(0f, 0f, -2f), moon.transform.position);
		Assert.Equal(0f, far.transform.eulerAngles.z);
		far.AlwaysRotate = true;
		EngineHost.Step(3);
		// Three more 90-degree steps make four in all, a full 360, so moon is back at (2, 0, 0).
		// far, once AlwaysRotate is set, turns 10 degrees per step for 3 steps, which gives 30.
		Assert.Equal(new Vector3(2f, 0f, 0f), moon.transform.position);
		Assert.Equal(30f, far.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void AutoDestructRemovesItsObjectOnceOffScreen()
	{
		Eye(Vector3.zero);
		// gone has no renderer of its own, only a child renderer, and sits off screen. seen and
		// late carry renderers and are set to wait until they have been visible.
		TALTADORAutoDestruct gone = Make<TALTADORAutoDestruct>(50f), seen = Make<TALTADORAutoDestruct>(50f, typeof(MeshRenderer)), late = Make<TALTADORAutoDestruct>(0f, typeof(MeshRenderer));
		seen.DestroyAfterVisibility = seen.ImmediateDestroy = late.DestroyAfterVisibility = true;
		late.waitToDestoryTime = 0.5f;
		Scenes.Child(gone.gameObject, "Body", typeof(MeshRenderer));
		EngineHost.Step();
		// gone is removed on the first step. seen survives because it has not yet been visible.
		Assert.True(gone == null && seen != null);
		seen.transform.position = Vector3.zero;
		EngineHost.Step();
		// After one visible frame at the origin, both objects are moved off screen. seen goes at
		// once because ImmediateDestroy is set, while late waits out its 0.5 s delay.
		seen.transform.position = late.transform.position = new Vector3(50f, 0f, 0f);
		EngineHost.Step();
		Assert.True(seen == null && late != null);
		EngineHost.Run(0.5f);
		Assert.True(late == null);
	}

	[Fact]
	public void AutoResizeAndRenderSortApplyAtStart()
	{
		// The asserts expect this screen size to double the local scale on every axis (0.1, 0.2, 1
		// becomes 0.2, 0.4, 2) and the font size from 20 to 40.
		EngineHost.SetScreen(2510, 1412);
		TALTADORAutoResize pad = Make<TALTADORAutoResize>(0f, typeof(GUITexture), typeof(GUIText));
		pad.transform.localScale = new Vector3(0.1f, 0.2f, 1f);
		pad.guiText.fontSize = 20;
		TALTADOR3DRenderSort sort = Make<TALTADOR3DRenderSort>(0f, typeof(MeshRenderer));
		sort.sortingLayerName = "Front";
		sort.sortingOrder = 3;
		// Two steps give both components their start logic before the checks.
		EngineHost.Step(2);
		Assert.Equal(new Vector3(0.2f, 0.4f, 2f), pad.transform.localScale);
		Assert.Equal(40, pad.guiText.fontSize);
		Assert.True(sort.renderer.sortingLayerName == "Front" && sort.renderer.sortingOrder == 3);
	}

	[Fact]
	public void ItemsGeneratorFillsEveryNthVertex()
	{
		TALTADORItemsGenerator gen = Make<TALTADORItemsGenerator>(10f, typeof(MeshFilter), typeof(Ferr2D_Path));
		gen.ItemTemplate = Scenes.Make("Coin", Vector3.zero);
		gen.Nth = 2;
		// Five vertices with Nth = 2 pick indices 0, 2 and 4: zero, right and left. Offset from
		// the generator at x = 10, these give children at x = 10, 11 and 9.
		gen.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right, Vector3.down, Vector3.left } };
		gen.GetComponent<Ferr2D_Path>().pathVerts = new[] { new Vector2(0f, 5f), new Vector2(1f, 5f) }.ToList();
		EngineHost.Step();
		Assert.Equal(new[] { 10f, 11f, 9f }, gen.transform.Cast<Transform>().Select(t => t.position.x));
		// On the path, two points with Nth = 2 use only index 0. That gives one child at (10, 5,
		// 0), and the three earlier children are gone.
		gen.UsePath = true;
		gen.UpdateItems();
		Assert.Equal(new Vector3(10f, 5f, 0f), gen.transform.GetChild(0).position);
		Assert.Equal(1, gen.transform.childCount);
		gen.ClearItems();
		Assert.Equal(0, gen.transform.childCount);
	}

	[Fact]
	public void AtlasShowsFrameCurrentIndexWithWrapAround()
	{
		// Builds three frames, each 0.25 wide and 0.5 high at Y 0.5, with X equal to 0, 0.25 and
		// 0.5 for frames f0 to f2.
		string frames = string.Concat(Enumerable.Range(0, 3).Select(i => "<TALTADORUnityAssetInfo><Name>f" + i + "</Name><UVRect><X>" + i * 0.25f + "</X><Y>0.5</Y><Width>0.25</Width><Height>0.5</Height></UVRect></TALTADORUnityAssetInfo>"));
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
		File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "HelperAtlas.txt"), "<TALTADORUnityAssets><unityAssets>" + frames + "</unityAssets></TALTADORUnityAssets>");
		TALTADORAtlasToTexture sign = Make<TALTADORAtlasToTexture>(0f, typeof(MeshRenderer));
		sign.AssetsFile = "HelperAtlas";
		sign.CurrentIndex = 1;
		Material mat = sign.renderer.sharedMaterial;
		EngineHost.Step();
		// CurrentIndex 1 selects the frame at X 0.25. The offset is its corner and the scale is
		// its width and height.
		Assert.True(mat.mainTextureOffset == new Vector2(0.25f, 0.5f) && mat.mainTextureScale == new Vector2(0.25f, 0.5f));
		// Two steps forward from index 1 pass the last frame, 2, and wrap to 0, hence offset X 0.
		sign.nextAsset();
		sign.nextAsset();
		EngineHost.Step();
		Assert.Equal(new Vector2(0f, 0.5f), mat.mainTextureOffset);
		// Stepping back from 0 wraps to frame 2 at X 0.5. With FlipX the offset moves to X + width
		// = 0.75 and the width is negated to -0.25, mirroring the frame.
		sign.previousAsset();
		sign.FlipX = true;
		sign.forceInfoUpdate();
		EngineHost.Step();
		Assert.True(mat.mainTextureOffset == new Vector2(0.75f, 0.5f) && mat.mainTextureScale == new Vector2(-0.25f, 0.5f));
	}

	[Fact]
	public void BallRollsAlongTheCameraAndJumps()
	{
		Scenes.Ground(-20f, 20f);
		Eye(new Vector3(0f, 5f, 0f));
		// The camera faces +x (yaw 90) and is pitched down 45 degrees. The test expects Vertical
		// input to push the ball along world x, flattened onto the ground: velocity (0.1, 0, 0).
		Camera.main.transform.rotation = Quaternion.Euler(45f, 90f, 0f);
		BallUserControl ball = Make<BallUserControl>(0f, typeof(SphereCollider), typeof(Rigidbody), typeof(Ball));
		ball.transform.position = new Vector3(0f, 0.5f, 0f);
		Input.SetAxis("Vertical", 1f);
		EngineHost.Step(2);
		Assert.Equal(new Vector3(0.1f, 0f, 0f), ball.rigidbody.velocity);
		Input.Press("Jump");
		EngineHost.Step(2);
		// Jump adds a vertical speed of 2, checked to four decimals.
		Assert.Equal(2f, ball.rigidbody.velocity.y, 4);
	}

	[Fact]
	public void BallUsesWorldAxesWithoutCamera()
	{
		// There is no camera here, so forward falls back to world +z, giving velocity (0, 0, 0.1).
		BallUserControl ball = Make<BallUserControl>(0f, typeof(Rigidbody), typeof(Ball));
		Input.SetAxis("Vertical", 1f);
		EngineHost.Step(2);
		Assert.Equal(new Vector3(0f, 0f, 0.1f), ball.rigidbody.velocity);
	}
}
