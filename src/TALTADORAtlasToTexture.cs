/*
 * Shows one frame of a texture atlas on this object by setting its shared material's texture
 * offset and scale to that frame's UV rectangle. The frame list is read from an XML TextAsset
 * loaded through Resources and deserialized into TALTADORUnityAssets. Update reloads the file
 * whenever readingDone is false, and otherwise reapplies the frame only when CurrentIndex changes.
 * Because of ExecuteInEditMode this also runs in the editor.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class TALTADORAtlasToTexture : MonoBehaviour
{
	private Material Material;

	public string AssetsFile;
	public int CurrentIndex;
	private TALTADORUnityAssets assets;
	private bool readingDone;

	public class TALTADORUnityAssets
	{
		public string AtlasName {get;set;}
		public List<TALTADORUnityAssetInfo> unityAssets = new List<TALTADORUnityAssetInfo>();
	}
	
	public class TALTADORUnityAssetInfo
	{
		public string Name {get;set;}
		public TALTADORFramesAnimation.RectangleF UVRect {get;set;}
	}
	
	public bool FlipX;
	public bool FlipY;
	public float AspectScale = 1;


	private float currentRatio = 1;

	// Use this for initialization

	void Start ()
	{
	}

	private void readAtlasFile()
	{
			
		// With an empty path readingDone stays false, so Update retries this every frame until a
		// path is set.
		if (AssetsFile == string.Empty)
		{
			return;
		}
		
		List<Type> extraType = new List<Type>();
		extraType.Add(typeof(TALTADORUnityAssetInfo));
		extraType.Add(typeof(TALTADORUnityAssets));
		
		XmlSerializer serializer = new XmlSerializer(typeof(TALTADORUnityAssets),extraType.ToArray());
		
		// Resources.Load takes a path relative to a Resources folder, without the file extension.
		TextAsset FileRequest = Resources.Load(AssetsFile,typeof(TextAsset)) as TextAsset;
		TextReader reader = new StringReader(FileRequest.text);

		
		assets = (TALTADORUnityAssets) serializer.Deserialize(reader);
		readingDone = true;
	}

	/// <summary>
	/// -1 never equals a valid index, so after a reload the current frame is always reapplied.
	/// </summary>
	private int shownIndex = -1;
	// Update is called once per frame
	void Update ()
	{
		if (!readingDone)
		{
			// forceInfoUpdate clears readingDone and re-reads the material; readAtlasFile sets
			// readingDone again once parsing succeeds.
			forceInfoUpdate ();
			readAtlasFile ();
			shownIndex = -1;
		}
		if (readingDone && shownIndex != CurrentIndex)
		{
			shownIndex = CurrentIndex;
			updateCurrentAsset ();
		}
	}

	public void nextAsset ()
	{
		// The index wraps around: with 4 entries, 3 becomes 4 and then 0.
		CurrentIndex ++;
				if (CurrentIndex > assets.unityAssets.Count - 1) {
						CurrentIndex = 0;
				}

	}

	public void previousAsset ()
	{
		// Stepping back from 0 wraps to the last entry, Count - 1.
		CurrentIndex --;
		if (CurrentIndex < 0) {
						CurrentIndex = assets.unityAssets.Count - 1;
				}
	}

	public void forceInfoUpdate ()
	{
		// The next Update then re-reads the atlas and reapplies the frame, so call this after
		// changing AssetsFile or the material.
		readingDone = false;
		Material = this.renderer.sharedMaterial;
	}



	private float matRatio = 1;
	public void updateCurrentAsset()
	{
		// CurrentIndex is not range-checked here and must lie in 0..Count-1.
		TALTADORFramesAnimation.RectangleF rect = assets.unityAssets[CurrentIndex].UVRect;
		// A flipped axis starts at the frame's far edge and runs back across it.
		Material.mainTextureOffset = new Vector2 (FlipX ? rect.X + rect.Width : rect.X, FlipY ? rect.Y + rect.Height : rect.Y);
		// Example: X = 0.25 and Width = 0.25 with FlipX give offset 0.5 and scale -0.25, so u runs
		// from 0.5 back to 0.25.
		Material.mainTextureScale = new Vector2 (FlipX ? -rect.Width : rect.Width, FlipY ? -rect.Height : rect.Height);
	}

}
