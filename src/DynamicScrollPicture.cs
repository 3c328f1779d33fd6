/*
 * Shows a downloaded image on a sprite. The image URL is the localized text under ImageURLKey, and
 * the file is read from the file cache. A file that decodes to Unity's error texture is deleted
 * and the default texture is used instead. The sprite's height is scaled to keep the texture's
 * aspect ratio, and the link button gets its URL from SPONSOR_URL.
 */
using System;
using UnityEngine;
using FenveNor.Util;

public class DynamicScrollPicture : MonoBehaviour
{
	public Material sponsorBildMaterial;
	public SimpleSprite sponsorBildSprite;
	public UIBtnWWW sponsorWeblinkButton;
	public Texture2D defaultSponsorBildTexture;
	public string ImageURLKey = "DL_FILE_SPONSOR";
	
	
	// unity cached errored images have this certain image attributes
	// if the image is this error image, return true
	public static bool isErrorImage(Texture2D tex)
	{
		// All of these must hold, an unnamed 8x8 bilinear texture with repeat wrap, aniso 1 and
		// bias 0; a null texture returns false.
		if (tex &&
			tex.name == string.Empty &&
			tex.height == 8 &&
			tex.width == 8 &&
			tex.filterMode == FilterMode.Bilinear &&
			tex.anisoLevel == 1 &&
			tex.wrapMode == TextureWrapMode.Repeat &&
			tex.mipMapBias == 0.0f)
		{
			return true;
		}
		
		return false;
	}
	
	void Start()
	{
		Debug.Log("DynamicScrollPicture start Object =" + gameObject.name);
		
		FileCache fileCache = new FileCache();
		string imageUrl = Localization.GetText(ImageURLKey);
		
		if (fileCache.IsFileCached(imageUrl))
		{
			string path = fileCache.GetFilePath(imageUrl);
			
			byte[] b = System.IO.File.ReadAllBytes(path);
			// The 2x2 size is a placeholder, because LoadImage resizes the texture to the decoded
			// image.
			Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			tex.LoadImage(b);
			
			// FILE IS CORRUPT, clean up and set default image
			if (tex == null || isErrorImage(tex))
			{
				fileCache.DeleteFile(imageUrl);
				tex = defaultSponsorBildTexture;
			}
			
			sponsorBildSprite.SetTexture(tex);
			// The sprite keeps its width and takes the texture's aspect ratio; a width of 200 and
			// a 400x100 texture give a height of 50.
			sponsorBildSprite.SetSize(sponsorBildSprite.width, sponsorBildSprite.width * (float) tex.height/ (float) tex.width);
			sponsorBildSprite.SetPixelDimensions((int) tex.width, (int) tex.height);
		}
		else
		{		
			Debug.LogError("no sponsor file cached, what do?");
		}
		
		if (sponsorWeblinkButton)
		{
			sponsorWeblinkButton.URL = Localization.GetText("SPONSOR_URL");
		}
		
	}
}
