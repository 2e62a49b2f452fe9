using UnityEngine;

namespace Tools
{
	public static class RectTransformUtils
	{
		/// <summary>
		/// Maps a pixel position on the source image to a local position inside a RectTransform
		/// that shows the image with its aspect ratio kept.
		/// </summary>
		public static Vector2 GetLocalPositionInsideImage
		(
			this Vector2 positionOnImage,
			Vector2 originalImageSize,
			RectTransform imageRectTransform)
		{
			// Calculate the normalized position within the original image
			Vector2 normalizedPosition = positionOnImage / originalImageSize;

			// Get the current size of the image RectTransform
			Vector2 imageSize = imageRectTransform.rect.size;

			// Calculate aspect ratios
			float originalAspectRatio = originalImageSize.x / originalImageSize.y;
			// A zero height in either size gives an infinite or NaN ratio.
			float targetAspectRatio = imageSize.x / imageSize.y;

			// Determine scale factor to maintain aspect ratio
			float scaleFactor = targetAspectRatio / originalAspectRatio;

			// Apply scaling to the target size
			if (scaleFactor > 1)
				imageSize = new Vector2(imageSize.x / scaleFactor, imageSize.y);
			else
				imageSize = new Vector2(imageSize.x, imageSize.y * scaleFactor);

			// Calculate local position within the image RectTransform
			Vector2 localPosition = imageRectTransform.pivot * imageSize;
			// Subtracting pivot times size moves the origin from the bottom-left corner to the
			// pivot.
			Vector2 positionInsideImage = normalizedPosition * imageSize - localPosition;

			// Return the calculated local position
			return positionInsideImage;
		}

		/// <summary>
		/// Scales a size measured on the source image to the rect's current size on each axis
		/// separately, with no aspect correction.
		/// </summary>
		public static Vector2 GetLocalSizeInsideImage
		(
			this Vector2 originalSize,
			Vector2 originalImageSize,
			RectTransform imageRectTransform)
		{
			// Get the current size of the image RectTransform
			Vector2 currentImageSize = imageRectTransform.rect.size;

			// Calculate scale factor
			float scaleFactorX = originalSize.x / originalImageSize.x * currentImageSize.x;
			float scaleFactorY = originalSize.y / originalImageSize.y * currentImageSize.y;

			return new Vector2(scaleFactorX, scaleFactorY);
		}
	}
}
