using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Utilities
{
	public class Colorize
	{
        /// <summary>
        /// Identity transform: multiplier 1, offset 0 for every channel.
        /// </summary>
        public static readonly ColorTransform ColorTransformOriginal = new ColorTransform(new Vector2(1F, 0F), new Vector2(1F, 0F), new Vector2(1F, 0F), new Vector2(1F, 0F));
        public static readonly ColorTransform ColorTransformGrayscale = new ColorTransform(new Vector2(0.2225F, 0F), new Vector2(0.7169F, 0F), new Vector2(0.0606F, 0F), new Vector2(1F, 0F));

        /// <summary>
        /// Rows of the raw 4x5 matrix become columns of Matrix; the fifth column of each row
        /// (indexes 4, 9, 14, 19) goes to Matrix4 as the offset.
        /// </summary>
        private static void CopyRawToCMF(float[] rawMatrix, ColorMatrixFilter colorMatrixFilter)
		{
			//Reminder:
			//rawMatrix[4] = rawMatrix[9] = rawMatrix[14] = rawMatrix[19] = 0;   //ignore the fifth col of rawMatrix
			Matrix matrix = new Matrix(rawMatrix[0], rawMatrix[5], rawMatrix[10], rawMatrix[15],
									   rawMatrix[1], rawMatrix[6], rawMatrix[11], rawMatrix[16],
									   rawMatrix[2], rawMatrix[7], rawMatrix[12], rawMatrix[17],
									   rawMatrix[3], rawMatrix[8], rawMatrix[13], rawMatrix[18]);
            Vector4 matrix4 = new Vector4(rawMatrix[4], rawMatrix[9], rawMatrix[14], rawMatrix[19]);

            colorMatrixFilter.Matrix = matrix;
			colorMatrixFilter.Matrix4 = matrix4;
		}

		/// <summary>
		/// Reuses the last ColorMatrixFilter on the target, else makes a new one; callers then
		/// replace the whole filter list with it.
		/// </summary>
		private static ColorMatrixFilter GetColorMatrixFilter(DisplayObject target)
		{
			ColorMatrixFilter colorMatrixFilter = null;
			
			foreach (var filter in target.Filters) 
			{
				if (filter is ColorMatrixFilter)
					colorMatrixFilter = (ColorMatrixFilter)filter as ColorMatrixFilter;
			}
				
			if (colorMatrixFilter != null)
				return colorMatrixFilter;

			return new ColorMatrixFilter();
		}

		/// <summary>
		/// Instructs the colam matrix filter how to to saturate an image
		/// </summary>
		/// <param name="sourceMatrix">The source matrix.</param>
		/// <param name="factor">The saturation value: 0 gives the natural image, higher values saturate the image. A value of -1 renders a greyscale image.</param>
		private static float[] SetSaturation(float[] sourceMatrix, float factor)
		{
			// Shifts the factor so 0 means unchanged: -1 gives factor 0 and a pure luminance
			// matrix, i.e. greyscale.
			factor++;
			
			float complement = 1 - factor;
                
		    // Luminance weights sum to about 1, so each row sums to 1 and greys keep their level.
		    float redComponent = complement * 0.212671f;
            float greenComponent = complement * 0.71516f;
            float blueComponent = complement * 0.072169f;
			
			//coefficients equal to those recommended by the conversion to grayscale note of the ImageoMagick Core Toolkit
			
			
			float[] saturationMatrix = new float[20]{
			redComponent + factor, greenComponent, blueComponent, 0, 0,
			redComponent, greenComponent + factor, blueComponent, 0, 0,
			redComponent, greenComponent , blueComponent + factor, 0, 0,
			0,0,0,1, 0, 
			};
			
			return MixMatrix(saturationMatrix, sourceMatrix);
		}
		
		
		/// <summary>
		/// The three steps reduce to the factor itself, so 0.1 adds an offset of 0.1 to each RGB
		/// channel.
		/// </summary>
		private static float[] SetBrightness(float[] sourceMatrix, float factor)
		{
			factor++;
			factor = factor * 100 - 100; 
			factor *= 0.01f;
			
			float[] brightnessMatrix = new float[20]{
			1,0,0,0, factor,
			0,1,0,0, factor,
			0,0,1,0, factor,
			0,0,0,1, 0,
			};
			
			return MixMatrix(brightnessMatrix, sourceMatrix);
		}
		
		private static float[] SetContrast(float[] sourceMatrix, float factor)
		{
			// Input in [-1, 1] maps to a scale in [0, 2]; 0 scales by 1.01 after the extra 0.01.
			factor ++; //from [-1, 1] to [0, 2] range
			factor+= 0.01f;  //due to rounding errors that the display can't address this fix was made
			
			// Offset is small: with factor 0 the scale 1.01 gives (1-1.01)*128*0.001 = -0.00128.
			float contrastFactor = (1 - factor) * 128F;
			contrastFactor *= 0.001f;
			
			float[] contrastMatrix = new float[20] { 
			factor,0,0,0,contrastFactor,
			0,factor,0,0,contrastFactor,
			0,0,factor,0,contrastFactor,
			0,0,0,1,0,
			};
			
			return MixMatrix(contrastMatrix, sourceMatrix);
		}

		/// <summary>
		/// Multiplies two 4x5 colour matrices as affine 4x4 transforms: matrix1 is applied after
		/// matrix2, and only matrix1's offset column is added.
		/// </summary>
		private static float[] MixMatrix(float[] matrix1, float[] matrix2)
		{
			float[] returnMatrix = new float[20];

			int index = 0;
			float additional = 0;

			for (int rows = 0; rows < 4; rows++) 
			{
				for (int cols = 0; cols < 5; cols++) 
				{
				
					additional = (cols == 4) ? matrix1[index + 4] : 0;
					returnMatrix[index + cols] = matrix1[index] * matrix2[cols] + matrix1[index + 1] * matrix2[cols + 5] + matrix1[index + 2] * matrix2[cols + 10] + matrix1[index + 3] * matrix2[cols + 15] + additional;
				}
				index += 5;
			}

			return returnMatrix;
		}

		/// <summary>
		/// Applies a color matrix to the specified target DisplayObject instance. Use '0' as default value to all arguments.
		/// The filter works with any DisplayObject instance, such as a MovieClip, a SimpleButton, a Bitmap, and Video object instance.
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="brightness">Brightness offset</param>
		/// <param name="contrast">Contrast offset</param>
		/// <param name="saturation">Saturation offset. A value of 0 leaves the saturation unchanged, and a value of -1 renders a greyscale image</param>
		public static void SetColorMatrix(DisplayObject target, float brightness = 0f, float contrast = 0f, float saturation = 0f)
		{
			ColorMatrixFilter colorMatrixFilter = GetColorMatrixFilter(target);

			// Starts from identity; saturation is applied first, then brightness, then contrast,
			// each mixed on top of the previous one.
			float[] colorMatrix = new float[20]{
			1,0,0,0,0,
			0,1,0,0,0,
			0,0,1,0,0,
			0,0,0,1,0,
			};

			colorMatrix = SetSaturation(colorMatrix, saturation);
			colorMatrix = SetBrightness(colorMatrix, brightness);
			colorMatrix = SetContrast(colorMatrix, contrast);

			CopyRawToCMF(colorMatrix, colorMatrixFilter);

            // Replaces every filter on the target with this single colour matrix filter.
            target.Filters = new Filter[]{ colorMatrixFilter };
		}

		/// <summary>
		/// Adjust saturation
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="factor">The value used in calculations</param>
		public static void SetSaturation(DisplayObject target, float factor)
		{
			ColorMatrixFilter colorMatrixFilter = GetColorMatrixFilter(target);

			float[] colorMatrix = new float[20]{
			1,0,0,0,0,
			0,1,0,0,0,
			0,0,1,0,0,
			0,0,0,1,0,
			};

			colorMatrix = SetSaturation(colorMatrix, factor);
			
			CopyRawToCMF(colorMatrix, colorMatrixFilter);

			target.Filters = new Filter[]{ colorMatrixFilter };
		}
		/// <summary>
		/// Adjust brightness
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="factor">The value used in calculations</param>
		public static void SetBrightness(DisplayObject target, float factor)
		{
			ColorMatrixFilter colorMatrixFilter = GetColorMatrixFilter(target);

			float[] colorMatrix = new float[20]{
			1,0,0,0,0,
			0,1,0,0,0,
			0,0,1,0,0,
			0,0,0,1,0,
			};

			colorMatrix = SetBrightness(colorMatrix, factor);
		
			CopyRawToCMF(colorMatrix, colorMatrixFilter);

			target.Filters = new Filter[]{ colorMatrixFilter };
		}
		/// <summary>
		/// Adjust contrast
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="factor">The value used in calculations</param>
		public static void SetContrast(DisplayObject target, float factor)
		{
			ColorMatrixFilter colorMatrixFilter = GetColorMatrixFilter(target);

			float[] colorMatrix = new float[20]{
			1,0,0,0,0,
			0,1,0,0,0,
			0,0,1,0,0,
			0,0,0,1,0,
			};

			colorMatrix = SetContrast(colorMatrix, factor);

			CopyRawToCMF(colorMatrix, colorMatrixFilter);

			target.Filters = new Filter[]{ colorMatrixFilter };
		}

		/// <summary>
		/// Colorizes the specified Display Object using the specified ColorTransform.
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="color">The uint containing the RGB values of the color.</param>
		/// <param name="strength">The percent colorization (from 0 - 100)</param>
		public static void Tint(DisplayObject target, uint color, int strength = 50)
        {
			// Strength is clamped to 0..100 and turned into a fraction; 50 with white gives
			// offsets of 127 and multipliers of 0.5.
			float multiplier	= Math.Max(Math.Min(strength, 100), 0);
			multiplier 			*= 0.01f;
			
			float redOffset		=	((color >> 16) & 0xFF) * multiplier;
			float greenOffset	=	((color >> 8) & 0xFF) * multiplier;
			float blueOffset	=	((color >> 0) & 0xFF) * multiplier;
			
			multiplier			= 	1 - multiplier;
			
			// Offsets are truncated to int; alpha is left unchanged.
			Advanced(target, multiplier, (int)redOffset, multiplier, (int)greenOffset, multiplier, (int)blueOffset, 1, 0);
		}

		/// <summary>
		/// Evenly brightens the specified Display Object by the specified strength.
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="strength">The percent brightness offset (from 0 - 100).</param>
		public static void Brightness(DisplayObject target, int strength)
		{
			Tint(target, /*color white*/ 0xFFFFFF, strength);
		}

		/// <summary>
		/// Colorizes the specified Display Object using the specified multiply and offset values.
		/// </summary>
		/// <param name="target">The target DisplayObject instance.</param>
		/// <param name="redMultiplier">The red float value.</param>
		/// <param name="redOffset">The red int value.</param>
		/// <param name="greenMultiplier">The green float value.</param>
		/// <param name="greenOffset">The green int value.</param>
		/// <param name="blueMultiplier">The blue float value.</param>
		/// <param name="blueOffset">The blue int value.</param>
		/// <param name="alphaMultiplier">The alpha float value.</param>
		/// <param name="alphaOffset">The alpha int value.</param>
		public static void Advanced(DisplayObject target, float redMultiplier, int redOffset, float greenMultiplier, int greenOffset, float blueMultiplier, int blueOffset, float alphaMultiplier, int alphaOffset)
		{
			ColorTransform colorTransform = new ColorTransform(new Vector2(redMultiplier, (float)redOffset), new Vector2(greenMultiplier, (float)greenOffset),
                                                new Vector2(blueMultiplier, (float)blueOffset), new Vector2(alphaMultiplier, (float)alphaOffset));
			target.ColorTransform = colorTransform;
		}

		/// <summary>
		/// Full greyscale with a small brightness lift and contrast drop.
		/// </summary>
		public static void Desaturate(DisplayObject target)
		{
            SetColorMatrix(target, 
                brightness:0.05f,
                contrast:-0.05f,
                saturation:-1f);
        }

		/// <summary>
		/// Resets only the colour transform; filters set by SetColorMatrix stay.
		/// </summary>
		public static void ClearColorTransform(DisplayObject target)
		{
            target.ColorTransform = ColorTransformOriginal;
        }
    }
}
