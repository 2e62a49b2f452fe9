/*
 * Flattens layered, tinted sprites into one new texture sized by the first sprite's texture rect.
 * For each output pixel it walks the layers from last to first and keeps the first sample with any
 * alpha, multiplied by that layer's color, so later layers sit on top; pixels no layer covers stay
 * clear.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
	public static class SpriteUtils
	{
		public static Texture2D MergeSprites(ISpriteWithColor[] spriteWithColors, FilterMode filterMode = FilterMode.Point)
		{
			if (spriteWithColors.IsNullOrEmpty())
				return null;

			Sprite spriteToSize = spriteWithColors[0].Sprite;
			Rect spriteToSizeCoords = spriteToSize.textureRect;

			int width = (int)spriteToSizeCoords.width;
			int height = (int)spriteToSizeCoords.height;

			Texture2D mergedTexture = new Texture2D(width, height);

			int nbLayers = spriteWithColors.Length;

			int nbPixels = width * height;
			Color[] pixels = new Color[nbPixels];

			for (int i = 0; i < nbPixels; i++)
			{
				// Compute x and y
				int x = i % width;
				// Row-major index: with width 4, i = 6 gives x = 2, y = 1, the order SetPixels
				// reads.
				int y = i / width;

				// Compute pixel
				Color pixel = Color.clear;
				for (int l = nbLayers - 1; l >= 0; l--)
				{
					Sprite sprite = spriteWithColors[l].Sprite;
					Rect spriteToMergeCoords = sprite.textureRect;

					int xInt = Mathf.RoundToInt(x);
					int yInt = Mathf.RoundToInt(spriteToMergeCoords.y + y); // Handling tiles
					Color pixelOfSpriteToMerge = spriteWithColors[l].Sprite.texture.GetPixel(xInt, yInt);

					// Any alpha above zero wins, so a faint upper pixel hides every layer beneath
					// it.
					if (pixelOfSpriteToMerge.a > 0)
					{
						pixel = pixelOfSpriteToMerge * spriteWithColors[l].Color;
						break;
					}
				}

				// Set pixel
				pixels[i] = pixel;
			}

			mergedTexture.SetPixels(pixels);
			mergedTexture.filterMode = FilterMode.Point;
			mergedTexture.Apply();

			return mergedTexture;
		}
	}
}
