using UnityEngine;

namespace Tools
{
	public static class TextureUtils
	{
		/// <summary>
		/// Width and height are multiplied by the factor; the float overload truncates toward zero.
		/// </summary>
		public static Texture2D ScaleTexture(Texture2D source, int scaleFactor)
			=> ScaleTexture(source, source.width * scaleFactor, source.height * scaleFactor);

		public static Texture2D ScaleTexture(Texture2D source, float scaleFactor)
			=> ScaleTexture(source, (int)(source.width * scaleFactor), (int)(source.height * scaleFactor));
		
		/// <summary>
		/// Scaling is done on the GPU with a temporary render texture, because ReadPixels reads
		/// from whichever render texture is active.
		/// </summary>
		public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
		{
			// Create a render texture to render the source texture into at the new resolution
			RenderTexture renderTexture = RenderTexture.GetTemporary(targetWidth, targetHeight);

			// Blit (copy) the source texture into the render texture
			Graphics.Blit(source, renderTexture);

			// Set the render texture as the current active render texture
			RenderTexture previousActiveRenderTexture = RenderTexture.active;
			// ReadPixels below reads from the active render texture, so it must be set before the
			// read.
			RenderTexture.active = renderTexture;

			// Create a new texture with the desired size
			Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);

			// Read the pixels from the render texture into the new texture
			result.ReadPixels(new Rect(0, 0, targetWidth, targetHeight), 0, 0);
			// Apply uploads the pixels that were read to the GPU copy of the new texture.
			result.Apply();

			// Restore the previous active render texture
			RenderTexture.active = previousActiveRenderTexture;

			// Release the temporary render texture
			RenderTexture.ReleaseTemporary(renderTexture);

			return result;
		}
		
	}
}
